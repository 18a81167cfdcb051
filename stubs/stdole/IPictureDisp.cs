// Stand-in for the OLE automation interop (stdole.dll): the picture type Office ribbons take as an image.
using System.Runtime.InteropServices;

namespace stdole
{
    [ComImport, Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPictureDisp
    {
    }
}
