/*
 * Keeps the add-in host context and a WPF Dispatcher as static state for the presentation layer.
 * Initialize must run first. Until it does, Host is null and reading Application throws.
 */
using Mitator.OutlookClient.Common.Interface;
using System.Windows.Threading;
using Microsoft.Office.Interop.Outlook;

namespace Mitator.OutlookClient.Presentation
{
    public static class ThisAddinPresentation
    {
        /// <summary>
        /// The as cast gives null when the host's Application object is not an Outlook Application.
        /// </summary>
        internal static Application Application
        {
            get
            {
                return Host.Application as Application;
            }
        }

        internal static Dispatcher Dispatcher { get; private set; }

        internal static IHostContext Host { get; set; }

        public static IHostContext GetHostContext()
        {
            return Host;
        }

        public static void Initialize(IHostContext context)
        {
            Host = context;

            // A WPF application is created only if none exists in the process. OnExplicitShutdown
            // keeps it alive after its windows close. If an application already exists, Dispatcher
            // is left unset.
            if (System.Windows.Application.Current == null)
            {
                var app = new PresentationApp { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
                Dispatcher = app.Dispatcher;
            }
        }
    }
}
