using System;
using System.Reflection;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class AboutViewModel : ViewModelBase
    {
        private string m_copyrightInformation;
        private string m_version;

        public string CopyrightInformation
        {
            get { return m_copyrightInformation; }
            private set
            {
                m_copyrightInformation = value;
                OnPropertyChanged(nameof(CopyrightInformation));
            }
        }

        public string Version
        {
            get { return m_version; }
            private set
            {
                m_version = value;
                OnPropertyChanged(nameof(Version));
            }
        }


        public void Initialize()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            var versionString = $"{version.ToString(3)} (build-{version.Revision})";

            // The year is read from the clock at initialization, not from the assembly.
            CopyrightInformation = string.Format(AboutViewRes.Text_Copyright_Information, DateTime.Now.Year);
            Version = string.Format(AboutViewRes.Text_Version, versionString);
        }
    }
}
