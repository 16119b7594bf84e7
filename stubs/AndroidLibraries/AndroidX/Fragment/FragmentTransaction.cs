// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): androidx.fragment.app.FragmentTransaction.
// The operations are recorded and handed to the manager on commit; the manager runs them on the UI
// thread.
using System.Collections.Generic;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// A set of fragment operations committed together.
    /// </summary>
    [Register("androidx/fragment/app/FragmentTransaction", DoNotGenerateAcw = true)]
    public partial class FragmentTransaction : Java.Lang.Object
    {
        internal const int OpAdd = 1;
        internal const int OpReplace = 2;

        /// <summary>
        /// One recorded operation.
        /// </summary>
        internal sealed class Op
        {
            public int Command;
            public int ContainerId;
            public Fragment Fragment;
            public int EnterAnimation;
            public int ExitAnimation;
            public string Tag;
        }

        private readonly FragmentManager manager;
        private int enterAnimation;
        private int exitAnimation;

        /// <summary>
        /// The operations in the order they were recorded.
        /// </summary>
        internal readonly List<Op> Ops = new List<Op>();

        /// <summary>
        /// Creates a transaction on <paramref name="manager"/>.
        /// </summary>
        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Sets the animation resources for the fragments that enter and exit by the operations
        /// recorded after this call.
        /// </summary>
        public virtual FragmentTransaction SetCustomAnimations(int enter, int exit)
        {
            enterAnimation = enter;
            exitAnimation = exit;
            return this;
        }

        /// <summary>
        /// Replaces the fragments in the container <paramref name="containerViewId"/> with
        /// <paramref name="fragment"/>.
        /// </summary>
        public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            Ops.Add(new Op
            {
                Command = OpReplace,
                ContainerId = containerViewId,
                Fragment = fragment,
                EnterAnimation = enterAnimation,
                ExitAnimation = exitAnimation,
            });
            return this;
        }

        /// <summary>
        /// Adds a dialog fragment, which has no container, with <paramref name="tag"/>.
        /// </summary>
        internal FragmentTransaction AddDialog(DialogFragment fragment, string tag)
        {
            Ops.Add(new Op
            {
                Command = OpAdd,
                Fragment = fragment,
                Tag = tag,
            });
            return this;
        }

        /// <summary>
        /// Schedules the transaction to run on the UI thread.
        /// </summary>
        public virtual int Commit()
        {
            return CommitInternal();
        }

        /// <summary>
        /// Like Commit, allowed after the activity saved its state.
        /// </summary>
        public virtual int CommitAllowingStateLoss()
        {
            return CommitInternal();
        }

        private int CommitInternal()
        {
            return manager.Enqueue(this);
        }
    }
}
