/*
 * Holds one shared view model exposing an article text; the Instance getter builds it lazily under
 * a lock on first access and returns that object afterward.
 */
namespace MidaTo.Shared.ViewModels
{
    public class RulesForRegistrationViewModel : PushListenerViewModel
    {
        private static RulesForRegistrationViewModel instance;

        private string currentArticleContent = "TODO: content for rules";
        public string CurrentArticleContent
        {
            get
            {
                return currentArticleContent;
            }
            set
            {
                SetProperty(ref currentArticleContent, value);
            }
        }

         public static RulesForRegistrationViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    // The inner null test stops a thread that waited on syncRoot from replacing
                    // the instance the first thread already created.
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new RulesForRegistrationViewModel();
                        }
                    }
                }

                return instance;
            }
        }


        public RulesForRegistrationViewModel()
        {
            
        }

        /// <summary>
        /// Clear, Refresh and the reset below have empty bodies, so they leave
        /// CurrentArticleContent unchanged.
        /// </summary>
        public override void Clear()
        {

        }

        public override void Refresh()
        {
        }

        public override void ResetIntermidiateViewState()
        {
        }
    }
}
