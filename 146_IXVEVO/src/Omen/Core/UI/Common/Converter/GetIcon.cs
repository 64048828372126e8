/*
 * Builds a WPF ImageSource for an application path, all through the static GetAppItemIcon, which
 * keeps no state between calls. Paths naming certain executables get a bundled logo. An existing
 * file gets the icon Windows associates with it, converted from its GDI handle. Anything else gets
 * a generic bundled image. The shell32 import, its flag and attribute constants and the SHFILEINFO
 * layout are declared beside it for the native SHGetFileInfo call.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class GetIcon
    {
        /// <summary>
        /// Native entry point that fills an SHFILEINFO for a path; the flags argument is a bitwise
        /// OR of the SHGFI constants below, and cbFileInfo must be the marshalled size of the
        /// struct.
        /// </summary>
        [DllImport("shell32")]
        private static extern int SHGetFileInfo(string pszPath, uint dwFileAttributes,
out SHFILEINFO psfi, uint cbFileInfo, uint flags);
        #region Constants
        // Attributes constants
        private const uint FILE_ATTRIBUTE_READONLY = 0x00000001;
        private const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;
        private const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        private const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;
        private const uint FILE_ATTRIBUTE_DEVICE = 0x00000040;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        private const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;
        private const uint FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200;
        private const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400;
        private const uint FILE_ATTRIBUTE_COMPRESSED = 0x00000800;
        private const uint FILE_ATTRIBUTE_OFFLINE = 0x00001000;
        private const uint FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000;
        private const uint FILE_ATTRIBUTE_ENCRYPTED = 0x00004000;
        private const uint FILE_ATTRIBUTE_VIRTUAL = 0x00010000;
        // Flags constants
        private const uint SHGFI_ICON = 0x000000100;     // get icon
        private const uint SHGFI_DISPLAYNAME = 0x000000200;     // get display name
        private const uint SHGFI_TYPENAME = 0x000000400;     // get type name
        private const uint SHGFI_ATTRIBUTES = 0x000000800;     // get attributes
        private const uint SHGFI_ICONLOCATION = 0x000001000;     // get icon location
        private const uint SHGFI_EXETYPE = 0x000002000;     // return exe type
        private const uint SHGFI_SYSICONINDEX = 0x000004000;     // get system icon index
        private const uint SHGFI_LINKOVERLAY = 0x000008000;     // put a link overlay on icon
        private const uint SHGFI_SELECTED = 0x000010000;     // show icon in selected state
        private const uint SHGFI_ATTR_SPECIFIED = 0x000020000;     // get only specified attributes
        private const uint SHGFI_LARGEICON = 0x000000000;     // get large icon
        private const uint SHGFI_SMALLICON = 0x000000001;     // get small icon
        private const uint SHGFI_OPENICON = 0x000000002;     // get open icon
        private const uint SHGFI_SHELLICONSIZE = 0x000000004;     // get shell size icon
        private const uint SHGFI_PIDL = 0x000000008;     // pszPath is a pidl
        private const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;     // use passed dwFileAttribute
        #endregion
        #region Structs
        /// <summary>
        /// Mirrors the native layout field by field, so the order and the fixed inline buffers of
        /// 260 and 80 characters must stay as they are for marshalling to line up.
        /// </summary>
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        #endregion
        public static ImageSource GetAppItemIcon(string path, bool smallIcon, bool isDirectory)
        {
            ImageSource iconSource = null;
            // string.Contains is an ordinal, case-sensitive substring test, so "C:\apps\omen.exe"
            // matches but "C:\apps\OMEN.EXE" does not and falls through to the file lookup.
            if ((path.Contains("OmenCommandCenterBackground.exe") || path.Contains("IXVEVO.Omen.OmenCommandCenter.exe")) || (path.Contains("omen.exe")))
            {
                // A relative pack URI, resolved against the assembly named in it, so the image
                // must be built as a resource there.
                return new BitmapImage(new Uri("/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogo.png", UriKind.Relative));
            }
            // File.Exists is false for directories and for missing paths, so both skip extraction
            // and end with the generic image.
            if (System.IO.File.Exists(path))
            {

                // The Icon is disposed when the block ends, so the conversion to a BitmapSource
                // has to happen inside it; Int32Rect.Empty takes the whole icon.
                using (Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(path))
                {
                    iconSource = Imaging.CreateBitmapSourceFromHIcon(
                    icon.Handle,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                }
            }
            if (iconSource == null)
            {
                return new BitmapImage(new Uri("/IXVEVO.Omen.Core.UI.Common;component/Assets/general-apps-icon.png", UriKind.Relative));

            }
            return iconSource;

        }
    }
}
