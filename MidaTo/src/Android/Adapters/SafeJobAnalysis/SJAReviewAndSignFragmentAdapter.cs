/*
 * Supplies the pages of the review-and-sign pager: one summary page, then one page per subtask,
 * then one signatures page. GetItem keeps each fragment it returns in ActivePages by position and
 * reuses it on later calls, refreshing a reused subtask page with the subtask now at that
 * position. DestroyItem drops the entry, so the next GetItem builds a fresh page. GetItem and
 * Count read the subtask list, which only the first constructor sets.
 */
using System;
using System.Collections.Generic;
using global::Android.OS;
using global::Android.Views;
using AndroidX.Core.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MidaTo.Android.Pages.Mobile.SafeJobAnalysis;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{

    public class SJAReviewAndSignFragmentAdapter : FragmentPagerAdapter, IBasePageHolder
    {
        public Dictionary<int, BasePage> ActivePages { get; set; }
        public bool LockSwipes { get; set; }

        ObservableList<INamed> subtasks;
        int startOffset = 1; // one SJAReviewSummaryPage
        int endOffset = 1; // one SJASignaturesPage

        public SJAReviewAndSignFragmentAdapter(FragmentManager fm, ObservableList<INamed> subtasks) : base(fm)
        {
            this.subtasks = subtasks;
            Initialize();
        }

        public SJAReviewAndSignFragmentAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SJAReviewAndSignFragmentAdapter(FragmentManager fm) : base(fm)
        {
            Initialize();
        }

        void Initialize()
        {
            ActivePages = new Dictionary<int, BasePage>();
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            BasePage fragment;
            // With 3 subtasks, Count is 5: position 0 is the summary, 1 to 3 map to subtasks[0] to
            // subtasks[2], and 4 is the signatures page.
            var isSubtaskPage = position >= startOffset && position < startOffset + subtasks.Count;
            if (ActivePages.ContainsKey(position) && ActivePages[position] != null)
            {
                // A cached subtask page is updated with whatever subtask the list now holds at
                // that index.
                if (isSubtaskPage)
                {
                    var subtaskPage = ActivePages[position] as SJAReviewSubtaskPage;
                    var subtask = subtasks[position - startOffset] as Subtask;
                    subtaskPage.Update(subtask);
                    return subtaskPage;
                }
                return ActivePages[position];
            }

            if (position < startOffset)
            {
                fragment = new SJAReviewSummaryPage();
            }
            else if (isSubtaskPage)
            {
                var subtaskPage = new SJAReviewSubtaskPage();
                var subtask = subtasks[position - startOffset] as Subtask;
                subtaskPage.Update(subtask);
                fragment = subtaskPage;
            }
            else
            {
                fragment = new SJASignaturesPage();
            }
            // The key can exist with a null value, so the entry is overwritten rather than added,
            // since Add would throw on a duplicate key.
            if (ActivePages.ContainsKey(position))
            {
                ActivePages[position] = fragment;
            }
            else
            {
                ActivePages.Add(position, fragment);
            }
            return fragment;
        }

        public override int Count
        {
            get { return subtasks.Count + startOffset + endOffset; }
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // Without this removal, GetItem would return the destroyed fragment from ActivePages
            // instead of building a new one.
            if (ActivePages != null && ActivePages.ContainsKey(position))
                ActivePages.Remove(position);
            base.DestroyItem(container, position, @object);
        }
    }
}
