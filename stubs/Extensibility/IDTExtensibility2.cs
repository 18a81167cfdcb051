// Stand-in for Office's add-in connection interop (Extensibility.dll): the interface an Office application
// calls on a COM add-in it loads, and the two modes it hands over (no member of them is read).
using System;

namespace Extensibility
{
    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);

        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);

        void OnAddInsUpdate(ref Array custom);

        void OnStartupComplete(ref Array custom);

        void OnBeginShutdown(ref Array custom);
    }

    public enum ext_ConnectMode
    {
    }

    public enum ext_DisconnectMode
    {
    }
}
