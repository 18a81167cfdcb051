using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mitator.OutlookClient.AddIn
{
    /// <summary>
    /// The control Outlook creates by its ProgId as the content of the add-in's task pane; ThisAddIn puts
    /// the WPF pane into it.
    /// </summary>
    [ComVisible(true)]
    [ProgId(ProgIdName)]
    [Guid("d8d55295-dbc5-4f32-aeb2-71fba4012aef")]
    public class TaskPaneHost : UserControl
    {
        public const string ProgIdName = "Mitator.OutlookClient.TaskPane";
    }
}
