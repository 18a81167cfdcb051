/*
 * Shows the conflicting repository documents as clickable links. On load it builds one wrapped,
 * word-trimmed hyperlink per duplicate from the view model, and each link opens its browser URL
 * through the shell. On closing it unhooks the navigation handlers it attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    ///     Interaction logic for DocumentConflictView.xaml
    /// </summary>
    public partial class DocumentConflictView : WindowBase
    {
        /// <summary>
        /// Keeps every hyperlink created on load so the closing handler can detach its
        /// RequestNavigate subscription.
        /// </summary>
        private readonly List<Hyperlink> m_hyperlinks;

        public DocumentConflictView()
        {
            InitializeComponent();
            m_hyperlinks = new List<Hyperlink>();
        }


        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the URI to the operating system shell, which opens it with the default handler
            // for that scheme.
            Process.Start(e.Uri.ToString());
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var context = DataContext as DocumentConflictViewModel;
            // Without a DocumentConflictViewModel data context, no links are built and the window
            // is not activated.
            if (context == null)
            {
                return;
            }

            
            foreach (NuxeoRepoItem duplicate in context.Duplicates)
            {
                var txtBlock = new TextBlock();
                // Link text is the item's path and title joined by a backslash; the target is
                // built from the view model's host and the item.
                var currHyperlink = new Hyperlink(new Run($"{duplicate.Path}\\{duplicate.Title}"))
                {
                    NavigateUri = new Uri(NuxeoRepoItemUtil.GetBrowserUrl(context.Host, duplicate))
                }; 
                currHyperlink.RequestNavigate += Hyperlink_RequestNavigate;
                m_hyperlinks.Add(currHyperlink);             
                txtBlock.Inlines.Add(currHyperlink);
                txtBlock.TextTrimming = TextTrimming.WordEllipsis;
                txtBlock.TextWrapping = TextWrapping.Wrap;
                hyperlinkStackpanel.Children.Add(txtBlock);
            }

            Activate();
        }

        private void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            if (!m_hyperlinks.Any())
            {
                return;
            }

            foreach (var hyperlink in this.m_hyperlinks)
            {
                hyperlink.RequestNavigate -= Hyperlink_RequestNavigate;
            }
        }
    }
}
