// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): androidx.fragment.app.FragmentManager.
// It keeps the fragments added to an activity, runs committed transactions on the UI thread (as the
// real manager does, after the current message), puts each fragment's view into its container and
// moves every fragment along with its activity's lifecycle.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Adds, replaces and removes the fragments of one activity.
    /// </summary>
    [Register("androidx/fragment/app/FragmentManager", DoNotGenerateAcw = true)]
    public partial class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity host;
        private readonly List<Fragment> added = new List<Fragment>();
        private readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        private bool executionPosted;

        /// <summary>
        /// The state the activity has reached; added fragments are moved up to it.
        /// </summary>
        internal int CurrentState;

        /// <summary>
        /// Creates the manager of <paramref name="host"/>.
        /// </summary>
        internal FragmentManager(FragmentActivity host)
        {
            this.host = host;
        }

        /// <summary>
        /// Starts a transaction on the fragments of this manager.
        /// </summary>
        public virtual FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        #region Transactions

        /// <summary>
        /// Queues a committed transaction, from any thread; it runs on the UI thread after the
        /// current message. The transaction is not on the back stack, so its id is -1.
        /// </summary>
        internal int Enqueue(FragmentTransaction transaction)
        {
            lock (pending)
            {
                pending.Add(transaction);
                if (!executionPosted)
                {
                    executionPosted = true;
                    new Handler(Looper.MainLooper).Post(ExecutePending);
                }
            }

            return -1;
        }

        /// <summary>
        /// Runs the queued transactions in the order they were committed.
        /// </summary>
        private void ExecutePending()
        {
            while (true)
            {
                FragmentTransaction transaction;
                lock (pending)
                {
                    if (pending.Count == 0)
                    {
                        executionPosted = false;
                        return;
                    }

                    transaction = pending[0];
                    pending.RemoveAt(0);
                }

                Execute(transaction);
            }
        }

        private void Execute(FragmentTransaction transaction)
        {
            foreach (var op in transaction.Ops)
            {
                switch (op.Command)
                {
                    case FragmentTransaction.OpAdd:
                        if (!added.Contains(op.Fragment))
                        {
                            AddFragment(op.Fragment, op.ContainerId, null, op.Tag, op.EnterAnimation);
                        }

                        break;
                    case FragmentTransaction.OpReplace:
                        foreach (var old in added.ToArray())
                        {
                            if (old.ContainerId == op.ContainerId && old != op.Fragment)
                            {
                                RemoveFragment(old, op.ExitAnimation);
                            }
                        }

                        if (!added.Contains(op.Fragment))
                        {
                            AddFragment(op.Fragment, op.ContainerId, null, null, op.EnterAnimation);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Adds <paramref name="fragment"/> at once, into <paramref name="container"/> when it is
        /// given, and moves it to the activity's state.
        /// </summary>
        internal void AddFragment(Fragment fragment, int containerId, ViewGroup container, string tag, int enterAnimation)
        {
            fragment.Manager = this;
            fragment.Host = host;
            fragment.ContainerId = containerId;
            fragment.Container = container;
            fragment.Tag = tag;
            fragment.Removing = false;
            fragment.Detached = false;
            added.Add(fragment);
            MoveToState(fragment, CurrentState, enterAnimation);
        }

        /// <summary>
        /// Takes <paramref name="fragment"/> out at once: its view leaves the container and it is
        /// destroyed.
        /// </summary>
        internal void RemoveFragment(Fragment fragment, int exitAnimation)
        {
            if (!added.Remove(fragment))
            {
                return;
            }

            fragment.Removing = true;
            MoveToState(fragment, Fragment.Initializing, exitAnimation);
            fragment.Manager = null;
            fragment.Host = null;
            fragment.Container = null;
        }

        /// <summary>
        /// Detaches <paramref name="fragment"/>: its view is destroyed and taken out of its
        /// container, but it stays added.
        /// </summary>
        internal void DetachFragment(Fragment fragment)
        {
            fragment.Detached = true;
            MoveToState(fragment, Math.Min(fragment.State, Fragment.Created), 0);
        }

        /// <summary>
        /// Attaches a detached <paramref name="fragment"/> again: it gets a new view in
        /// <paramref name="container"/>.
        /// </summary>
        internal void AttachFragment(Fragment fragment, ViewGroup container)
        {
            if (fragment.Container != container)
            {
                MoveToState(fragment, Math.Min(fragment.State, Fragment.Created), 0);
            }

            fragment.Detached = false;
            fragment.Container = container;
            MoveToState(fragment, CurrentState, 0);
        }

        /// <summary>
        /// The added fragment with <paramref name="tag"/>, or null.
        /// </summary>
        internal Fragment FindAdded(string tag)
        {
            foreach (var fragment in added)
            {
                if (fragment.Tag == tag)
                {
                    return fragment;
                }
            }

            return null;
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Moves every added fragment to <paramref name="state"/>, the activity's new state.
        /// </summary>
        internal void DispatchState(int state)
        {
            CurrentState = state;
            foreach (var fragment in added.ToArray())
            {
                MoveToState(fragment, fragment.Detached ? Math.Min(state, Fragment.Created) : state, 0);
            }
        }

        private void MoveToState(Fragment fragment, int newState, int animation)
        {
            if (fragment.State < newState)
            {
                if (fragment.State < Fragment.Created)
                {
                    fragment.State = Fragment.Created;
                }

                if (fragment.State < Fragment.ViewCreated && newState >= Fragment.ViewCreated)
                {
                    CreateView(fragment, animation);
                }

                if (fragment.State < Fragment.Started && newState >= Fragment.Started)
                {
                    fragment.State = Fragment.Started;
                    fragment.OnStart();
                }

                if (fragment.State < Fragment.Resumed && newState >= Fragment.Resumed)
                {
                    fragment.State = Fragment.Resumed;
                    fragment.OnResume();
                }
            }
            else if (fragment.State > newState)
            {
                if (fragment.State >= Fragment.Resumed && newState < Fragment.Resumed)
                {
                    fragment.State = Fragment.Started;
                    fragment.OnPause();
                }

                if (fragment.State >= Fragment.Started && newState < Fragment.Started)
                {
                    fragment.State = Fragment.ViewCreated;
                    fragment.OnStop();
                }

                if (fragment.State >= Fragment.ViewCreated && newState < Fragment.ViewCreated)
                {
                    DestroyView(fragment, animation);
                }

                if (fragment.State >= Fragment.Created && newState < Fragment.Created)
                {
                    fragment.State = Fragment.Initializing;
                    fragment.OnDestroy();
                }
            }
        }

        private void CreateView(Fragment fragment, int animation)
        {
            if (fragment.Container == null && fragment.ContainerId != 0)
            {
                fragment.Container = host.FindViewById(fragment.ContainerId) as ViewGroup;
            }

            var view = fragment.OnCreateView(LayoutInflater.From(host), fragment.Container, null);
            fragment.View = view;
            fragment.State = Fragment.ViewCreated;
            if (view != null)
            {
                if (fragment.Container != null)
                {
                    fragment.Container.AddView(view);
                }

                fragment.OnViewCreated(view, null);
            }

            if (fragment is DialogFragment dialogFragment)
            {
                dialogFragment.ShowDialog();
            }

            RunAnimation(fragment, true, animation);
        }

        private void DestroyView(Fragment fragment, int animation)
        {
            if (fragment.Removing)
            {
                RunAnimation(fragment, false, animation);
            }

            if (fragment is DialogFragment dialogFragment)
            {
                dialogFragment.HideDialog();
            }

            var view = fragment.View;
            if (view != null && view.Parent is ViewGroup parent)
            {
                parent.RemoveView(view);
            }

            fragment.State = Fragment.Created;
            fragment.OnDestroyView();
            fragment.View = null;
        }

        /// <summary>
        /// Asks the fragment for the animation of a transaction and starts it on the fragment's
        /// view, as the real manager does.
        /// </summary>
        private static void RunAnimation(Fragment fragment, bool enter, int animation)
        {
            if (fragment.View == null)
            {
                return;
            }

            var anim = fragment.OnCreateAnimation(0, enter, animation);
            if (anim != null)
            {
                fragment.View.StartAnimation(anim);
            }
        }

        #endregion
    }
}
