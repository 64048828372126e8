/*
 * Represents the Windows Recycle Bin as a cleanable item that is always counted as installed. Its
 * contents are listed through the Shell.Application COM object, one FileObject per item, and their
 * sizes are summed into Size. Emptying is one Shell32 SHEmptyRecycleBin call, run directly by
 * Clean or on a worker thread by CleanAsync. There are no cache folders, so ReloadCacheFolders
 * returns an empty map.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using Shell32;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SystemCleanerLib.CommonUtilities;

namespace SystemCleanerLib.JunkFiles
{
    public class RecycleBin : CleanObject
    {
        public RecycleBin()
        {
            Info.IsInstall = true;
            Info.DisplayName = "Recycle Bin";
            Info.Publisher = "N/A";
            Info.CategoryName = CleanupOptimizer.SystemCleanup2.System_RecycleBin.ToString();
        }

        public override bool CheckInstall()
        {
            return Info.IsInstall;
        }

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        static extern uint SHEmptyRecycleBin(IntPtr hwnd, string pszRootPath, RecycleFlags dwFlags);

        private enum RecycleFlags : uint
        {
            SHERB_NOCONFIRMATION = 0x00000001,
            SHERB_NOPROGRESSUI = 0x00000002,
            SHERB_NOSOUND = 0x00000004
        }

        public override async void CleanAsync()
        {
            await Task.Run(() =>
            {
                // A null root path targets the bins of all drives. The three flags suppress the
                // confirmation dialog, the progress window and the sound.
                SHEmptyRecycleBin(IntPtr.Zero, null, RecycleFlags.SHERB_NOSOUND | RecycleFlags.SHERB_NOPROGRESSUI | RecycleFlags.SHERB_NOCONFIRMATION);
            });
        }

        public override void Clean()
        {
            SHEmptyRecycleBin(IntPtr.Zero, null, RecycleFlags.SHERB_NOSOUND | RecycleFlags.SHERB_NOPROGRESSUI | RecycleFlags.SHERB_NOCONFIRMATION);
        }

        public override Dictionary<string, string> ReloadCacheFolders()
        {
            return new Dictionary<string, string>();
        }

        public override List<FileObject> GetCacheDataList()
        {
            CleanFiles = new List<FileObject>();
            try
            {
                int ssfBITBUCKET = 0xa; // recycle bin                
                Type shellApplicationType = Type.GetTypeFromProgID("Shell.Application");
                object shell = Activator.CreateInstance(shellApplicationType);
                // NameSpace is invoked by late binding on the object created from its ProgID. If
                // the cast fails, recycleBin is null and the loop below throws into the catch.
                Folder recycleBin = shellApplicationType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { ssfBITBUCKET }) as Folder;

                foreach (FolderItem2 fi in recycleBin.Items())
                {
                    // The Size extended property is read as a long; a null value converts to 0.
                    long size = Convert.ToInt64(fi.ExtendedProperty("Size"));
                    CleanFiles.Add(new FileObject { FileCatagory = "RecycleBin", FileFullName = fi.Path, Size = SizeCaculateUtility.ConvertSizePresent(size) });
                }
                Marshal.FinalReleaseComObject(shell);
            }
            catch (Exception ex)
            {
                this.LogError("RecycleBin - GetCacheDataList" + "  exception : " + ex.Message + " ");
            }

            // The total is summed after the try, so if listing fails part-way, Size still counts
            // the items added before the error.
            long totalsize = 0;
            CleanFiles.ForEach(item =>
            {
                totalsize += item.Size.ActualSize;
            });

            Size = SizeCaculateUtility.ConvertSizePresent(totalsize);
            return CleanFiles;
        }
    }
}
