/*
 * Static trial status texts; sTrialdayOf takes LicenseState.TrialDays when the class is
 * initialised, giving " of 30: ".
 */
namespace Core
{
    /// <summary>
    /// English texts of the purchase dialog.
    /// </summary>
    internal class LocalString
    {
        public static string sTrialVersionHasExpired = "The trial version has expired.";
        public static string sTrialVersionHasBegun = "Trial version: day ";
        public static string sTrialdayOf = " of " + LicenseState.TrialDays + ": ";
        public static string sTrialdayRemains = " days remaining.";
        public static string sRemainingTime = "Remaining time:";
    }
}
