using System.Runtime.InteropServices;

namespace Mitator.OutlookClient.Presentation.Interaction
{
    /// <summary>
    /// Layouts of the Windows shell structures read from a drag's clipboard data.
    /// </summary>
    internal static class Win32Structs
    {
        /// <summary>
        /// FILEGROUPDESCRIPTORW: a count followed by that many file descriptors. Only the first
        /// MaxItems descriptors are read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct FileGroupDescriptor
        {
            internal const int MaxItems = 16;

            public uint ItemCount;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxItems)]
            public FileDescriptor[] Items;
        }

        /// <summary>
        /// FILEDESCRIPTORW.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct FileDescriptor
        {
            public uint Flags;
            public System.Guid Clsid;
            public int SizeX;
            public int SizeY;
            public int PointX;
            public int PointY;
            public uint FileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
            public uint FileSizeHigh;
            public uint FileSizeLow;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FileName;
        }
    }
}
