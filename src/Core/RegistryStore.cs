/*
 * Reads and writes string values under a fixed two-level key path below HKEY_CURRENT_USER or
 * HKEY_LOCAL_MACHINE, inside a subkey named by the caller. Every method walks the same chain: the
 * first table-named key on the hive, the second table-named key beneath it, then RegistryLocation,
 * and finally gets or sets the named value. The read methods swallow all exceptions and return an
 * empty string. The write methods let exceptions reach the caller and otherwise return true.
 * Handles opened along the chain are closed in finally blocks, innermost first.
 */
using System;
using Microsoft.Win32;

namespace Core
{
    internal class RegistryStore
    {
        public RegistryStore()
        { }

        /// <summary>
        /// Opens every level writable and creates the second-level key and RegistryLocation when
        /// they are absent, so even a read can leave new empty keys behind. If the first-level key
        /// is missing, rk1 is null, and the resulting exception ends in the catch, which returns an
        /// empty string.
        /// </summary>
        public static String ReadUserSetting(String RegistryLocation, String RegistryKey)
        {
            try
            {
                // rk1 is reassigned to the opened subkey, so the Close in the outer finally
                // releases that subkey rather than the hive root.
                RegistryKey rk1 = Registry.CurrentUser;

                rk1 = rk1.OpenSubKey(StringTable.ReadString(39763), true);

                RegistryKey rk2 = null;

                try
                {
                    rk2 = rk1.OpenSubKey(StringTable.ReadString(39780), true);

                    if (rk2 == null)
                        rk2 = rk1.CreateSubKey(StringTable.ReadString(39780));

                    RegistryKey drk = rk2.OpenSubKey(RegistryLocation, true);

                    try
                    {
                        if (drk == null)
                            drk = rk2.CreateSubKey(RegistryLocation);
                        
                        if (drk != null)
                        {
                            // A missing value yields the "" default, so callers cannot tell an
                            // absent value from a stored empty string.
                            return drk.GetValue(RegistryKey, "").ToString();
                        }

                        return "";
                    }
                    finally
                    {
                        if (drk != null)
                        {
                            drk.Close();
                        }
                    }
                }
                finally
                {
                    if (rk2 != null)
                    {
                        rk2.Close();
                    }
                    if (rk1 != null)
                    {
                        rk1.Close();
                    }
                }
            }
            catch
            {
                /*
                 * This might happen if the current user, doing the query,
                 * does not have access rights to the registry.
                */
                return String.Empty;
            }
        }

        /// <summary>
        /// Unlike the reads, this method catches nothing. A missing first-level key, lack of write
        /// access or any other registry error reaches the caller, and true is returned whenever
        /// none occurs.
        /// </summary>
        public static Boolean WriteUserSetting(String RegistryLocation, String RegistryKey, String RegistryValue)
        {
            RegistryKey rk1 = Registry.CurrentUser;
            
            rk1 = rk1.OpenSubKey(StringTable.ReadString(39763), true);
            RegistryKey rk2 = null;

            try
            {
                rk2 = rk1.OpenSubKey(StringTable.ReadString(39780), true);
                if (rk2 == null)
                    rk2 = rk1.CreateSubKey(StringTable.ReadString(39780));

                RegistryKey drk = rk2.OpenSubKey(RegistryLocation, true);
                
                try
                {
                    if (drk == null)
                    {
                        drk = rk2.CreateSubKey(RegistryLocation);
                    }
                    // The leaf key, whether found or just created, is closed and then reopened
                    // with write access before the value is set.
                    drk.Close();

                    drk = rk2.OpenSubKey(RegistryLocation, true);

                    if (drk != null)
                    {
                        // The value is stored as a registry string because RegistryValue is a
                        // String.
                        drk.SetValue(RegistryKey, RegistryValue);
                    }
                }
                finally
                {
                    if (drk != null)
                        drk.Close();
                }
            }
            finally
            {
                if (rk2 != null)
                {
                    rk2.Close();
                }
                if (rk1 != null)
                {
                    rk1.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Mirrors ReadUserSetting on HKEY_LOCAL_MACHINE. Opening keys there with write access
        /// usually needs administrative rights; when it is refused, the catch returns an empty
        /// string even if the value exists.
        /// </summary>
        public static String ReadMachineSetting(String RegistryLocation, String RegistryKey)
        {
            try
            {
                RegistryKey rk1 = Registry.LocalMachine;

                rk1 = rk1.OpenSubKey(StringTable.ReadString(39763), true);

                RegistryKey rk2 = null;

                try
                {
                    rk2 = rk1.OpenSubKey(StringTable.ReadString(39780), true);

                    if (rk2 == null)
                        rk2 = rk1.CreateSubKey(StringTable.ReadString(39780));

                    RegistryKey drk = rk2.OpenSubKey(RegistryLocation, true);

                    try
                    {
                        if (drk == null)
                            drk = rk2.CreateSubKey(RegistryLocation);

                        if (drk != null)
                        {
                            return drk.GetValue(RegistryKey, "").ToString();
                        }

                        return "";
                    }
                    finally
                    {
                        if (drk != null)
                        {
                            drk.Close();
                        }
                    }
                }
                finally
                {
                    if (rk2 != null)
                    {
                        rk2.Close();
                    }
                    if (rk1 != null)
                    {
                        rk1.Close();
                    }
                }
            }
            catch
            {
                /*
                 * This might happen if the current user, doing the query,
                 * does not have access rights to the registry.
                */
                return String.Empty;
            }
        }

        /// <summary>
        /// Opens each level read-only and creates nothing, so it can read machine values without
        /// write rights. A missing intermediate key leaves rk1 or rk2 null, the next OpenSubKey
        /// throws, and the catch returns an empty string. A missing RegistryLocation returns ""
        /// directly.
        /// </summary>
        public static String ReadMachineSettingReadOnly(String RegistryLocation, String RegistryKey)
        {
            try
            {
                RegistryKey rk1 = Registry.LocalMachine;
                rk1 = rk1.OpenSubKey(StringTable.ReadString(39763));

                RegistryKey rk2 = null;

                try
                {
                    rk2 = rk1.OpenSubKey(StringTable.ReadString(39780));
                    RegistryKey drk = rk2.OpenSubKey(RegistryLocation);
                    try
                    {
                        if (drk != null)
                        {
                            return drk.GetValue(RegistryKey, "").ToString();
                        }

                        return "";
                    }
                    finally
                    {
                        if (drk != null)
                        {
                            drk.Close();
                        }
                    }
                }
                finally
                {
                    if (rk2 != null)
                    {
                        rk2.Close();
                    }
                    if (rk1 != null)
                    {
                        rk1.Close();
                    }
                }
            }
            catch
            {
                /*
                 * This might happen if the current user, doing the query,
                 * does not have access rights to the registry.
                */
                return String.Empty;
            }
        }

        /// <summary>
        /// Same steps as WriteUserSetting, but on HKEY_LOCAL_MACHINE. Without write access to that
        /// hive the exception propagates to the caller rather than producing a false result.
        /// </summary>
        public static Boolean WriteMachineSetting(String RegistryLocation, String RegistryKey, String RegistryValue)
        {
            RegistryKey rk1 = Registry.LocalMachine;

            rk1 = rk1.OpenSubKey(StringTable.ReadString(39763), true);
            RegistryKey rk2 = null;

            try
            {
                rk2 = rk1.OpenSubKey(StringTable.ReadString(39780), true);
                if (rk2 == null)
                    rk2 = rk1.CreateSubKey(StringTable.ReadString(39780));

                RegistryKey drk = rk2.OpenSubKey(RegistryLocation, true);

                try
                {
                    if (drk == null)
                    {
                        drk = rk2.CreateSubKey(RegistryLocation);
                    }
                    drk.Close();

                    drk = rk2.OpenSubKey(RegistryLocation, true);

                    if (drk != null)
                    {
                        drk.SetValue(RegistryKey, RegistryValue);
                    }
                }
                finally
                {
                    if (drk != null)
                        drk.Close();
                }
            }
            finally
            {
                if (rk2 != null)
                {
                    rk2.Close();
                }
                if (rk1 != null)
                {
                    rk1.Close();
                }
            }
            // Reached only when nothing above threw.
            return true;
        }
    }
}
