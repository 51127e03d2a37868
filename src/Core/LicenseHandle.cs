/*
 * Keeps licence data as user settings under the License location through RegistryStore: a trial
 * start, an installation identifier and three registration values. A value counts as absent when
 * it reads as an empty string, which is also what DeleteValue writes.
 */
using System;

namespace Core
{
    /// <summary>
    /// This installation's licence and trial values, kept with RegistryStore
    /// </summary>
    internal class LicenseHandle : IDisposable
    {
        public const String RegistryLocation = "License";
        public const String TrialStartValue = "TrialStart";
        public const String InstallationValue = "Installation";
        public static readonly String[] RegistrationValues = { "Registration", "RegistrationValue1", "RegistrationValue2" };

        public String ProviderName
        {
            get { return TextLinks.ProductId; }
        }

        public String ReadValue(String name)
        {
            return RegistryStore.ReadUserSetting(RegistryLocation, name);
        }

        public void WriteValue(String name, String value)
        {
            RegistryStore.WriteUserSetting(RegistryLocation, name, value);
        }

        public void DeleteValue(String name)
        {
            WriteValue(name, "");
        }

        /// <summary>
        /// On the first call a new GUID in N format (32 hex digits, no hyphens) is created and
        /// stored, so later calls return the same value.
        /// </summary>
        public String GetInstallationIdentifier()
        {
            String id = ReadValue(InstallationValue);
            if (id == String.Empty)
            {
                id = Guid.NewGuid().ToString("N");
                WriteValue(InstallationValue, id);
            }
            return id;
        }

        /// <summary>
        /// removes the stored registration
        /// </summary>
        /// <returns>true if one was stored</returns>
        public Boolean Unregister()
        {
            // Registration is judged by the first value alone; all three are then cleared and
            // LicenseState.LicensedVersion is reset.
            Boolean registered = ReadValue(RegistrationValues[0]) != String.Empty;
            foreach (String name in RegistrationValues)
            {
                DeleteValue(name);
            }
            LicenseState.LicensedVersion = false;
            return registered;
        }

        public void Dispose()
        { }
    }
}
