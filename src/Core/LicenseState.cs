/*
 * Works out trial and registration status from the values a LicenseHandle stores, and records a
 * purchased registration. LoadSavedLicense also updates LicensedVersion, which IsLicensed reports.
 */
using System;
using BatchEditOfficeProperties;

namespace Core
{
    public class LicenseValidationDetails
    {
        public bool Registered;
        public int CurrentDays;
        public int RemainingDays;
    }

    /// <summary>
    /// The licence of this installation: registered, or a trial counted from the first start
    /// </summary>
    internal class LicenseState
    {
        public const int TrialDays = 30;
        public const string DateFormat = "yyyyMMddHHmmss";

        private static ProductLicense license = new ProductLicense(new LicenseHandle());

        public static bool LicensedVersion = false;

        public static LicenseHandle Handle
        {
            get { return license.Handle; }
        }

        public static bool IsLicensed
        {
            get { return LicensedVersion; }
        }

        public static LicenseValidationDetails LoadSavedLicense()
        {
            LicenseValidationDetails details = new LicenseValidationDetails();

            // When no start is stored, the current time is written, so the trial is counted from
            // the first call.
            string start = Handle.ReadValue(LicenseHandle.TrialStartValue);
            if (start == String.Empty)
            {
                start = DateTime.Now.ToString(DateFormat);
                Handle.WriteValue(LicenseHandle.TrialStartValue, start);
            }

            // Elapsed days are truncated and counted from 1. Started today gives CurrentDays 1 and
            // RemainingDays 29; after 30.5 days CurrentDays is 31 and RemainingDays -1, the first
            // negative value.
            int elapsedDays = (int)(DateTime.Now - frmPurchase.ParseDate(start)).TotalDays;
            details.CurrentDays = elapsedDays + 1;
            details.RemainingDays = TrialDays - details.CurrentDays;
            details.Registered = Handle.ReadValue(LicenseHandle.RegistrationValues[0]) != String.Empty;

            LicensedVersion = details.Registered;
            return details;
        }

        public static bool StoreProductRegistration(string licence, string value1, string value2)
        {
            string[] values = { licence, value1, value2 };
            for (int i = 0; i < values.Length; i++)
            {
                // Writes the three values in order and stops at the first failed write; values
                // already written stay stored.
                if (!RegistryStore.WriteUserSetting(LicenseHandle.RegistryLocation, LicenseHandle.RegistrationValues[i], values[i]))
                    return false;
            }
            return true;
        }
    }
}
