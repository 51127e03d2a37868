using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Web;

namespace Core
{
    /// <summary>
    /// Represents the provider and its corresponding <see cref="License">License</see> obejct
    /// </summary>
    [ComVisible(false)]
    class ProductLicense : License
    {
        private LicenseHandle standardProvider;

        /// <summary>
        /// Cunstructor
        /// </summary>
        /// <param name="provider"></param>
        public ProductLicense(LicenseHandle provider)
            : base()
        {
            this.standardProvider = provider;

        }


        /// <summary>
        /// Short cut
        /// </summary>
        public override string LicenseKey
        {
            get
            {
                return standardProvider.ProviderName;
            }

        }

        /// <summary>
        /// Dispose this license
        /// </summary>
        public override void Dispose()
        {
            standardProvider.Dispose();
        }

        public LicenseHandle Handle
        {
            get
            {
                return standardProvider;
            }
        }

    }
}
