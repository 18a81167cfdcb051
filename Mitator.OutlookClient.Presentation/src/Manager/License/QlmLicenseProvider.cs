/*
 * Wraps a single QlmLicense object that keeps its keys in the registry, shared through a lazily
 * created instance. Initialize must run before Validate, because it defines the product and sets
 * the public key the check relies on. Validate asks the library to check a key, reads back a set
 * of status flags, and maps them to LicenseStatus in a fixed order of precedence. ReadKey,
 * StoreKey and DeleteKeys pass straight through to the library's registry storage.
 */
using System;
using Mitator.OutlookClient.Common;
using QlmLicenseLib;

namespace Mitator.OutlookClient.Presentation.Manager.License
{
    /// <summary>
    /// controller for managing the software license
    /// </summary>
    public class QlmLicenseProvider
    {
        // fields
        private const ELicenseStatus ExpiredFlag = (ELicenseStatus) 64;
        /// <summary>
        /// The four flags are tested in the order expired, valid, invalid, then SecondaryValidFlag.
        /// An earlier match wins, so a status carrying both the expired and the valid bit maps to
        /// Expired.
        /// </summary>
        private const ELicenseStatus ValidFlag = (ELicenseStatus) 4;
        private const ELicenseStatus InvalidFlag = (ELicenseStatus) 8;
        private const ELicenseStatus SecondaryValidFlag = (ELicenseStatus) 2;

        private static QlmLicenseProvider m_instance;
        private readonly QlmLicense fQlmLicense;

        // constructors
        /// <summary>
        /// default constructor
        /// </summary>
        public QlmLicenseProvider()
        {
            // Setting StoreKeysLocation here makes every later ReadKeys, StoreKeys and DeleteKeys
            // call use the registry.
            fQlmLicense = new QlmLicense {StoreKeysLocation = EStoreKeysTo.ERegistry};
        }

        /// <summary>
        /// controller instance (singleton pattern)
        /// </summary>
        public static QlmLicenseProvider Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new QlmLicenseProvider();

                return m_instance;
            }
        }

        /// <summary>
        /// delete license
        /// </summary>
        public void DeleteKeys()
        {
            fQlmLicense.DeleteKeys();
        }

        /// <summary>
        /// initialize license
        /// </summary>
        /// <param name="productId">outlook client id</param>
        /// <param name="productKey">outlook client key</param>
        /// <param name="majorVersion">versioning</param>
        /// <param name="minorVersion">versioning</param>
        /// <param name="publicKey">public key</param>
        public void Initialize(int productId, string productKey, int majorVersion, int minorVersion, string publicKey)
        {
            if (string.IsNullOrEmpty(productKey))
            {
                throw new ArgumentNullException(Strings.Logger_QlmLicense_ProductKeyNull);
            }

            if (string.IsNullOrEmpty(publicKey))
            {
                throw new ArgumentNullException(Strings.Logger_QlmLicense_PublicKeyNull);
            }

            Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.Logger_QlmLicense_Initial);
            // Only the product id, the version and the product key are defined; the two null
            // arguments are left unset.
            fQlmLicense.DefineProduct(productId, null, majorVersion, minorVersion, null, productKey);
            fQlmLicense.PublicKey = publicKey;
        }

        /// <summary>
        /// read saved license from registry
        /// </summary>
        /// <returns>license string</returns>
        public string ReadKey()
        {
            string licenseKey = null;

            string userCompany = null;
            // The library fills both ref values; the company value is discarded and only the key
            // is returned.
            fQlmLicense.ReadKeys(ref licenseKey, ref userCompany);
            return licenseKey;
        }

        /// <summary>
        /// store license to registry
        /// </summary>
        /// <param name="key">license string</param>
        public void StoreKey(string key)
        {
            // Null or empty keys are skipped without an error, unlike Validate, which throws on
            // them.
            if (!string.IsNullOrEmpty(key))
            {
                fQlmLicense.StoreKeys(key, null);
            }
        }

        /// <summary>
        /// validate license
        /// </summary>
        /// <param name="key">license string</param>
        /// <returns>LicenseStatus &lt;enum&gt;</returns>
        public LicenseStatus Validate(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(Strings.Logger_QlmLicense_KeyNull);
            }

            LicenseStatus retVal = LicenseStatus.Unknown;
            // check key
            fQlmLicense.ValidateLicense(key);
            // GetStatus reads the result of the ValidateLicense call just above, so the two calls
            // must stay in this order.
            ELicenseStatus flags = fQlmLicense.GetStatus();

            if (IsTrue(flags, ExpiredFlag))
            {
                retVal = LicenseStatus.Expired;
            }
            else if (IsTrue(flags, ValidFlag))
            {
                retVal = LicenseStatus.Valid;
            }
            else if (IsTrue(flags, InvalidFlag))
            {
                retVal = LicenseStatus.Invalid;
            }
            else if (IsTrue(flags, SecondaryValidFlag))
            {
                retVal = LicenseStatus.Valid;
            }

            // Stays Unknown when none of the four masks matches.
            return retVal;
        }

        private static bool IsTrue(ELicenseStatus value1, ELicenseStatus value2)
        {
            // True when the flags contain every bit of the mask, or when every set bit of the
            // flags lies inside the mask. For example, flags 6 and mask 4: 6 & 4 = 4, which equals
            // the mask, so the result is true.
            return (value1 & value2) == value1 || (value1 & value2) == value2;
        }
    }
}
