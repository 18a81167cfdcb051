/*
 * Wraps an Office window object as a WPF IWin32Window so that dialogs can be owned by it. The
 * window's Caption is read by late binding, and FindWindow then looks up a top-level window with
 * the inspector class name and that caption.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Mitator.OutlookClient.Common;
using IWin32WindowMs = System.Windows.Interop.IWin32Window;

namespace Mitator.OutlookClient.Presentation.Interaction
{
    public class OfficeWin32Window : IWin32WindowMs
    {
        private readonly IntPtr _windowHandle;

        [DllImport("user32", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public IntPtr Handle => _windowHandle;

        public OfficeWin32Window(object windowObject)
        {
            var inspectorCaption = windowObject.GetType().InvokeMember(
                    "Caption",
                    BindingFlags.GetProperty,
                    null,
                    windowObject,
                    null).ToString();

            // FindWindow returns a zero handle when no window matches, and Handle then carries
            // that zero.
            _windowHandle = FindWindow(ModuleConstants.InspectorClassName, inspectorCaption);
        }
    }
}
