/*
 * Snapshots a System.Diagnostics.Process: the constructor reads its name, id, session and private
 * memory size once and tries to load the main module's version info. ShowName and FilePath prefer
 * that version info and otherwise read the main module again. The parent id is looked up
 * separately through WMI's Win32_Process class. GetSerializableData copies four values into a
 * ProcessDataLight. Two enums sit beside the class, one naming process attributes and one for
 * session filtering.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Security.Policy;

namespace GameBoosterLib.ProcessOptimize
{
    public class ProcessData
    {
        /// <summary>
        /// Kept so that ShowName and FilePath can reach MainModule whenever they are read.
        /// </summary>
        public Process ThisProcess;

        private string _name;
        private string _fileInfo;
        private int _PID;
        private int _parentPID;
        private int _sessionID;
        private long _sizeInBytes;
        private long _sizeInMB;
        private long _sizeInKB;

        public List<long> MemorySizeList;
        public List<ProcessData> Children;

        public FileVersionInfo FileVersionInfo { get; set; } = null;

        public string Name
        { 
            get { return _name; }
            set { _name = value; }
        }
        public string ShowName
        {
            get 
            {
                // A null or empty description falls back to the main module name. Reading
                // MainModule can throw when module access is denied, the same case the constructor
                // catches.
                if (FileVersionInfo != null && FileVersionInfo.FileDescription != null && FileVersionInfo.FileDescription != string.Empty )
                    return FileVersionInfo.FileDescription;

                return ThisProcess.MainModule.ModuleName;
            }
        }
        public string FilePath
        {
            get
            {

                if (FileVersionInfo != null && FileVersionInfo.FileName != null && FileVersionInfo.FileName != string.Empty)
                    return FileVersionInfo.FileName;

                return ThisProcess.MainModule.FileName;

            }
        }
        public string FileInfo
        {
            get { return _fileInfo; }
            set { _fileInfo = value; }
        }
        public int PID
        {
            get { return _PID; }
            set { _PID = value; }
        }
        public int ParentPID
        {
            get { return _parentPID; }
            set { _parentPID = value; }
        }
        public int SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }
        public long SizeInBytes
        {
            get { return _sizeInBytes; }
            set 
            {
                _sizeInBytes = value;
            }
        }

        public long SizeInMB
        {
            get { return _sizeInMB; }
            set { _sizeInMB = value; }
        }
        public long SizeInKB
        {
            get { return _sizeInKB; }
            set { _sizeInKB = value; }
        }

        public ProcessDataLight GetSerializableData()
        {

            ProcessDataLight lightweightData = new ProcessDataLight
            {
                Name = this.Name,
                ShowName = this.ShowName,
                FilePath = this.FilePath,
                SizeInBytes = this.SizeInBytes
            };

            return lightweightData;
        }

        /// <summary>
        /// Values are read once here and are not refreshed later. PrivateMemorySize64 is in bytes.
        /// SizeInMB and SizeInKB are not set here, so they stay 0 unless set from outside.
        /// </summary>
        public ProcessData(Process process)
        {
            Children = new List<ProcessData>();
            MemorySizeList = new List<long>();

            ThisProcess = process;
            Name = process.ProcessName;
            PID = process.Id;
            SizeInBytes = process.PrivateMemorySize64;
            SessionID = process.SessionId;

            // If MainModule fails, the exception text goes into FileInfo and FileVersionInfo stays
            // null, so ShowName and FilePath use their fallbacks.
            try
            {
                FileVersionInfo = process.MainModule.FileVersionInfo;

            }
            catch (Exception ex)
            {
                FileInfo = ex.ToString();
            }

        }
        /// <summary>
        /// Asks WMI for the Win32_Process row whose handle equals PID and stores its
        /// ParentProcessId. Any failure leaves ParentPID at -1 and returns false. A parent id of 0
        /// also returns false.
        /// </summary>
        public bool GetParentProcessPID()
        {
            int mostParentPID = -1;
            using (ManagementObject mo = new ManagementObject("win32_process.handle='" + PID.ToString() + "'"))
            {
                try
                {
                    mo.Get();
                    mostParentPID = Convert.ToInt32(mo["ParentProcessId"]);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Process GetParentProcess API  Exception : " + ex.Message);
                }

            }

            ParentPID = mostParentPID;

            return mostParentPID > 0;
        }

        /// <summary>
        /// Divides by 1024 again and again, keeping each step, until the last value is below 1024.
        /// For example, 3145728 gives [3145728, 3072, 3], and 500 gives just [500]; integer
        /// division drops any remainder.
        /// </summary>
        private List<long> GetMemorySizeStrings(long size)
        {
            List<long> numberList = new List<long>();

            numberList.Add(size);

            while ( numberList[numberList.Count-1] >= 1024)
            {
                numberList.Add(numberList[numberList.Count - 1] / 1024);
            }

            return numberList;
        }
    }

    public enum ProcessAttibute
    {
        Name,
        PID,
        ParentPID
    }

    public enum SessionFilter
    {
        /// <summary>
        /// -1 lies outside the other two values.
        /// </summary>
        All = -1,
        User = 0,
        System = 1
    }
}
