/*
 * Holds the criteria used to filter a list of analyses: a date range, project, subproject,
 * submitter, phase, participation type and a free-text term.
 */
using System;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAOverviewFilter : BindableBase
    {
        public SJAOverviewFilter()
        {
            Reset();
        }

        /// <summary>
        /// Clears every criterion to null and the search term to empty. ShowSubProject is copied
        /// from the shared RegistrationRules singleton, so it reflects that setting as of
        /// construction or the last Reset.
        /// </summary>
        public void Reset()
        {
            From = null;
            To = null;
            Project = null;
            SubProject = null;
            Submitter = null;
            Phaze = null;
            ParticipationType = null;
            ShowSubProject = RegistrationRules.Instance.SubProject;
            SearchTerm = string.Empty;
        }

        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public ProjectBase Project { get; set; }
        public SubProject SubProject { get; set; }
        public UserPermission Submitter { get; set; }
        public SJAPhase? Phaze { get; set; }
        public string SearchTerm{ get; set; }
        public bool ShowSubProject { get; internal set; }
        public ParticipationType ParticipationType { get; set; }
    }
}
