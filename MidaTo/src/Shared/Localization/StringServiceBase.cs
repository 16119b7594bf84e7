/*
 * Holds several hundred interface texts as protected string fields and hands each one out through
 * a public read-only property, so per-language subclasses write fields and the rest of the program
 * reads properties. The only work the class does itself is in the SJA and external-participant
 * error properties, which call string.Format on one of three template fields (cannotBeEmpty,
 * isNotSetFormat or lengthExceededFormat) with a label field each time they are read. Every other
 * property returns its field unchanged. Some properties are virtual so a subclass can compute a
 * text instead of storing it, while most later ones are not and can only be fed through their
 * fields.
 */
using System;

namespace MidaTo.Shared.Localization
{
	/// <summary>
	/// Base for per-language text sets. A subclass assigns the protected fields, normally inside an
	/// Init override, and callers read them through the public getters. The getters only read
	/// fields, so a text is whatever the subclass last assigned, and null if it assigned nothing.
	/// </summary>
	public abstract class StringServiceBase
	{
		/// <summary>
		/// Seven login texts share one declaration, but each is still a separate field with its own
		/// null default and its own virtual getter; assigning one never fills another.
		/// </summary>
		protected string username, password, logIn, usernameCannotBeEmpty, passwordCannotBeEmpty, usernameOrPasswordDoesNotMatch, unexpectedError;
		protected string loggingIn;
		protected string error;
		protected string noInternet;
		protected string areYouSureYouWantToLogOut;
		/// <summary>
		/// Yes, No and Ok each return their own field, so a subclass that sets only some of them
		/// leaves the others null for any dialog built from these getters.
		/// </summary>
		protected string yes, no, ok;
		protected string signOut;

		protected string connectionPropblems;
		protected string today;
		protected string thisWeek;
		protected string imagesLast7Days;
		protected string unprocessed;
		protected string movementsToday;
		protected string numberOfTools;
		/// <summary>
		/// h_Short and m_Short are separate from the h and hrs fields declared much later. Each of
		/// the four is read by its own getter, and none falls back to another.
		/// </summary>
		protected string h_Short, m_Short;
		protected string r_Short;
		protected string attestedUnattestedForLast30days;
		protected string myRegisteredWorkhours;
		protected string wageSummaryCurrentMonth;
		protected string workhourSummaryPerProject;
		protected string unattestedHours;
		protected string attestedHours;
		/// <summary>
		/// The admin variants such as this one and wageSummaryCurrentMonthAdmin are separate fields
		/// from their plain counterparts. A subclass has to assign both, because neither getter
		/// falls back to the other.
		/// </summary>
		protected string workhourSummaryPerProjectAdmin;
		protected string newsFromCompany, midaToNews;
		protected string myShortcuts;
		protected string wageSummaryCurrentMonthAdmin;
		protected string transportedByMeToday;
		protected string transportedByMeThisWeek;
		protected string weightInTon;
		protected string numberOfLoads;
		protected string spaceInCubicMeters;
		protected string machinery;
		protected string errorMessageUnderRepair, overdueService;
		protected string errorMessagesSubmited, errorMessagesRecieved;
		protected string tools;
		protected string movedByCompany, movedByMe;
		protected string myOrders;
		protected string available;
		/// <summary>
		/// Two unrelated texts share this line. Orders and Week each return their own field.
		/// </summary>
		protected string orders, week;
		protected string forms, myForms;
		protected string notCompleted, completed;
		protected string temporarilyStored, submittedForms;
		protected string replaceWidgetWith;


		protected string myProfile;
		protected string fillMissingInfoText;
		protected string workhoursSuggestion;
		protected string wage;
		protected string name;
		protected string email, mobile;
		protected string birthdate, country, language;
		protected string profilePicture;
		/// <summary>
		/// These are three field labels only. Messages about the values, such as
		/// passwordsDoNotMatch and cannotBeSameAs, are separate fields declared below, and this
		/// class compares nothing.
		/// </summary>
		protected string newPassword, oldPassword, repeatNewPassword;
		protected string save, cancel;
		protected string other, prefix;
		protected string informationMissing;
		protected string nextOfKin, kinship;
		protected string phoneWork, phone;
		/// <summary>
		/// These fields carry a Text suffix that their getters drop. To and SmallTo return toText
		/// and smallToText, so a value has to be traced by the field name, not the getter name.
		/// </summary>
		protected string smallToText, toText;
		/// <summary>
		/// From returns fromText and Break returns breakText. Like the line above, the getter names
		/// leave out the Text suffix.
		/// </summary>
		protected string fromText, breakText;
		protected string breakStartText;
		protected string editWorkhoursSuggestions;
		protected string totalHours;
		protected string totalWeekHours;
		protected string wouldYouCopyThisToOther;
		protected string attention;
		/// <summary>
		/// This field serves both as the plain CannotBeEmpty text and as the format template for 19
		/// composed properties: SubtaskError1–3 and 6, SJAError0–11, 17, 19 and 20. Wherever the
		/// plain getter is shown unformatted, a {0} in it appears as is.
		/// </summary>
		protected string cannotBeEmpty;
		protected string doesNotSeemToBeValid;
		/// <summary>
		/// Two separate validation texts. Neither is composed with a label by this class, and both
		/// are returned raw by non-virtual getters.
		/// </summary>
		protected string cannotBeSameAs, passwordsDoNotMatch;
		protected string working;

		protected string news;
		protected string search;

		protected string settings;
		/// <summary>
		/// fontSize and mediumStandard each have a virtual getter. large on the next line is a
		/// separate field, so setting one size label does not set the others.
		/// </summary>
		protected string fontSize, mediumStandard;
		protected string large;

		protected string dashboard, resetContent;
		protected string registrationReminder;
		protected string changeCompany, areYouSureCompanyChange;
		protected string superUser, switchToSuper;
		protected string logInAs;
		protected string switchUser;
		protected string followUs, followUsOnFacebook;
		protected string areYouSureUserSwitch;
		protected string alertInformation;
		/// <summary>
		/// Off and On return these fields and nothing else. The getters compute no value from any
		/// setting state.
		/// </summary>
		protected string off, on;

		protected string fontSizeNormal, fontSizeLarge;
		protected string searchForWage, alreadyLoggedInAs, newsFrom;
		protected string clickToEdit;

		protected string reset;
		protected string addNewRegistration;

		protected string sum;
		protected string unitAdditionsSummary, additionsSummary;

		protected string sallerySumamry;
		protected string all;

		protected string machineNo;
		/// <summary>
		/// New and edit titles are separate for hours and for absence, four texts in all. Each has
		/// its own virtual getter, so a subclass may set the fields or override the getters.
		/// </summary>
		protected string hourNew;
		protected string hourEdit;
		protected string absenceNew;
		protected string absenceEdit;

		protected string timeNotReportedForMachine;
		/// <summary>
		/// Two texts share this line. Each is returned raw by its own virtual getter.
		/// </summary>
		protected string unsavedMachinesChangesWillBeLost, machineIsNotSelected;
		protected string noMachineDriven;
		protected string absenceSaved;
		protected string workhourSaved;
		protected string registrarionTimeHasBeeenChanged;

		/// <summary>
		/// The plain error series declares 0–28, 30, 32, 34 and 40–44. Numbers 29 and 33 exist only
		/// as the workhour registration fields further down.
		/// </summary>
		protected string error0;
		protected string error1;
		protected string error2;
		protected string error3;
		protected string error4;
		protected string error5;
		protected string error6;
		protected string error7;
		protected string error8;
		protected string error9;
		protected string error10;
		protected string error11;
		protected string error12;
		protected string error13;
		protected string error14;
		protected string error15;
		protected string error16;
		protected string error17;
		protected string error18;
		protected string error19;
		protected string error20;
		protected string error21;
		protected string error22;
		protected string error23;
		protected string error24;
		protected string error25;
		protected string error26;
		protected string error27;
		protected string error28;
		protected string error30;
		protected string error32;
		protected string error34;
		protected string error40;
		protected string error41;
		protected string error42;
		protected string error43;
		protected string error44;
		protected string workhourRegistrationError29;
		protected string workhourRegistrationError33;

		protected string register;
		protected string registerTransportation;
		protected string registerWorkhour;
		protected string registerConsumptionOfGoods;
		protected string registerProductionOfGoods;
		protected string close;
		protected string warning;
		protected string registerNotSaved;
		protected string areYouSureYouWantToCancel;

		protected string changeMachineHours;

		protected string myHours;
		/// <summary>
		/// smsCode backs the getter SMSCode, and sendSMSCode backs SendSMSCode. Their non-virtual
		/// getters return the fields unchanged.
		/// </summary>
		protected string sendNewPassword;
		protected string sendSMSCode;
		protected string smsCode;

		protected string and;
		protected string none;
		protected string hourBankTitle;
		/// <summary>
		/// Three hour-bank texts share one declaration. Each is returned by its own non-virtual
		/// getter with no number attached, so any balance value is added by the caller.
		/// </summary>
		protected string balance, availableAbsence, availableOvertime;
		protected string summaryWeek;
		/// <summary>
		/// Singular and plural are separate fields here and on the next line. The getters take no
		/// count, so the caller chooses which form to show.
		/// </summary>
		protected string commentMissing, commentsMissing;
		protected string quantityMissing, quantitiesMissing;
		protected string deleteRegistration;

		protected string date;
		protected string hourBank;
		protected string dailyWorkAmount;
		protected string typeOfreg;
		protected string department;
		protected string project, subProject;
		protected string area, activity;
		protected string salaryType;
		protected string perDiem;
		protected string perDiemComment;
		/// <summary>
		/// transferAll is returned raw by TransferAll. This class performs no transfer itself.
		/// </summary>
		protected string transferAll;
		protected string additions, unitAdditions;
		protected string machines;
		protected string number;
		protected string machineHours;
		protected string machineCategory;
		protected string machineDriven;
		protected string addAnotherMachineHour;
		protected string hours;
		protected string comment;
		protected string quantity;
		protected string addMachineHour;
		protected string saveChanges;
		protected string select;

		protected string canChangeSettingsInProfile;
		protected string helpMakeMidaToSmarter;
		protected string itLasts;
		protected string midaTo;
		protected string tellAboutBreak;
		protected string thanks;
		protected string usuallyStartsAt;
		protected string whenDoYouUsuallyEndWorkday;
		/// <summary>
		/// The start and end workday questions are two separate fields. usuallyStartsAt above is a
		/// third text, and no getter builds one from another.
		/// </summary>
		protected string whenDoYouUsuallyStartWorkday;
		protected string includeWeekends;
		protected string totalDays;
		protected string hoursPerDay;
		protected string seeChangeLog;

		protected string adminComment;
		protected string sumHours;
		protected string period;
		protected string editThisRegistration;
		protected string salaryComment;
		protected string reducedHourBank;
		protected string time;
		protected string workhours;
		protected string absenceTotalHours;
		protected string startEndDateNotSelected;
		protected string hoursPerDayNotSet;
		/// <summary>
		/// These three validation texts come back unformatted from their getters. No day, date or
		/// hour count is inserted by this class.
		/// </summary>
		protected string cannotRegisterHourBank;

		#region Project errors
		/// <summary>
		/// These subproject texts sit at the start of the Project errors region, but their getters
		/// NewSubproject, SubprojectNumber, SelectProjectFirst and NoSubprojectsAvailable are
		/// declared outside that region further down.
		/// </summary>
		protected string newSubproject;
		protected string subprojectNumber;
		protected string selectProjectFirst;
		protected string noSubprojectsAvailable;

		/// <summary>
		/// The project error series runs 1–11 with no zero, unlike the goods, commodity, order,
		/// machines, status and form series, which start at 0. The lowercase field names map to
		/// getters spelled ProjectError1 to ProjectError11.
		/// </summary>
		protected string projecterror1;
		protected string projecterror2;
		protected string projecterror3;
		protected string projecterror4;
		protected string projecterror5;
		protected string projecterror6;
		protected string projecterror7;
		protected string projecterror8;
		protected string projecterror9;
		protected string projecterror10;
		protected string projecterror11;
		#endregion

		#region SubProject errors
		/// <summary>
		/// The subproject error series runs 1–9 with no gaps. Each SubProjectErrorN getter returns
		/// subProjectErrorN.
		/// </summary>
		protected string subProjectError1;
		protected string subProjectError2;
		protected string subProjectError3;
		protected string subProjectError4;
		protected string subProjectError5;
		protected string subProjectError6;
		protected string subProjectError7;
		protected string subProjectError8;
		protected string subProjectError9;
		#endregion

		#region Goods errors
		/// <summary>
		/// The goods error series declares 0–48 and then 50–53. No field or getter exists for
		/// number 49.
		/// </summary>
		protected string goodsError0;

		protected string goodsError1;

		protected string goodsError2;

		protected string goodsError3;

		protected string goodsError4;

		protected string goodsError5;

		protected string goodsError6;

		protected string goodsError7;

		protected string goodsError8;

		protected string goodsError9;

		protected string goodsError10;

		protected string goodsError11;

		protected string goodsError12;

		protected string goodsError13;

		protected string goodsError14;

		protected string goodsError15;

		protected string goodsError16;

		protected string goodsError17;

		protected string goodsError18;

		protected string goodsError19;

		protected string goodsError20;

		protected string goodsError21;

		protected string goodsError22;

		protected string goodsError23;

		protected string goodsError24;

		protected string goodsError25;

		protected string goodsError26;

		protected string goodsError27;

		protected string goodsError28;

		protected string goodsError29;
		protected string goodsError30;
		protected string goodsError31;
		protected string goodsError32;
		protected string goodsError33;
		protected string goodsError34;
		protected string goodsError35;
		protected string goodsError36;
		protected string goodsError37;
		protected string goodsError38;
		protected string goodsError39;

		protected string goodsError40;

		protected string goodsError41;

		protected string goodsError42;

		protected string goodsError43;

		protected string goodsError44;

		protected string goodsError45;
		protected string goodsError46;
		protected string goodsError47;

		protected string goodsError48;
		/// <summary>
		/// The goods series resumes at 50 after 48. GoodsError50–53 map directly onto these fields.
		/// </summary>
		protected string goodsError50;
		protected string goodsError51;
		protected string goodsError52;
		protected string goodsError53;

		protected string productionOverview;
		protected string consumptionOverview;
		protected string consumptionStatistics;
		protected string manufacturingStatistics;
		/// <summary>
		/// These five overview and statistics headings each have their own getter. None of them is
		/// combined with a period or with goods text by this class.
		/// </summary>
		protected string transportationStatistics;
		protected string type;
		protected string goods;
		protected string goodsCategory;
		protected string commodity;


		protected string editTransportRegistration;
		protected string editConsumption;
		protected string addAnotherCommodity;
		protected string addCommodity;
		protected string signedInfo;
		/// <summary>
		/// registerProduction is read by the getter ReisterProduction, whose spelling stands as
		/// shown. Code that looks for a getter matching this field's name will not find one.
		/// </summary>
		protected string registerProduction;
		protected string editProduction;
		protected string fuel;
		protected string machineUsed;
		protected string duration;
		protected string unsavedCommodityChangesWillBeLost;
		protected string goodsIsNotSelected;
		protected string amountTrailer;
		protected string deliveredClock;
		/// <summary>
		/// amountTrailer, deliveredClock and mileage have getters placed next to the subproject
		/// getters, not beside the other goods texts.
		/// </summary>
		protected string mileage;

		/// <summary>
		/// The commodity error series runs 0–6. commodityError0 is declared after commodityError6,
		/// and its getter comes after CommodityError1, but declaration order has no effect on the
		/// values.
		/// </summary>
		protected string commodityError1;

		protected string commodityError2;

		protected string commodityError3;

		protected string commodityError4;

		protected string commodityError5;

		protected string commodityError6;
		protected string commodityError0;
		/// <summary>
		/// Saved and updated texts are separate fields for each registration kind: consumption,
		/// goods, production and transportation. Setting one never fills the other.
		/// </summary>
		protected string consumptionSaved;
		protected string consumptionUpdated;
		protected string goodsSaved;
		protected string goodsUpdated;
		protected string productionSaved;
		protected string productionUpdated;
		protected string transportationSaved;
		protected string transportationUpdated;

		protected string howeverErrorsWithSignatureOccured;
		protected string howeverErrorsWithImagesOccured;
		/// <summary>
		/// Signature-only, images-only and both-together are three independent texts. Nothing here
		/// joins the first two to make the third, so each subclass has to write the combined text
		/// in full.
		/// </summary>
		protected string howeverErrorsWithImagesAndSignatureOccured;

		protected string stopGPS;
		protected string startGPS;

		/// <summary>
		/// The smart card error series declares 1–12 and 14–16. No field or getter exists for
		/// number 13.
		/// </summary>
		protected string smartCardError1;

		protected string smartCardError2;

		protected string smartCardError3;

		protected string smartCardError4;

		protected string smartCardError5;

		protected string smartCardError6;

		protected string smartCardError7;

		protected string smartCardError8;

		protected string smartCardError9;

		protected string smartCardError10;

		protected string smartCardError11;

		protected string smartCardError12;

		protected string smartCardError14;

		protected string smartCardError15;
		protected string smartCardError16;

		protected string withoutDepartment;
		/// <summary>
		/// The order error series runs 0–15 with no gaps. orderUpdated, declared later, is a
		/// separate confirmation text.
		/// </summary>
		protected string orderError0;

		protected string orderError1;

		protected string orderError2;

		protected string orderError3;

		protected string orderError4;

		protected string orderError5;
		protected string orderError6;
		protected string orderError7;

		protected string orderError8;

		protected string orderError9;
		protected string orderError10;
		protected string orderError11;

		protected string orderError12;
		protected string orderError13;
		protected string orderError14;
		protected string orderError15;
		protected string providedUserIsNotASuperUser;

		/// <summary>
		/// The machines error series runs 0–13. The getters for 0–11 sit together, while
		/// MachinesError12 and 13 are declared much later, next to HelpVideos.
		/// </summary>
		protected string machinesError0;

		protected string machinesError1;

		protected string machinesError2;

		protected string machinesError3;

		protected string machinesError4;

		protected string machinesError5;

		protected string machinesError6;
		protected string machinesError7;

		protected string machinesError8;
		protected string machinesError9;
		protected string machinesError10;
		protected string machinesError11;
		protected string machinesError12;
		protected string machinesError13;
		protected string depot;
		protected string supplier;

		protected string locationFromNotSet;

		/// <summary>
		/// The status error series runs 0–4. Each getter returns its field unchanged.
		/// </summary>
		protected string statusError0;

		protected string statusError1;

		protected string statusError2;

		protected string statusError3;

		protected string statusError4;

		protected string valid;

		protected string expired;
		protected string until;
		/// <summary>
		/// valid, expired, until and registeredBy are plain labels. No date is inserted by this
		/// class, and ValidUntil is a separate field declared later.
		/// </summary>
		protected string registeredBy;

		protected string formTemporarilySaved;
		protected string formSubmitted;

		/// <summary>
		/// The deviation error fields use a lowercase e, while their getters are spelled
		/// DeviationError1 to DeviationError8. The series runs 1–8.
		/// </summary>
		protected string deviationerror1;

		protected string deviationerror2;

		protected string deviationerror3;

		protected string deviationerror4;

		protected string deviationerror5;

		protected string deviationerror6;

		protected string deviationerror7;

		protected string deviationerror8;
		protected string workrouteInstanceComplited;
		protected string deviationReportSaved;

		/// <summary>
		/// The form error series runs 0–9. formError0 and formError1 share no blank line with the
		/// others, but declaration spacing has no effect.
		/// </summary>
		protected string formError0;
		protected string formError1;

		protected string formError2;

		protected string formError3;

		protected string formError4;

		protected string formError5;
		protected string formError6;
		protected string formError7;

		protected string formError8;
		protected string formError9;

		protected string selectProject;
		/// <summary>
		/// selectSubroject is read by the getter SelectSubroject, spelled the same way, so renaming
		/// either one needs both changed together.
		/// </summary>
		protected string selectSubroject;
		protected string selectForms;
		protected string selectSubcategory;
		protected string selectCategory;

		/// <summary>
		/// The weather error series runs 1–5. Each getter returns its field unchanged.
		/// </summary>
		protected string weatherError1;

		protected string weatherError2;

		protected string weatherError3;

		protected string weatherError4;

		protected string weatherError5;

		protected string success;

		protected string errorsWithImagesOccured;

		/// <summary>
		/// The photo bucket error series runs 1–3. The lines that follow are unrelated password and
		/// project texts that happen to sit in the same region.
		/// </summary>
		protected string photoBucketError1;

		protected string photoBucketError2;

		protected string photoBucketError3;
		protected string passwordDoesNotConformPolicy;
		protected string noProjects;
		/// <summary>
		/// The super-user password policy text is a separate field from the plain one above. A
		/// subclass has to set both, because neither getter falls back to the other.
		/// </summary>
		protected string passwordDoesNotConformPolicySuper;
		protected string passwordCannotBeTheSameAsUsername;
		protected string deletingIsNotReady;
		protected string temporarilyFormWithSingMessage;
		protected string orderUpdated;
		#endregion
		protected string feedback;
		protected string noAccessForGuest;

		protected string h, hrs;
		protected string notDone, done;
		protected string settingsHaveBeenChangedRestartNeeded;

		protected string multipleAccountsOnMidaTo;
		protected string validUntil;
		protected string incorrectUsername;

		#region tripLog errors
		/// <summary>
		/// The trip log error series runs 1–20 with no gaps, and each TriplogErrorN getter returns
		/// triplogErrorN.
		/// </summary>
		protected string triplogError1;

		protected string triplogError2;

		protected string triplogError3;

		protected string triplogError4;

		protected string triplogError5;

		protected string triplogError6;

		protected string triplogError7;

		protected string triplogError8;

		protected string triplogError9;

		protected string triplogError10;

		protected string triplogError11;

		protected string triplogError12;

		protected string triplogError13;

		protected string triplogError14;

		protected string triplogError15;

		protected string triplogError16;

		protected string triplogError17;

		protected string triplogError18;

		protected string triplogError19;

		protected string triplogError20;
		#endregion
		protected string lastYear;
		protected string lastMonth;
		protected string last7Days;
		protected string noPhotosInSelection;
		
		/// <summary>
		/// todayShort is a separate field from today. The two getters, Today and TodayShort, never
		/// share a value.
		/// </summary>
		protected string todayShort;
		protected string goOnline, goOffline;
		protected string offlineTime;
		/// <summary>
		/// Four offline texts share one declaration. offlineDaysFormat has a getter of its own, and
		/// the other three are plain texts returned unchanged.
		/// </summary>
		protected string midaToOfflineMode, offlineDaysFormat,offlinePeriodExpired, youNeedToGetOnline;
		protected string offline;
		protected string midaToCouldNotBeSynced, retrySync, goBackOffline;
		protected string noConnectionFound;
		protected string syncErrorsRetrySync;
		protected string impersonationBanned;
		protected string imagesFailedToUploadRetry;

		/// <summary>
		/// Singular and plural are separate fields. The Image and Images getters take no count, so
		/// the caller picks the form.
		/// </summary>
		protected string image, images;

		protected string couldNotStartLocationTracking;
		protected string updateHoursAndKilometers;
		protected string dateChangegUpdateSuggested;

		protected string savingFormatted;

		protected string savingUploadingFormatted;
		protected string consumption;
		protected string production;
		protected string transportation;
		/// <summary>
		/// These are singular nouns. Plural or list texts such as forms and orders are separate
		/// fields declared earlier, and neither form is derived from the other.
		/// </summary>
		protected string form, deviationReport, order, faultReport, workroute;
		protected string uploadingImages;
		protected string howeverErrorsWithEmailsOccured;
		protected string wouldYouLikeToRetry;
		protected string thisMonth;
		protected string thisYear;
		protected string customPeriod;
		protected string product;
		protected string emergencyList;
		protected string currentWeek;
		protected string lastWeek;
		protected string currentDay;
		protected string extras;
		protected string roadReference;
		protected string unknownLocation;
		protected string midaToPrivacyPolicy;
		protected string helpVideos;
		protected string reportSaved;
		protected string reportUpdated;
		protected string previousTwoMonths;
		protected string previousThreeMonths;
		protected string qd;
		protected string rue;
		protected string notUsable;
		/// <summary>
		/// Besides its own getter, this label is the argument of ExternParticipantkError2 and
		/// ExternParticipantkError4. It is distinct from companyName, which only SJAError20
		/// formats, so the two can be worded differently.
		/// </summary>
		protected string company;
		protected string verificationCode;
		protected string externalHoursNormalUserMessage;
		/// <summary>
		/// The normal-user and elevated-user messages are separate fields. Which one is shown is
		/// decided outside this class.
		/// </summary>
		protected string externalHourselevatedUserMessage;
		protected string registrations;
		protected string registration;
		protected string employees;
		protected string employee;
		protected string allSubprojects;
		/// <summary>
		/// Eight texts share one declaration. The singular and plural verb forms are separate
		/// fields, each with its own getter, so the caller has to pick a form to match its count.
		/// </summary>
		protected string need, needs, have, has, theseRegistrationsNeed, thisRegistrationNeeds, youHaveUncheckedAllItems, youHaveUncheckedAllItemsExplanation;
		protected string externalSignatureRemovalNoticeOnChange;
		protected string externalSignatureRemovalNoticeOnDelete;
		/// <summary>
		/// The 14 names on this line and the 10 on the next have no initializer, so they start as
		/// null. Only the 17 names declared from norway to spain start as empty strings.
		/// </summary>
		protected string austria, belgium, bulgaria, croatia, czechRepublic, france, gibraltar, germany, greece, hungary, netherlands, portugal, slovakia, slovenia;
		protected string albania, belarus, bosniaAndHerzegovina, kosovo, macedonia, serbia, switzerland, turkey, moldova, unitedKingdom;
		/// <summary>
		/// Unlike most fields, the country names start as empty strings. A subclass that leaves a
		/// country unset therefore yields "" from its getter rather than null, so lists and labels
		/// built from them never meet a null.
		/// </summary>
		protected string norway = string.Empty;
		protected string ukraine = string.Empty;
		protected string sweden = string.Empty;
		protected string denmark = string.Empty, estonia = string.Empty;

		protected string faroeIslands = string.Empty;

		protected string finland = string.Empty;

		protected string greenland = string.Empty;

		protected string iceland = string.Empty;

		protected string ireland = string.Empty;

		protected string italy = string.Empty;

		protected string latvia = string.Empty;
		protected string lithuania = string.Empty;

		protected string poland = string.Empty;

		protected string romania = string.Empty;


		protected string russia = string.Empty;

		protected string spain = string.Empty;
		protected string automaticallySelected;
		/// <summary>
		/// roadReferenceNotAvailable is separate from roadReference. Their getters are declared far
		/// apart and return each field unchanged.
		/// </summary>
		protected string roadReferenceNotAvailable;

		protected string myCompetences;
		protected string category;
		protected string completionDate;
		protected string notificationDate;
		/// <summary>
		/// These four competence labels each have a getter at the end of the class. No date is
		/// formatted into them here.
		/// </summary>
		protected string expirationDate;

		#region SJA Strings
		/// <summary>
		/// The SJA fields below are labels and format templates. The composed error properties
		/// further down combine them, so the labels should read well when placed inside a sentence.
		/// </summary>
		protected string title, description;
		/// <summary>
		/// potentialHazards is the argument of SubtaskError3 and SJAError8. Both use cannotBeEmpty,
		/// so they produce the same text.
		/// </summary>
		protected string potentialHazards;
		/// <summary>
		/// isNotSetFormat and lengthExceededFormat are composite format strings that receive one
		/// argument as {0}. A placeholder of {1} or higher would make every property that uses them
		/// throw a FormatException.
		/// </summary>
		protected string underControl, isNotSetFormat;
		/// <summary>
		/// responsibleParticipant appears with two templates: isNotSetFormat in SubtaskError5 and
		/// cannotBeEmpty in SJAError11. The same label therefore produces two differently worded
		/// messages. preventiveMeasures feeds SubtaskError6 and SJAError10, which give the same
		/// text.
		/// </summary>
		protected string responsibleParticipant, preventiveMeasures;
		/// <summary>
		/// reasonsForSJA feeds SJAError4 and subtasks feeds SJAError5, both through cannotBeEmpty.
		/// As with the other templates, a null lengthExceededFormat makes string.Format throw
		/// ArgumentNullException on every read of SJAError12–15 and ExternParticipantkError3–4.
		/// </summary>
		protected string reasonsForSJA, subtasks, lengthExceededFormat;
		/// <summary>
		/// responsibleForActivity is formatted with isNotSetFormat in SJAError16, and participants
		/// with cannotBeEmpty in SJAError17. submitterNotInParticipants is returned raw by
		/// SJAError18.
		/// </summary>
		protected string responsibleForActivity, submitterNotInParticipants, participants;
		/// <summary>
		/// underControlConcrete feeds SJAError9 through cannotBeEmpty. It is a separate label from
		/// underControl, which SubtaskError4 uses with isNotSetFormat.
		/// </summary>
		protected string companyName, closedSJACannotBeEdited, underControlConcrete;

		protected string safeJobAnalysis;
		protected string savedFormated;
		protected string subtask;
		protected string newFormatted;
		/// <summary>
		/// These five texts are returned raw by getters declared after the SJA error properties. No
		/// arguments are applied to them in this class.
		/// </summary>
		protected string started;

		/// <summary>
		/// Each composed message is built again on every read, so it always uses the current field
		/// values, even if Init changes them later. If cannotBeEmpty is null, string.Format throws
		/// ArgumentNullException. If title is null, the {0} slot comes out empty. Example:
		/// cannotBeEmpty = "{0} cannot be empty" and title = "Title" gives "Title cannot be empty".
		/// </summary>
		public string SubtaskError1 => string.Format(cannotBeEmpty, title);
		/// <summary>
		/// This gives the same text as SJAError3 and SJAError7, because all three format
		/// description with cannotBeEmpty.
		/// </summary>
		public string SubtaskError2 => string.Format(cannotBeEmpty, description);
		/// <summary>
		/// With potentialHazards = "Hazards" and cannotBeEmpty = "{0} cannot be empty", this yields
		/// "Hazards cannot be empty", the same as SJAError8.
		/// </summary>
		public string SubtaskError3 => string.Format(cannotBeEmpty, potentialHazards);
		/// <summary>
		/// This uses the "is not set" template, not the empty-field one, with underControl as the
		/// argument. Example: isNotSetFormat = "{0} is not set" and underControl = "Under control"
		/// gives "Under control is not set".
		/// </summary>
		public string SubtaskError4 => string.Format(isNotSetFormat, underControl);
		/// <summary>
		/// This formats responsibleParticipant with isNotSetFormat. SJAError11 formats the same
		/// label with cannotBeEmpty, so the two messages differ only in their template.
		/// </summary>
		public string SubtaskError5 => string.Format(isNotSetFormat, responsibleParticipant);
		/// <summary>
		/// This gives the same text as SJAError10: both format preventiveMeasures with
		/// cannotBeEmpty.
		/// </summary>
		public string SubtaskError6 => string.Format(cannotBeEmpty, preventiveMeasures);

		/// <summary>
		/// The external-participant messages reuse the shared name and company labels. Changing
		/// those labels also changes these messages.
		/// </summary>
		public string ExternParticipantkError1 => string.Format(isNotSetFormat, name);
		/// <summary>
		/// This formats company, not companyName. With isNotSetFormat = "{0} is not set" and
		/// company = "Company", it yields "Company is not set".
		/// </summary>
		public string ExternParticipantkError2 => string.Format(isNotSetFormat, company);
		/// <summary>
		/// lengthExceededFormat takes only the field label. Any length limit shown to the user must
		/// be written into the template itself, because no number is passed in.
		/// </summary>
		public string ExternParticipantkError3 => string.Format(lengthExceededFormat, name);
		/// <summary>
		/// With lengthExceededFormat = "{0} is too long" and company = "Company", this yields
		/// "Company is too long". ExternParticipantkError3 gives the same shape with name.
		/// </summary>
		public string ExternParticipantkError4 => string.Format(lengthExceededFormat, company);

		/// <summary>
		/// SJAError0–21 are only composed from the shared templates and labels. Several of them
		/// produce the same text because they format the same label with the same template.
		/// </summary>
		public string SJAError0 => string.Format(cannotBeEmpty, project);
		/// <summary>
		/// This formats the subProject label, the same field that the SubProject getter returns, so
		/// rewording that label rewords this error too.
		/// </summary>
		public string SJAError1 => string.Format(cannotBeEmpty, subProject);
		/// <summary>
		/// This matches SubtaskError1 and SJAError6 exactly, because all three format title with
		/// cannotBeEmpty.
		/// </summary>
		public string SJAError2 => string.Format(cannotBeEmpty, title);
		public string SJAError3 => string.Format(cannotBeEmpty, description);
		public string SJAError4 => string.Format(cannotBeEmpty, reasonsForSJA);
		public string SJAError5 => string.Format(cannotBeEmpty, subtasks);

		/// <summary>
		/// SJAError6–10 repeat the subtask checks: 6 equals SJAError2, 7 equals SJAError3, 8 equals
		/// SubtaskError3, and 10 equals SubtaskError6.
		/// </summary>
		public string SJAError6 => string.Format(cannotBeEmpty, title);
		public string SJAError7 => string.Format(cannotBeEmpty, description);
		public string SJAError8 => string.Format(cannotBeEmpty, potentialHazards);
		public string SJAError9 => string.Format(cannotBeEmpty, underControlConcrete);
		public string SJAError10 => string.Format(cannotBeEmpty, preventiveMeasures);

		public string SJAError11 => string.Format(cannotBeEmpty, responsibleParticipant);
		/// <summary>
		/// SJAError12 and SJAError14 both format title with lengthExceededFormat, and SJAError13
		/// and SJAError15 both format description, so each pair returns identical text.
		/// </summary>
		public string SJAError12 => string.Format(lengthExceededFormat, title);
		public string SJAError13 => string.Format(lengthExceededFormat, description);
		public string SJAError14 => string.Format(lengthExceededFormat, title);
		public string SJAError15 => string.Format(lengthExceededFormat, description);

		/// <summary>
		/// SJAError16 is the only SJA error in the 0–21 range that uses isNotSetFormat.
		/// </summary>
		public string SJAError16 => string.Format(isNotSetFormat, responsibleForActivity);
		public string SJAError17 => string.Format(cannotBeEmpty, participants);
		/// <summary>
		/// These pass the field text through as it is, without formatting. Braces in
		/// submitterNotInParticipants or closedSJACannotBeEdited are shown literally.
		/// </summary>
		public string SJAError18 => submitterNotInParticipants;
		/// <summary>
		/// This uses cannotBeEmpty with name, while ExternParticipantkError1 uses isNotSetFormat
		/// with the same label. The two messages differ only by their template.
		/// </summary>
		public string SJAError19 => string.Format(cannotBeEmpty, name);
		/// <summary>
		/// This uses companyName, not the company label that the external-participant errors use.
		/// </summary>
		public string SJAError20 => string.Format(cannotBeEmpty, companyName);
		/// <summary>
		/// Like SJAError18, this returns the field raw. Any placeholder braces in
		/// closedSJACannotBeEdited reach the caller unformatted.
		/// </summary>
		public string SJAError21 => closedSJACannotBeEdited;

		
		public string SafeJobAnalysis => this.safeJobAnalysis;
		public string SavedFormated => this.savedFormated;
		public string Subtask => subtask;
		public string NewFormatted => this.newFormatted;

		public string Started => this.started;
		/// <summary>
		/// Unlike SubtaskError1–6, SubtaskError7 is not composed from a template. It returns its
		/// own field, which is declared here beside the getter.
		/// </summary>
		protected string subtaskError7;
		public string SubtaskError7 => this.subtaskError7;
		protected string otherReasonDescriptionNotSpecified;
		/// <summary>
		/// SJAError22–24 each return a raw field declared just before them, not a formatted label.
		/// Braces in their texts are therefore not processed.
		/// </summary>
		public string SJAError22 => otherReasonDescriptionNotSpecified;
		protected string inactiveParticipantInList;
		public string SJAError23 => inactiveParticipantInList;
		protected string inactiveResponsibleParticipantInSubtask;
		public string SJAError24 => inactiveResponsibleParticipantInSubtask;
		protected string ended;
		public string Ended => this.ended;
		/// <summary>
		/// allUsers and meAsParticipant sit inside the SJA region, but their getters are declared
		/// after it.
		/// </summary>
		protected string allUsers;
		protected string meAsParticipant;
		#endregion
		protected string customerNumber;
		/// <summary>
		/// Four address labels share one declaration. Each is returned unchanged by its own getter.
		/// </summary>
		protected string address, postalNo, place, orgNumber;

		public string AllUsers => this.allUsers;
		public string MeAsParticipant => this.meAsParticipant;
		public string CustomerNumber => this.customerNumber;
		public string Address => address;
		public string PostalNo => postalNo;
		public string Place => this.place;
		public string OrgNumber => this.orgNumber;


		/// <summary>
		/// The raw template is exposed so callers can format it with their own field label. They
		/// must supply exactly one argument.
		/// </summary>
		public string LengthExceededFormat => lengthExceededFormat;
		/// <summary>
		/// The field and its getter are declared together. The getter keeps the field's spelling
		/// with an added HSE prefix in capitals.
		/// </summary>
		protected string hseHanbookdUnavailableError;
		public string HSEHanbookdUnavailableError => this.hseHanbookdUnavailableError;
		protected string hseHandbookNotPublishedError;
		public string HSEHandbookNotPublishedError => this.hseHandbookNotPublishedError;

		protected string activityCategory;
		public string ActivityCategory => this.activityCategory;

		/// <summary>
		/// Six role names, each with a non-virtual getter just below. A subclass can change them
		/// only by assigning the fields.
		/// </summary>
		protected string user, foreman, projectAdministrator, administrator, guest, subcontractor;
		public string User => this.user;
		public string Foreman => this.foreman;
		public string ProjectAdministrator => this.projectAdministrator;
		public string Administrator => this.administrator;
		public string Guest => this.guest;
		public string Subcontractor => this.subcontractor;

		protected string positiveObservation, improvementSuggestion;
		/// <summary>
		/// Title and Description expose the same fields that the SJA templates format. Rewording
		/// either label changes both the standalone text and every composed error that uses it.
		/// </summary>
		public string Title => this.title;
		public string Description => this.description;
		public string PositiveObservation => this.positiveObservation;
		public string ImprovementSuggestion => this.improvementSuggestion;
		/// <summary>
		/// Three status labels, each returned unchanged by its own getter.
		/// </summary>
		protected string submitted, inProcess, closed;
		public string Submitted => this.submitted;
		public string InProcess => this.inProcess;
		public string Closed => this.closed;


		/// <summary>
		/// The constructor calls the virtual Init, so a subclass override runs before that
		/// subclass's own constructor body. Subclass field initializers have already run at that
		/// point, but anything set in the subclass constructor body has not. Any text Init reads
		/// must therefore come from initializers or statics.
		/// </summary>
		public StringServiceBase()
		{
			Init();
		}

		/// <summary>
		/// The base does nothing here. A subclass that does not override Init leaves every text
		/// null, except the country names, which are "".
		/// </summary>
		public virtual void Init()
		{

		}

		#region [Properties]
		/// <summary>
		/// The virtual getters below can be overridden to compute a text. Getters without virtual
		/// always return their backing field, so for those the subclass can only assign the field.
		/// </summary>
		public virtual string Username { get { return this.username; } }
		public virtual string Password { get { return this.password; } }
		/// <summary>
		/// Login returns the field logIn. The getter name and the field name differ in
		/// capitalisation.
		/// </summary>
		public virtual string Login { get { return this.logIn; } }
		public virtual string UsernameCannotBeEmpty { get { return this.usernameCannotBeEmpty; } }
		public virtual string PasswordCannotBeEmpty { get { return this.passwordCannotBeEmpty; } }
		public virtual string UsernameOrPasswordDoesNotMatch { get { return this.usernameOrPasswordDoesNotMatch; } }
		public virtual string UnexpectedError { get { return this.unexpectedError; } }
		public virtual string LoggingIn { get { return this.loggingIn; } }
		public virtual string Error { get { return this.error; } }
		public virtual string NoInternet { get { return this.noInternet; } }
		public virtual string AreYouSureYouWantToLogOut { get { return this.areYouSureYouWantToLogOut; } }
		public virtual string Yes { get { return this.yes; } }
		public virtual string No { get { return this.no; } }
		public virtual string Ok { get { return this.ok; } }
		public virtual string SignOut { get { return this.signOut; } }
		public virtual string ConnectionPropblems { get { return this.connectionPropblems; } }
		public virtual string Today { get { return this.today; } }
		public virtual string ThisWeek { get { return this.thisWeek; } }
		public virtual string ImagesLast7Days { get { return this.imagesLast7Days; } }
		public virtual string Unprocessed { get { return this.unprocessed; } }
		public virtual string MovementsToday { get { return this.movementsToday; } }
		public virtual string NumberOfTools { get { return this.numberOfTools; } }
		/// <summary>
		/// These short unit labels (hour, minute and the like) are usually shown next to numbers.
		/// Keep them brief so the values still fit.
		/// </summary>
		public virtual string H_Short { get { return this.h_Short; } }
		public virtual string M_Short { get { return this.m_Short; } }
		public virtual string R_Short { get { return this.r_Short; } }
		public virtual string AttestedUnattestedForLast30days { get { return this.attestedUnattestedForLast30days; } }
		public virtual string MyRegisteredWorkhours { get { return this.myRegisteredWorkhours; } }
		public virtual string WageSummaryCurrentMonth { get { return this.wageSummaryCurrentMonth; } }
		public virtual string WorkhourSummaryPerProject { get { return this.workhourSummaryPerProject; } }
		public virtual string WorkhourSummaryPerProjectAdmin { get { return this.workhourSummaryPerProjectAdmin; } }
		public virtual string NewsFromCompany { get { return this.newsFromCompany; } }
		public virtual string NewsFromMidaTo { get { return this.midaToNews; } }
		public virtual string MyShortcuts { get { return this.myShortcuts; } }
		/// <summary>
		/// AttestedHours and UnattestedHours are written as block properties and read their fields
		/// without this, but they behave exactly like the one-line virtual getters around them.
		/// </summary>
		public virtual string AttestedHours
		{
			get { return attestedHours; }
		}
		public virtual string UnattestedHours
		{
			get { return unattestedHours; }
		}

		public virtual string WageSummaryCurrentMonthAdmin { get { return this.wageSummaryCurrentMonthAdmin; } }
		public virtual string TransportedByMeThisWeek { get { return this.transportedByMeThisWeek; } }
		public virtual string TransportedByMeToday { get { return this.transportedByMeToday; } }
		public virtual string WeightInTon { get { return this.weightInTon; } }
		public virtual string NumberOfLoads { get { return this.numberOfLoads; } }
		public virtual string SpaceInCubicMeters { get { return this.spaceInCubicMeters; } }
		public virtual string Machinery { get { return this.machinery; } }
		public virtual string ErrorMessageUnderRepair { get { return this.errorMessageUnderRepair; } }
		public virtual string OverdueService { get { return this.overdueService; } }
		public virtual string ErrorMessagesSubmited { get { return this.errorMessagesSubmited; } }
		public virtual string ErrorMessagesRecieved { get { return this.errorMessagesRecieved; } }
		public virtual string Tools { get { return this.tools; } }
		public virtual string MovedByCompany { get { return this.movedByCompany; } }
		public virtual string MovedByMe { get { return this.movedByMe; } }
		public virtual string MyOrders { get { return this.myOrders; } }
		public virtual string Available { get { return this.available; } }
		public virtual string Orders { get { return this.orders; } }
		public virtual string Week { get { return this.week; } }
		public virtual string Forms { get { return this.forms; } }
		public virtual string MyForms { get { return this.myForms; } }
		public virtual string NotCompleted { get { return this.notCompleted; } }
		public virtual string Completed { get { return this.completed; } }
		public virtual string TemporarilyStored { get { return this.temporarilyStored; } }
		public virtual string SubmittedForms { get { return this.submittedForms; } }
		public virtual string ReplaceWidgetWith { get { return this.replaceWidgetWith; } }

		public virtual string MyProfile { get { return this.myProfile; } }
		public virtual string FillMissingInfoText { get { return this.fillMissingInfoText; } }
		public virtual string WorkhoursSuggestion { get { return workhoursSuggestion; } }
		public virtual string Wage { get { return wage; } }
		public virtual string Name { get { return this.name; } }
		public virtual string Email { get { return this.email; } }
		public virtual string Mobile { get { return this.mobile; } }
		public virtual string Birthdate { get { return this.birthdate; } }
		public virtual string Country { get { return this.country; } }
		public virtual string Language { get { return this.language; } }
		public virtual string ProfilePicture { get { return this.profilePicture; } }
		public virtual string NewPassword { get { return this.newPassword; } }
		public virtual string OldPassword { get { return this.oldPassword; } }
		public virtual string RepeatNewPassword { get { return this.repeatNewPassword; } }

		public virtual string Save { get { return this.save; } }
		public virtual string Cancel { get { return this.cancel; } }
		public virtual string Other { get { return this.other; } }

		public virtual string Prefix { get { return this.prefix; } }
		public virtual string NextOfKin { get { return this.nextOfKin; } }
		public virtual string InformationMissing { get { return this.informationMissing; } }
		public virtual string Kinship { get { return this.kinship; } }
		public virtual string PhoneWork { get { return this.phoneWork; } }
		public virtual string Phone { get { return this.phone; } }
		/// <summary>
		/// To and SmallTo return toText and smallToText, two separate fields, so changing one does
		/// not change the other.
		/// </summary>
		public virtual string To { get { return this.toText; } }
		public virtual string SmallTo { get { return this.smallToText; } }
		public virtual string From { get { return this.fromText; } }
		public virtual string Break { get { return this.breakText; } }
		public virtual string BreakStart { get { return this.breakStartText; } }
		public virtual string EditWorkhoursSuggestions { get { return editWorkhoursSuggestions; } }
		public virtual string TotalHours { get { return this.totalHours; } }
		/// <summary>
		/// This getter is not virtual, unlike its neighbours. Assigning totalWeekHours is the only
		/// way to change the text.
		/// </summary>
		public string TotalWeekHours { get { return this.totalWeekHours; } }
		public virtual string WouldYouCopyThisToOther { get { return wouldYouCopyThisToOther; } }

		/// <summary>
		/// Attention, CannotBeEmpty, DoesNotSeemToBeValid, CannotBeSameAs and PasswordsDoNotMatch
		/// are non-virtual, so a subclass can change them only through their fields.
		/// </summary>
		public string Attention { get { return this.attention; } }
		/// <summary>
		/// This returns the raw cannotBeEmpty template, not a formatted message. A caller that
		/// shows it directly gets any {0} placeholder as written.
		/// </summary>
		public string CannotBeEmpty { get { return this.cannotBeEmpty; } }
		public string DoesNotSeemToBeValid { get { return this.doesNotSeemToBeValid; } }
		public string CannotBeSameAs { get { return this.cannotBeSameAs; } }
		public string PasswordsDoNotMatch { get { return this.passwordsDoNotMatch; } }


		public string Working { get { return this.working; } }

		public virtual string News { get { return this.news; } }
		public virtual string Search { get { return this.search; } }

		public virtual string Settings { get { return this.settings; } }
		public virtual string FontSize { get { return this.fontSize; } }
		public virtual string MediumStandard { get { return this.mediumStandard; } }
		public virtual string Large { get { return this.large; } }
		public virtual string Dashboard { get { return this.dashboard; } }
		public virtual string ResetContent { get { return this.resetContent; } }
		public virtual string RegistrationReminder { get { return this.registrationReminder; } }

		/// <summary>
		/// ChangeCompany is non-virtual, while the getters around it are virtual, so the
		/// change-company text can only be set through its field.
		/// </summary>
		public string ChangeCompany { get { return this.changeCompany; } }
		public virtual string AreYouSureCompanyChange { get { return this.areYouSureCompanyChange; } }
		public virtual string SuperUser { get { return this.superUser; } }
		public virtual string SwitchToSuper { get { return this.switchToSuper; } }
		public virtual string LogInAs { get { return this.logInAs; } }
		public virtual string SwitchUser { get { return this.switchUser; } }
		public virtual string FollowUs { get { return this.followUs; } }
		public virtual string FollowUsOnFaceBook { get { return this.followUsOnFacebook; } }
		public virtual string AreYouSureUserSwitch { get { return this.areYouSureUserSwitch; } }
		public virtual string AlertInformation { get { return this.alertInformation; } }

		public virtual string On
		{
			get
			{
				return this.on;
			}
		}

		public virtual string Off
		{
			get
			{
				return this.off;
			}
		}

		public virtual string SearchForWage { get { return this.searchForWage; } }
		public virtual string AlreadyLoggedInAs { get { return this.alreadyLoggedInAs; } }
		public virtual string NewsFrom { get { return this.newsFrom; } }
		public virtual string ClickToEdit { get { return this.clickToEdit; } }

		public virtual string Reset { get { return this.reset; } }
		/// <summary>
		/// AddNewRegistration is non-virtual, unlike Reset just above it.
		/// </summary>
		public string AddNewRegistration { get { return this.addNewRegistration; } }

		public virtual string Sum { get { return this.sum; } }
		public virtual string SallerySumamry { get { return this.sallerySumamry; } }
		public virtual string AdditionsSummary { get { return this.additionsSummary; } }
		public virtual string UnitAdditionsSummary { get { return this.unitAdditionsSummary; } }
		public virtual string All { get { return this.all; } }
		public virtual string MachineNo { get { return this.machineNo; } }
		public virtual string AbsenceEdit { get { return absenceEdit; } }
		public virtual string HourEdit { get { return this.hourEdit; } }
		public virtual string AbsenceNew { get { return absenceNew; } }
		public virtual string HourNew { get { return this.hourNew; } }

		public virtual string TimeNotReportedForMachine { get { return this.timeNotReportedForMachine; } }
		public virtual string UnsavedMachinesChangesWillBeLost { get { return this.unsavedMachinesChangesWillBeLost; } }
		public virtual string MachineIsNotSelected { get { return this.machineIsNotSelected; } }
		public virtual string NoMachineDriven { get { return this.noMachineDriven; } }
		public virtual string AbsenceSaved { get { return this.absenceSaved; } }
		public virtual string WorkhourSaved { get { return this.workhourSaved; } }
		public virtual string ChangeMachineHours { get { return this.changeMachineHours; } }
		/// <summary>
		/// Each ErrorN getter returns the field of the same number. The numbering has gaps, and a
		/// caller keyed by number finds no property for a missing one.
		/// </summary>
		public string Error0 { get { return this.error0; } }
		public string Error1 { get { return this.error1; } }
		public string Error2 { get { return this.error2; } }
		public string Error3 { get { return this.error3; } }
		public string Error4 { get { return this.error4; } }
		public string Error5 { get { return this.error5; } }
		public string Error6 { get { return this.error6; } }
		public string Error7 { get { return this.error7; } }
		public string Error8 { get { return this.error8; } }
		public string Error9 { get { return this.error9; } }
		public string Error10 { get { return this.error10; } }
		public string Error11 { get { return this.error11; } }
		public string Error12 { get { return this.error12; } }
		public string Error13 { get { return this.error13; } }
		public string Error14 { get { return this.error14; } }
		public string Error15 { get { return this.error15; } }
		public string Error16 { get { return this.error16; } }
		public string Error17 { get { return this.error17; } }
		public string Error18 { get { return this.error18; } }
		public string Error19 { get { return this.error19; } }
		public string Error20 { get { return this.error20; } }
		public string Error21 { get { return this.error21; } }
		public string Error22 { get { return this.error22; } }
		public string Error23 { get { return this.error23; } }
		public string Error24 { get { return this.error24; } }
		public string Error25 { get { return this.error25; } }
		public string Error26 { get { return this.error26; } }
		/// <summary>
		/// Error32 and Error34 are declared between Error26 and Error27. The order has no effect,
		/// because each getter names its own field.
		/// </summary>
		public string Error32 { get { return this.error32; } }
		public string Error34 { get { return this.error34; } }
		public string Error27 { get { return this.error27; } }
		public string Error28 { get { return this.error28; } }
		public string Error30 { get { return this.error30; } }
		public string Error40 { get { return this.error40; } }
		public string Error41 { get { return this.error41; } }
		public string Error42 { get { return this.error42; } }
		public string Error43 { get { return this.error43; } }
		public string Error45 { get { return this.error44; } }
		/// <summary>
		/// The workhour registration errors are kept apart from the plain Error series. Their
		/// numbers fill gaps in that series.
		/// </summary>
		public string WorkhourRegistrationError29 { get { return this.workhourRegistrationError29; } }
		public string WorkhourRegistrationError33 { get { return this.workhourRegistrationError33; } }
		public virtual string RegisterTransportation { get { return this.registerTransportation; } }
		public virtual string RegisterWorkhour { get { return this.registerWorkhour; } }
		public virtual string RegisterConsumptionOfGoods { get { return this.registerConsumptionOfGoods; } }
		public virtual string RegisterProductionOfGoods { get { return this.registerProductionOfGoods; } }

		public virtual string Close { get { return this.close; } }
		public virtual string Warning { get { return this.warning; } }
		public virtual string RegisterNotSaved { get { return this.registerNotSaved; } }
		public virtual string AreYouSureYouWantToCancel { get { return this.areYouSureYouWantToCancel; } }

		/// <summary>
		/// MyHours is the last virtual getter in the class. Every getter after it is non-virtual.
		/// </summary>
		public virtual string MyHours { get { return this.myHours; } }

		/// <summary>
		/// From here on, the getters are expression-bodied and non-virtual, so each text comes only
		/// from its field.
		/// </summary>
		public string SendNewPassword => this.sendNewPassword;
		public string SendSMSCode => this.sendSMSCode;
		public string SMSCode => this.smsCode;

		public string And => this.and;

		public string None => this.none;
		public string HourBankTitle => this.hourBankTitle;
		public string Balance => this.balance;
		public string AvailableOvertime => this.availableOvertime;
		public string AvailableAbsence => this.availableAbsence;
		public string SummaryWeek => this.summaryWeek;

		/// <summary>
		/// CommentsMissing and CommentMissing return separate plural and singular fields. The same
		/// split applies to the two quantity getters below.
		/// </summary>
		public string CommentsMissing => this.commentsMissing;
		public string CommentMissing => this.commentMissing;
		public string QuantityMissing => this.quantityMissing;
		public string QuantitiesMissing => this.quantitiesMissing;
		public string DeleteRegistration => this.deleteRegistration;

		public string Date => this.date;
		public string HourBank => this.hourBank;
		public string DailyWorkAmount => this.dailyWorkAmount;
		public string TypeOfreg => this.typeOfreg;
		public string Department => this.department;
		public string Project => this.project;
		public string SubProject => this.subProject;
		public string Area => this.area;
		public string Activity => this.activity;
		public string SalaryType => this.salaryType;
		public string PerDiem => this.perDiem;
		public string PerDiemComment => this.perDiemComment;
		public string TransferAll => this.transferAll;
		public string Additions => this.additions;
		public string UnitAdditions => this.unitAdditions;
		public string Machines => this.machines;
		public string Number => this.number;
		public string MachineHours => this.machineHours;
		public string MachineCategory => this.machineCategory;
		public string MachineDriven => this.machineDriven;
		public string AddMachineHour => this.addMachineHour;
		public string AddAnotherMachineHour => this.addAnotherMachineHour;
		public string Hours => this.hours;
		public string Comment => this.comment;
		public string SaveChanges => this.saveChanges;
		public string Select => this.select;
		/// <summary>
		/// The getter is named QuantityText instead of Quantity. It reads the quantity field.
		/// </summary>
		public string QuantityText => this.quantity;

		public string CanChangeSettingsInProfile => this.canChangeSettingsInProfile;
		public string HelpMakeMidaToSmarter => this.helpMakeMidaToSmarter;
		public string ItLasts => this.itLasts;
		public string MidaToText => this.midaTo;
		public string TellAboutBreak => this.tellAboutBreak;
		public string Thanks => this.thanks;
		public string UsuallyStartsAt => this.usuallyStartsAt;
		public string WhenDoYouUsuallyEndWorkday => this.whenDoYouUsuallyEndWorkday;
		public string WhenDoYouUsuallyStartWorkday => this.whenDoYouUsuallyStartWorkday;
		public string IncludeWeekends => this.includeWeekends;
		public string HoursPerDay => this.hoursPerDay;
		public string TotalDays => this.totalDays;
		public string SumHours => sumHours;
		public string SeeChangeLog => this.seeChangeLog;

		public string AdminComment => this.adminComment;
		public string Period => this.period;
		public string EditThisRegistration => this.editThisRegistration;
		public string SalaryComment => this.salaryComment;
		public string ReducedHourBank => this.reducedHourBank;
		public string Time => this.time;
		public string Workhours => this.workhours;
		public string AbsenceTotalHours => this.absenceTotalHours;
		/// <summary>
		/// This getter is written as a block, but like its neighbours it is non-virtual and only
		/// returns its field.
		/// </summary>
		public string StartEndDateNotSelected { get { return this.startEndDateNotSelected; } }
		public string HoursPerDayNotSet => hoursPerDayNotSet;
		public string CannotRegisterHourBank => this.cannotRegisterHourBank;

		public string NewSubproject => this.newSubproject;
		public string SubprojectNumber => this.subprojectNumber;
		public string SelectProjectFirst => this.selectProjectFirst;
		public string NoSubprojectsAvailable => this.noSubprojectsAvailable;


		/// <summary>
		/// These three getters sit among the subproject texts, although their fields are declared
		/// with the goods registration fields.
		/// </summary>
		public string AmountTrailer => this.amountTrailer;
		public string Mileage => this.mileage;
		public string DeliveredClock => this.deliveredClock;

		#region Project errors

		/// <summary>
		/// The getters are spelled ProjectErrorN while the fields are spelled projecterrorN in
		/// lower case, so a text search by one spelling misses the other.
		/// </summary>
		public string ProjectError1 => this.projecterror1;
		public string ProjectError2 => this.projecterror2;
		public string ProjectError3 => this.projecterror3;
		public string ProjectError4 => this.projecterror4;
		public string ProjectError5 => this.projecterror5;
		public string ProjectError6 => this.projecterror6;
		public string ProjectError7 => this.projecterror7;
		public string ProjectError8 => this.projecterror8;
		public string ProjectError9 => this.projecterror9;
		public string ProjectError10 => this.projecterror10;
		public string ProjectError11 => this.projecterror11;
		#endregion

		#region Subproject errors
		public string SubProjectError1 => this.subProjectError1;
		public string SubProjectError2 => this.subProjectError2;
		public string SubProjectError3 => this.subProjectError3;
		public string SubProjectError4 => this.subProjectError4;
		public string SubProjectError5 => this.subProjectError5;
		public string SubProjectError6 => this.subProjectError6;
		public string SubProjectError7 => this.subProjectError7;
		public string SubProjectError8 => this.subProjectError8;
		public string SubProjectError9 => this.subProjectError9;
		#endregion

		#region Goods errors
		public string GoodsError0 => this.goodsError0;
		public string GoodsError1 => this.goodsError1;
		public string GoodsError2 => this.goodsError2;
		public string GoodsError3 => this.goodsError3;
		public string GoodsError4 => this.goodsError4;
		public string GoodsError5 => this.goodsError5;
		public string GoodsError6 => this.goodsError6;
		public string GoodsError7 => this.goodsError7;
		public string GoodsError8 => this.goodsError8;
		public string GoodsError9 => this.goodsError9;
		public string GoodsError10 => this.goodsError10;
		public string GoodsError11 => this.goodsError11;
		public string GoodsError12 => this.goodsError12;
		public string GoodsError13 => this.goodsError13;
		public string GoodsError14 => this.goodsError14;
		public string GoodsError15 => this.goodsError15;
		public string GoodsError16 => this.goodsError16;
		public string GoodsError17 => this.goodsError17;
		public string GoodsError18 => this.goodsError18;
		public string GoodsError19 => this.goodsError19;
		public string GoodsError20 => this.goodsError20;
		public string GoodsError21 => this.goodsError21;
		public string GoodsError22 => this.goodsError22;
		public string GoodsError23 => this.goodsError23;
		public string GoodsError24 => this.goodsError24;
		public string GoodsError25 => this.goodsError25;
		public string GoodsError26 => this.goodsError26;
		public string GoodsError27 => this.goodsError27;
		public string GoodsError28 => this.goodsError28;
		public string GoodsError29 => this.goodsError29;
		public string GoodsError30 => this.goodsError30;
		public string GoodsError31 => this.goodsError31;
		public string GoodsError32 => this.goodsError32;
		public string GoodsError33 => this.goodsError33;
		public string GoodsError34 => this.goodsError34;
		public string GoodsError35 => this.goodsError35;
		public string GoodsError36 => this.goodsError36;
		public string GoodsError37 => this.goodsError37;
		public string GoodsError38 => this.goodsError38;
		public string GoodsError39 => this.goodsError39;
		public string GoodsError40 => this.goodsError40;
		public string GoodsError41 => this.goodsError41;
		public string GoodsError42 => this.goodsError42;
		public string GoodsError43 => this.goodsError43;
		public string GoodsError44 => this.goodsError44;
		public string GoodsError45 => this.goodsError45;
		public string GoodsError46 => this.goodsError46;
		public string GoodsError47 => this.goodsError47;
		public string GoodsError48 => this.goodsError48;
		/// <summary>
		/// GoodsError48 is followed directly by GoodsError50. Nothing in the class maps to 49.
		/// </summary>
		public string GoodsError50 => this.goodsError50;
		public string GoodsError51 => this.goodsError51;
		public string GoodsError52 => this.goodsError52;
		public string GoodsError53 => this.goodsError53;
		public string ProductionOverview => this.productionOverview;
		public string ConsumptionOverview => this.consumptionOverview;
		public string ConsumptionStatistics => this.consumptionStatistics;
		public string ManufacturingStatistics => this.manufacturingStatistics;
		public string TransportationStatistics => this.transportationStatistics;
		/// <summary>
		/// A property named Type means that the simple name Type inside this class binds to this
		/// property, so any use of System.Type here has to be written out in full.
		/// </summary>
		public string Type => this.type;
		public string Goods => this.goods;
		public string GoodsCategory => this.goodsCategory;
		/// <summary>
		/// CommodityError1 is declared before CommodityError0. Each getter still reads the field
		/// with its own number.
		/// </summary>
		public string CommodityError1 => this.commodityError1;
		public string CommodityError0 => this.commodityError0;
		public string CommodityError2 => this.commodityError2;
		public string CommodityError3 => this.commodityError3;
		public string CommodityError4 => this.commodityError4;
		public string CommodityError5 => this.commodityError5;
		public string CommodityError6 => this.commodityError6;
		public string Commodity => this.commodity;
		public string EditConsumption => this.editConsumption;
		public string EditTransportRegistration => this.editTransportRegistration;
		/// <summary>
		/// SaveConsumption and ConsumptionSaved read the same field, so both always return the same
		/// text.
		/// </summary>
		public string SaveConsumption => consumptionSaved;
		public string AddAnotherCommodity => this.addAnotherCommodity;
		public string AddCommodity => this.addCommodity;

		public string SignedInfo => this.signedInfo;
		public string EditProduction => this.editProduction;
		/// <summary>
		/// ReisterProduction reads registerProduction, while EditProduction above reads
		/// editProduction. The two getters do not share text.
		/// </summary>
		public string ReisterProduction => this.registerProduction;
		public string Fuel => this.fuel;
		public string MachineUsed => this.machineUsed;
		public string Duration => this.duration;
		public string UnsavedCommodityChangesWillBeLost => this.unsavedCommodityChangesWillBeLost;
		public string GoodsIsNotSelected => this.goodsIsNotSelected;
		/// <summary>
		/// ConsumptionSaved and SaveConsumption both read consumptionSaved, while
		/// ConsumptionUpdated reads a field of its own.
		/// </summary>
		public string ConsumptionUpdated => this.consumptionUpdated;
		public string ConsumptionSaved => this.consumptionSaved;
		public string GoodsUpdated => this.goodsUpdated;
		public string GoodsSaved => this.goodsSaved;

		public string ProductionUpdated => this.productionUpdated;
		public string ProductionSaved => this.productionSaved;

		public string TransportationUpdated => this.transportationUpdated;
		public string TransportationSaved => this.transportationSaved;

		public string HoweverErrorsWithSignatureOccured => this.howeverErrorsWithSignatureOccured;

		public string HoweverErrorsWithImagesOccured => this.howeverErrorsWithImagesOccured;

		public string HoweverErrorsWithImagesAndSignatureOccured => this.howeverErrorsWithImagesAndSignatureOccured;

		public string StopGPS => this.stopGPS;
		public string StartGPS => this.startGPS;
		/// <summary>
		/// SmartCardError12 is followed by SmartCardError14, matching the field declarations.
		/// </summary>
		public string SmartCardError1 => this.smartCardError1;
		public string SmartCardError2 => this.smartCardError2;
		public string SmartCardError3 => this.smartCardError3;
		public string SmartCardError4 => this.smartCardError4;
		public string SmartCardError5 => this.smartCardError5;
		public string SmartCardError6 => this.smartCardError6;
		public string SmartCardError7 => this.smartCardError7;
		public string SmartCardError8 => this.smartCardError8;
		public string SmartCardError9 => this.smartCardError9;
		public string SmartCardError10 => this.smartCardError10;
		public string SmartCardError11 => this.smartCardError11;
		public string SmartCardError12 => this.smartCardError12;
		public string SmartCardError14 => this.smartCardError14;
		public string SmartCardError15 => this.smartCardError15;
		public string SmartCardError16 => this.smartCardError16;
		public string OrderError0 => this.orderError0;
		public string OrderError1 => this.orderError1;
		public string OrderError2 => this.orderError2;
		public string OrderError3 => this.orderError3;
		public string OrderError4 => this.orderError4;
		public string OrderError5 => this.orderError5;
		public string OrderError6 => this.orderError6;
		public string OrderError7 => this.orderError7;
		public string OrderError8 => this.orderError8;
		public string OrderError9 => this.orderError9;
		public string OrderError10 => this.orderError10;
		public string OrderError11 => this.orderError11;
		public string OrderError12 => this.orderError12;
		public string OrderError13 => this.orderError13;
		public string OrderError14 => this.orderError14;
		public string OrderError15 => this.orderError15;
		public string WithoutDepartment => this.withoutDepartment;
		public string ProvidedUserIsNotASuperUser => this.providedUserIsNotASuperUser;
		/// <summary>
		/// The getters for machinesError12 and machinesError13 are declared further down. A search
		/// limited to this block finds only 0–11.
		/// </summary>
		public string MachinesError0 => this.machinesError0;
		public string MachinesError1 => this.machinesError1;
		public string MachinesError2 => this.machinesError2;
		public string MachinesError3 => this.machinesError3;
		public string MachinesError4 => this.machinesError4;
		public string MachinesError5 => this.machinesError5;
		public string MachinesError6 => this.machinesError6;
		public string MachinesError7 => this.machinesError7;
		public string MachinesError8 => this.machinesError8;
		public string MachinesError9 => this.machinesError9;
		public string MachinesError10 => this.machinesError10;
		public string MachinesError11 => this.machinesError11;
		public string Depot => this.depot;
		public string Supplier => this.supplier;
		public string LocationFromNotSet => this.locationFromNotSet;
		public string StatusError0 => this.statusError0;
		public string StatusError1 => this.statusError1;
		public string StatusError2 => this.statusError2;
		public string StatusError3 => this.statusError3;
		public string StatusError4 => this.statusError4;
		public string Valid => this.valid;
		public string Expired => this.expired;
		public string Until => this.until;
		public string RegisteredBy => this.registeredBy;
		public string FormTemporarilySaved => this.formTemporarilySaved;
		public string FormSubmitted => this.formSubmitted;
		/// <summary>
		/// DeviationErrorN reads deviationerrorN, which is spelled with a lowercase e.
		/// </summary>
		public string DeviationError1 => this.deviationerror1;
		public string DeviationError2 => this.deviationerror2;
		public string DeviationError3 => this.deviationerror3;
		public string DeviationError4 => this.deviationerror4;
		public string DeviationError5 => this.deviationerror5;
		public string DeviationError6 => this.deviationerror6;
		public string DeviationError7 => this.deviationerror7;
		public string DeviationError8 => this.deviationerror8;
		public string WorkrouteInstanceComplited => this.workrouteInstanceComplited;
		public string DeviationReportSaved => this.deviationReportSaved;
		public string FormError0 => this.formError0;
		public string FormError1 => this.formError1;
		public string FormError2 => this.formError2;
		public string FormError3 => this.formError3;
		public string FormError4 => this.formError4;
		public string FormError5 => this.formError5;
		public string FormError6 => this.formError6;
		public string FormError7 => this.formError7;
		public string FormError8 => this.formError8;
		public string FormError9 => this.formError9;

		public string SelectProject => this.selectProject;
		public string SelectSubroject => this.selectSubroject;
		public string SelectForms => this.selectForms;
		public string SelectSubcategory => this.selectSubcategory;
		public string SelectCategory => this.selectCategory;
		public string WeatherError1 => this.weatherError1;
		public string WeatherError2 => this.weatherError2;
		public string WeatherError3 => this.weatherError3;
		public string WeatherError4 => this.weatherError4;
		public string WeatherError5 => this.weatherError5;
		/// <summary>
		/// ErrorsWithImagesOccured and HoweverErrorsWithImagesOccured read different fields, so a
		/// subclass must set both wordings.
		/// </summary>
		public string ErrorsWithImagesOccured => this.errorsWithImagesOccured;
		public string Success => this.success;
		public string PhotoBucketError1 => this.photoBucketError1;
		public string PhotoBucketError2 => this.photoBucketError2;
		public string PhotoBucketError3 => this.photoBucketError3;
		public string NoProjects => this.noProjects;
		public string TemporarilyFormWithSingMessage => this.temporarilyFormWithSingMessage;
		public string OrderUpdated => orderUpdated;
		#endregion
		public string PasswordDoesNotConformPolicy => this.passwordDoesNotConformPolicy;
		public string PasswordDoesNotConformPolicySuper => this.passwordDoesNotConformPolicySuper;
		/// <summary>
		/// Each password policy message reads its own field. The super-user policy getter does not
		/// fall back to the plain one.
		/// </summary>
		public string PasswordCannotBeTheSameAsUsername => this.passwordCannotBeTheSameAsUsername;
		public string RegistrarionTimeHasBeeenChanged => this.registrarionTimeHasBeeenChanged;
		public string DeletingIsNotReady => this.deletingIsNotReady;
		public string Feedback => this.feedback;
		public string NoAccessForGuest => this.noAccessForGuest;
		/// <summary>
		/// H and Hrs are separate from H_Short. Each reads its own field, so a subclass must set
		/// all of them for every hour label to appear.
		/// </summary>
		public string H => this.h;
		public string Hrs => this.hrs;
		/// <summary>
		/// NotDone and Done read fields that are separate from notCompleted and completed, so the
		/// two status pairs can be worded independently.
		/// </summary>
		public string NotDone => this.notDone;
		public string Done => this.done;
		public string SettingsHaveBeenChangedRestartNeeded => this.settingsHaveBeenChangedRestartNeeded;
		public string MultipleAccountsOnMidaTo => this.multipleAccountsOnMidaTo;
		public string IncorrectUsername => this.incorrectUsername;
		public string ValidUntil => this.validUntil;

		#region triplog error strings
		public string TriplogError1 => this.triplogError1;
		public string TriplogError2 => this.triplogError2;
		public string TriplogError3 => this.triplogError3;
		public string TriplogError4 => this.triplogError4;
		public string TriplogError5 => this.triplogError5;
		public string TriplogError6 => this.triplogError6;
		public string TriplogError7 => this.triplogError7;
		public string TriplogError8 => this.triplogError8;
		public string TriplogError9 => this.triplogError9;
		public string TriplogError10 => this.triplogError10;
		public string TriplogError11 => this.triplogError11;
		public string TriplogError12 => this.triplogError12;
		public string TriplogError13 => this.triplogError13;
		public string TriplogError14 => this.triplogError14;
		public string TriplogError15 => this.triplogError15;
		public string TriplogError16 => this.triplogError16;
		public string TriplogError17 => this.triplogError17;
		public string TriplogError18 => this.triplogError18;
		public string TriplogError19 => this.triplogError19;
		public string TriplogError20 => this.triplogError20;
		#endregion
		public string Last7Days => this.last7Days;
		public string LastMonth => this.lastMonth;
		public string LastYear => this.lastYear;
		public string NoPhotosInSelection => this.noPhotosInSelection;
		/// <summary>
		/// TodayShort reads todayShort, never today, even when only one of them has been set.
		/// </summary>
		public string TodayShort => this.todayShort;
		public string GoOnline => this.goOnline;
		public string GoOffline => this.goOffline;
		public string OfflineTime => this.offlineTime;

		public string MidaToOfflineMode => this.midaToOfflineMode;

		/// <summary>
		/// offlineDaysFormat is a template. The caller supplies the day count, so the subclass text
		/// needs a matching placeholder.
		/// </summary>
		public string OfflineDaysFormat => this.offlineDaysFormat;

		public string OfflinePeriodExpired => this.offlinePeriodExpired;

		public string YouNeedToGetOnline => this.youNeedToGetOnline;

		public string Offline => this.offline;

		public string MidaToCouldNotBeSynced => this.midaToCouldNotBeSynced;

		public string RetrySync => this.retrySync;

		public string GoBackOffline => this.goBackOffline;

		public string NoConnectionFound => this.noConnectionFound;
		public string SyncErrorsRetrySync => this.syncErrorsRetrySync;
		public string ImpersonationBanned => this.impersonationBanned;
		/// <summary>
		/// Image and Images read separate singular and plural fields.
		/// </summary>
		public string Image => this.image;
		public string Images => this.images;

		public string ImagesFailedToUploadRetry => this.imagesFailedToUploadRetry;

		public string CouldNotStartLocationTracking => this.couldNotStartLocationTracking;
		public string UpdateHoursAndKilometers => this.updateHoursAndKilometers;
		public string DateChangegUpdateSuggested => this.dateChangegUpdateSuggested;
		/// <summary>
		/// These "Formatted" texts are templates. The callers pass the arguments, which are not
		/// shown here, and the placeholders must match what the callers pass.
		/// </summary>
		public string SavingFormatted => this.savingFormatted;
		public string SavingUploadingFormatted => this.savingUploadingFormatted;
		public string UploadingImages => this.uploadingImages;
		public string Consumption => this.consumption;
		public string Production => this.production;
		public string Transportation => this.transportation;
		public string Form => this.form;
		public string DeviationReport => this.deviationReport;
		public string Order => this.order;
		public string FaultReport => this.faultReport;
		public string Workroute => this.workroute;
		/// <summary>
		/// ThisMonth and ThisYear read their fields without this, which behaves the same as the
		/// this-qualified getters around them.
		/// </summary>
		public string ThisMonth => thisMonth;
		public string ThisYear => thisYear;
		public string CustomPeriod => this.customPeriod;

		public string HoweverErrorsWithEmailsOccured => this.howeverErrorsWithEmailsOccured;
		public string WouldYouLikeToRetry => this.wouldYouLikeToRetry;
		public string Product => this.product;

		public string EmergencyList => emergencyList;
		public string LastWeek => this.lastWeek;
		public string CurrentWeek => this.currentWeek;
		public string CurrentDay => this.currentDay;
		public string Extras => this.extras;

		/// <summary>
		/// RoadReference reads roadReference. RoadReferenceNotAvailable, further down, reads a
		/// separate field.
		/// </summary>
		public string RoadReference => roadReference;
		public string UnknownLocation => unknownLocation;
		public string MidaToPrivacyPolicy => this.midaToPrivacyPolicy;
		public string HelpVideos => helpVideos;
		/// <summary>
		/// These two getters complete the machines error series whose other getters, 0–11, are
		/// declared earlier.
		/// </summary>
		public string MachinesError12 => machinesError12;
		public string MachinesError13 => machinesError13;
		public string ReportSaved => this.reportSaved;
		public string ReportUpdated => this.reportUpdated;
		public string PreviousTwoMonths => this.previousTwoMonths;
		public string PreviousThreeMonths => this.previousThreeMonths;

		/// <summary>
		/// QD and RUE are returned exactly as the subclass sets them.
		/// </summary>
		public string QD => this.qd;
		public string RUE => this.rue;

		public string NotUsable => this.notUsable;

		/// <summary>
		/// Company returns the same field that ExternParticipantkError2 and
		/// ExternParticipantkError4 format, so changing it changes all three.
		/// </summary>
		public string Company => this.company;

		public string VerificationCode => this.verificationCode;

		public string ExternalHoursNormalUserMessage => this.externalHoursNormalUserMessage;

		public string ExternalHourselevatedUserMessage => this.externalHourselevatedUserMessage;

		/// <summary>
		/// Registrations and Registration read separate plural and singular fields, and so do
		/// Employees and Employee below.
		/// </summary>
		public string Registrations => this.registrations;

		public string Registration => this.registration;

		public string Employees => this.employees;

		public string Employee => this.employee;

		public string AllSubprojects => this.allSubprojects;

		/// <summary>
		/// Need, Needs, Have and Has return bare verb forms. Any sentence built from them is
		/// assembled outside this class.
		/// </summary>
		public string Need => this.need;

		public string Needs => this.needs;

		public string Have => this.have;

		public string Has => this.has;

		/// <summary>
		/// ThisRegistrationNeeds and TheseRegistrationsNeed are singular and plural variants read
		/// from separate fields.
		/// </summary>
		public string ThisRegistrationNeeds => this.thisRegistrationNeeds;

		public string TheseRegistrationsNeed => this.theseRegistrationsNeed;

		public string YouHaveUncheckedAllItems => this.youHaveUncheckedAllItems;

		public string YouHaveUncheckedAllItemsExplanation => this.youHaveUncheckedAllItemsExplanation;

		/// <summary>
		/// The change and delete notices are separate fields, each returned unchanged.
		/// </summary>
		public string ExternalSignatureRemovalNoticeOnChange => this.externalSignatureRemovalNoticeOnChange;

		public string ExternalSignatureRemovalNoticeOnDelete => this.externalSignatureRemovalNoticeOnDelete;

		/// <summary>
		/// The country getters are in alphabetical order, while their fields are declared in
		/// separate groups. Adding a country needs a field, a getter, and a value in each subclass,
		/// or the getter returns "" or null, depending on which field group it was added to.
		/// </summary>
		public string Albania => this.albania;

		/// <summary>
		/// Austria belongs to the uninitialised country group, so it returns null until a subclass
		/// assigns the field.
		/// </summary>
		public string Austria => this.austria;

		public string Belgium => this.belgium;

		public string Belarus => this.belarus;

		public string BosniaAndHerzegovina => this.bosniaAndHerzegovina;

		public string Bulgaria => this.bulgaria;

		public string Croatia => this.croatia;

		public string CzechRepublic => this.czechRepublic;

		/// <summary>
		/// Denmark belongs to the group initialised to string.Empty, so it returns "" when a
		/// subclass leaves it unset.
		/// </summary>
		public string Denmark => this.denmark;


		public string Estonia => this.estonia;


		public string FaroeIslands => this.faroeIslands;


		public string Finland => this.finland;


		public string France => this.france;


		public string Germany => this.germany;


		public string Gibraltar => this.gibraltar;


		public string Greece => this.greece;


		public string Greenland => this.greenland;


		public string Hungary => this.hungary;


		public string Iceland => this.iceland;


		public string Ireland => this.ireland;


		public string Italy => this.italy;


		public string Kosovo => this.kosovo;


		public string Latvia => this.latvia;


		public string Lithuania => this.lithuania;


		public string Macedonia => this.macedonia;


		public string Moldova => this.moldova;


		public string Netherlands => this.netherlands;


		public string Norway => this.norway;


		public string Poland => this.poland;


		public string Portugal => this.portugal;


		public string Romania => this.romania;


		public string Russia => this.russia;


		public string Serbia => this.serbia;


		public string Slovakia => this.slovakia;


		public string Slovenia => this.slovenia;


		public string Spain => this.spain;


		public string Sweden => this.sweden;


		public string Switzerland => this.switzerland;


		public string Turkey => this.turkey;


		public string Ukraine => this.ukraine;


		/// <summary>
		/// UnitedKingdom belongs to the uninitialised group and returns null when unset, unlike
		/// Ukraine just above it, which returns "".
		/// </summary>
		public string UnitedKingdom => this.unitedKingdom;

		public string AutomaticallySelected => this.automaticallySelected;

		public string RoadReferenceNotAvailable => this.roadReferenceNotAvailable;

		public string MyCompetences => this.myCompetences;

		public string Category => this.category;

		public string CompletionDate => this.completionDate;

		public string NotificationDate => this.notificationDate;

		/// <summary>
		/// ExpirationDate is the last getter in the class. Like the other competence labels, it
		/// returns its field with no date inserted.
		/// </summary>
		public string ExpirationDate => this.expirationDate;
		#endregion
	}
}
