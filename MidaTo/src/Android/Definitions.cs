/*
 * Declares the shared callback delegates, enums and small interfaces that the Android UI code uses
 * to pass results between pages, dialogs, adapters and custom views. No member here runs code. The
 * enums give names to numeric values, some of them fixed explicitly, and the interfaces describe
 * capabilities a page or adapter can take on, such as cancelling, going back, loading more or
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using Google.Android.Material.FloatingActionButton;

namespace MidaTo.Android
{
    /// <summary>
    /// Async delegates return Task&lt;bool&gt; or Task, so callers can await a page's or dialog's
    /// answer before continuing.
    /// </summary>
    public delegate Task<bool> BackwardCallback();
    public delegate bool BottomReachedCallback();
    public delegate string CropperPathDelegate();
    public delegate Task<bool> CropperSavePathDelegate(string path);
    public delegate bool InterceptDelegate();
    /// <summary>
    /// LoadMoreCallback and RefreshCallback return awaited lists of INamed, while
    /// PulseUpdateCallback and SearchTermCallback return their lists synchronously.
    /// </summary>
    public delegate Task<IList<INamed>> LoadMoreCallback();
    public delegate void OnSpinnerItemSelected(int position);
    public delegate void OnValueChanged(int value);
    public delegate Task<bool> PopupResultDelegate(bool isPositive);
    public delegate IList<INamed> PulseUpdateCallback();
    /// <summary>
    /// The goods variants mirror the INamed callbacks but return GoodsItem lists.
    /// </summary>
    public delegate Task<IList<GoodsItem>> RefreshFenvarixCallback();
    public delegate Task<IList<INamed>> RefreshCallback();
    public delegate TimeSpan RegistrationTimeAutoBreakCallback(TimeSpan time, RegistrationTimePageFocus type);
    public delegate Task ResultDateTimeCallback(DateTime dateTime);
    /// <summary>
    /// The ref parameters let the callee change the caller's from, to and break length values in
    /// place when the day changes.
    /// </summary>
    public delegate void ResultDayChangeCallback(DateTime dateTime, ref TimeSpan from, ref TimeSpan to, ref TimeSpan breakLenght);
    public delegate void ResultPeriodCallback(DateTime dateTime, DateTime endDateTime);
    /// <summary>
    /// A null breakLength passes no break value at all, which is distinct from a zero TimeSpan.
    /// </summary>
    public delegate void ResultPeriodWithTimeCallback(DateTime dateTime, DateTime endDateTime, TimeSpan fromTimespan, TimeSpan toTimespan, bool isOneDay, bool includeWeekends, TimeSpan? breakLength);
    public delegate void ResultRegistrationTimeCallback(TimeSpan fromDateTime, TimeSpan toDateTime, TimeSpan breakLengthTime, bool breakChanged);
    public delegate IList<GoodsItem> SearchTermFenvarixCallback(string searchTerm);
    public delegate IList<INamed> SearchTermCallback(string searchTerm);

    public enum BounceDirections
    {
        Left,
        Right
    }

    public enum CalendarDayType
    {
        PreviousMonth,
        CurrentMonth,
        NextMonth,
        CurrentDay
    }

    /// <summary>
    /// A struct, so it is copied on assignment, and changing a copy leaves the original position
    /// record unchanged.
    /// </summary>
    public struct ChildExpandedState
    {
        public long LongId;
        public int groupPosition;
        public int childPosition;
    }

    public enum DynamicFieldType
    {
        Def1,
        Def2
    }

    public enum EditorStates
    {
        Normal,
        Drawing,
        Text
    }

    /// <summary>
    /// Neither member is 0, so default(EmailDetectionMode) is not a named value. Single is 1 and
    /// All uses int.MaxValue.
    /// </summary>
    public enum EmailDetectionMode
    {
        Single = 1,
        All = int.MaxValue
    }

    public enum FieldType
    {
        From,
        To,
        BreakTime,
        BreakLength
    }

    public enum FontScaleType
    {
        Normal,
        Large
    }

    public enum KeyboardTypes
    {
        String,
        Decimal,
        Integer
    }

    /// <summary>
    /// Members are listed out of numeric order (SearchTools2 is 705 and MachineOverview is 610,
    /// placed among the 1000s), so check the full list for a clash before giving a new member a
    /// value.
    /// </summary>
    public enum LeftMenuImplementedItems
    {
        Dashboard = -1,
        WorkhoursRegistration = 101,
        AbsenceRegistration = 102,
        HoursOverview = 103,
        RulesForRegistration = 104,
        ChangeStatus = 105,
        HourBank = 106,
        WorkPlan = 107,
        ExternalHoursSigning = 108,
        AvailableOrders = 201,
        MyOrders = 202,
        OrderRegistration = 203,
        GPS = 500,
        ConsumptionOverview = 401,
        ProductionsOverview = 402,
        TransportationOverview = 403,
        TransportationRegistration = 404,
        ConsumptionRegistration = 405,
        ProductionRegistration = 406,
        GoodsOverview = 407,
        MachineFormsCategories = 601,
        MachineUsage = 602,
        RefuelRegistration = 603,
        MachineNewLogEntry = 604,
        MachineFaultReports = 605,
        MachineMyFaultReports = 606,
        MachineFaultReport = 607,
        MachineTemporaryForms = 608,
        MachineSubmittedForms = 609,
        MachineRemarks = 611,
        SearchTools = 701,
        ProjectFormsCategories = 801,
        SubmitPhotos = 802,
        WeatherLog = 803,
        SmartCartByggekort = 804,
        SmartCartID06 = 805,
        ProjectsOverview = 806,
        ProjectRegistration = 807,
        SubProjectRegistration = 808,
        SubProjectsOverview = 809,
        ProjectTemporaryForms = 810,
        ProjectSubmittedForms = 811,
        DeviationReport = 812,
        EmergencyList = 899,
        WorkRoutes = 901,
        TripRegistration = 1001,
        MyTrips = 1002,
        SearchTools2 = 705,
        ProjectFormsCategories2 = 1201,
        SubmitPhotos2 = 1202,
        ProjectTemporaryForms2 = 1203,
        ProjectSubmittedForms2 = 1204,
        DeviationReport2 = 1205,
        SubmittedPhotos = 1206,
        MachineOverview = 610,
        RUHReport = 1207,
        RUHOverview = 1208,
        SJAAnalysis = 1209,
        SJAOverview = 1210,
        HSEHandbook = 1299,
        ImprovementsObservations = 1290,
        RoadReference = 2010
    }

    public enum ListViewItemState
    {
        Selected,
        Pressed,
        Normal
    }

    public enum MachineSource
    {
        CurrentFaultyMachine,
        CurrentFaultReport,
        CurrentMachineReport,
        Default
    }

    public enum NavTarget
    {
        RUHComments
    }

    /// <summary>
    /// Numbering starts at 1, so default(PreselectType) is 0 and matches no member.
    /// </summary>
    public enum PreselectType
    {
        IntId = 1,
        AltId = 2
    }

    public enum ProfileSection
    {
        UserProfile,
        EditWorkhoursSuggestion,
        Settings
    }

    /// <summary>
    /// None is the last member (3), so default(RegistrationTimePageFocus) is From, not None.
    /// </summary>
    public enum RegistrationTimePageFocus
    {
        From,
        To,
        Break,
        None
    }

    /// <summary>
    /// Internal, so it is visible only inside this assembly. Its numbered items run from 10100 to
    /// 10800, apart from the three placed at the extremes of the int range, and none of them
    /// overlap LeftMenuImplementedItems values.
    /// </summary>
    internal enum RightMenuImplementedItems
    {
        Feedback = int.MinValue,
        SuperUser = int.MaxValue,
        /// <summary>
        /// int.MaxValue - 1 sits just below SuperUser, which keeps the two distinct.
        /// </summary>
        MidaToPrivacyPolicy = int.MaxValue - 1,
        UserProfle = 10100,
        CompanyNews = 10300,
        SDNews = 10400,
        Settings = 10500,
        Help = 10600,
        ContactsList = 10650,
        HelpVideos = 10660,
        Logout = 10700,
        ChangeCompany = 10800
    }

    public enum SelectionMode
    {
        Single,
        Multiple
    }

    public enum SlideStates
    {
        Left,
        Right
    }

    public enum SubprojectSource
    {
        ProjectDetails,
        Subprojects,
        /// <summary>
        /// The subproject page was opened from a transportation registration.
        /// </summary>
        TransportationRegistration
    }

    public enum TimePickerType
    {
        None,
        HourBank,
        DailyWorkAmount
    }

    /// <summary>
    /// Successful is value 0, so an unset ToasterType means Successful rather than None.
    /// </summary>
    public enum ToasterType
    {
        Successful,
        Alarm,
        None
    }

    public enum ToolBarModes
    {
        PencilDraw,
        TextDraw,
        Normal
    }

    public interface IBackward
    {
        /// <summary>
        /// Callers that omit the argument pass true.
        /// </summary>
        Task<bool> Backward(bool showCancelDialog = true);
    }

    public interface IBasePageHolder
    {
        Dictionary<int, BasePage> ActivePages { get; set; }
    }

    /// <summary>
    /// Extends IWeekdayTimeListener, so an implementation also has to handle Changed and
    /// RequestBreakLength for the same item type.
    /// </summary>
    public interface IBuilder<T> : IWeekdayTimeListener<T>
    {
        void ItemInitialize(MidaToWeekdayWorkhourItem<T> view, T source);
    }

    public interface ICancelablePage
    {
        /// <summary>
        /// TryCancel has the same optional dialog flag as IBackward, while ForceCancel takes no
        /// flag.
        /// </summary>
        Task<bool> TryCancel(bool showDialog = true);
        Task<bool> ForceCancel();
    }

    public interface IClickableAdapter
    {
        void PerformItemClick(object sender);
    }

    public interface ICollectionItemHolder
    {
        int Position { get; set; }
    }

    public interface IDropdownTitleFormatableAdapter
    {
        void TitleFormat(MidaToTextView view, int position);
    }

    public interface ILoadMoreAdapter
    {
        bool IsLoadMore { get; set; }
        bool IsBottomReached { get; set; }
    }

    public interface ILocationTrackingPage
    {
        Task<bool> StopLocationTracking();
    }

    public interface IOnCheckedChangeListener
    {
        void OnCheckedChanged(FloatingActionButton fabView, bool isChecked);
    }

    public interface IScrollPositionsSavable
    {
        void ResetSavedListsScrollPositions(bool allowSave);
    }

    public interface ISelectableListViewItem
    {
        int Position { get; set; }
    }

    public interface ISelectableViewAdapter
    {
        MidaToUniversalSelectItem SelectedView { get; set; }
        bool SelectionEnabled { get; set; }
    }

    /// <summary>
    /// Adds a third level to an expandable list. Each child-child method takes the group and child
    /// positions first, and ChildExpanded/ChildCollapsed identify a child by a long id plus its
    /// position, matching ChildExpandedState's LongId and childPosition fields.
    /// </summary>
    public interface IThreeLevelsExpandableListAdapter
    {
        View GetChildChildView(int groupPosition, int childPosition, int childChildPosition, bool isLastChild, View convertView, ViewGroup parent);
        int GetChildrenChildCount(int groupPosition, int childPosition);
        int ChildChildTypeCount { get; }
        int GetChildChildType(int groupPosition, int childPosition, int childChildPosition);
        void ChildExpanded(long longId, int childPosition);
        void ChildCollapsed(long longId, int childPosition);
    }

    public interface IUpdateable
    {
        void Update();
    }

    public interface IUpdateableItemCount
    {
        void UpdateItemsCount(int itemsCount);
    }

    public interface IUserIconSupport
    {
        void UpdateUserIcon();
    }

    public interface IValidationField
    {
        void Alarm(bool show = true);
    }

    public interface IWeekdayTimeListener<T>
    {
        /// <summary>
        /// The generic source is handed back with every change, so one listener can serve many rows
        /// of the same type.
        /// </summary>
        void Changed(MidaToWeekdayWorkhourItem<T> item, FieldType type, TimeSpan time, T source);
        void RequestBreakLength(MidaToWeekdayWorkhourItem<T> item, T source);
    }

    public interface IWidthOnScreen
    {
        int WidthOnScreen { get; set; }
    }
}
