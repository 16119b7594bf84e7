/*
 * Base for controllers that bind one field view to a data model. Subclasses subscribe and
 * unsubscribe their own handlers, and they can ask a host to scroll a given view into sight.
 */
namespace MidaTo.Android.Controls.Controllers
{
    public abstract class BaseControlController
    {
        public abstract void AssignEvents();

        public abstract void UnAssignEvents();

        public event OnViewScrollRequested ViewScrollRequested;

        protected virtual void InvokeViewScrollRequested(global::Android.Views.View view)
        {
            if (view != null && ViewScrollRequested != null)
            {
                ViewScrollRequested(view);
            }
        }

        protected BaseControlController()
        {
        }
    }
}
