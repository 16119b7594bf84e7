/*
 * Holds one result type per tablet widget, all derived from a shared abstract base over
 * BaseResult. Each subclass adds a single payload: either a Data object specific to the widget, or
 * a list of Item, News, DualValueItem or Shortcut. No subclass sets a payload in a constructor, so
 * every payload is null until the caller assigns it. One class adds nothing beyond the base.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.Widgets;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using Microsoft.AppCenter.Crashes;
using MidaTo.Shared.Models.Shortcuts;

namespace MidaTo.Shared.Models.Results
{
    /// <summary>
    /// The class is abstract and its constructor is protected, so only the widget subclasses can be
    /// instantiated, and each shares BaseResult's status handling.
    /// </summary>
    public abstract class TabletWidgetResultBase : BaseResult
    {
        protected TabletWidgetResultBase()
        {
        }
    }

    #region Hours Attestation

    public class TabletHoursAttestationResult : TabletWidgetResultBase
    {
        public HoursAttestationData Data { get; set; }
    }

    #endregion

    #region MachinesResult

    public class TabletMachinesResult : TabletWidgetResultBase
    {
        public MachinesData Data { get; set; }
    }

    #endregion

    #region My Registered Hours

    public class TabletMyRegisteredHoursResult : TabletWidgetResultBase
    {
        public MyRegisteredHoursData Data { get; set; }
    }

    #endregion

    #region MyRegisteredFormsProjectFormsResult

    public class TabletMySubmittedFormsResult : TabletWidgetResultBase
    {

        /// <summary>
        /// Data has an internal setter, so only code in this assembly can fill it, unlike the
        /// public setters on the other widget results.
        /// </summary>
        public MySubmittedFormsData Data { get; internal set; }

    }

    #endregion

    #region My work hours TabletMyWagesSummaryAdminResult

    /// <summary>
    /// The admin and non-admin wage summaries have the same shape, a list of Item, and differ only
    /// by type.
    /// </summary>
    public class TabletMyWagesSummaryAdminResult : TabletWidgetResultBase
    {

        public List<Item> Items { get; set; }
    }

    #endregion

    #region TabletMyWagesSummaryResult

    public class TabletMyWagesSummaryResult : TabletWidgetResultBase
    {

        public List<Item> Items { get; set; }
    }

    #endregion

    #region NewsFromCompanyResult

    public class TabletNewsFromCompanyResult : TabletWidgetResultBase
    {

        public List<News> Items { get; set; }
    }

    #endregion

    #region NewsFromMidaToResult

    /// <summary>
    /// News items for the MidaTo widget.
    /// </summary>
    public class TabletNewsFromMidaToResult : TabletWidgetResultBase
    {

        public List<News> Items { get; set; }
    }

    #endregion

    #region OrderResult

    public class TabletOrdersResult : TabletWidgetResultBase
    {

        public OrdersData Data { get; set; }
    }

    #endregion

    #region TabletProcessedUndprocessFormsResult
    /// <summary>
    /// Uses DualValueItem rather than Item, so each entry carries two values instead of one.
    /// </summary>
    public class TabletProcessedUndprocessFormsResult: TabletWidgetResultBase
	{
        public List<DualValueItem> Items { get; set; }
    }
    #endregion

    #region TabletSubmittedFormsResult

    public class TabletSubmittedFormsResult : TabletWidgetResultBase
    {
        public List<Item> Items { get; set; }
    }

    #endregion

    #region Tools

    public class TabletToolsResult : TabletWidgetResultBase
    {
        public TabletToolsData Data { get; set; }
    }

    #endregion

    #region Other regestrations

    public class TabletTransportedByMeThisWeekResult : TabletWidgetResultBase
    {
        public TransportedByMeThisWeekData Data { get; set; }
    }
    public class TabletTransportedByMeTodayResult : TabletWidgetResultBase
    {
        public TransportedByMeTodayData Data { get; set; }
    }

    #endregion

    #region WageSummarAdmin

    /// <summary>
    /// Declares no payload of its own, so it carries only what BaseResult provides.
    /// </summary>
    public class TabletWageSummaryAdminResult : TabletWidgetResultBase
    {
    }

    #endregion

    #region WorkHourPerProjectSummaryAdminResult

    /// <summary>
    /// The admin and non-admin work-hour-per-project summaries each carry a list of Item. Only
    /// their types tell them apart.
    /// </summary>
    public class TabletWorkHourPerProjectSummaryAdminResult : TabletWidgetResultBase
    {
        public List<Item> Items { get; set; }
    }

    #endregion

    #region WorkHourPerProjectSummaryResult

    public class TabletWorkHourPerProjectSummaryResult : TabletWidgetResultBase
    {
        public List<Item> Items { get; set; }
    }

    #endregion

    #region MyShortcutsResult

    /// <summary>
    /// Carries Shortcut objects directly, the same type that ShortcutsResult holds.
    /// </summary>
    public class TabletMyShortcutsResult : TabletWidgetResultBase
    {

        public List<Shortcut> Items { get; set; }
    }

    #endregion
    #region OfflineResult

    /// <summary>
    /// The offline widget carries its own OfflineWidgetData payload, null until set.
    /// </summary>
    public class TabletOfflineResult : TabletWidgetResultBase
    {

        public OfflineWidgetData Data { get; set; }
    }

    #endregion
}
