/*
 * Sets process-wide WinInet options through InternetSetOption. The only public member asks WinInet
 * to suppress cookie persistence.
 */
using System;
using System.Runtime.InteropServices;

namespace Mitator.OutlookClient.Presentation.Interaction
{
    public static class WinInetHelper
    {
        private const int InternetOptionSuppressBehavior = 81;

        private const int InternetSuppressCookiePersist = 3;

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InternetSetOption(int hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        public static bool SuppressCookiePersist()
            => SetOption(
                InternetOptionSuppressBehavior,
                InternetSuppressCookiePersist);

        /// <summary>
        /// A value option is written as a 4-byte Int32 into CoTaskMem memory, which is freed after
        /// the call; a null option passes a zero pointer and a zero size. Handle 0 addresses the
        /// global settings rather than one session. The native result is returned unchanged.
        /// </summary>
        private static bool SetOption(int settingCode, int? option)
        {
            IntPtr optionPtr = IntPtr.Zero;
            int size = 0;

            if (option.HasValue)
            {
                size = 4;
                optionPtr = Marshal.AllocCoTaskMem(size);
                Marshal.WriteInt32(optionPtr, option.Value);
            }

            bool result = InternetSetOption(0, settingCode, optionPtr, size);

            if (optionPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(optionPtr);
            }

            return result;
        }
    }
}
