/*
 * Holds a user's editable profile, two next-of-kin contacts and the fields of a password change,
 * and raises property-change notifications through BindableBase so views can bind to it. When
 * Tracking is on, setters of the profile fields mark the profile as changed. Derived display
 * values such as PhoneDisplay and the next-of-kin headers are announced again whenever a field
 * they read changes. ProfileInfoChanged and ImageChanged compare against another copy, such as one
 * made by Clone. ValidateProfile and ValidatePassword report the first rule that fails, and two
 * methods serialize either the profile or just the password pair.
 */
using Newtonsoft.Json;
using System;
using MidaTo.Shared.Helpers;
using System.Text.RegularExpressions;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models
{
    public class UserProfile : BindableBase, ICloneable
    {
        public UserProfile()
        {
            PasswordExpanded = false;
        }

        /// <summary>
        /// When true, the setters of name, phone, prefix, birth date, email, language and the
        /// next-of-kin fields set profileInfoChanged; it is false for every new instance, including
        /// clones.
        /// </summary>
        [JsonIgnore]
        public bool Tracking
        {
            get { return tracking; }
            set { tracking = value; }
        }

        private bool tracking = false;
        private bool profileInfoChanged = false;
        private string name = null;
        private string phoneNumber = null;
        private DateTime birthDate = DateTime.MinValue;
        private string stringDate = null;
        private string phonePrefixStr = null;
        private string langCode = null;
        private int? phonePrefix = null;
        /// <summary>
        /// -1 means no image; otherwise the hash of the current byte array. Arrays use the default
        /// object hash, so the value follows the array instance, not its contents.
        /// </summary>
        private int imageHash = -1;
        private byte[] imageBytes;
        private string email;
        /// <summary>
        /// True if any compared field differs, using culture-sensitive, case-sensitive string
        /// comparison; null and empty count as different, so a field going from null to "" reports
        /// a change. Ids, group, department, role, employee numbers, image and passwords are not
        /// compared; two null prefixes are equal.
        /// </summary>
        public bool ProfileInfoChanged(ref UserProfile other)
        {
            return (string.Compare(name, other.name, false) != 0) ||
                   (string.Compare(email, other.email, false) != 0) ||
                   (string.Compare(phoneNumber, other.phoneNumber, false) != 0) ||
                   (DateTime.Compare(birthDate, other.birthDate) != 0) ||
                   (string.Compare(langCode, other.langCode, false) != 0) ||
                   (string.Compare(kinName, other.kinName, false) != 0) ||
                   (string.Compare(kinPhone, other.kinPhone, false) != 0) ||
                   (string.Compare(kinPhoneWork, other.kinPhoneWork, false) != 0) ||
                   (string.Compare(kinRelation, other.kinRelation, false) != 0) ||
                   (string.Compare(kin2Name, other.kin2Name, false) != 0) ||
                   (string.Compare(kin2Phone, other.kin2Phone, false) != 0) ||
                   (string.Compare(kin2PhoneWork, other.kin2PhoneWork, false) != 0) ||
                   (string.Compare(kin2Relation, other.kin2Relation, false) != 0) ||
                   !phonePrefix.Equals(other.phonePrefix);
        }
        /// <summary>
        /// True only when the hash differs and this profile has bytes, so removing the image never
        /// counts as a change. A clone shares the same array and therefore the same hash, so it
        /// compares equal until a new array is assigned.
        /// </summary>
        public bool ImageChanged(ref UserProfile other)
        {
            return !imageHash.Equals(other.imageHash) && ImageBytes != null;
        }

        /// <summary>
        /// Any one non-empty field counts as a requested change, even if the other two are blank;
        /// ValidatePassword then reports which one is missing.
        /// </summary>
        public bool PasswordChanged()
        {
            return !string.IsNullOrEmpty(OldPassword) || !string.IsNullOrEmpty(NewPassword) || !string.IsNullOrEmpty(ConfirmNewPassword);
        }

        [JsonIgnore]
        public byte[] ImageBytes
        {
            get
            {
                return imageBytes;
            }
            set
            {
                SetProperty(ref imageBytes, value);
                // Recomputed on every set so ImageChanged sees the new array; assigning null
                // resets it to -1.
                imageHash = imageBytes == null ? -1: imageBytes.GetHashCode();
            }
        }
        public int GroupId { get; set; }
        public int DepartmentId { get; set; }
        public string Id { get; set; }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref name, value);
                if (tracking)
                    profileInfoChanged = true;
            }
        }

        /// <summary>
        /// Phone number, should not include the prefix
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                return phoneNumber;
            }
            set
            {
                SetProperty(ref phoneNumber, value);
                // PhoneDisplay is built from phoneNumber and phonePrefix, so bindings are told to
                // read it again.
                OnPropertyChanged("PhoneDisplay");

                if (tracking)
                    profileInfoChanged = true;
            }
        }

        /// <summary>
        /// The parsed birth date; DateTime.MinValue means unknown. Setting a real date rewrites the
        /// text in stringDate, while setting MinValue leaves the previous text untouched.
        /// </summary>
        [JsonIgnore]
        public DateTime ActualBirthDate
        {
            get
            {
                return birthDate;
            }
            set
            {
                SetProperty(ref birthDate, value);

                suppressDateChange = true;
                if (birthDate != DateTime.MinValue)
                    stringDate = birthDate.ToString("dd.MM.yyyy");
                suppressDateChange = false;

                if (tracking)
                    profileInfoChanged = true;
            }
        }
        bool suppressDateChange = false;
        /// <summary>
        /// The text form used in JSON. Setting it stores the text, then parses day, month and year
        /// and assigns ActualBirthDate, which on success rewrites the text in dd.MM.yyyy form.
        /// Example: "24/12/1985" splits into 24, 12 and 1985, gives 24 December 1985, and the
        /// stored text becomes "24.12.1985". Empty text, a part count other than three, non-numeric
        /// parts or an impossible date such as 31.02.2000 all give MinValue.
        /// </summary>
        [JsonProperty("BirthDate")]
        public string BirthDate
        {
            get
            {
                return stringDate;
            }
            set
            {
                stringDate = value;
                if (!suppressDateChange)
                {
                    if (!string.IsNullOrEmpty(stringDate))
                    {
                        char sep = '.';
                        // A comma takes precedence over a slash if both appear; text containing
                        // neither is split on dots.
                        if (stringDate.Contains(","))
                            sep = ',';
                        else if (stringDate.Contains("/"))
                            sep = '/';
                        var parts = stringDate.Split(sep);
                        if (parts.Length == 3)
                        {
                            try
                            {
                                // parts[2] is the year and parts[0] the day, so the text must be
                                // day first; a month of 13 or a day past the month's end makes the
                                // constructor throw, and the catch turns that into MinValue.
                                ActualBirthDate = new System.DateTime(Convert.ToInt32(parts[2]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[0]));
                            }
                            catch
                            {
                                ActualBirthDate = DateTime.MinValue;
                            }
                        }
                        else
                        {
                            ActualBirthDate = DateTime.MinValue;
                            return;
                        }
                    }
                    else
                        ActualBirthDate = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Numeric prefix placed after the plus sign in PhoneDisplay; only values above zero are
        /// shown.
        /// </summary>
        public int? PhonePrefix
        {
            get
            {
                return phonePrefix;
            }
            set
            {
                SetProperty(ref phonePrefix, value);
                OnPropertyChanged("PhoneDisplay");

                if (tracking)
                    profileInfoChanged = true;
            }
        }

        [JsonIgnore]
        public string PhonePrefixStr
        {
            get { return phonePrefixStr; }
            set
            {
                phonePrefixStr = value;
                // Text that is not a whole number clears the prefix, as does an empty or null
                // string.
                int parsedPrefix;
                if (!string.IsNullOrEmpty(phonePrefixStr) && int.TryParse(phonePrefixStr, out parsedPrefix))
                    PhonePrefix = parsedPrefix;
                else
                    PhonePrefix = null;
            }
        }

        /// <summary>
        /// Null when no number is stored, even if a prefix is set. Example: prefix 47 and number
        /// 12345678 give "+4712345678"; a null, zero or negative prefix gives "+12345678".
        /// </summary>
        [JsonIgnore]
        public string PhoneDisplay
        {
            get
            {
                string preDisplay = string.Empty;
                if (phonePrefix > 0)
                    preDisplay = phonePrefix.ToString();

                if (!string.IsNullOrEmpty(phoneNumber))
                    return string.Format("+{0}{1}", preDisplay, phoneNumber);

                return null;
            }
        }
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                SetProperty(ref email, value);
                if (tracking)
                    profileInfoChanged = true;
            }
        }

        [JsonIgnore]
        public string CompanyName { get; set; }
        /// <summary>
        /// Role and the employee numbers have plain setters, so they raise no notification and do
        /// not set profileInfoChanged.
        /// </summary>
        public string Role { get; set; }

        // For user's information
        public string EmployeeNo { get; set; }
        public string ExternalEmployeeNo { get; set; }

        public string LanguageCode
        {
            get
            {
                return langCode;
            }
            set
            {
                SetProperty(ref langCode, value);
                if (tracking)
                    profileInfoChanged = true;
            }
        }

        [JsonIgnore]
        public string Language { get; set; }

        // Next of Kin (NOK)
        public string NextOfKinName
        {
            get
            {
                return kinName;
            }
            set
            {
                SetProperty(ref kinName, value);
                // The header shows the name only when name, relation and private phone are all
                // filled, so each of those three setters announces it again; the work phone does
                // not affect it.
                OnPropertyChanged("NextOfKinOneHeader");

                if (tracking)
                    profileInfoChanged = true;
            }
        }
        public string NextOfKinPhonePrivate
        {
            get
            {
                return kinPhone;
            }
            set
            {
                SetProperty(ref kinPhone, value);
                OnPropertyChanged("NextOfKinOneHeader");

                if (tracking)
                    profileInfoChanged = true;
            }
        }

        public string NextOfKinPhoneWork
        {
            get
            {
                return kinPhoneWork;
            }
            set
            {
                SetProperty(ref kinPhoneWork, value);
                if (tracking)
                    profileInfoChanged = true;
            }
        }

        public string NextOfKinRelation
        {
            get
            {
                return kinRelation;
            }
            set
            {
                SetProperty(ref kinRelation, value);
                OnPropertyChanged("NextOfKinOneHeader");

                if (tracking)
                    profileInfoChanged = true;
            }
        }

        [JsonIgnore]
        public bool NextOfKinInfoMissing
        {
            get { return string.IsNullOrEmpty(NextOfKinName) || string.IsNullOrEmpty(NextOfKinRelation) || string.IsNullOrEmpty(NextOfKinPhonePrivate); }
        }

        // Next of Kin 2 (NOK2)
        public string NextOfKin2Name
        {
            get
            {
                return kin2Name;
            }
            set
            {
                SetProperty(ref kin2Name, value);
                // Same rule as the first contact: name, relation and private phone feed
                // NextOfKinTwoHeader.
                OnPropertyChanged("NextOfKinTwoHeader");

                if (tracking)
                    profileInfoChanged = true;
            }
        }
        public string NextOfKin2PhonePrivate
        {
            get
            {
                return kin2Phone;
            }
            set
            {
                SetProperty(ref kin2Phone, value);
                OnPropertyChanged("NextOfKinTwoHeader");

                if (tracking)
                    profileInfoChanged = true;
            }
        }
        public string NextOfKin2PhoneWork
        {
            get
            {
                return kin2PhoneWork;
            }
            set
            {
                SetProperty(ref kin2PhoneWork, value);
                if (tracking)
                    profileInfoChanged = true;
            }
        }
        public string NextOfKin2Relation
        {
            get
            {
                return kin2Relation;
            }
            set
            {
                SetProperty(ref kin2Relation, value);
                OnPropertyChanged("NextOfKinTwoHeader");

                if (tracking)
                    profileInfoChanged = true;
            }
        }

        [JsonIgnore]
        public bool NextOfKin2InfoMissing
        {
            get { return string.IsNullOrEmpty(NextOfKin2Name) || string.IsNullOrEmpty(NextOfKin2Relation) || string.IsNullOrEmpty(NextOfKin2PhonePrivate); }
        }

        [JsonIgnore]
        public bool NeedMoreInfo
        {
            get
            {
                return NextOfKinInfoMissing || NextOfKin2InfoMissing || string.IsNullOrEmpty(email);
            }
        }
        private bool passwordExpanded;

        [JsonIgnore]
        public bool PasswordExpanded
        {
            get
            {
                return passwordExpanded;
            }
            set
            {
                SetProperty(ref passwordExpanded, value);
            }
        }
        /// <summary>
        /// The three password fields are marked JsonIgnore, so ToUserProfileJson never includes
        /// them; only ToPasswodJson sends old and new.
        /// </summary>
        private string oldPassword;
        private string newPassword;
        private string confirmPassword;
        private string kinName;
        private string kinRelation;
        private string kinPhone;
        private string kinPhoneWork;
        private string kin2Name;
        private string kin2Relation;
        private string kin2Phone;
        private string kin2PhoneWork;

        [JsonIgnore]
        public string OldPassword
        {
            get
            {
                return oldPassword;
            }
            set
            {
                SetProperty(ref oldPassword, value);
            }
        }
        [JsonIgnore]
        public string NewPassword
        {
            get
            {
                return newPassword;
            }
            set
            {
                SetProperty(ref newPassword, value);
            }
        }
        [JsonIgnore]
        public string ConfirmNewPassword
        {
            get
            {
                return confirmPassword;
            }
            set
            {
                SetProperty(ref confirmPassword, value);
            }
        }

        [JsonIgnore]
        public string NextOfKinOneHeader
        {
            get
            {
                string val = ViewModelBase.StringService.InformationMissing;
                if (!NextOfKinInfoMissing)
                    val = NextOfKinName;

                return string.Format(ViewModelBase.StringService.NextOfKin, val);
            }
        }

        [JsonIgnore]
        public string NextOfKinTwoHeader
        {
            get
            {
                string val = ViewModelBase.StringService.InformationMissing;
                if (!NextOfKin2InfoMissing)
                    val = NextOfKin2Name;

                return string.Format(ViewModelBase.StringService.NextOfKin, val);
            }
        }

        bool ValidateEMail()
        {
            var pattern = "[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?";
            Match m = Regex.Match(email, pattern);

            bool valid = true;
            int atCount = 0;
            // Stops at the first space or at a second @; either one makes the address invalid.
            for (int i = 0; i < email.Length; i++)
            {
                var c = email[i];
                if (c == '@')
                    atCount++;

                // No blank characters
                if (c == ' ')
                {
                    valid = false;
                    break;
                }

                // Only one @
                if (atCount > 1)
                {
                    valid = false;
                    break;
                }
            }

            // There has to be an @
            if (atCount == 0)
                valid = false;

            return m.Success && valid;
        }
        /// <summary>
        /// Creates result if null, resets it, and stops at the first failing rule: name present,
        /// email present, email format, phone length, birth date not in the future. A passing
        /// profile leaves Valid true and Error null; Code keeps the value 1000 set by Reset on
        /// every path.
        /// </summary>
        public void ValidateProfile(ref ValidationResult result)
        {
            if (result == null)
                result = new ValidationResult();

            result.Reset();

            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Name);
                return;
            }

            if (string.IsNullOrEmpty(email) || string.IsNullOrWhiteSpace(email))
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.Email);
                return;
            }

            if (!ValidateEMail())
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Email);
                return;
            }

            // Only the length is checked, and the prefix is stored separately so it is not
            // counted; a blank number passes. Example: 17 digits fail, 16 pass.
            if (!string.IsNullOrWhiteSpace(phoneNumber) && phoneNumber.Length > 16)
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Mobile);
                return;
            }

            // MinValue means no birth date was given, so the check is skipped.
            if (birthDate != DateTime.MinValue)
            {
                // if not birthday today or earlier
                var timeSpan = birthDate.Subtract(DateTime.Today);
                // Compared with midnight today, so today's date gives 0 days and passes, while
                // tomorrow gives 1 and fails.
                if (timeSpan.TotalDays > 0)
                {
                    result.Valid = false;
                    result.Error = string.Format(ViewModelBase.StringService.DoesNotSeemToBeValid, ViewModelBase.StringService.Birthdate);
                    return;
                }
            }
        }
        /// <summary>
        /// The rules run in order: all three fields present, new differs from old ignoring case,
        /// confirm matches new case-sensitively, new differs from the username case-sensitively, then
        /// PasswordHelper's rules.
        /// </summary>
        public void ValidatePassword(ref ValidationResult result)
        {
            if (result == null)
                result = new ValidationResult();

            result.Reset();

            if (string.IsNullOrEmpty(oldPassword) || string.IsNullOrWhiteSpace(oldPassword))
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.OldPassword);
                return;
            }
            if (string.IsNullOrEmpty(newPassword) || string.IsNullOrWhiteSpace(newPassword))
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.NewPassword);
                return;
            }

            if (string.IsNullOrEmpty(confirmPassword) || string.IsNullOrWhiteSpace(confirmPassword))
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.CannotBeEmpty, ViewModelBase.StringService.RepeatNewPassword);
                return;
            }

            if (string.Compare(oldPassword, newPassword, true) == 0)
            {
                result.Valid = false;
                result.Error = string.Format(ViewModelBase.StringService.CannotBeSameAs, ViewModelBase.StringService.NewPassword, ViewModelBase.StringService.OldPassword);
                return;
            }

            if (string.Compare(confirmPassword, newPassword, false) != 0)
            {
                result.Valid = false;
                result.Error = ViewModelBase.StringService.PasswordsDoNotMatch;
                return;
            }

            // Reads the signed-in user from the Settings singleton, so a user must be loaded there
            // before this runs.
            Models.UserObject.User user = MidaTo.Shared.Settings.Instance.UserObject.User;
            if (string.Compare(newPassword, user.Username) == 0)
            {
                result.Valid = false;
                result.Error = ViewModelBase.StringService.PasswordCannotBeTheSameAsUsername;
                return;
            }
            // A user whose Role is 5 passes true as supressMinLength. newPassword goes by ref, so
            // the helper can replace the stored value.
            var supressMinLength = user.Role == 5;
            PasswordHelper.Validate(ref newPassword, ref result, supressMinLength);
        }

        /// <summary>
        /// Copies through the public setters into a new instance whose Tracking is off, so nothing
        /// in the copy is marked as changed. Passwords, Language and PasswordExpanded are not
        /// copied. ImageBytes shares the same array, and BirthDate is re-parsed from the text into
        /// ActualBirthDate.
        /// </summary>
        public object Clone()
        {
            if (this == null)
                return null;

            return new UserProfile()
            {
                GroupId = this.GroupId,
                DepartmentId = this.DepartmentId,

                Id = this.Id,
                Name = this.Name,
                PhoneNumber = this.phoneNumber,
                PhonePrefix = this.phonePrefix,
                Email = this.Email,

                CompanyName = this.CompanyName,
                Role = this.Role,

                // For user's information
                EmployeeNo = this.EmployeeNo,
                ExternalEmployeeNo = this.ExternalEmployeeNo,
                LanguageCode = this.LanguageCode,

                // Next of Kin (NOK)
                NextOfKinName = this.NextOfKinName,
                NextOfKinPhonePrivate = this.NextOfKinPhonePrivate,
                NextOfKinPhoneWork = this.NextOfKinPhoneWork,
                NextOfKinRelation = this.NextOfKinRelation,

                // Next of Kin 2 (NOK2)
                NextOfKin2Name = this.NextOfKin2Name,
                NextOfKin2PhonePrivate = this.NextOfKin2PhonePrivate,
                NextOfKin2PhoneWork = this.NextOfKin2PhoneWork,
                NextOfKin2Relation = this.NextOfKin2Relation,

                BirthDate = this.stringDate,

                ImageBytes = this.imageBytes,
            };
        }

        /// <summary>
        /// Serializes every member not marked JsonIgnore, so the image, passwords and display
        /// helpers stay out and the birth date goes as the BirthDate text.
        /// </summary>
        public string ToUserProfileJson()
        {
            return JsonConvert.SerializeObject(this);
        }
        /// <summary>
        /// An anonymous object with only the old and new password; ConfirmNewPassword is not sent.
        /// </summary>
        public string ToPasswodJson()
        {
            return JsonConvert.SerializeObject(new { OldPassword = oldPassword, NewPassword = newPassword });
        }
    }
}
