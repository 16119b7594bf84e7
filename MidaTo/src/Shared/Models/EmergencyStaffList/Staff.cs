/*
 * Staff member model for JSON exchange, with properties mapped to the JSON names FirstName,
 * Employer, MobileNumber, EmployerOrgNo and RegisteredIn. Identity is the user id string held in
 * AlternativeId, not the integer Id, and both CompareTo and Equals go through it.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.EmergencyStaffList
{
    public class Staff : BaseINamed, INamed
    {
        bool isSelected = false;
        public override int Id { get; set; }

        /// <summary>
        /// AlternativeId is backed by userId, which is declared at the end of the class, and it is
        /// the key used for ordering and equality.
        /// </summary>
        public override string AlternativeId { get => userId; set => SetProperty(ref userId, value); }

        [JsonProperty("FirstName")]
        public override string Name { get => name; set => SetProperty(ref name, value); }

        string lastName;
        public string LastName { get => lastName; set => SetProperty(ref lastName, value); }

        string companyName;
        [JsonProperty("Employer")]
        public string CompanyName { get => companyName; set => SetProperty(ref companyName, value); }

        string mobilePhone;
        [JsonProperty("MobileNumber")]
        public string MobilePhone { get => mobilePhone; set => SetProperty(ref mobilePhone, value); }

        string orgNumber;
        [JsonProperty("EmployerOrgNo")]
        public string OrgNumber { get => orgNumber; set => SetProperty(ref orgNumber, value); }

        DateTime? birthDate;
        public DateTime? BirthDate
        {
            get => birthDate; set => SetProperty(ref birthDate, value);
        }

        [JsonProperty("RegisteredIn")]
        public DateTime RegistrationDate { get => registrationDate; set => SetProperty(ref registrationDate, value); }
        public override bool LogicAttributeIsSelected { get => isSelected; set => SetProperty(ref isSelected, value); }

        /// <summary>
        /// This is a string comparison of the user ids, so this instance's AlternativeId must be
        /// set or the call throws.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            return AlternativeId.CompareTo(other.AlternativeId);
        }

        public override bool Equals(INamed other)
        {
            return AlternativeId.Equals(other.AlternativeId);
        }

        string userId;
        DateTime registrationDate;
    }
}
