using System;
using System.Windows;

namespace Mitator.OutlookClient.Presentation
{
    /// <summary>
    /// The WPF application of the add-in. It is never run (the host owns the message loop); it
    /// holds the app-wide resources, so styles and icons looked up through Application.Current
    /// are found.
    /// </summary>
    public class PresentationApp : Application
    {
        public PresentationApp()
        {
            Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("/Mitator.OutlookClient.Presentation;component/controls/styles.xaml", UriKind.Relative)
            });
        }
    }
}
