/*
 * Typed access to the program's stored settings through one shared, synchronized instance. The
 * four user-scoped values can be changed and are written back only when Save is called. The two
 * application-scoped values have no setter, so they are read-only here.
 */
using System.Configuration;

namespace BatchEditOfficeProperties.Properties
{
    /// <summary>
    /// The program's settings; App.config holds their defaults
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// serialized; every caller goes through Default.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// User-scoped values like this one are stored per user and persist only after Save, which
        /// the main window calls on closing.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AddFilesRecent
        {
            get { return (string)this["AddFilesRecent"]; }
            set { this["AddFilesRecent"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AddFolderRecent
        {
            get { return (string)this["AddFolderRecent"]; }
            set { this["AddFolderRecent"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportListRecent
        {
            get { return (string)this["ImportListRecent"]; }
            set { this["ImportListRecent"] = value; }
        }

        /// <summary>
        /// The default text "False" is converted to bool, so a value that was never saved reads as
        /// false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool KeepFolderStructure
        {
            get { return (bool)this["KeepFolderStructure"]; }
            set { this["KeepFolderStructure"] = value; }
        }

        /// <summary>
        /// Application-scoped, so there is no setter: the value comes from the configuration file
        /// or from this default.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost:8080/activate")]
        public string ActivationUrl
        {
            get { return (string)this["ActivationUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost:8080/purchase")]
        public string PurchaseUrl
        {
            get { return (string)this["PurchaseUrl"]; }
        }
    }
}
