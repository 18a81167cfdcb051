// Stand-in for Office's core interop (office.dll): the custom task pane an add-in creates through the factory it is handed.
namespace Microsoft.Office.Core
{
    public interface ICustomTaskPaneConsumer
    {
        void CTPFactoryAvailable(ICTPFactory CTPFactoryInst);
    }

    public interface ICTPFactory
    {
        // Creates the control registered under CTPAxID as the pane's content, in the given window.
        CustomTaskPane CreateCTP(string CTPAxID, string CTPTitle, object CTPParentWindow);
    }

    public delegate void _CustomTaskPaneEvents_VisibleStateChangeEventHandler(CustomTaskPane CustomTaskPaneInst);

    public delegate void _CustomTaskPaneEvents_DockPositionStateChangeEventHandler(CustomTaskPane CustomTaskPaneInst);

    public interface CustomTaskPane
    {
        object ContentControl { get; }

        bool Visible { get; set; }

        MsoCTPDockPosition DockPosition { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        event _CustomTaskPaneEvents_VisibleStateChangeEventHandler VisibleStateChange;

        event _CustomTaskPaneEvents_DockPositionStateChangeEventHandler DockPositionStateChange;
    }
}
