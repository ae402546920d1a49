/*
 * Checks email strings against a single case-insensitive regex that is built once, when the class
 * is first used. EmailIsValid only returns the match result.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class Validator
{
    static System.Text.RegularExpressions.Regex ValidEmailRegex = CreateValidEmailRegex();

    private static Regex CreateValidEmailRegex ()
    {
        string validEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
                                   + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
                                   + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        return new Regex(validEmailPattern, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// A null argument makes IsMatch throw ArgumentNullException instead of returning false.
    /// </summary>
    internal static bool EmailIsValid (string emailAddress)
    {
        bool isValid = ValidEmailRegex.IsMatch(emailAddress);

        return isValid;
    }

}
