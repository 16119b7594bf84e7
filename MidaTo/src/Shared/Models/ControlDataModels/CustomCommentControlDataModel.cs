/*
 * Comment-list control backed by delegates: the display text, the comment list and its count are
 * fetched afresh on every read, and adding is allowed unless a delegate says otherwise.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomCommentControlDataModel : BaseCommentControlDataModel
    {
        Func<IList<RUHReportComment>> _getComments;
        Func<string> _getDisplayCommentsCount;
        Func<bool> _allowAddComment;

        public CustomCommentControlDataModel(Func<string> getDisplayCommentsCount, Func<IList<RUHReportComment>> getComments, Func<bool> allowAddComment = null)
        {
            _getDisplayCommentsCount = getDisplayCommentsCount;
            _getComments = getComments;
            _allowAddComment = allowAddComment;
        }

        public override string DisplayValue => _getDisplayCommentsCount();

        public override IList<RUHReportComment> Items => _getComments();

        /// <summary>
        /// Calls the comments delegate again, so the count follows the current list.
        /// </summary>
        public override int Count => _getComments().Count;

        /// <summary>
        /// With no delegate passed, adding comments is always permitted.
        /// </summary>
        public override bool AllowAddComment
        {
            get
            {
                if (_allowAddComment == null)
                    return true;
                else
                    return _allowAddComment();
            }
        }
    }
}
