namespace MidaTo.Shared.Models.WorkHours
{
	/// <summary>
	/// Validation error codes in the work hours models; None (-1) means no error, and implicit runs
	/// are mixed with pinned values, so each member's number follows from the nearest explicit
	/// value above it.
	/// </summary>
	public enum ValidationErrorCode
	{
        None = -1,
        Date,
		TimeFrom,
		TimeTo,
		BreakTime,
		Project,
		Subproject,
		Department,
		WorkDescription,
		SalaryType,
		SalaryTypeComment,
		WageAdditionComment,
        UnitAdditionComment,
		PerDiemComment,
		PerDiem = 29,
		/// <summary>
		/// Comment is pinned back to 13, right after PerDiemComment at 12, so DailyWorkAmount
		/// becomes 14.
		/// </summary>
		Comment = 13,
		DailyWorkAmount,
		/// <summary>
		/// Machine1 jumps to 16, leaving 15 unassigned; Machine2 to Machine5 take 17 to 20.
		/// </summary>
		Machine1 = 16,
		Machine2,
		Machine3,
		Machine4,
		Machine5,
		/// <summary>
		/// The run continues from 21, so DoubleAllwance takes 29, the code PerDiem is pinned to.
		/// </summary>
		TimeOverlapOnSingleDay,
		HourBank,
		VismaSync,
		EditDenied,
		DoubleAbsence,
		TotalHours,
		HoursPerDay,
		DateNotChangedWhenEditingOtherUser,
        DoubleAllwance,
        /// <summary>
        /// All values from here on are explicit and not in order; 31 and 36 to 39 are not assigned.
        /// </summary>
        Element = 32,
        AdminCommentRequired = 30,
        DayTimeRequired = 33,
        TimeToNotSet = 34,
        ActivityCategory = 35,
        SalaryCommentTooLong = 40,
        AllowacneCommentTooLong = 41,
        CommentTooLong = 42,
        DateForwardBackward = 43
    }
}
