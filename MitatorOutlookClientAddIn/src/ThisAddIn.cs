using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Extensibility;
using Microsoft.Office.Core;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Constants;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Interface;
using Mitator.OutlookClient.Common.Messenger;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Presentation;
using Mitator.OutlookClient.Presentation.Interaction;
using Mitator.OutlookClient.Presentation.Properties;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Mitator.OutlookClient.AddIn
{
    /// <summary>
    /// The COM add-in Outlook loads (registered under its ProgId, README.md): the host context of the display
    /// layer. It starts logging and the display layer, creates the task pane and serves the ribbon.
    /// </summary>
    [ComVisible(true)]
    [ProgId(ProgIdName)]
    [Guid("36778ea5-e489-4cbf-85f5-2758cc346954")]
    public class ThisAddIn : IDTExtensibility2, IRibbonExtensibility, ICustomTaskPaneConsumer, IHostContext
    {
        public const string ProgIdName = "Mitator.OutlookClient.AddIn";

        private object m_application;
        private ICTPFactory m_taskPaneFactory;
        private CustomTaskPane m_taskPane;
        private IRibbonUI m_ribbon;
        private Outlook.Inspectors m_inspectors;
        private readonly Dictionary<Outlook.Inspector, CustomTaskPane> m_inspectorPanes = new Dictionary<Outlook.Inspector, CustomTaskPane>();

        public object Application
        {
            get { return m_application; }
        }

        public object GetCustomTaskPane()
        {
            return m_taskPane;
        }

        public void ShowTaskPanes(bool showTaskPanes)
        {
            m_taskPane.Visible = showTaskPanes;
        }

        public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            m_application = Application;

            // The older settings are carried over before the runtime settings are first read, since reading
            // them writes the current version's file; until then the log takes errors only.
            Logger.Setup(LogLevel.Error);
            SettingsUtil.MigrateSettings();
            Logger.ChangeLogLevel(RuntimeSettings.Instance.LogLevel);

            ThisAddinPresentation.Initialize(this);
        }

        public void CTPFactoryAvailable(ICTPFactory CTPFactoryInst)
        {
            m_taskPaneFactory = CTPFactoryInst;
        }

        public void OnStartupComplete(ref Array custom)
        {
            m_taskPane = CreateTaskPane(((Outlook.Application)m_application).ActiveExplorer());
            m_taskPane.Visible = RuntimeSettings.Instance.IsAddinVisible;
            m_taskPane.VisibleStateChange += OnTaskPaneChanged;
            m_taskPane.DockPositionStateChange += OnTaskPaneChanged;

            // Kept referenced, so that its event stays joined.
            m_inspectors = ((Outlook.Application)m_application).Inspectors;
            m_inspectors.NewInspector += OnNewInspector;
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
        }

        public string GetCustomUI(string RibbonID)
        {
            // The tab belongs to the main window, where the pane is.
            if (RibbonID != "Microsoft.Outlook.Explorer")
            {
                return null;
            }

            using (var reader = new StreamReader(typeof(ThisAddIn).Assembly.GetManifestResourceStream("Mitator.OutlookClient.AddIn.Ribbon.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        public void OnRibbonLoad(IRibbonUI ribbonUI)
        {
            m_ribbon = ribbonUI;
        }

        public bool GetSidebarPressed(IRibbonControl control)
        {
            return RuntimeSettings.Instance.IsAddinVisible;
        }

        public void OnToggleSidebar(IRibbonControl control, bool pressed)
        {
            new HostInteractor().OnShowSidebarClicked(pressed);
        }

        public void OnSettings(IRibbonControl control)
        {
            new HostInteractor().OnSettingsClicked();
        }

        public void OnAbout(IRibbonControl control)
        {
            new HostInteractor().OnAboutClicked();
        }

        public void OnHelp(IRibbonControl control)
        {
            new HostInteractor().OnHelpClicked();
        }

        /// <summary>
        /// Creates the task pane in the given explorer or inspector window, docked and sized as the runtime settings say.
        /// </summary>
        private CustomTaskPane CreateTaskPane(object window)
        {
            var settings = RuntimeSettings.Instance;

            var taskPane = m_taskPaneFactory.CreateCTP(TaskPaneHost.ProgIdName, AboutViewRes.Text_Productname, window);
            // The view joins its view model's events when it is loaded, so the data context is set first.
            var view = new NuxeoPanelView { DataContext = new NuxeoPanelViewModel() };
            view.Loaded += OnPanelViewLoaded;
            ((TaskPaneHost)taskPane.ContentControl).Controls.Add(new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = view
            });

            // A pane docked at the top or bottom takes only a height, one docked at a side only a width.
            taskPane.DockPosition = settings.DockPosition;
            if (settings.DockPosition == MsoCTPDockPosition.msoCTPDockPositionTop || settings.DockPosition == MsoCTPDockPosition.msoCTPDockPositionBottom)
            {
                taskPane.Height = settings.Addin_Height;
            }
            else
            {
                taskPane.Width = settings.Addin_Width;
            }
            return taskPane;
        }

        /// <summary>
        /// The first connection, the way the view model reconnects after the settings were saved. It is sent once the
        /// view's own Loaded handler has joined the view model's events, so that a refusal reaches the view.
        /// </summary>
        private static void OnPanelViewLoaded(object sender, RoutedEventArgs e)
        {
            ((NuxeoPanelView)sender).Loaded -= OnPanelViewLoaded;
            Messenger.Instance.Send(Signal.SettingsReloadWithoutParameters);
        }

        /// <summary>
        /// Gives a new item window the task pane while the setting asks for it, and keeps the pane until the window closes.
        /// </summary>
        private void OnNewInspector(Outlook.Inspector inspector)
        {
            if (!FeatureSettings.Instance.IsShowAddinInNewItemsEnabled)
            {
                return;
            }

            var taskPane = CreateTaskPane(inspector);
            taskPane.Visible = true;
            m_inspectorPanes.Add(inspector, taskPane);
            ((Outlook.InspectorEvents_10_Event)inspector).Close += () => m_inspectorPanes.Remove(inspector);
        }

        /// <summary>
        /// Keeps the pane's visibility and dock position for the next start, and sets the toggle button
        /// again, e.g. after the pane was closed by its own button.
        /// </summary>
        private void OnTaskPaneChanged(CustomTaskPane taskPane)
        {
            RuntimeSettings.Instance.IsAddinVisible = taskPane.Visible;
            RuntimeSettings.Instance.DockPosition = taskPane.DockPosition;
            RuntimeSettings.Instance.Save();
            m_ribbon.InvalidateControl(RibbonConstants.fAddInButtonToggleSidebar);
        }
    }
}
