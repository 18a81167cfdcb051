// Stand-in for Office's core interop (office.dll): the ribbon an add-in serves and the objects its callbacks are handed.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    // Handed to every control callback; no member of it is read.
    public interface IRibbonControl
    {
    }

    public interface IRibbonUI
    {
        void InvalidateControl(string ControlID);
    }
}
