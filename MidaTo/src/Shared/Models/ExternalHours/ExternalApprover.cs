/*
 * Approver model for external hours, serialized with Json.NET under remapped names and comparable
 * field by field. Prefix is derived from Country.DisplayMember on every read, while the numeric
 * PrefixProxy carries the JSON Prefix value. Clone produces a detached copy, and SetBackup keeps
 * one such copy in a private field.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.ExternalHours
{
    public class ExternalApprover : BaseINamed, ICloneable, IEquatable<ExternalApprover>
    {
        public ExternalApprover()
        {

        }

        [JsonProperty("CompanyName")]
        public string Company { get; set; }

        public string Email { get; set; }

        ExternalApprover backup = null;

        string prefix;
        [JsonIgnore]
        public string Prefix
        {
            // The stored prefix is overwritten from Country on each read, so a value passed to the
            // setter is lost by the next get. With no Country, the getter returns null.
            get
            {
                prefix = country == null ? null : country.DisplayMember;
                return prefix;
            }
            set => prefix = value;
        }


        /// <summary>
        /// Prefix itself is JsonIgnore, so the JSON Prefix key binds to this integer instead.
        /// </summary>
        [JsonProperty("Prefix")]
        public int PrefixProxy { get; set; }

        [JsonProperty("Mobile")]
        public string MobileNumber { get; set; }

        public string VerificationCode { get; set; }

        public string VerificationCodeId { get; set; }

        public int ProjectId { get; set; }

        CountryCodeItem country;
        public CountryCodeItem Country
        {
            get => country; set => country = value;
        }


        public object Clone()
        {
            // Country is cloned rather than shared, so it must not be null here. The copy's Prefix
            // comes from its own cloned Country whenever it is read.
            return new ExternalApprover
            {
                id = this.id,
                AlternativeId = alternativeId,
                Name = name,
                Company = Company,
                Email = Email,
                Country = (CountryCodeItem)country.Clone(),
                Prefix = Prefix,
                MobileNumber = MobileNumber,
                VerificationCode = this.VerificationCode
            };
        }

        /// <summary>
        /// This stops at the first differing field, checking in order: id, alternative id, name,
        /// company, email, derived prefix, mobile number and verification code.
        /// </summary>
        public bool Equals(ExternalApprover other)
        {

            if (other == null)
                return false;

            if (!this.id.Equals(other.id))
                return false;

            if (!alternativeId.Equals(other.alternativeId))
                return false;

            if (!name.Equals(other.name))
                return false;

            if (!this.Company.Equals(other.Company))
                return false;

            if (!this.Email.Equals(other.Email))
                return false;

            if (!this.Prefix.Equals(other.Prefix))
                return false;

            if (!this.MobileNumber.Equals(other.MobileNumber))
                return false;

            if (!this.VerificationCode.Equals(other.VerificationCode))
                return false;

            return true;
        }

        public void SetBackup(ref ExternalApprover approver)
        {
            backup = (ExternalApprover)approver.Clone();
        }
    }
}
