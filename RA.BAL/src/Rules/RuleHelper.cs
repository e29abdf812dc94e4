using System;
using System.Text.RegularExpressions;

namespace RA.BAL.Rules
{
    /// <summary>
    /// holds all boolean rule tests
    /// </summary>
    public static class RuleHelper
    {
        public static bool IsValidEmail(string email)
        {
            //must match common email pattern
            return Regex.IsMatch(email, @"^[A-Z0-9._%-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$",
            RegexOptions.IgnoreCase);
        }

        public static bool IsValidPassword(string password)
        {
            //password not empty
            if (String.IsNullOrEmpty(password.Trim())) return false;
            //password has min length 6
            if (password.Trim().Length < 6) return false;

            return true;
        }

        public static bool IsValidCity(string city)
        {
            if (String.IsNullOrEmpty(city.Trim())) return false;
            return true;
        }


        public static bool IsValidZipCode(int ZipCode)
        {
            return true;
        }
    }    
}
