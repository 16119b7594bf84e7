/*
 * Checks a password against one of two regular expressions. Only on failure does it mark the
 * result invalid, with a localized message formatted with the minimum length; a passing password
 * leaves the result as it was.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using System.Text.RegularExpressions;

namespace MidaTo.Shared.Helpers
{
    public class PasswordHelper
    {
        public static void Validate(ref string password, ref ValidationResult result, bool isSuper)
        {
            if (result == null)
                result = new ValidationResult();

            string regularPolicy = @"^(?=.*[a-zøæåöäØÆÅÖÄA-Z\u00D8\u00C6\u00C5\u00D6\u00C4])(?=.*\d)[a-zøæåöäA-ZØÆÅÖÄ!@#$%^?&*()-_=+\d]{6,}$";
            string superPolicy = @"^(?=.*[a-zøæåöä])(?=.*[A-ZØÆÅÖÄ])(?=.*\d)(?=.*[^\da-zøæåöäA-ZØÆÅÖÄ]).\S{8,}$";

            // 9 matches the super pattern, whose single '.' plus \S{8,} needs at least nine
            // characters; the regular pattern needs six.
            int minLengthPassword = isSuper ? 9 : 6;

            string passwordPolicy = isSuper ? superPolicy : regularPolicy;

            bool isValid = Regex.IsMatch(password, passwordPolicy);

            if (!isValid)
            {
                result.Valid = false;
                result.Error = string.Format(isSuper ? ViewModelBase.StringService.PasswordDoesNotConformPolicySuper : ViewModelBase.StringService.PasswordDoesNotConformPolicy, minLengthPassword);
            }
        }
    }
}
