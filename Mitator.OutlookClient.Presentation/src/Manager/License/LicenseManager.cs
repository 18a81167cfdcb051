using Mitator.OutlookClient.Common;

namespace Mitator.OutlookClient.Presentation.Manager.License
{
    /// <summary>
    /// controller for managing the software license
    /// </summary>
    public class LicenseManager
    {
        // fields
        private const int fMajorVersion = 1;
        private const int fMinorVersion = 0;
        private static LicenseManager m_instance;

        // constructors
        /// <summary>
        /// default constructor
        /// </summary>
        public LicenseManager()
        {
            // Each new instance re-initializes the shared provider, so Validate, ReadKey and
            // StoreKey run only after the product id, keys and version are set.
            InitializeLicense();
        }

        /// <summary>
        /// controller instance (singleton pattern)
        /// </summary>
        public static LicenseManager Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new LicenseManager();

                return m_instance;
            }
        }

        /// <summary>
        ///  delete license key
        /// </summary>
        public void DeleteKey()
        {
            QlmLicenseProvider.Instance.DeleteKeys();
        }

        /// <summary>
        /// read license key from registry
        /// </summary>
        /// <returns>license key</returns>
        public string GetKey()
        {
            return QlmLicenseProvider.Instance.ReadKey();
        }

        /// <summary>
        /// check license state from registry or from the nuxeo server. license from registry is checked first without poll from the 
        /// nuxeo server machine. if it is missing OR is invalid in the registry, we fetch and test on the server machine.
        /// </summary>
        /// <returns>LicenseStatus &lt;enum&gt;</returns>
        public LicenseStatus GetLicenseState()
        {
            // check from registry first
            var licenseKey = QlmLicenseProvider.Instance.ReadKey();
            var licenseStatus = LicenseStatus.Unknown;

            if (!string.IsNullOrEmpty(licenseKey))
            {
                licenseStatus = GetLicenseState(licenseKey);
            }

            // if not valid in registry, fetch from server
            if (licenseStatus != LicenseStatus.Valid)
            {
                // Reached when the stored key is missing or not Valid; a null or empty server
                // answer leaves the registry result, or Unknown if nothing was stored.
                licenseKey = ConnectionManager.Instance.FetchClientLicense();
                if (!string.IsNullOrEmpty(licenseKey))
                {
                    licenseStatus = GetLicenseState(licenseKey);
                }
            }

            return licenseStatus;
        }

        /// <summary>
        /// check license state
        /// </summary>
        /// <param name="key">license key (usually saved in registry encrypted)</param>
        /// <returns>LicenseStatus &lt;enum&gt;</returns>
        public LicenseStatus GetLicenseState(string key)
        {
            // Null or empty returns Unknown without calling the provider.
            if (string.IsNullOrEmpty(key))
            {
                return LicenseStatus.Unknown;
            }

            var licenseStatus = QlmLicenseProvider.Instance.Validate(key);

            if (licenseStatus ==  LicenseStatus.Valid)
            {
                // Only a Valid key is stored, so an invalid or expired key never overwrites the
                // one in the registry. A valid server key is saved here, letting the next check
                // skip the server.
                QlmLicenseProvider.Instance.StoreKey(key);
            }

            return licenseStatus;
        }

        private void InitializeLicense()
        {
            // outlook client id
            const int productId = 1;

            // productkey
            string productKey = Strings.PROD_KEY;
            // public key
            string publicKey = Strings.PUB_KEY;

            // Passes version 1.0 from the constants above.
            QlmLicenseProvider.Instance.Initialize(productId, productKey, fMajorVersion, fMinorVersion, publicKey);
        }
    }
}
