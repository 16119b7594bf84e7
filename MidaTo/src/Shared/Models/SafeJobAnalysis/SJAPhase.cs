namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    /// <summary>
    /// Defines reference of phases
    /// </summary>
    public enum SJAPhase
    {
        /// <summary>
        /// SORT. Activities, who prepares and explains the job, reviews previous experiences and ensures familiarity with the job.
        /// </summary>
        Started = 0,
        /// <summary>
        /// REPEAT. Activities, which repeatedly evaluates and reports on the effectiveness of meseasures, 
        /// reports deviations from plan, reports any need for changes, and identifies lessons learned
        /// </summary>
        Completed = 1
    }
}
