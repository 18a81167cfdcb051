// Stand-in for the licence library (QlmLicenseLib): only the members QlmLicenseProvider calls.
// It holds no product key and checks no signature, so it never finds a licence valid:
// after any validation the status is the invalid flag.
namespace QlmLicenseLib
{
    public enum EStoreKeysTo
    {
        ERegistry
    }

    [System.Flags]
    public enum ELicenseStatus
    {
        None = 0,
        Invalid = 8
    }

    public class QlmLicense
    {
        private string m_key;
        private string m_company;
        private ELicenseStatus m_status = ELicenseStatus.None;

        public EStoreKeysTo StoreKeysLocation { get; set; }

        public string PublicKey { get; set; }

        public void DefineProduct(int productId, string productName, int majorVersion, int minorVersion, string versionTag, string productKey)
        {
        }

        public void ReadKeys(ref string key, ref string company)
        {
            key = m_key;
            company = m_company;
        }

        public void StoreKeys(string key, string company)
        {
            m_key = key;
            m_company = company;
        }

        public void DeleteKeys()
        {
            m_key = null;
            m_company = null;
        }

        public void ValidateLicense(string key)
        {
            m_status = ELicenseStatus.Invalid;
        }

        public ELicenseStatus GetStatus()
        {
            return m_status;
        }
    }
}
