/*
 * Static checks that tell whether a string is an enum member name or value, an int, one of a list
 * of strings, an e-mail-shaped address, or letters and digits only. The character-class checks
 * look for any character outside the allowed set, so an empty string passes them. Exceptions, such
 * as those from null input, are written to the exception log and turned into false. The username
 * and password checks are thin wrappers over the e-mail and alphanumeric checks.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MelvoLin.DataValidation
{
    public class DataValidation
    {
        /// <summary>
        /// Parse accepts a member name or a numeric string, and a number that names no member still
        /// parses, so the IsDefined check is what rejects it. For example, "99" returns false for
        /// an enum with no member of value 99. Null, empty or unknown names throw an
        /// ArgumentException (null as ArgumentNullException, a subclass), which is logged and
        /// returns false.
        /// </summary>
        public static bool IsEnumValid(Type enumType, string szText)
        {
            try
            {
                object enumValue = System.Enum.Parse(enumType, szText); //throws an argument exception if invalid
                if (!System.Enum.IsDefined(enumType, enumValue)) //this check is case sensitive
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (System.ArgumentException ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("DataValidation.IsEnumValid", ex);
                return false;
            }
        }

        /// <summary>
        /// Accepts whatever int.TryParse accepts under the current culture, so "-7" passes, while
        /// values beyond the Int32 range and null give false.
        /// </summary>
        public static bool IsIntValid(string szText)
        {
            int result;
            return int.TryParse(szText, out result);
        }

        /// <summary>
        /// Not a numeric check: returns true only when szText equals one of szValues under
        /// String.Compare, which is culture-sensitive and case-sensitive. An empty array gives
        /// false.
        /// </summary>
        public static bool IsIntValid(string szText, string[] szValues)
        {
            bool bRetVal = false;
            foreach (string szValue in szValues)
            {
                if (String.Compare(szText, szValue) == 0)
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        #region quick construction functions

        /// <summary>
        /// This allows you a quick construction to determine whether a string is a valid username.
        /// </summary>
        /// <param name="szText">The string to check</param>
        /// <returns>true if the username is a valid username, otherwise false</returns>
        public static bool IsUsernameValid(string szText)
        {
            // A username must pass the e-mail pattern of IsEmail.
            return IsEmail(szText);
        }

        /// <summary>
        /// This allows you a quick construction to determine whether a string is a valid password.
        /// </summary>
        /// <param name="szText">The string to check</param>
        /// <returns>true if the string is a valid password, otherwise false</returns>
        public static bool IsPasswordValid(string szText)
        {
            // A password may hold only ASCII letters and digits; since IsAlphaNumeric finds no
            // disallowed character in "", an empty password passes.
            return IsAlphaNumeric(szText);
        }

        #endregion

        #region internal implementation methods
        private static bool IsLowercase(string szText)
        {
            // The class is negated, so a match means some character is not a-z; inverting it gives
            // true only when every character is lowercase ASCII, e.g. "abc" true, "abC" false.
            Regex exp = new Regex("[^a-z]");

            bool bRetVal = false;
            try
            {
                // A null szText makes IsMatch throw, which is logged below and returns false.
                bRetVal = !exp.IsMatch(szText);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("DataValidation.IsLowercase", ex);
                return false;
            }

            return bRetVal;
        }

        private static bool IsUppercase(string szText)
        {
            // Same inverted test, allowing only A-Z.
            Regex exp = new Regex("[^A-Z]");

            bool bRetVal = false;
            try
            {
                bRetVal = !exp.IsMatch(szText);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("DataValidation.IsUppercase", ex);
                return false;
            }

            return bRetVal;
        }

        private static bool IsNumeric(string szText)
        {
            // Inverted test allowing only ASCII digits, so unlike IsIntValid there is no sign and
            // no length limit, e.g. "0001234567890123" passes.
            Regex exp = new Regex("[^0-9]");

            bool bRetVal = false;
            try
            {
                bRetVal = !exp.IsMatch(szText);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("DataValidation.IsNumeric", ex);
                return false;
            }

            return bRetVal;
        }

        private static bool IsAlphaNumeric(string szText)
        {
            // Inverted test allowing ASCII letters and digits, so accented letters fail.
            Regex exp = new Regex("[^A-Za-z0-9]");

            bool bRetVal = false;
            try
            {
                bRetVal = !exp.IsMatch(szText);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("DataValidation.IsalphaNumeric", ex);
                return false;
            }

            return bRetVal;
        }

        private static bool IsEmail(string szEmail)
        {
            string strRegex = @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$"; 
            Regex exp = new Regex(strRegex);

            bool bRetVal = false;

            try
            {
                // Unlike the character-class checks this returns the match itself, so an empty
                // string fails.
                bRetVal = exp.IsMatch(szEmail);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("DataValidation.IsEmail", ex);
                return false;
            }
            return bRetVal;
        }


        #endregion


    }
}
