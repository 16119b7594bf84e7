using MidaTo.Shared.Models;
using System.Text.RegularExpressions;

namespace MidaTo.Shared.Helpers
{
    public class EmailHelper
    {
        /// <summary>
        /// Like PasswordHelper.Validate, this only ever sets Valid to false, and a null result is
        /// replaced by a new instance. An address needs text, one "@", and a domain with a dot,
        /// without whitespace; the caller supplies the error text.
        /// </summary>
        public static void Validate(ref string email, ref ValidationResult result)
        {
            if (result == null)
                result = new ValidationResult();

            if (string.IsNullOrEmpty(email) || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                result.Valid = false;
            }
        }
    }
}
