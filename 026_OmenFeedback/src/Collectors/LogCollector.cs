/*
 * Gathers diagnostic material into a temporary folder and packs it into one zip archive. Collect
 * drives the run in a fixed order. ConfigCollSetting first rewrites the shared static paths for
 * the active ColMode and empties the work folders. CollSystemInfo then runs three collectors in
 * parallel: a dxdiag text report, a tasklist dump, and a long WMI, registry, service and package
 * report. Next the embedded XML configuration becomes LogSet entries, which CollLogFiles,
 * CollLogWER and CollLogEvent copy or export under the temporary folder. Steps log their errors
 * through WriteLine and mostly go on, and finally everything under tmpLogFolder is compressed into
 * logZip.
 */
using Microsoft.Win32;
using OmenFeedback.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using Windows.ApplicationModel;
using Windows.Management.Deployment;

namespace OmenFeedback.Collectors
{
    /// <summary>
    /// All state is static and shared. ConfigCollSetting rewrites the path fields below once per
    /// run, and every collector reads them afterwards, including the parallel tasks started from
    /// CollSystemInfo. The helpers therefore depend on being reached through Collect in its order:
    /// paths fixed first, then system information, then the configured logs, then compression.
    /// </summary>
    internal static class LogCollector
    {
        /// <summary>
        /// WPF pack URI naming a resource compiled into this assembly. ReadLogConfig opens it
        /// through Application.GetResourceStream, so the configuration comes from the assembly's
        /// resources rather than from a file on disk. The same URI text is repeated literally in
        /// the error message in Collect.
        /// </summary>
        private const string LOG_CONFIG = "pack://application:,,,/OmenFeedback;component/Collectors/HPLogConfig.xml";
        /// <summary>
        /// Milliseconds CollProcessesInfo waits for tasklist to exit: 30000 ms is 30 seconds. If
        /// tasklist is still running after that wait, the finally block of CollProcessesInfo kills
        /// it.
        /// </summary>
        private const int WAITING_EXIT_TIME = 30000;
        /// <summary>
        /// Upper bound in bytes for one copied file: 15 × 1,048,576 = 15,728,640. CollLogFiles
        /// tests Length &lt;= limitsize, so a file of exactly 15 MiB is still copied and one byte
        /// more is skipped without being counted.
        /// </summary>
        private const int limitsize = 15728640; //Default = 15M

        // Define constant variable
        private const uint ERROR_INSUFFICIENT_BUFFER = 0x7A;

        // Import Win32 API
        [DllImport("kernel32.dll")]
        public static extern Boolean FreeConsole();

        /// <summary>
        /// SetLastError = true makes the runtime keep the native error code.
        /// GetLogicalProcessorInfo can then read it with Marshal.GetLastWin32Error after the
        /// deliberately undersized first call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetLogicalProcessorInformation(IntPtr InfoBuffer, out UInt64 ReturnedLength);

        /// <summary>
        /// GetSystemCPUInfo calls this with a zero process handle and zero flags. The first call
        /// passes a null buffer only to learn the required byte count through ReturnedLength; the
        /// second call fills a buffer of that size.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetSystemCpuSetInformation(IntPtr InfoBuffer, UInt64 BufferLength, out UInt64 ReturnedLength, IntPtr Process, UInt64 Flags);

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();

        [DllImport("wtsapi32.dll")]
        private static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSCloseServer(IntPtr hServer);

        [DllImport("wtsapi32.dll")]
        private static extern Int32 WTSEnumerateSessions(IntPtr hServer, [MarshalAs(UnmanagedType.U4)] Int32 Reserved, [MarshalAs(UnmanagedType.U4)] Int32 Version, ref IntPtr ppSessionInfo, [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        // Target log collect folder defination.
        private static string logFolder = Environment.ExpandEnvironmentVariables("%SystemDrive%\\System.sav");
        /// <summary>
        /// Fallback root for the working folder. If ConfigCollSetting cannot delete an old
        /// tmpLogFolder, it swaps the logFolder prefix of tmpLogFolder and logFile for this path.
        /// For example, with a Windows folder of C:\Windows, 'C:\System.sav\tmpOCCLog' becomes
        /// 'C:\Windows\Temp\tmpOCCLog'.
        /// </summary>
        private static string winTmpFolder = Environment.ExpandEnvironmentVariables("%WINDIR%\\Temp");
        /// <summary>
        /// Holds only the final archive. ConfigCollSetting empties it at the start of each run, so
        /// an archive left by an earlier run is removed before the new one is written.
        /// </summary>
        private static string trgFolder = Environment.ExpandEnvironmentVariables(@"%SystemDrive%\System.sav\OCCLogCollection");
        /// <summary>
        /// Working folder whose whole tree is zipped at the end. ConfigCollSetting replaces 'HP' in
        /// it with the mode name, and Collect maps %LOGROOT% in configured destinations onto it, so
        /// every copied log lands somewhere under this folder.
        /// </summary>
        private static string tmpLogFolder = Environment.ExpandEnvironmentVariables(@"%SystemDrive%\System.sav\tmpHPLog");
        /// <summary>
        /// Progress log kept inside tmpLogFolder, so it ends up in the archive as well. It is built
        /// here from the unmodified tmpLogFolder text, which is why ConfigCollSetting has to
        /// rewrite it separately rather than it following tmpLogFolder automatically.
        /// </summary>
        private static string logFile = string.Format(@"{0}\OCCLogCollect.log", tmpLogFolder);
        /// <summary>
        /// The archive sits under trgFolder rather than tmpLogFolder, so it is not among the files
        /// enumerated and compressed into itself.
        /// </summary>
        private static string logZip = string.Format(@"{0}\OCCLog.zip", trgFolder);
        /// <summary>
        /// Read-only view for callers. It returns the rewritten path only after Collect has run
        /// ConfigCollSetting; before that it holds the default built at type initialization.
        /// </summary>
        internal static string LogZip => logZip;

        // Default collection mode setting
        private static ColMode t_ColMode = ColMode.OCC;

        // Target exe file lists
        private static readonly string OMENCameraDLLGUID = "{8E14549A-DB61-4309-AFA1-3578E927E933}";
        /// <summary>
        /// Maps file names found by the version-executable search in CollHPSysInfo to the heading
        /// printed for each file. A file name not in the map is printed under its own name. Lookups
        /// use the dictionary's default case-sensitive comparer against the result of
        /// Path.GetFileName.
        /// </summary>
        private static readonly Dictionary<string, string> SDKInfo = new Dictionary<string, string>() { { "OMENSDK_Ver.exe", "OMEN Gaming Hub SDK" }, { "OMEN_Maxine_Common_SDK_Ver.exe", "OMEN Gaming Hub Cam & Voice Common SDK" },
            { "OMEN_Maxine_Audio_SDK_Ver.exe", "OMEN Gaming Hub Cam & Voice Audio SDK" }, { "OMEN_Maxine_Video_SDK_Ver.exe", "OMEN Gaming Hub Cam & Voice Camera SDK" }, { "OMEN_Maxine_Dev_Ver.exe", "OMEN Gaming Hub Cam & Voice Device SDK" } };

        /// <summary>
        /// LogCollector entry point
        /// </summary>
        /// <returns></returns>
        internal static bool Collect()
        {
            // Check if SharedInfo Folder exists.
            if (!Directory.Exists(logFolder))
            {
                // trgFolder and tmpLogFolder are both subfolders of this path, and
                // ConfigCollSetting works inside it next.
                Directory.CreateDirectory(logFolder);
            }

            // Configure the folder for log collection
            ConfigCollSetting();

            //set culture to en-US and not unknown
            CultureInfo culture = CultureInfo.GetCultureInfo("en-us");
            // Sets the culture used by threads that have not set one of their own. Timestamps,
            // numbers and other culture-dependent text written by the collectors then follow
            // en-US.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            // Collect System Information.
            try
            {
                // First line of the progress log. The mode name comes from the enum's ToString, so
                // the default mode writes 'OCC'.
                WriteLine(logFile, t_ColMode.ToString() + " Log Collect Tool Version : " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                // The '/' in the format pattern is the culture's date separator, not a literal.
                // With the en-US culture set above it comes out as a slash, giving month/day/year
                // timestamps throughout the log.
                WriteLine(logFile, "Execution Start  : " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + "\n");
                WriteLine(logFile, " - Collect System information in " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + "\n");
                // Blocks until all three collectors have finished; their bool results are
                // discarded. Each collector logs its own failures, but any exception that escapes
                // one is rethrown here by GetResult and logged by the catch below. The
                // configured-log phase then still runs.
                CollSystemInfo().GetAwaiter().GetResult();
                WriteLine(logFile, "");
            }
            catch (Exception ex)
            {
                WriteLine(logFile, string.Format("ERROR : Collect System Information failed! {0}", ex));
            }

            // Collect Log File based on Log Configuration.
            try
            {
                // Read Log Configuration File .
                XmlDocument doc = ReadLogConfig();

                if (doc == null)
                {
                    WriteLine(logFile, @"ERROR : Log Configuration File : pack://application:,,,/OmenFeedback;component/Collectors/HPLogConfig.xml not exist");
                }
                else
                {
                    // Get the List of Logs Path/Name.
                    List<LogSet> logsSet = GetLogsSet(doc);

                    // Start to collect each log if the log exists
                    if (logsSet.Any())
                    {
                        // Log sets are handled in list order: the mode section or sections first,
                        // then Common. Any exception thrown in this loop body, rather than inside
                        // a collector, leaves the loop. It skips every remaining set and goes to
                        // the catch that ends this phase.
                        foreach (var logSet in logsSet)
                        {

                            // Both values are compared as raw, unexpanded configuration text with
                            // case-sensitive Equals. The entry is skipped only when the XML spells
                            // Src and Dst exactly this way.
                            if (logSet.log_Src.Equals(@"%LOCALAPPDATA%\HPOMEN") && logSet.log_Dst.Equals(@"%LOGROOT%\OGH\TPE\TEST_Build"))
                            {
                                // Remove Log - Logintrace, since it may cause big log size issue.
                                continue;
                            }


                        // log_Desc comes from the Desc attribute of the configuration element, so
                        // this heading shows the configured description, not the element name.
                        WriteLine(logFile, " - Collect " + logSet.log_Desc + " Log Files in " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));

                            // Get and update the value of collection source/destination folder
                            var src = Environment.ExpandEnvironmentVariables(@logSet.log_Src);
                            // Environment variables in Src are expanded before the existence
                            // check. A missing source only adds a log line and moves on to the
                            // next set, and no destination folder is created for it.
                            if (!Directory.Exists(src))
                            {
                                WriteLine(logFile, (string.Format(@"	Src : {0} can't be found.", src)) + "\n");
                                continue;
                            }

                            // %LOGROOT% is replaced with tmpLogFolder before the other variables
                            // are expanded, so every destination lands inside the folder that gets
                            // zipped. For example, '%LOGROOT%\App\Logs' becomes
                            // '<tmpLogFolder>\App\Logs'.
                            var dst = Environment.ExpandEnvironmentVariables(@logSet.log_Dst.Replace("%LOGROOT%", tmpLogFolder));
                            // Strips every colon except the drive colon at index 1. For example,
                            // 'C:\tmp\A:B' loses the colon at index 8 and becomes 'C:\tmp\AB';
                            // LastIndexOf then returns 1 and the loop stops. The loop relies on
                            // the expanded path starting with a drive letter and colon.
                            while (dst.LastIndexOf(':') != 1)
                            {
                                dst = dst.Remove(dst.LastIndexOf(':'), 1);
                            }

                            // Number of files copied or event logs exported for this set. It is
                            // only written to the progress log and does not affect later sets.
                            int CollCount = 0;
                            WriteLine(logFile, (string.Format("	Src : {0}\n", src)) +
                                                      (string.Format("	Dst : {0}\n", dst)) +
                                                      (string.Format("	LimitDate : {0}\n", logSet.capture_Rule.Limit_Date.ToString())) +
                                                      (string.Format("	LimitFile : {0}\n", logSet.capture_Rule.Limit_File)) +
                                                      (string.Format("	CollectFile : {0}", logSet.log_File)));
                            // Exclude_Files is not null here: ProcessNodes supplies either a new
                            // empty list or the split ExcludeFiles text, and the widened rules
                            // below reuse that same list.
                            WriteLine(logFile, (string.Format("	ExcludeFiles : {0}", logSet.capture_Rule.Exclude_Files.Count == 0 ? "N/A" : string.Join(";", logSet.capture_Rule.Exclude_Files))));

                            // Start Collecting the path defined in log config xml
                            switch (logSet.Log_Name)
                            {
                                // For MS_WER entries, each ';'-separated piece of File is a
                                // substring to look for in subfolder names of Src, not a file
                                // wildcard. CollLogWER copies every matching folder in full.
                                case "MS_WER":
                                    foreach (var file_PatInfo in logSet.log_File.Split(';').ToList())
                                    {
                                        CollCount += CollLogWER(src, dst, file_PatInfo, logSet.capture_Rule);
                                    }

                                    break;
                                // For MS_Event entries, Src only has to pass the existence check
                                // above. Each ';'-separated piece of File is an event log channel
                                // name that CollLogEvent exports into dst.
                                case "MS_Event":
                                    foreach (var file_PatInfo in logSet.log_File.Split(';').ToList())
                                    {
                                        CollCount += CollLogEvent(dst, file_PatInfo);
                                    }

                                    break;
                                default:
                                    // '*.*' and '*' select the same files in .NET directory
                                    // enumeration, including files without an extension. The only
                                    // difference here is that '*.*' stays in the top folder while
                                    // '*' recurses into all subfolders.
                                    if (logSet.log_File.Equals("*.*"))
                                    {
                                        CollCount = CollLogFiles(src, dst, logSet.log_File, logSet.capture_Rule, SearchOption.TopDirectoryOnly);
                                        // Fallback when the date window finds nothing: the same
                                        // search is repeated once with a window 7 days longer. For
                                        // example, LimitDate 3 yields nothing, so files written in
                                        // the last 10 days are tried. With LimitDate 0 there is no
                                        // window to widen, so no retry happens.
                                        if (CollCount == 0 && logSet.capture_Rule.Limit_Date != 0)
                                        {
                                            // The widened rule keeps Limit_File and shares the
                                            // same Exclude_Files list. CaptureRule is a struct
                                            // that holds only a reference to that list.
                                            CaptureRule new_capture_rule = new CaptureRule(logSet.capture_Rule.Limit_File, logSet.capture_Rule.Limit_Date + 7, logSet.capture_Rule.Exclude_Files);
                                            CollCount = CollLogFiles(src, dst, logSet.log_File, new_capture_rule, SearchOption.TopDirectoryOnly);
                                        }
                                        break;
                                    }
                                    else if (logSet.log_File.Equals("*"))
                                    {
                                        // Same fallback as above, but with a recursive search.
                                        // CollLogFiles keeps each file's subfolder path relative
                                        // to src under dst.
                                        CollCount = CollLogFiles(src, dst, logSet.log_File, logSet.capture_Rule, SearchOption.AllDirectories);
                                        if (CollCount == 0 && logSet.capture_Rule.Limit_Date != 0)
                                        {
                                            CaptureRule new_capture_rule = new CaptureRule(logSet.capture_Rule.Limit_File, logSet.capture_Rule.Limit_Date + 7, logSet.capture_Rule.Exclude_Files);
                                            CollCount = CollLogFiles(src, dst, logSet.log_File, new_capture_rule, SearchOption.AllDirectories);
                                        }
                                        break;
                                    }
                                    else
                                    {

                                        // Any other File value is a ';'-separated list of wildcard
                                        // patterns searched in the top folder only, each adding to
                                        // the running count. For example, 'a*.log;b*.txt' makes
                                        // two CollLogFiles calls against the same src and dst.
                                        foreach (var file_PatInfo in logSet.log_File.Split(';').ToList())
                                        {
                                            CollCount += CollLogFiles(src, dst, file_PatInfo, logSet.capture_Rule, SearchOption.TopDirectoryOnly);
                                            // The widened retry runs only while the running total
                                            // is still zero. Once an earlier pattern has copied
                                            // files, later patterns that find nothing are not
                                            // retried. When the retry does run, the total is zero,
                                            // so assigning its count equals adding it.
                                            if (CollCount == 0 && logSet.capture_Rule.Limit_Date != 0)
                                            {
                                                CaptureRule new_capture_rule = new CaptureRule(logSet.capture_Rule.Limit_File, logSet.capture_Rule.Limit_Date + 7, logSet.capture_Rule.Exclude_Files);
                                                CollCount = CollLogFiles(src, dst, file_PatInfo, new_capture_rule, SearchOption.TopDirectoryOnly);
                                            }
                                        }
                                    }
                                    break;
                            }

                            WriteLine(logFile, string.Format(@"	Result : Total Files Copied : [{0}]", CollCount) + "\n");
                        }
                    }
                }

                WriteLine(logFile, "Execution Complate  : " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
            }
            catch (Exception ex)
            {
                // Reached by failures from ReadLogConfig or from the loop above. Files collected
                // up to that point still get compressed in the next step.
                WriteLine(logFile, string.Format("ERROR : Collect Log File based on Log Config failed! {0}", ex));
            }

            // Compress the collected log.
            try
            {
                // FileMode.Create creates the archive or truncates an existing one. trgFolder was
                // emptied by ConfigCollSetting, so normally the file is new.
                using (FileStream file = new FileStream(logZip, FileMode.Create))
                {
                    using (ZipArchive zip = new ZipArchive(file, ZipArchiveMode.Create))
                    {
                        // The file list is taken once, before the first entry is written. It
                        // includes the progress log and everything under SystemInfo. Anything
                        // written to logFile after this point, such as the compression error
                        // below, stays only in the folder.
                        foreach (var zipFile in Directory.GetFiles(tmpLogFolder, "*.*", SearchOption.AllDirectories))
                        {
                            // Entry names are paths relative to tmpLogFolder. For example,
                            // '<tmpLogFolder>\SystemInfo\MSSysInfo.log' becomes
                            // 'SystemInfo\MSSysInfo.log', so the archive mirrors the folder tree.
                            var zipEntryName = zipFile.Replace(string.Format(@"{0}\", tmpLogFolder), string.Empty);

                            // Each source is opened read-only and copied into its own entry. A
                            // ZipArchive in Create mode allows only one open entry stream at a
                            // time, and the nested using blocks close each entry before the next
                            // CreateEntry.
                            using (Stream f = new FileStream(zipFile, FileMode.Open, FileAccess.Read))
                            {
                                using (Stream z = zip.CreateEntry(zipEntryName, CompressionLevel.Optimal).Open())
                                {
                                    f.CopyTo(z);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLine(logFile, string.Format("ERROR : Compress the collected log file failed! {0}", ex));
            }

            // The result depends only on whether the archive file exists at this point.
            return File.Exists(logZip);
        }

        /// <summary>
        /// This method will read log configuration into XmlDocument.
        /// </summary>
        /// <returns>XmlDocument contaning log configuration.</returns>
        internal static XmlDocument ReadLogConfig()
        {
            XmlDocument doc = null;

            // The resource is read as a whole string and parsed with LoadXml. A missing resource
            // or malformed XML throws out of this method, and Collect logs the exception in the
            // catch around its configured-log phase.
            using (Stream stream = Application.GetResourceStream(new Uri(LOG_CONFIG)).Stream)
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    var fileText = reader.ReadToEnd();
                    doc = new XmlDocument();
                    doc.LoadXml(fileText);
                }
            }

            return doc;
        }

        /// <summary>
        /// Builds the log-set list from the document's root 'LogFiles' element. The section or
        /// sections chosen by t_ColMode come first and the 'Common' section last, which is the
        /// order Collect processes them in. A document without that root element gives an empty
        /// list.
        /// </summary>
        internal static List<LogSet> GetLogsSet(XmlDocument doc)
        {
            List<LogSet> logsSet = new List<LogSet>();

            var xNode_Name = "LogFiles";
            // SelectSingleNode on the document with a bare name matches only a root element named
            // 'LogFiles', not one nested deeper.
            XmlNode xNode = doc.SelectSingleNode(xNode_Name);
            if (xNode != null)
            {
                XmlNode xSubNode;
                // Section element names are the enum names from ToString, so the default mode
                // reads the 'OCC' element. A missing section is skipped without any log line.
                switch (t_ColMode)
                {
                    case ColMode.HPCC:
                        xSubNode = xNode.SelectSingleNode(ColMode.HPCC.ToString());
                        if (xSubNode != null) ProcessNodes(logsSet, xSubNode);
                        break;
                    case ColMode.OCC:
                        xSubNode = xNode.SelectSingleNode(ColMode.OCC.ToString());
                        if (xSubNode != null) ProcessNodes(logsSet, xSubNode);
                        break;
                    case ColMode.HPNPS:
                        xSubNode = xNode.SelectSingleNode(ColMode.HPNPS.ToString());
                        if (xSubNode != null) ProcessNodes(logsSet, xSubNode);
                        break;
                    // IXVEVO mode merges the HPCC, OCC and HPNPS sections, in that order.
                    case ColMode.HP:
                        xSubNode = xNode.SelectSingleNode(ColMode.HPCC.ToString());
                        if (xSubNode != null) ProcessNodes(logsSet, xSubNode);
                        xSubNode = xNode.SelectSingleNode(ColMode.OCC.ToString());
                        if (xSubNode != null) ProcessNodes(logsSet, xSubNode);
                        xSubNode = xNode.SelectSingleNode(ColMode.HPNPS.ToString());
                        if (xSubNode != null) ProcessNodes(logsSet, xSubNode);
                        break;
                }

                // 'Common' is appended in every mode whenever the root exists, after the
                // mode-specific entries.
                xSubNode = xNode.SelectSingleNode("Common");
                if (xSubNode != null) ProcessNodes(logsSet, xSubNode);
            }

            return logsSet;
        }

        /// <summary>
        /// Turns each child element of a section into one LogSet. The element name becomes
        /// Log_Name, which Collect switches on. The Desc attribute becomes the description, and the
        /// child elements Src, Dst, File, LimitFile, LimitDate and ExcludeFiles supply the rest.
        /// </summary>
        private static void ProcessNodes(List<LogSet> logs_Set, XmlNode xNode)
        {
            // One try covers the whole loop. A bad entry, such as a non-numeric LimitFile or a
            // missing Desc attribute, throws and is logged, and the remaining entries of this
            // section are not read. Entries already added stay in the list.
            try
            {
                if (xNode.HasChildNodes)
                {
                    foreach (XmlNode node in xNode.ChildNodes)
                    {
                        // Comment nodes are skipped by name. Whitespace-only text nodes do not
                        // appear, because LoadXml with the default PreserveWhitespace of false
                        // does not create them.
                        if (node.Name != "#comment")
                        {
                            // Set the collecte max size of each file.
                            int t_limitFile = string.IsNullOrEmpty(ProcessNode(node, "LimitFile")) ? 0 : int.Parse(ProcessNode(node, "LimitFile"));
                            // Empty or absent limits become 0, which CollLogFiles reads as no
                            // limit. For example, <LimitDate>7</LimitDate> gives 7 and
                            // <LimitDate/> gives 0. Each ProcessNode call walks the children
                            // again, so a value is looked up twice.
                            int t_limitDate = string.IsNullOrEmpty(ProcessNode(node, "LimitDate")) ? 0 : int.Parse(ProcessNode(node, "LimitDate"));
                            List<string> t_ExcludeFiles = new List<string>();
                            // ExcludeFiles is a ';'-separated wildcard list. A trailing ';' leaves
                            // an empty pattern, which becomes the regex '^$' and matches no file
                            // name.
                            if (!string.IsNullOrEmpty(ProcessNode(node, "ExcludeFiles")))
                            {
                                t_ExcludeFiles = ProcessNode(node, "ExcludeFiles").Split(';').ToList();
                            }
                            
                            // Generate a new capture roule
                            CaptureRule t_capturRule = new CaptureRule(t_limitFile, t_limitDate, t_ExcludeFiles);

                            // Generate new log set
                            LogSet log_Set = new LogSet(node.Name, node.Attributes["Desc"].Value, ProcessNode(node, "Src"), ProcessNode(node, "Dst"), ProcessNode(node, "File"), t_capturRule);
                            logs_Set.Add(log_Set);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLine(logFile, "ERROR : " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the inner text of the child element whose name equals xField, ignoring case, or
        /// an empty string when there is none. Every child is checked without stopping, so if the
        /// name appears twice the last occurrence wins.
        /// </summary>
        private static string ProcessNode(XmlNode xNode, string xField)
        {
            string value = string.Empty;

            try
            {
                if (xNode.HasChildNodes)
                {
                    foreach (XmlNode node in xNode.ChildNodes)
                    {
                        if (node.Name.Equals(xField, StringComparison.OrdinalIgnoreCase))
                        {
                            value = node.InnerText;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLine(logFile, "ERROR : " + ex.ToString());
            }

            return value;
        }

        /// <summary>
        /// Collect Windows Event Viewer logs
        /// </summary>
        /// <returns></returns>
        private static int CollLogEvent(string dstFolder, string evtName)
        {
            // Returns 1 when the exported file exists after the export and 0 otherwise. Any
            // exception is logged and also gives 0, so one failing channel does not stop the
            // others in the same set.
            int result = 0;
            // A default EventLogSession targets the local machine. The using block disposes it
            // after this single export.
            using (EventLogSession session = new EventLogSession())
            {
                var message = string.Empty;
                // Channel names can contain '/', which is not allowed in a file name, so it
                // becomes '-'. For example, 'Microsoft-Windows-Foo/Operational' is exported as
                // 'Microsoft-Windows-Foo-Operational.evtx' inside dstFolder.
                var exportedLog = string.Format(@"{0}\{1}.evtx", dstFolder, evtName.Replace("/", "-"));
                try
                {
                    if (!Directory.Exists(dstFolder))
                    {
                        Directory.CreateDirectory(dstFolder);
                    }

                    // The window is the 14 days before now. It is fixed here and ignores the
                    // LimitDate of the configuration entry.
                    DateTime beginTime = DateTime.Now.AddDays(-14);
                    DateTime endTime = DateTime.Now;
                    // XPath query over System/TimeCreated. Both bounds are converted to UTC and
                    // written in the round-trip 'o' format, ending in 'Z', because SystemTime is
                    // compared as a UTC timestamp. For example, 10:00 local time at UTC+8 is
                    // written as 02:00Z.
                    string Query = string.Format(@"*[System[TimeCreated[@SystemTime >= '{0}']]] and *[System[TimeCreated[@SystemTime <= '{1}']]]", beginTime.ToUniversalTime().ToString("o"), endTime.ToUniversalTime().ToString("o"));
                    // The true argument lets the export go on past query errors. The en-US culture
                    // selects which message text is stored with the exported events.
                    session.ExportLogAndMessages(evtName, PathType.LogName, Query, exportedLog, true, CultureInfo.GetCultureInfo("en-us"));

                    // The export with messages places its message metadata in a LocaleMetaData
                    // folder next to the exported file. Removing it leaves only .evtx files in the
                    // destination. Channels exported to the same folder each remove it in turn.
                    var tmpFolder = string.Format(@"{0}\LocaleMetaData", dstFolder);

                    if (Directory.Exists(tmpFolder))
                    {
                        DirectoryInfo di = new DirectoryInfo(tmpFolder);
                        di.Delete(recursive: true);
                    }

                    // Success is judged by the file existing afterwards, not by the export call
                    // returning normally.
                    if (!File.Exists(exportedLog))
                    {
                        WriteLine(logFile, string.Format("	Error : Export {0} Event Fail", evtName), true);
                    }
                    else
                    {
                        message = string.Format("	  File : {0}", evtName.Replace("/", "-"));
                        WriteLine(logFile, message, true);

                        result += 1;
                    }
                }
                catch (Exception ex)
                {
                    WriteLine(logFile, "ERROR : " + ex.ToString(), true);
                }
            }
            
            return result;
        }

        /// <summary>
        /// For each subfolder of srcFolder whose own name contains the pattern, ignoring case,
        /// copies its whole tree into dstFolder\&lt;folder name&gt;. Returns the total number of
        /// files copied across all matching folders.
        /// </summary>
        private static int CollLogWER(string srcFolder, string dstFolder, string trgFile_PatternInfo, CaptureRule captureRule)
        {
            int CollCount = 0;
            var message = string.Empty;

            // Get all sub-directories
            // Sort by folder created date
            // Select folders that file name pattern match
            var werFolder = new DirectoryInfo(srcFolder).EnumerateDirectories()
                .OrderByDescending(t_folder => t_folder.CreationTime)
                .Select(t_folder => t_folder.FullName)
                .Where(t_folder => t_folder.Substring(t_folder.LastIndexOf(Path.DirectorySeparatorChar) + 1).IndexOf(trgFile_PatternInfo, StringComparison.OrdinalIgnoreCase) >= 0);

            // Folders are visited newest-created first. The name tested is the part after the last
            // separator, so the pattern 'AppCrash' matches a folder named 'AppCrash_x.exe_1' but
            // not one whose parent path contains the word.
            if (werFolder.Any())
            {
                foreach (var t_file in werFolder)
                {
                    var srcName = t_file.Substring(t_file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    // Each matching folder keeps its own name under dstFolder, so several report
                    // folders do not overwrite one another.
                    var dstFolder2 = string.Format(@"{0}\{1}", dstFolder, srcName);

                    // The capture rule applies per folder, because each CollLogFiles call starts
                    // its own count. A Limit_File of 5 therefore allows up to 5 files from every
                    // matching folder, and a date limit is checked against each file's last write
                    // time.
                    CollCount += CollLogFiles(t_file, dstFolder2, "*", captureRule, SearchOption.AllDirectories);
                    message = string.Format("	  File : {0}", srcName);
                    // The folder name is logged after the copy, whether or not any file in it was
                    // copied.
                    WriteLine(logFile, message, true);
                }
            }

            return CollCount;
        }

        /// <summary>
        /// Collect logs
        /// </summary>
        /// <returns></returns>
        private static int CollLogFiles(string srcFolder, string dstFolder, string trgFile_PatternInfo, CaptureRule captureRule, SearchOption searchOpt)
        {
            // Returns how many files this call copied. The capture rule is read as follows:
            // Limit_Date n above 0 keeps files last written within n days; Limit_File m above 0
            // stops after m copies; Exclude_Files drops files by name. Files ending in '.wav' or
            // '.dat' are always left out.
            int CollCount = 0;
            var message = string.Empty;

            var dayCount = 0;
            // dayCount is the negative of the day limit, so AddDays moves back in time. For
            // example, Limit_Date 7 gives dayCount -7 and a from_date exactly seven days before
            // now.
            if (captureRule.Limit_Date != 0) { dayCount -= captureRule.Limit_Date; }

            // File Range Filter
            // Get all files of spec file name pattern
            // Sort by folder created date
            // Select files that in Date Range
            // Select files dose not match extension name
            try
            {
                FileInfo[] WerFiles;
                // With a date limit, files are sorted newest-written first and kept only inside
                // [from_date, now], so a file stamped later than now is also left out. Without
                // one, files are sorted newest-created first. The sort matters, because Limit_File
                // keeps the leading files of this order.
                if (captureRule.Limit_Date != 0)
                {
                    DateTime from_date = DateTime.Now.AddDays(dayCount);
                    DateTime to_date = DateTime.Now;
                    WerFiles = new DirectoryInfo(srcFolder).EnumerateFiles(trgFile_PatternInfo, searchOpt)
                        .OrderByDescending(t_file => t_file.LastWriteTime)
                        .Select(t_file => { t_file.Refresh(); return t_file; })
                        .Where(t_file => t_file.LastWriteTime >= from_date && t_file.LastWriteTime <= to_date && t_file.Extension != ".wav" && t_file.Extension != ".dat")
                        .ToArray();
                }
                else
                {
                    WerFiles = new DirectoryInfo(srcFolder).EnumerateFiles(trgFile_PatternInfo, searchOpt)
                        .OrderByDescending(t_file => t_file.CreationTime)
                        .Select(t_file => { t_file.Refresh(); return t_file; })
                        .Where(t_file => t_file.Extension != ".wav" && t_file.Extension != ".dat")
                        .ToArray();
                }

                // The destination folder is created only when at least one file passed the filters
                // above. A source with no candidates leaves no empty folder behind.
                if (WerFiles.Length > 0)
                {
                    // If target log folder doesn't exist, create one.
                    if (!Directory.Exists(dstFolder))
                    {
                        Directory.CreateDirectory(dstFolder);
                    }

                    foreach (var t_file in WerFiles)
                    {
                        // Check file size
                        if (t_file.Length <= limitsize && !t_file.FullName.Contains("IconsCache"))
                        {
                            if (captureRule.Exclude_Files.Count != 0)
                            {
                                bool isExclude = false;
                                // Each pattern is turned into an anchored regex and matched
                                // against the file name only, case-sensitively. For example,
                                // '*.etl' becomes '^.*\.etl$', which matches 'trace.etl'. The
                                // first matching pattern excludes the file.
                                foreach (var exFile in captureRule.Exclude_Files)
                                {
                                    if (Regex.IsMatch(t_file.Name, WildCardStringToRegularExp(exFile)))
                                    {
                                        isExclude = true;
                                        break;
                                    }
                                }

                                if (isExclude) continue;
                            }

                            // Rebuilds the file's folder under dstFolder by replacing the
                            // srcFolder prefix, which keeps the relative layout for recursive
                            // searches. For example, srcFolder 'C:\Src', file 'C:\Src\a\b.log' and
                            // dstFolder 'D:\Dst' give 'D:\Dst\a' and 'D:\Dst\a\b.log'. This relies
                            // on enumerated paths starting with srcFolder exactly as passed.
                            string dstSubFolder = t_file.DirectoryName.Replace(srcFolder, dstFolder);
                            if (!Directory.Exists(dstSubFolder))
                            {
                                Directory.CreateDirectory(dstSubFolder);
                            }

                            string dstPath = t_file.FullName.Replace(srcFolder, dstFolder);

                            // A file whose text form equals 'Report.wer' is still copied and
                            // counted; it just gets no log line of its own.
                            if (!t_file.ToString().Equals("Report.wer", StringComparison.OrdinalIgnoreCase))
                            {
                                message = string.Format("	  File : {0}", t_file);
                                WriteLine(logFile, message, true);
                            }

                            // The true argument overwrites any file already at dstPath instead of
                            // throwing.
                            t_file.CopyTo(dstPath, true);

                            CollCount += 1;
                        }

                        // The limit check runs for every file, including skipped ones, but
                        // compares only the number of copies. With Limit_File 5 the loop ends
                        // right after the fifth copy. A Limit_File of 0 is excluded by the first
                        // test and means no limit.
                        if (captureRule.Limit_File != 0 && CollCount == captureRule.Limit_File) break;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends this call early. Files copied before it stay in place and are
                // included in the returned count.
                WriteLine(logFile, "	ERROR : " + ex.ToString(), true);
            }

            return CollCount;
        }

        /// <summary>
        /// Creates the SystemInfo subfolder and starts the three collectors at once. The returned
        /// task completes when all three have, holding their results in argument order. The folder
        /// is created before the tasks start, because each of them writes its output into it.
        /// </summary>
        private static Task<bool[]> CollSystemInfo()
        {
            string tmpFolder = tmpLogFolder + "\\SystemInfo";
            if (!Directory.Exists(tmpFolder))
            {
                Directory.CreateDirectory(tmpFolder);
            }

            return Task.WhenAll(CollMSSysInfo(tmpFolder),
                                CollProcessesInfo(tmpFolder),
                                CollHPSysInfo(tmpFolder));
        }

        /// <summary>
        /// Writes one large text report into tmpFolder, section by section, on a thread-pool
        /// thread. Each section has its own try, so a failing WMI class, registry key or file adds
        /// an ERROR line and the next section still runs. Several blocks depend on t_ColMode.
        /// </summary>
        internal static Task<bool> CollHPSysInfo(string tmpFolder)
        {
            // Task.Run with an async lambda returns the inner Task<bool>. Callers therefore wait
            // for the whole report, including the awaited pnputil output at the end, not just for
            // the first await.
            return Task.Run(async () =>
            {
                // Log File Name.
                var HPSys_log = tmpFolder + "\\HPSysInfo.log";

                // Collect HP System Information.
                var message = string.Format("**************************************************************** HP System Information ****************************************************************");
                WriteLine(HPSys_log, message);
                WriteLine(HPSys_log, "");

                // Define ConnectionOptions
                System.Management.ConnectionOptions options =
                    new System.Management.ConnectionOptions();
                // Locale applied to every scope built with these options. The audio device queries
                // further down build their searchers without a scope, so they do not use it.
                options.Locale = "MS_409";

                // Set from the computer-system query and read by the processor and VBS sections
                // below. If that query fails, it stays false.
                bool isVM = false;

                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    // Every section creates and connects its own scope, so a failed connection
                    // only affects the section it belongs to.
                    scope.Connect();

                    // WMI Query - Win32_ComputerSystem
                    ObjectQuery query = new ObjectQuery("SELECT Manufacturer, Model, SystemSKUNumber, OEMStringArray, HyperVisorPresent, SystemFamily FROM Win32_ComputerSystem");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        WriteLine(HPSys_log, string.Format("Manufacturer : {0}", m["Manufacturer"]));
                        WriteLine(HPSys_log, string.Format("Model : {0}", m["Model"]));
                        WriteLine(HPSys_log, string.Format("SKU : {0}", m["SystemSKUNumber"]));

                        // The OEM strings are decoded only when Manufacturer equals the quoted
                        // name, ignoring case, and the property is present. The array is joined
                        // without separators, so each field depends on its own ';' terminator.
                        if (string.Equals(m["Manufacturer"].ToString(), "HP", StringComparison.OrdinalIgnoreCase) && m["OEMStringArray"] != null)
                        {
                            var oemStringArray = string.Concat(m["OEMStringArray"] as string[]);
                            WriteLine(HPSys_log, "SMBIOS : " + oemStringArray);

                            if (oemStringArray.Contains("FBYTE#"))
                            {
                                // Takes the text after the first 'FBYTE#' up to the next ';'. For
                                // example, '...FBYTE#abc;XYZ' gives 'abc'. If no ';' follows,
                                // Substring receives -1 and throws, and the section's catch logs
                                // it after the lines already written.
                                var fBType = oemStringArray.Substring(oemStringArray.IndexOf("FBYTE#")).Replace("FBYTE#", "");
                                fBType = fBType.Substring(0, fBType.IndexOf(';'));

                                WriteLine(HPSys_log, "FeatureByte : " + fBType);
                            }

                            if (oemStringArray.Contains("BUILDID#"))
                            {
                                // Same extraction for the value after 'BUILDID#', stopping at the
                                // next ';'.
                                var fBType = oemStringArray.Substring(oemStringArray.IndexOf("BUILDID#")).Replace("BUILDID#", "");
                                fBType = fBType.Substring(0, fBType.IndexOf(';'));

                                WriteLine(HPSys_log, "BuildID : " + fBType);
                            }
                        }

                        // Records whether a hypervisor is present. The processor section and the
                        // VBS section below both read this value.
                        isVM = (bool)m["HypervisorPresent"];

                        WriteLine(HPSys_log, string.Format("SystemFamily : {0}", m["SystemFamily"]));
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query Board ID
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_Baseboard
                    ObjectQuery query = new ObjectQuery("SELECT Product FROM Win32_Baseboard");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        WriteLine(HPSys_log, string.Format("SysID : {0}", m["Product"]));
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query BIOS Infomation
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_BIOS
                    ObjectQuery query = new ObjectQuery("SELECT SerialNumber, SMBIOSBIOSVersion, ReleaseDate FROM Win32_BIOS");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        WriteLine(HPSys_log, string.Format("Serial Number : {0}", m["SerialNumber"]));
                        WriteLine(HPSys_log, string.Format("BIOS Version : {0}", m["SMBIOSBIOSVersion"]));
                        // ReleaseDate is a WMI datetime string that begins with the four-digit
                        // year, two-digit month and two-digit day. Its first 8 characters are
                        // therefore the date part without the time.
                        WriteLine(HPSys_log, "BIOS Release Date : " + m["ReleaseDate"].ToString().Substring(0, 8));
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query CPU and SVM Infomation
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_Processor
                    ObjectQuery query = new ObjectQuery("SELECT Name, VirtualizationFirmwareEnabled FROM Win32_Processor");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        WriteLine(HPSys_log, string.Format("Processor : {0}", m["Name"]));

                        // When isVM is true, the processor's VirtualizationFirmwareEnabled value
                        // is not read, and 'Enabled' is written regardless.
                        if (!isVM)
                        {
                            WriteLine(HPSys_log, "Firmware Virtualization : " + ((bool)m["VirtualizationFirmwareEnabled"] ? "Enabled" : "Disabled"));
                        }
                        else
                        {
                            WriteLine(HPSys_log, "Firmware Virtualization : Enabled");
                        }               
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Get Processor Infomation
                try
                {
                    // The physical core count is the number of RelationProcessorCore records; the
                    // logical core count is the number of CPU sets. If either helper fails, it
                    // returns null, and the property access here throws, which the catch logs.
                    GetLogicalProcessorInfo(out CoreInfo LogicalCores);
                    WriteLine(HPSys_log, string.Format("Number of Physical Core : {0}", LogicalCores.CoreCount));

                    bool IsHybirdCPU = false;
                    GetSystemCPUInfo(IntPtr.Zero, out CpuInfo CpuCores);
                    IsHybirdCPU = CpuCores.IsHybrid;
                    WriteLine(HPSys_log, string.Format("Number of Logical Core : {0}", CpuCores.LogicalCoreCount));
                    WriteLine(HPSys_log, string.Format("Hybird CPU Core Support : {0}", IsHybirdCPU));

                    // For a hybrid CPU, each range shows the indexes of the first and last set of
                    // that kind in list order. For example, sets 0–7 with efficiency class 1 and
                    // 8–15 with class 0 print 'P-Core : 8 (0 ~ 7)' and 'E-Core : 8 (8 ~ 15)'.
                    if (IsHybirdCPU)
                    {
                        int StartP = CpuCores.First(core => core.IsPCore).Index;
                        int EndP = CpuCores.Last(core => core.IsPCore).Index;
                        int StartE = CpuCores.First(core => core.IsECore).Index;
                        int EndE = CpuCores.Last(core => core.IsECore).Index;

                        WriteLine(HPSys_log, string.Format("Number of P-Core : {0} ({1} ~ {2})", CpuCores.pCoreCount, StartP, EndP));
                        WriteLine(HPSys_log, string.Format("Number of E-Core : {0} ({1} ~ {2})", CpuCores.eCoreCount, StartE, EndE));
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query Memory Size
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_OperatingSystem
                    ObjectQuery query = new ObjectQuery("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        // Both properties are in kilobytes, so dividing by 1024 twice gives
                        // gigabytes, rounded to two decimals. For example, 16,777,216 KB / 1024 /
                        // 1024 = 16 GB.
                        WriteLine(HPSys_log, string.Format("Total Physical Memory : {0} GB", Math.Round((ulong)m["TotalVisibleMemorySize"] / 1024.0 / 1024.0, 2)));
                        WriteLine(HPSys_log, string.Format("Total Available Memory : {0} GB", Math.Round((ulong)m["FreePhysicalMemory"] / 1024.0 / 1024.0, 2)));
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query Display Adaptor Info
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_VideoController
                    ObjectQuery query = new ObjectQuery("SELECT Name, PNPDeviceID FROM Win32_VideoController");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        WriteLine(HPSys_log, string.Format("Display Adapter : {0} ({1})", m["Name"], m["PNPDeviceID"]));
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                WriteLine(HPSys_log, "");

                // Collect Windows System Information.
                message = string.Format("************************************************************** Windows System Information **************************************************************");
                WriteLine(HPSys_log, message);
                WriteLine(HPSys_log, "");

                // Query OS Info
                try
                {
                    //It does not determine exactly which version of OS is installed.
                    string PSubkey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
                    // The UBR value from the CurrentVersion key is appended to the WMI Version
                    // when present. For example, Version 'a.b.c' with UBR u prints 'a.b.c.u'. When
                    // the value is missing or the key cannot be opened, Version is printed alone.
                    var UBR = string.Empty;
                    using (RegistryKey ParentPathKey = Registry.LocalMachine.OpenSubKey(PSubkey))
                    {
                        if (ParentPathKey != null)
                        {
                            var UBR_Value = ParentPathKey.GetValue("UBR");
                            if (UBR_Value != null)
                            {
                                UBR = UBR_Value.ToString();
                            }
                        }
                    }

                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_OperatingSystem
                    ObjectQuery query = new ObjectQuery("SELECT Caption, Version, MUILanguages, Locale, InstallDate FROM Win32_OperatingSystem");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        WriteLine(HPSys_log, string.Format("OS Edition : {0}", m["Caption"]));
                        if (!string.IsNullOrEmpty(UBR))
                        {
                            WriteLine(HPSys_log, "OS Version : " + string.Format("{0}.{1}", m["Version"], UBR));
                        }
                        else
                        {
                            WriteLine(HPSys_log, string.Format("OS Version : {0}", m["Version"]));
                        }

                        // MUILanguages is a string array joined with no separator, so two
                        // installed languages run together on one line.
                        WriteLine(HPSys_log, "OS Language : " + string.Concat(m["MUILanguages"] as string[]));
                        WriteLine(HPSys_log, string.Format("OS Locale : {0}", m["Locale"]));
                        // InstallDate is a WMI datetime string; its first 8 characters are the
                        // year, month and day part.
                        WriteLine(HPSys_log, "OS Install Date : " + m["InstallDate"].ToString().Substring(0, 8));
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Enable/Disable VBS - Windows Security > Device Security > Security Processor Detail
                try
                {
                    WriteLine(HPSys_log, "Virtualization-Based Securty and Releated Settings Status : ");

                    // Device Guard data lives in its own WMI namespace, so this section connects
                    // to a separate scope.
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\Microsoft\Windows\DeviceGuard", options);
                    scope.Connect();

                    ObjectQuery query = new ObjectQuery("SELECT VirtualizationBasedSecurityStatus, SecurityServicesRunning FROM Win32_DeviceGuard");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        WriteLine(HPSys_log, "  - Hypervisor Present: " + (isVM ? "True" : "False"));
                        WriteLine(HPSys_log, "  - Virtualization-Based Security (VBS) : ", false);
                        // The status is unboxed as uint. The values 0, 1 and 2 print Disabled,
                        // Stopped and Running. Any other value just ends the line, since the label
                        // above was written without a line break.
                        switch ((uint)m["VirtualizationBasedSecurityStatus"])
                        {
                            case 0:
                                WriteLine(HPSys_log, "Disabled");
                                break;
                            case 1:
                                WriteLine(HPSys_log, "Stopped");
                                break;
                            case 2:
                                WriteLine(HPSys_log, "Running");
                                break;
                            default:
                                WriteLine(HPSys_log, "");
                                break;
                        }

                        bool isCredeT = false;
                        bool isHVCI = false;

                        // Each entry of SecurityServicesRunning is checked. The value 1 sets
                        // isCredeT and the value 2 sets isHVCI; other values are ignored, and both
                        // flags stay false when the array is empty.
                        foreach (var i in (int[])m["SecurityServicesRunning"])
                        {
                            if (i == 1) isCredeT = true;
                            if (i == 2) isHVCI = true;
                        }
                        WriteLine(HPSys_log, "  - Hypervisor-Protected Code Integrity (HVCI) : " + (isHVCI ? "Enabled" : "Disabled"));
                        WriteLine(HPSys_log, "  - Credential Guard : " + (isCredeT ? "Enabled" : "Disabled"));
                    }

                    // Optional features come from root\cimv2, so a new scope replaces the Device
                    // Guard one. Every feature is enumerated, and only the five names tested below
                    // produce output, in the order WMI returns them.
                    scope = new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    query = new ObjectQuery("SELECT Name, InstallState FROM Win32_OptionalFeature");
                    searcher = new ManagementObjectSearcher(scope, query);
                    queryCollection = searcher.Get();
                    foreach (ManagementObject m in queryCollection)
                    {
                        if (m["Name"].ToString().Equals("VirtualMachinePlatform", StringComparison.OrdinalIgnoreCase))
                        {
                            // InstallState 1 prints 'Enable'; every other value prints 'Disabled'.
                            WriteLine(HPSys_log, "  - Virtual Machine Platform : " + ((uint)m["InstallState"] == 1 ? "Enable" : "Disabled"));
                        }
                        if (m["Name"].ToString().Equals("Windows-Defender-ApplicationGuard", StringComparison.OrdinalIgnoreCase))
                        {
                            WriteLine(HPSys_log, "  - Windows-Defender-ApplicationGuard : " + ((uint)m["InstallState"] == 1 ? "Enable" : "Disabled"));
                        }
                        if (m["Name"].ToString().Equals("Microsoft-Hyper-V", StringComparison.OrdinalIgnoreCase))
                        {
                            WriteLine(HPSys_log, "  - Microsoft-Hyper-V : " + ((uint)m["InstallState"] == 1 ? "Enable" : "Disabled"));
                        }
                        if (m["Name"].ToString().Equals("Microsoft-Hyper-V-Hypervisor", StringComparison.OrdinalIgnoreCase))
                        {
                            WriteLine(HPSys_log, "  - Microsoft-Hyper-V-Hypervisor : " + ((uint)m["InstallState"] == 1 ? "Enable" : "Disabled"));
                        }
                        if (m["Name"].ToString().Equals("HypervisorPlatform", StringComparison.OrdinalIgnoreCase))
                        {
                            WriteLine(HPSys_log, "  - Windows Hypervisor Platform : " + ((uint)m["InstallState"] == 1 ? "Enable" : "Disabled"));
                        }
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // List all hotfix installation history
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_QuickFixEngineering
                    ObjectQuery query = new ObjectQuery("SELECT HotfixID, Description FROM Win32_QuickFixEngineering");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    // Query and display the status of all the hotfix installed
                    List<HotfixInfo> t_HotfixInfo_List = new List<HotfixInfo>();
                    foreach (ManagementObject m in queryCollection)
                    {
                        // An empty Description is shown as 'N/A' so that each history line still
                        // has a type.
                        HotfixInfo t_Hotfix_Info = new HotfixInfo(m["HotfixID"].ToString(), m["Description"].ToString() != string.Empty ? m["Description"].ToString() : "N/A");
                        t_HotfixInfo_List.Add(t_Hotfix_Info);
                    }

                    // The heading is written only when at least one hotfix record was found.
                    if (t_HotfixInfo_List.Any())
                    {
                        WriteLine(HPSys_log, "Hotfix Installation History : ");
                        foreach (var os_info in t_HotfixInfo_List)
                        {
                            WriteLine(HPSys_log, "  - Hotfix : " + os_info.Hotfix_ID + " installed, Type : " + os_info.Hotfix_Desc);
                        }
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // List all windows installation history
                try
                {
                    // Query Source OS Info
                    List<OSInfo> t_OSInfo_List = new List<OSInfo>();
                    string subkey = @"System\Setup\";
                    using (RegistryKey ParentPathKey = Registry.LocalMachine.OpenSubKey(subkey, false))
                    {
                        // Each subkey whose name starts with 'Source OS' becomes one entry. The
                        // regex takes the first group of 1–2 digits, '/', 1–2 digits, '/', 4
                        // digits from the key name, or an empty string when there is none.
                        foreach (string SubKeyName in ParentPathKey.GetSubKeyNames())
                        {
                            if (SubKeyName.StartsWith("Source OS"))
                            {
                                using (RegistryKey OSPathKey = ParentPathKey.OpenSubKey(SubKeyName, false))
                                {
                                    var OSName = OSPathKey.GetValue("ProductName");
                                    var OSBuild = OSPathKey.GetValue("CurrentBuild");
                                    var InstallDate = Regex.Match(SubKeyName, @"\d{1,2}\/\d{1,2}\/\d{4}").Value;

                                    OSInfo t_OS_Info = new OSInfo(OSName.ToString(), OSBuild.ToString(), InstallDate);
                                    t_OSInfo_List.Add(t_OS_Info);
                                }
                            }
                        }
                    }

                    // The history heading is printed only when at least one matching subkey was
                    // found.
                    if (t_OSInfo_List.Any())
                    {
                        WriteLine(HPSys_log, "Windows Installation History : ");
                        foreach (var os_info in t_OSInfo_List)
                        {
                            WriteLine(HPSys_log, "  - " + os_info.OS_Name + " " + os_info.OS_Build + " installed on " + os_info.OS_InstallDate);
                        }
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query User Infomation
                try
                {
                    var username = WindowsIdentity.GetCurrent().Name;
                    WriteLine(HPSys_log, "User Name : " + username);
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query OS Language
                try
                {
                    WriteLine(HPSys_log, "Culture Name : " + System.Globalization.CultureInfo.CurrentCulture.Name);
                    WriteLine(HPSys_log, string.Format("Culture LCID : {0}", System.Globalization.CultureInfo.CurrentCulture.LCID));
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query System Varaiable
                try
                {
                    // Each ';'-separated entry of the process's Path variable goes on its own
                    // line. An empty entry from a doubled ';' prints as a bare '  - '.
                    string[] list = Environment.GetEnvironmentVariable("Path").Split(';');
                    WriteLine(HPSys_log, "Windows Environment Variable (Path) : ");
                    foreach (string value in list)
                    {
                        WriteLine(HPSys_log, "  - " + value);
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Query Windows System policies
                try
                {
                    // Dumps every value of this key, then every value of its WOW6432Node
                    // counterpart. Each view is skipped when its key cannot be opened.
                    var subkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion";
                    using (RegistryKey pathKey = Registry.LocalMachine.OpenSubKey(subkey))
                    {
                        if (pathKey != null)
                        {
                            WriteLine(HPSys_log, "Windows Environment Settings (HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion) : ");

                            foreach (var value in pathKey.GetValueNames())
                            {
                                WriteLine(HPSys_log, string.Format("  - {0} : {1}", value, pathKey.GetValue(value)));
                            }
                        }
                    }

                    subkey = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion";
                    using (RegistryKey pathKey = Registry.LocalMachine.OpenSubKey(subkey))
                    {
                        if (pathKey != null)
                        {
                            WriteLine(HPSys_log, "Windows Environment Settings (HKLM\\SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion) : ");

                            foreach (var value in pathKey.GetValueNames())
                            {
                                WriteLine(HPSys_log, string.Format("  - {0} : {1}", value, pathKey.GetValue(value)));
                            }
                        }
                   
                    }
                    WriteLine(HPSys_log, "");
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Collect HP HSA device information.
                message = string.Format("************************************************************** HP HSA Device Information **************************************************************");
                WriteLine(HPSys_log, message);
                WriteLine(HPSys_log, "");

                // Query OMEN Device Info
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_PnpEntity
                    ObjectQuery query = new ObjectQuery("SELECT PNPDeviceID, Name, Status FROM Win32_PnpEntity");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    // Query and display PnpEntity
                    var count = 0;
                    // Every PnP entity is enumerated and filtered here in code by two device-ID
                    // substrings. Entities without a PNPDeviceID are skipped.
                    foreach (ManagementObject m in queryCollection)
                    {
                        if (m["PNPDeviceID"] != null)
                        {
                            if (m["PNPDeviceID"].ToString().Contains("HPIC0003") ||
                                m["PNPDeviceID"].ToString().Contains("HPIC0004"))
                            {
                                count++;
                                WriteLine(HPSys_log, string.Format("Device ID : {0}", m["PNPDeviceID"]));
                                WriteLine(HPSys_log, string.Format("  - Device Name : {0}", m["Name"]));
                                WriteLine(HPSys_log, string.Format("  - Device Status : {0}", m["Status"]));
                                WriteLine(HPSys_log, "");
                            }
                        }
                    }
                    // The total is written even when it is zero, so an empty result is still
                    // visible in the report.
                    WriteLine(HPSys_log, string.Format("Total HP ACPI Devices Listed : [{0}]\n", count));
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Collect HP HSA device driver information.
                message = string.Format("************************************************************** HP HSA Driver Information **************************************************************");
                WriteLine(HPSys_log, message);
                WriteLine(HPSys_log, "");

                // Query OMEN Driver Info
                try
                {
                    // Connect to WMI ("root\\cimv2")
                    ManagementScope scope =
                        new ManagementScope(@"\\.\ROOT\cimv2", options);
                    scope.Connect();

                    // WMI Query - Win32_PnpSignedDriver
                    ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnpSignedDriver");

                    // Run WMI query
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    ManagementObjectCollection queryCollection = searcher.Get();

                    var count = 0;
                    foreach (ManagementObject m in queryCollection)
                    {
                        // SELECT * fetches every signed-driver record. Only those whose DeviceName
                        // starts with one of the two quoted prefixes, ignoring case, are printed.
                        if (m.Properties["DeviceName"].Value != null)
                        {
                            if (m.Properties["DeviceName"].Value.ToString().StartsWith("HP Application", StringComparison.OrdinalIgnoreCase) ||
                                m.Properties["DeviceName"].Value.ToString().StartsWith("HP OMEN", StringComparison.OrdinalIgnoreCase))
                            {
                                count++;
                                WriteLine(HPSys_log, string.Format("Device ID : {0}", m.Properties["DeviceID"].Value));
                                WriteLine(HPSys_log, string.Format("  - Device Name : {0}", m.Properties["DeviceName"].Value));
                                WriteLine(HPSys_log, string.Format("  - INF Name : {0}", m.Properties["InfName"].Value));
                                WriteLine(HPSys_log, string.Format("  - Driver Version : {0}", m.Properties["DriverVersion"].Value));
                                WriteLine(HPSys_log, "");
                            }
                        }
                    }
                    WriteLine(HPSys_log, string.Format("Total HP HSA Drivers Listed : [{0}]\n", count));
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // Collect HP HSA services infomation.
                message = string.Format("***************************************************************** HSA Services Status *****************************************************************");
                WriteLine(HPSys_log, message);
                WriteLine(HPSys_log, "");

                // Query OMEN Services info
                try
                {
                    // One count and one try span both loops below. The total covers services and
                    // kernel drivers together, and an exception for one entry, such as a path
                    // FileVersionInfo cannot open, ends the rest of this section.
                    int count = 0;

                    // GetServices lists Win32 services, and the names are matched exactly,
                    // ignoring case.
                    foreach (ServiceController service in ServiceController.GetServices())
                    {
                        if (service.ServiceName.Equals("HPOMENCAP", StringComparison.OrdinalIgnoreCase) ||
                            service.ServiceName.Equals("HPSYSINFOCAP", StringComparison.OrdinalIgnoreCase) ||
                            service.ServiceName.Equals("HPNETWORKCAP", StringComparison.OrdinalIgnoreCase) ||
                            service.ServiceName.Equals("HPAPPHELPERCAP", StringComparison.OrdinalIgnoreCase) ||
                            service.ServiceName.Equals("XTU3Service", StringComparison.OrdinalIgnoreCase))
                        {
                            count++;
                            ManagementObject wmiService;
                            // The WMI object is addressed by a key path with the service name in
                            // quotes. PathName supplies the executable whose file version is
                            // printed.
                            wmiService = new ManagementObject("Win32_Service.Name='" + service.ServiceName + "'");
                            wmiService.Get();
                            var servicePath = wmiService["PathName"].ToString();
                            var serviceVersion = FileVersionInfo.GetVersionInfo(servicePath).FileVersion;

                            WriteLine(HPSys_log, "Service : " + service.ServiceName);
                            WriteLine(HPSys_log, "  - Display Name : " + service.DisplayName);
                            WriteLine(HPSys_log, "  - Path : " + servicePath);
                            WriteLine(HPSys_log, "  - Version : " + serviceVersion);
                            WriteLine(HPSys_log, string.Format("  - Status : {0}", service.Status));
                            WriteLine(HPSys_log, string.Format("  - Start Type : {0}", service.StartType));
                            WriteLine(HPSys_log, "");
                        }
                    }

                    // GetDevices lists driver services. Two of the names are matched as substrings
                    // anywhere in the service name, the rest exactly, all ignoring case.
                    foreach (ServiceController service in ServiceController.GetDevices())
                    {
                        if (service.ServiceName.IndexOf("AMDRyzenMaster", StringComparison.OrdinalIgnoreCase) >= 0 ||
                            service.ServiceName.Equals("HPReadHWData", StringComparison.OrdinalIgnoreCase) ||
                            service.ServiceName.Equals("HPPortIO", StringComparison.OrdinalIgnoreCase) ||
                            service.ServiceName.Equals("ICCWDT", StringComparison.OrdinalIgnoreCase) ||
                            service.ServiceName.IndexOf("Overclocking Device Driver", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            count++;
                            ManagementObject wmiService;
                            wmiService = new ManagementObject("Win32_SystemDriver.Name='" + service.ServiceName + "'");
                            wmiService.Get();
                            var servicePath = wmiService["PathName"].ToString();
                            
                            // Start with "\??\" will caused GetVersionInfo failed!
                            if (servicePath.StartsWith("\\??\\")) { servicePath = servicePath.Remove(0, 4); }
                            // After the prefix removal above, '\??\C:\Drivers\x.sys' becomes
                            // 'C:\Drivers\x.sys', a plain path that FileVersionInfo can open.
                            var serviceVersion = FileVersionInfo.GetVersionInfo(servicePath).FileVersion;

                            WriteLine(HPSys_log, "Service : " + service.ServiceName);
                            WriteLine(HPSys_log, "  - Display Name : " + service.DisplayName);
                            WriteLine(HPSys_log, "  - Path : " + servicePath);
                            WriteLine(HPSys_log, "  - Version : " + serviceVersion);
                            WriteLine(HPSys_log, string.Format("  - Status : {0}", service.Status));
                            WriteLine(HPSys_log, string.Format("  - Start Type : {0}", service.StartType));
                            WriteLine(HPSys_log, "");
                        }
                    }

                    WriteLine(HPSys_log, string.Format("Total Services Listed : [{0}]\n", count));
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // None of the sections in this block runs in ColMode.HPNPS. The network filter,
                // tuning utility and SDK sections run in the other three modes. The camera, audio
                // and first package sections also skip ColMode.HPCC, and the second package
                // section also skips ColMode.OCC.
                if (t_ColMode != ColMode.HPNPS)
                {
                    message = string.Format("***************************************************************** NDIS Filter Driver ******************************************************************");
                    WriteLine(HPSys_log, message);
                    WriteLine(HPSys_log, "");

                    // Query NDIS Filter Driver
                    try
                    {
                        ManagementScope scope =
                            new ManagementScope(@"\\.\ROOT\Standardcimv2", options);
                        scope.Connect();

                        ObjectQuery query = new ObjectQuery("SELECT ComponentID, DisplayName, InterfaceDescription, Name FROM MSFT_NetAdapterBindingSettingData");
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                        ManagementObjectCollection queryCollection = searcher.Get();

                        int count = 0;
                        foreach (ManagementObject m in queryCollection)
                        {
                            if (m["ComponentID"].ToString().Equals("nt_rtf64", StringComparison.OrdinalIgnoreCase))
                            {
                                count++;
                                WriteLine(HPSys_log, string.Format("NDIS Filter Name : {0}", m["DisplayName"]));
                                WriteLine(HPSys_log, string.Format("  - Component ID : {0}", m["ComponentID"]));
                                WriteLine(HPSys_log, string.Format("  - Interface Name : {0}", m["Name"]));
                                WriteLine(HPSys_log, string.Format("  - Interface Desc : {0}", m["InterfaceDescription"]));
                                WriteLine(HPSys_log, "");
                            }
                        }

                        WriteLine(HPSys_log, string.Format("Total NDIS Filter Driver for Network Boost Listed : [{0}]\n", count));
                    }
                    catch (Exception e)
                    {
                        WriteLine(HPSys_log, "ERROR : " + e.ToString());
                    }

                    message = string.Format("****************************************************************** Intel XTU Utility ******************************************************************");
                    WriteLine(HPSys_log, message);
                    WriteLine(HPSys_log, "");

                    // Query ETU Utility
                    try
                    {
                        string ParentPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                        string XTUVersion = null;
                        using (RegistryKey DisplayNameKey = Registry.LocalMachine.OpenSubKey(ParentPath))
                        {
                            // Walks the uninstall subkeys and stops at the first whose DisplayName
                            // contains the quoted text, ignoring case. Its DisplayVersion is
                            // printed, or 'N/A' when nothing matched.
                            foreach (String SubKeyName in DisplayNameKey.GetSubKeyNames())
                            {
                                using (RegistryKey SubDisplayNameKey = DisplayNameKey.OpenSubKey(SubKeyName))
                                {
                                    object DisplayNameValue = SubDisplayNameKey.GetValue("DisplayName");
                                    if (DisplayNameValue != null && DisplayNameValue.ToString().IndexOf("Intel(R) Extreme Tuning", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        XTUVersion = SubDisplayNameKey.GetValue("DisplayVersion").ToString();
                                        break;
                                    }
                                }
                            }
                        }
                        var VersionValue = XTUVersion == null ? "N/A" : XTUVersion;
                        WriteLine(HPSys_log, "Intel Extreme Tuning Utility : " + VersionValue + "\n");
                    }
                    catch (Exception e)
                    {
                        WriteLine(HPSys_log, "ERROR : " + e.ToString());
                    }

                    message = string.Format("********************************************************************* SDK Version *********************************************************************");
                    WriteLine(HPSys_log, message);
                    WriteLine(HPSys_log, "");

                    // Query SDK Version and ACL
                    try
                    {
                        string[] t_Files = null;
                        // The search pattern depends on the mode. ColMode.HPCC builds it from the
                        // mode name, ColMode.OCC uses a fixed pattern, and ColMode.HP takes the
                        // union of both result sets with duplicates dropped. Each search covers
                        // only the top of %WINDIR%. For any other mode, t_Files stays null and the
                        // count is 0.
                        switch (t_ColMode)
                        {
                            case ColMode.HPCC:
                                var HPCC_fileNameRuleStr = string.Format("{0}*Ver.exe", t_ColMode.ToString());
                                t_Files = Directory.GetFiles(Environment.ExpandEnvironmentVariables("%WINDIR%\\"), HPCC_fileNameRuleStr, SearchOption.TopDirectoryOnly);
                                break;
                            case ColMode.OCC:
                                var OCC_fileNameRuleStr = string.Format("OMEN*Ver.exe");
                                t_Files = Directory.GetFiles(Environment.ExpandEnvironmentVariables("%WINDIR%\\"), OCC_fileNameRuleStr, SearchOption.TopDirectoryOnly);
                                break;
                            case ColMode.HP:
                                var fileNameRuleStr = string.Format("{0}*Ver.exe", ColMode.HPCC);
                                t_Files = Directory.GetFiles(Environment.ExpandEnvironmentVariables("%WINDIR%\\"), fileNameRuleStr, SearchOption.TopDirectoryOnly);
                                fileNameRuleStr = string.Format("OMEN*Ver.exe");
                                t_Files = t_Files.Union(Directory.GetFiles(Environment.ExpandEnvironmentVariables("%WINDIR%\\"), fileNameRuleStr, SearchOption.TopDirectoryOnly)).ToArray();
                                break;
                        }

                        // Get ACL and version of targetFile 
                        int count = 0;
                        if (t_Files != null && t_Files.Length > 0)
                        {
                            foreach (var tf in t_Files)
                            {
                                var t_FileInfo = FileVersionInfo.GetVersionInfo(tf);
                                // Access rules include both explicit and inherited entries. They
                                // are returned as SIDs, and each is translated to an account name
                                // below.
                                AuthorizationRuleCollection t_ACLResult = new System.IO.FileInfo(tf).GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));

                                // Get SDK Name
                                if (SDKInfo.TryGetValue(Path.GetFileName(tf), out string SDKName))
                                {
                                    WriteLine(HPSys_log, SDKInfo[Path.GetFileName(tf)] + " : ");
                                }
                                else
                                {
                                    WriteLine(HPSys_log, Path.GetFileName(tf) + " : ");
                                }
                                WriteLine(HPSys_log, "  - File : " + Path.GetFileName(tf));
                                WriteLine(HPSys_log, "  - Version : " + t_FileInfo.FileVersion);
                                WriteLine(HPSys_log, "  - ACL : ");
                                foreach (FileSystemAccessRule rule in t_ACLResult)
                                {
                                    var userName = (rule.IdentityReference.Translate(typeof(NTAccount)) as NTAccount).Value;
                                    // Only accounts whose lower-cased name ends in
                                    // 'administrators' or 'users' are printed. Both
                                    // 'BUILTIN\Users' and 'NT AUTHORITY\Authenticated Users'
                                    // qualify.
                                    if (userName.ToLower().EndsWith("administrators") || userName.ToLower().EndsWith("users"))
                                    {
                                        WriteLine(HPSys_log, string.Format("          {0}, {1}, {2} ", userName, rule.FileSystemRights, rule.AccessControlType));
                                    }
                                }
                                FileAttributes attributes = File.GetAttributes(tf);
                                WriteLine(HPSys_log, string.Format("  - ReadOnly : {0}", (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly));
                                WriteLine(HPSys_log, string.Format("  - Hidden : {0}", (attributes & FileAttributes.Hidden) == FileAttributes.Hidden));
                                WriteLine(HPSys_log, "");
                                count++;
                            }
                        }
                        WriteLine(HPSys_log, string.Format("Total {0} SDK Listed : [{1}]\n", t_ColMode.ToString(), count));
                    }
                    catch (Exception e)
                    {
                        WriteLine(HPSys_log, "ERROR : " + e.ToString());
                    }

                    if (t_ColMode != ColMode.HPCC)
                    {
                        message = string.Format("************************************************************** OMEN Cam & Voice Device ****************************************************************");
                        WriteLine(HPSys_log, message);
                        WriteLine(HPSys_log, "");

                        // Query Camera
                        try
                        {
                            WriteLine(HPSys_log, "OMEN Camera Device :");

                            // Get x64 version
                            try
                            {
                                // The same CLSID is looked up in the 64-bit and WOW6432Node views
                                // of HKEY_CLASSES_ROOT. The default value of InprocServer32 is the
                                // registered DLL path; its version is printed only when the path
                                // contains the expected file-name text, and otherwise 'N/A' is
                                // printed.
                                var t_subkey = string.Format(@"CLSID\{0}\InprocServer32", OMENCameraDLLGUID);
                                using (RegistryKey t_RegKey = Registry.ClassesRoot.OpenSubKey(t_subkey, false))
                                {
                                    // Written without a line break, so 'N/A' finishes this line,
                                    // while a found path starts on the next line because of its
                                    // leading newline.
                                    WriteLine(HPSys_log, "  - X64 Camera : ", false);
                                    if (t_RegKey != null)
                                    {
                                        var t_path = t_RegKey.GetValue(string.Empty, string.Empty).ToString();

                                        if (t_path.Contains("OMEN_Camera"))
                                        {
                                            WriteLine(HPSys_log, "\n    Path : " + t_path);

                                            var t_FileInfo = FileVersionInfo.GetVersionInfo(t_path);
                                            WriteLine(HPSys_log, "    Version : " + t_FileInfo.FileVersion);
                                        }
                                        else
                                        {
                                            WriteLine(HPSys_log, "N/A");
                                        }
                                    }
                                    else
                                    {
                                        WriteLine(HPSys_log, "N/A");
                                    }
                                }

                                // Get x86 version
                                t_subkey = string.Format(@"WOW6432Node\CLSID\{0}\InprocServer32", OMENCameraDLLGUID);
                                using (RegistryKey t_RegKey = Registry.ClassesRoot.OpenSubKey(t_subkey, false))
                                {
                                    WriteLine(HPSys_log, "  - X86 Cmarea : ", false);
                                    if (t_RegKey != null)
                                    {
                                        var t_path = t_RegKey.GetValue(string.Empty, string.Empty).ToString();

                                        if (t_path.Contains("OMEN_Camera"))
                                        {
                                            WriteLine(HPSys_log, "\n    Path : " + t_path);

                                            var t_FileInfo = FileVersionInfo.GetVersionInfo(t_path);
                                            WriteLine(HPSys_log, "    Version : " + t_FileInfo.FileVersion);
                                        }
                                        else
                                        {
                                            WriteLine(HPSys_log, "N/A");
                                        }
                                    }
                                    else
                                    {
                                        WriteLine(HPSys_log, "N/A");
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                WriteLine(HPSys_log, "ERROR : " + e.ToString());
                            }

                            WriteLine(HPSys_log, "");
                            WriteLine(HPSys_log, "OMEN Audio Device :");

                            // Get Audio Device info
                            ObjectQuery query = new ObjectQuery("SELECT PNPDeviceID, Name, Status FROM Win32_PnpEntity Where PNPClass='Media' AND Name='OMEN Cam & Voice'");
                            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                            ManagementObjectCollection queryCollection = searcher.Get();

                            if (queryCollection.Count != 0)
                            {
                                foreach (ManagementObject m in queryCollection)
                                {
                                    WriteLine(HPSys_log, string.Format("  - Instance : {0} with Status [{1}]", m.Properties["PNPDeviceID"].Value, m.Properties["Status"].Value));
                                }

                                query = new ObjectQuery("SELECT DriverName, DriverVersion FROM Win32_PnPSignedDriver Where DeviceName='OMEN Cam & Voice'");
                                searcher = new ManagementObjectSearcher(query);
                                queryCollection = searcher.Get();

                                if (queryCollection.Count != 0)
                                {
                                    foreach (ManagementObject m in queryCollection)
                                    {
                                        WriteLine(HPSys_log, string.Format("  - Driver : {0}", m.Properties["DriverName"].Value));
                                        WriteLine(HPSys_log, string.Format("  - Version : {0}", m.Properties["DriverVersion"].Value));
                                    }
                                }
                                WriteLine(HPSys_log, "");
                            }
                            else
                            {
                                WriteLine(HPSys_log, "  - N/A");
                            }

                            WriteLine(HPSys_log, "");
                        }
                        catch (Exception e)
                        {
                            WriteLine(HPSys_log, "ERROR : " + e.ToString());
                        }

                        message = string.Format("*************************************************************** OMEN Installation Path ****************************************************************");
                        WriteLine(HPSys_log, message);
                        WriteLine(HPSys_log, "");

                        // Query OMEN Application
                        try
                        {
                            PackageManager packageManager = new PackageManager();
                            // Packages are looked up for the SID of the account this process runs
                            // as. GetUserSid logs any error and then returns an empty string.
                            string UserSID = GetUserSid();

                            IEnumerable<Package> packages = packageManager.FindPackagesForUser(UserSID);
                            var filePath = string.Empty;
                            int count = 0;
                            foreach (Package package in packages)
                            {
                                // Every package whose name contains the quoted text is listed. The
                                // install location used for the file listing comes from the last
                                // listed package whose name also contains the longer quoted text.
                                // It stays empty when none does.
                                if (package.Id.Name.Contains("OMEN"))
                                {
                                    count++;
                                    var packageVersion = string.Format("{0}.{1}.{2}.{3}", package.Id.Version.Major, package.Id.Version.Minor, package.Id.Version.Build, package.Id.Version.Revision);
                                    WriteLine(HPSys_log, "Package : " + package.Id.FamilyName);
                                    WriteLine(HPSys_log, "  - Version : " + packageVersion);
                                    WriteLine(HPSys_log, "  - InstallLocation : " + package.InstalledLocation.Path);
                                    WriteLine(HPSys_log, string.Format("  - IsPartiallyStaged : {0}", package.Status.IsPartiallyStaged));
                                    WriteLine(HPSys_log, "");

                                    if (package.Id.Name.Contains("OMENCommandCenter"))
                                    {
                                        filePath = package.InstalledLocation.Path;
                                    }
                                }
                            }
                            WriteLine(HPSys_log, string.Format("Total OMEN Application Listed : [{0}]\n", count));

                            message = string.Format("*************************************************************** OMEN Installation File ****************************************************************");
                            WriteLine(HPSys_log, message);
                            WriteLine(HPSys_log, "");

                            // Query OMEN Installation file List
                            if (Directory.Exists(filePath))
                            {
                                // An empty filePath fails the existence check above and prints the
                                // not-installed line. The listing tries two known subfolders in
                                // turn, falls back to the install root, and then lists every file
                                // beneath it recursively.
                                int count2 = 0;
                                var tmp = filePath + @"\OmenCommandCenterApp";
                                if (!Directory.Exists(tmp)) tmp = filePath + @"\win32";
                                if (!Directory.Exists(tmp)) tmp = filePath;
                                foreach (string fileName in Directory.EnumerateFiles(tmp, "*", System.IO.SearchOption.AllDirectories))
                                {
                                    count2++;
                                    WriteLine(HPSys_log, fileName);

                                }
                                WriteLine(HPSys_log, string.Format("\nTotle Files Listed : [{0}]", count2));
                                WriteLine(HPSys_log, "");
                            }
                            else
                            {
                                WriteLine(HPSys_log, "OMEN Gaming Hub is not installed\n");
                            }
                        }
                        catch (Exception e)
                        {
                            WriteLine(HPSys_log, "ERROR : " + e.ToString());
                        }

                    }

                    // The HPCC package listing runs in every mode except OCC, so IXVEVO mode
                    // lists both OMEN and HPCC packages.
                    if (t_ColMode != ColMode.OCC)
                    {
                        // Query HPCC Application
                        try
                        {
                            message = string.Format("*************************************************************** HPCC Installation Path ****************************************************************");
                            WriteLine(HPSys_log, message);
                            WriteLine(HPSys_log, "");

                            // Same package enumeration as above with a different name filter. This
                            // section does not list any files.
                            PackageManager packageManager = new PackageManager();
                            string UserSID = GetUserSid();

                            IEnumerable<Package> packages = packageManager.FindPackagesForUser(UserSID);
                            int count = 0;
                            foreach (Package package in packages)
                            {
                                if (package.Id.Name.Contains("HPThermalControl"))
                                {
                                    count++;
                                    var packageVersion = string.Format("{0}.{1}.{2}.{3}", package.Id.Version.Major, package.Id.Version.Minor, package.Id.Version.Build, package.Id.Version.Revision);
                                    WriteLine(HPSys_log, "Package : " + package.Id.FamilyName);
                                    WriteLine(HPSys_log, "  - Version : " + packageVersion);
                                    WriteLine(HPSys_log, "  - InstallLocation : " + package.InstalledLocation.Path);
                                    WriteLine(HPSys_log, string.Format("  - IsPartiallyStaged : {0}", package.Status.IsPartiallyStaged));
                                    WriteLine(HPSys_log, "");
                                }
                            }
                            WriteLine(HPSys_log, string.Format("Total HPCC Application Listed : [{0}]\n", count));
                        }
                        catch (Exception e)
                        {
                            WriteLine(HPSys_log, "ERROR : " + e.ToString());
                        }
                    }
                }

                // Query System Driver Info
                try
                {
                    message = string.Format("************************************************************** System Driver Information **************************************************************");
                    WriteLine(HPSys_log, message);
                    WriteLine(HPSys_log, "");

                    // Skipped when the executable is not at this path. When it runs, the
                    // /enum-drivers standard output and then its error output are each awaited in
                    // full and appended to the report.
                    string targetExe = @"C:\Windows\System32\pnputil.exe";
                    if (File.Exists(targetExe))
                    {
                        Process t_proc = new Process();
                        t_proc.StartInfo.FileName = targetExe;
                        t_proc.StartInfo.Verb = "runas";
                        t_proc.StartInfo.Arguments = string.Format("/enum-drivers");
                        t_proc.StartInfo.UseShellExecute = false;
                        t_proc.StartInfo.CreateNoWindow = true;
                        t_proc.StartInfo.RedirectStandardOutput = true;
                        t_proc.StartInfo.RedirectStandardError = true;
                        t_proc.Start();
                        string t_proc_Out = await (t_proc.StandardOutput.ReadToEndAsync());
                        WriteLine(HPSys_log, t_proc_Out);

                        string t_proc_Error = await (t_proc.StandardError.ReadToEndAsync());
                        WriteLine(HPSys_log, t_proc_Error);
                    }
                }
                catch (Exception e)
                {
                    WriteLine(HPSys_log, "ERROR : " + e.ToString());
                }

                // The result is true whenever the lambda reaches this point; failures show up only
                // as ERROR lines in the report.
                return true;
            });
            
        }

        /// <summary>
        /// WriteText
        /// </summary>
        /// <param name="path"></param>
        /// <param name="content"></param>
        /// <param name="wrap"></param>
        private static void WriteLine(string path, string content, bool wrap = true)
        {
            // Every call opens the file, appends and closes it, so nothing is buffered between
            // calls and the file can be zipped at any time. FileShare.Write lets another writer
            // hold the file open at the same moment. Passing wrap as false omits the CRLF, so the
            // next call continues the same line.
            using (FileStream fss = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.Write))
            {
                // Encoding.UTF8.GetBytes adds no byte-order mark, so repeated appends produce
                // plain UTF-8 text. A null content concatenates as an empty string, so only the
                // line break is written.
                byte[] bts = System.Text.Encoding.UTF8.GetBytes(content + (wrap ? "\r\n" : ""));
                fss.Write(bts, 0, bts.Length);
            }
        }

        /// <summary>
        /// Collect MS System Information from Windows System Build-In Power Tool - DxDiag.exe
        /// </summary>
        /// <param name="tmpFolder"></param>
        /// <returns></returns>
        internal static Task<bool> CollMSSysInfo(string tmpFolder)
        {
            // Runs dxdiag on a pool thread. It returns false only when dxdiag is missing or an
            // exception occurs.
            return Task.Run(() =>
            {
                string srcFile = tmpFolder + "\\MSSysInfo.log";
                string windowsFolder = Environment.ExpandEnvironmentVariables("%WINDIR%\\System32\\dxdiag.exe");
                Process proc = new Process();
                try
                {

                    if (!File.Exists(windowsFolder))
                    {
                        WriteLine(logFile, "	ERROR : CollMSSysInfo collection failed! - dxdiag.exe not found!");
                        return false;
                    }

                    // Any dxdiag process already running is killed before the new one starts.
                    foreach (Process process in Process.GetProcessesByName("dxdiag"))
                    {
                        process.Kill();
                    }

                    proc.StartInfo.FileName = "cmd.exe";
                    proc.StartInfo.Verb = "runas";
                    // cmd's 'start /w' makes cmd wait until dxdiag exits, so waiting on cmd waits
                    // on dxdiag. '/t' writes the text report to MSSysInfo.log, and '/whql:off'
                    // turns off the driver signature check.
                    proc.StartInfo.Arguments = string.Format(@"/c start /w {0} /whql:off /t {1}", windowsFolder, srcFile);
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.RedirectStandardInput = true;
                    proc.Start();

                    // Waits at most 90,000 ms, that is 90 seconds. The method returns true after
                    // the wait whether or not the process finished.
                    proc.WaitForExit(90000);
                    return true;
                }
                catch (Exception ex)
                {
                    WriteLine(logFile, string.Format("	ERROR : CollMSSysInfo collection failed! {0}", ex));
                    // Failures are reported both to the progress log and to FEEDBACKEventSource.
                    FEEDBACKEventSource.Log.Error(string.Format("CollMSSysInfo collection failed! {0}", ex));
                    return false;
                }
                finally
                {
                    proc.Close();
                    proc.Dispose();
                }
            });
        }

        /// <summary>
        /// Collect MS System Information from Windows System Build-In Power Tool - Tasklist.exe
        /// </summary>
        /// <param name="tmpFolder"></param>
        /// <returns></returns>
        internal static Task<bool> CollProcessesInfo(string tmpFolder)
        {
            // Runs 'tasklist /V' and streams its output line by line into SyetemTaskList.log
            // through SyetemTaskList_OutputDataReceived. That handler builds its own path from
            // tmpLogFolder, which matches the SystemInfo folder CollSystemInfo passes in.
            return Task.Run(() =>
            {
                string srcFile = Environment.ExpandEnvironmentVariables("%WINDIR%\\System32\\tasklist.exe");
                Process proc = new Process();
                try
                {

                    if (!File.Exists(srcFile))
                    {
                        WriteLine(logFile, "	ERROR : CollProcessesInfo collection failed! - tasklist.exe not found!");
                        return false;
                    }

                    // Any tasklist process already running is killed before the new one starts.
                    foreach (Process process in Process.GetProcessesByName("tasklist"))
                    {
                        process.Kill();
                    }

                    proc.StartInfo.FileName = srcFile;
                    proc.StartInfo.Verb = "runas";
                    proc.StartInfo.Arguments = "/V";
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.RedirectStandardOutput = true;
                    proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    proc.StartInfo.CreateNoWindow = true;
                    // The handler is attached before Start, and BeginOutputReadLine must come
                    // after Start. Lines then arrive asynchronously, and each is appended by its
                    // own WriteLine call.
                    proc.OutputDataReceived += new DataReceivedEventHandler(SyetemTaskList_OutputDataReceived);
                    proc.Start();
                    proc.BeginOutputReadLine();

                    proc.WaitForExit(WAITING_EXIT_TIME);

                    return true;
                }
                catch (Exception ex)
                {
                    WriteLine(logFile, string.Format("	ERROR : CollProcessesInfo collection failed! {0}", ex));
                    FEEDBACKEventSource.Log.Error(string.Format("CollProcessesInfo collection failed! {0}", ex));
                    return false;
                }
                finally
                {
                    // If tasklist is still running after the wait, it is killed here, before the
                    // process handle is released.
                    if (proc != null && !proc.HasExited) proc.Kill();
                    proc.Close();
                    proc.Dispose();
                }
            });
        }

        internal static void SyetemTaskList_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // The output path is rebuilt from tmpLogFolder on every line, and it equals the
            // SystemInfo folder CollSystemInfo created. At the end of the stream e.Data is null,
            // which writes one final empty line.
            string SyetemTaskList_log = tmpLogFolder + "\\SystemInfo\\SyetemTaskList.log";
            WriteLine(SyetemTaskList_log, e.Data);
        }
        /// <summary>
        /// Prepares the two working folders for a run. trgFolder and tmpLogFolder are deleted with
        /// their contents and created again empty, so files from an earlier run are neither zipped
        /// again nor left beside the new archive. Collect calls this outside any try, so an
        /// exception here ends Collect.
        /// </summary>
        private static void ConfigCollSetting()
        {
            // Rewrites the default paths for the active mode by replacing "IXVEVO" with the mode
            // name. In OCC mode "tmpHPLog" becomes "tmpOCCLog". Paths with no "IXVEVO" in them,
            // such as the OCCLogCollection folder and OCCLog.zip, are left unchanged. This has to
            // run before anything is written to logFile or tmpLogFolder.
            trgFolder = trgFolder.Replace("HP", t_ColMode.ToString());
            // Replace changes every occurrence of 'HP' in the expanded path. In ColMode.HP it
            // replaces the text with itself, which leaves the defaults as they are.
            tmpLogFolder = tmpLogFolder.Replace("HP", t_ColMode.ToString());
            logFile = logFile.Replace("HP", t_ColMode.ToString());
            logZip = logZip.Replace("HP", t_ColMode.ToString());

            // Check if TargetFolder Folder exists
            if (!Directory.Exists(trgFolder))
            {
                Directory.CreateDirectory(trgFolder);
            }
            else
            {
                // If TargetFolder Folder exists, clean it.
                try
                {
                    // After a successful delete, the finally block recreates an empty folder and
                    // its two loops do nothing. If the delete fails, the folder still exists, and
                    // the loops delete its remaining files and subfolders one by one. An error
                    // there is not caught.
                    Directory.Delete(trgFolder, true);
                }
                catch (Exception e)
                {
                    // Errors go to the console here. Anything written to logFile at this point
                    // would be removed when tmpLogFolder is cleared below.
                    Console.WriteLine("ERROR : {0}", e.ToString());
                }
                finally
                {
                    Directory.CreateDirectory(trgFolder);
                    string[] files = Directory.GetFiles(trgFolder);
                    string[] directories = Directory.GetDirectories(trgFolder);
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                    foreach (string directory in directories)
                    {
                        Directory.Delete(directory, true);
                    }
                }
            }

            // Check if TempLog Folder exists
            if (!Directory.Exists(tmpLogFolder))
            {
                Directory.CreateDirectory(tmpLogFolder);
            }
            else
            {
                // If TargetFolder Folder exists, clean it.
                try
                {
                    // If tmpLogFolder cannot be deleted, the run moves to the Windows temp folder.
                    // Both tmpLogFolder and logFile have their logFolder prefix swapped for
                    // winTmpFolder, and the finally block creates the new folder. logZip is not
                    // moved, so the archive still goes to trgFolder.
                    Directory.Delete(tmpLogFolder, true);
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR : {0}", e.ToString());
                    tmpLogFolder = tmpLogFolder.Replace(logFolder, winTmpFolder);
                    logFile = logFile.Replace(logFolder, winTmpFolder);
                }
                finally
                {
                    Directory.CreateDirectory(tmpLogFolder);
                }
            }
        }

        /// <summary>
        /// Get Processor Core Info
        /// </summary>
        /// <param name="t_CoreInfo"></param>
        private static void GetLogicalProcessorInfo(out CoreInfo t_CoreInfo)
        {
            // The function has to be called twice.
            // The first act is to get the size of buffer that we will create to hold the information we want.
            // check res to verify that it failed with the ERROR_INSUFFICIENT_BUFFER error
            ulong bufferSize = 0u;
            // Collects only the per-core records; their count is the physical core count that
            // CoreInfo reports.
            List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> t_SYSTEM_LOGICAL_PROCESSOR_I_list = new List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>();

            // A first call with a null buffer is expected to fail with ERROR_INSUFFICIENT_BUFFER
            // and report the needed byte count in bufferSize. Any other error leaves t_CoreInfo
            // null. If the first call does not fail, nothing is read and CoreInfo reports zero
            // cores.
            if (!GetLogicalProcessorInformation(IntPtr.Zero, out bufferSize))
            {
                if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                {
                    WriteLine(logFile, "		Error : Fail to call Win32 API GetLogicalProcessorInformation for required buffer size");
                    t_CoreInfo = null;
                    return;
                }
                else
                {
                    IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
                    if (!GetLogicalProcessorInformation(buffer, out bufferSize))
                    {
                        WriteLine(logFile, "		Error : Fail to call Win32 API GetLogicalProcessorInformation to get Logical ProcessorInfo");
                        t_CoreInfo = null;
                        return;
                    }

                    try
                    {
                        int size = Marshal.SizeOf(typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION));
                        // The buffer is an array of fixed-size records, so the count is the byte
                        // total divided by the marshalled size. In a 64-bit process each record is
                        // 32 bytes: an 8-byte mask, a 4-byte relationship, 4 bytes of padding and
                        // the 16-byte union. 960 bytes then hold 30 records.
                        int t_SYSTEM_LOGICAL_PROCESSOR_I_Count = (int)bufferSize / size;

                        IntPtr byin = buffer;
                        for (int index = 0; index < t_SYSTEM_LOGICAL_PROCESSOR_I_Count; index++)
                        {
                            SYSTEM_LOGICAL_PROCESSOR_INFORMATION t_Infomation = (SYSTEM_LOGICAL_PROCESSOR_INFORMATION)Marshal.PtrToStructure(byin, typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION));
                            if (t_Infomation.Relationship == LOGICAL_PROCESSOR_RELATIONSHIP.RelationProcessorCore)
                            {
                                t_SYSTEM_LOGICAL_PROCESSOR_I_list.Add(t_Infomation);
                            }
                            // Advances by one record; IntPtr addition moves by bytes, not by
                            // records.
                            byin += size;
                        }
                    }
                    finally
                    {
                        // The unmanaged buffer is freed even if marshalling a record throws.
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }

            t_CoreInfo = new CoreInfo(t_SYSTEM_LOGICAL_PROCESSOR_I_list);
        }

        private static void GetSystemCPUInfo(IntPtr procHandle, out CpuInfo t_CpuInfo)
        {
            // The function has to be called twice.
            // The first act is to get the size of buffer that we will create to hold the information we want.
            // check res to verify that it failed with the ERROR_INSUFFICIENT_BUFFER error
            ulong bufferSize = 0u;
            // Reads one SYSTEM_CPU_SET_INFORMATION per logical processor and wraps all of them in
            // CpuInfo, which works out the hybrid split.
            List<SYSTEM_CPU_SET_INFORMATION> t_SYSTEM_CPU_SET_INFO_list = new List<SYSTEM_CPU_SET_INFORMATION>();

            // Sizing call with a null buffer. Only ERROR_INSUFFICIENT_BUFFER lets execution go on,
            // and the required size ends up in bufferSize.
            if (!GetSystemCpuSetInformation(IntPtr.Zero, 0, out bufferSize, procHandle, 0))
            {
                if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                {
                    WriteLine(logFile, "		Error : Fail to call Win32 API GetSystemCpuSetInformation for required buffer size");
                    t_CpuInfo = null;
                    return;
                }
            }
            
            IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
            ulong ReturnLength;
            // The second call fills the buffer. Its returned length is not used; the loop below
            // derives the count from the size the first call reported.
            if (!GetSystemCpuSetInformation(buffer, bufferSize, out ReturnLength, procHandle, 0))
            {
                WriteLine(logFile, "		Error : Fail to call Win32 API GetSystemCpuSetInformation to get CPU Set Info");
                t_CpuInfo = null;
                return;
            }

            try
            {
                int size = Marshal.SizeOf(typeof(SYSTEM_CPU_SET_INFORMATION));
                // Each marshalled record here is 32 bytes: two 4-byte fields, then the 24-byte
                // CPU_SET aligned to 8. A 512-byte buffer therefore gives 16 logical processors.
                int t_SYSTEM_CPU_SET_INFO_Count = (int)bufferSize / size;

                IntPtr byin = buffer;
                for (int index = 0; index < t_SYSTEM_CPU_SET_INFO_Count; index++)
                {
                    SYSTEM_CPU_SET_INFORMATION t_Infomation = (SYSTEM_CPU_SET_INFORMATION)Marshal.PtrToStructure(byin, typeof(SYSTEM_CPU_SET_INFORMATION));
                    t_SYSTEM_CPU_SET_INFO_list.Add(t_Infomation);
                    
                    byin += size;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }

            t_CpuInfo = new CpuInfo(t_SYSTEM_CPU_SET_INFO_list);
        }

        /// <summary>
        /// This method will convert a wildcard token to a regular expression.
        /// </summary>
        /// <param name="t_string">Wildcard string</param>
        /// <returns>Regular expression of wildcard string</returns>
        private static string WildCardStringToRegularExp(string t_string)
        {
            // Escapes every regex character, turns the escaped '\*' back into '.*' and anchors
            // both ends. Only '*' acts as a wildcard, and a '?' stays a literal character. For
            // example, 'log*.txt' becomes '^log.*\.txt$'.
            string t_out = "^" + Regex.Escape(t_string).Replace("\\*", ".*") + "$";
            return t_out;
        }

        /// <summary>
        /// Get User Sid
        /// </summary>
        /// <returns></returns>
        private static string GetUserSid()
        {
            try
            {
                // When User is null, the result is null. The empty string is returned only when an
                // exception was caught.
                return WindowsIdentity.GetCurrent().User?.Value;
            }
            catch (Exception ex)
            {
                WriteLine(logFile, "Error getting user SID: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Log collection Rule.
        /// </summary>
        public struct CaptureRule
        {
            /// <summary>
            /// 0 means no limit on the number of files copied per CollLogFiles call.
            /// </summary>
            public int Limit_File { get; set; }
            /// <summary>
            /// Age window in days, tested against each file's last write time. 0 means no date
            /// filter, and it also disables the 7-day retry in Collect.
            /// </summary>
            public int Limit_Date { get; set; }
            /// <summary>
            /// Wildcard names matched against file names only. ProcessNodes supplies a list,
            /// possibly empty, and copies of the struct share that same list object.
            /// </summary>
            public List<string> Exclude_Files { get; set; }

            public CaptureRule(int t_Limit_File, int t_Limit_Date, List<string> t_Exclude_Files)
            {
                Limit_File = t_Limit_File;
                Limit_Date = t_Limit_Date;
                Exclude_Files = t_Exclude_Files;
            }
        }

        /// <summary>
        /// This structure contain information of each log set parsed from the XML configuration file.
        /// </summary>
        public struct LogSet
        {
            /// <summary>
            /// Element name from the configuration. 'MS_WER' and 'MS_Event' select special handling
            /// in Collect; any other name means a plain file copy.
            /// </summary>
            public string Log_Name { get; set; }
            public string log_Desc { get; set; }
            /// <summary>
            /// Raw source path that still contains environment variables. Collect expands it, and
            /// also compares the raw text for its one skipped entry.
            /// </summary>
            public string log_Src { get; set; }
            /// <summary>
            /// Raw destination. A %LOGROOT% in it is mapped to tmpLogFolder by Collect before
            /// expansion.
            /// </summary>
            public string log_Dst { get; set; }
            /// <summary>
            /// ';'-separated list whose meaning depends on Log_Name: folder-name substrings, event
            /// channel names, or wildcard file patterns. '*.*' and '*' are handled as special
            /// cases.
            /// </summary>
            public string log_File { get; set; }
            public CaptureRule capture_Rule { get; set; }

            public LogSet(string t_log_Name, string t_log_Desc, string t_log_Src, string t_log_Dst, string t_log_File, CaptureRule t_capture_Rule)
            {
                Log_Name = t_log_Name;
                log_Desc = t_log_Desc;
                log_Src = t_log_Src;
                log_Dst = t_log_Dst;
                log_File = t_log_File;
                capture_Rule = t_capture_Rule;
            }
        }

        /// <summary>
        /// One Win32_QuickFixEngineering record as printed in the hotfix history.
        /// </summary>
        public struct HotfixInfo
        {
            public string Hotfix_ID { get; set; }
            public string Hotfix_Desc { get; set; }

            public HotfixInfo(string t_ID, string t_Desc)
            {
                Hotfix_ID = t_ID;
                Hotfix_Desc = t_Desc;
            }
        }

        /// <summary>
        /// One earlier Windows installation read from the Setup 'Source OS' keys. OS_InstallDate is
        /// the date text cut from the key name, and it is empty when none was found.
        /// </summary>
        public struct OSInfo
        {
            public string OS_Name { get; set; }
            public string OS_Build { get; set; }
            public string OS_InstallDate { get; set; }

            public OSInfo(string t_OS_Name, string t_OS_Build, string t_OS_InstallDate)
            {
                OS_Name = t_OS_Name;
                OS_Build = t_OS_Build;
                OS_InstallDate = t_OS_InstallDate;
            }
        }

        #region Win32 API - Logical Process Information

        /// <summary>
        /// The names are reused as XML section names in GetLogsSet, as the replacement for 'HP' in
        /// the working paths, and in the SDK file pattern. The default mode is OCC. Only ColMode.HP
        /// merges several configuration sections, and ColMode.HPNPS skips the mode-gated block of
        /// the system report.
        /// </summary>
        public enum ColMode
        {
            HP,
            OCC,
            HPCC,
            HPNPS
        }

        #region Win32 API - GetLogicalProcessorInformation

        /// <summary>
        /// Cache description overlaid on the union. The fields follow the native order, so it
        /// marshals to 12 bytes: 1 + 1 + 2 + 4 + 4.
        /// </summary>
        public struct CACHE_DESCRIPTOR
        {
            public byte Level;
            public byte Associativity;
            public ushort LineSize;
            public uint Size;
            public PROCESSOR_CACHE_TYPE Type;
        }

        /// <summary>
        /// Read-only wrapper over the per-core records. CoreCount is fixed at construction and
        /// equals the number of records.
        /// </summary>
        public class CoreInfo : IEnumerable<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>
        {
            private readonly List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> _list;
            private readonly int _CoreCount;

            internal CoreInfo(List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> list)
            {
                _list = list;
                _CoreCount = _list.Count();
            }

            public int CoreCount
            {
                get { return _CoreCount; }
            }

            public SYSTEM_LOGICAL_PROCESSOR_INFORMATION this[int index]
            {
                get { return _list[index]; }
            }

            public IEnumerator<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _list.GetEnumerator();
            }
        }

        // Corresponding Win32 Structure - PROCESSORCORE
        public struct PROCESSORCORE
        {
            public byte Flags;
        }

        // Corresponding Win32 Structure - NUMANODE
        public struct NUMANODE
        {
            public uint NodeNumber;
        }

        // Corresponding Win32 Structure - SYSTEM_LOGICAL_PROCESSOR_INFORMATION_UNION
        [StructLayout(LayoutKind.Explicit)]
        public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_UNION
        {
            // Structure of PROCESSORCORE
            [FieldOffset(0)]
            public PROCESSORCORE ProcessCore;

            // Structure of NUMANODE
            [FieldOffset(0)]
            public NUMANODE NumaNNode;

            [FieldOffset(0)]
            public CACHE_DESCRIPTOR Cache;

            /// <summary>
            /// Two 8-byte reserved fields at offsets 0 and 8 make the union 16 bytes, the size of
            /// the native union, whichever member is overlaid on them.
            /// </summary>
            [FieldOffset(0)]
            private UInt64 Reserved1;

            [FieldOffset(8 * 1)]
            private UInt64 Reserved2;
        }

        // Corresponding Win32 Structure - SYSTEM_LOGICAL_PROCESSOR_INFORMATION
        public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION
        {
            /// <summary>
            /// Mask of the logical processors this record covers. UIntPtr makes it 4 or 8 bytes to
            /// match the process bitness.
            /// </summary>
            public UIntPtr ProcessorMask;
            /// <summary>
            /// Marshalled as a 4-byte integer. GetLogicalProcessorInfo keeps only records with
            /// RelationProcessorCore.
            /// </summary>
            public LOGICAL_PROCESSOR_RELATIONSHIP Relationship;
            public SYSTEM_LOGICAL_PROCESSOR_INFORMATION_UNION ProcessorInfo;
        }

        // Corresponding Win32 Struct - PROCESSOR_CACHE_TYPE
        public enum PROCESSOR_CACHE_TYPE
        {
            /// <summary>
            /// Declared in native order, so the implicit values 0 to 3 line up with the marshalled
            /// Type field.
            /// </summary>
            CacheUnified,
            CacheInstruction,
            CacheData,
            CacheTrace
        }

        // Corresponding Win32 Struct - LOGICAL_PROCESSOR_RELATIONSHIP
        public enum LOGICAL_PROCESSOR_RELATIONSHIP
        {
            /// <summary>
            /// The members take 0 through 7 in declaration order, and RelationAll is set
            /// explicitly; only the first value is tested in this code.
            /// </summary>
            RelationProcessorCore,
            RelationCache,
            RelationNumaNode,
            RelationProcessorPackage,
            RelationGroup,
            RelationProcessorDie,
            RelationNumaNodeEx,
            RelationProcessorModule,
            RelationAll = 0xffff
        }

        #endregion

        #region Win32 API - GetSystemCpuSetInformation

        /// <summary>
        /// Summarises the CPU sets. The logical count is the number of sets, and the P-core and
        /// E-core counts are kept only when both kinds exist.
        /// </summary>
        public class CpuInfo : IEnumerable<SYSTEM_CPU_SET_INFORMATION>
        {
            private readonly List<SYSTEM_CPU_SET_INFORMATION> _list;
            private readonly bool _isHybrid;
            private readonly int _pCoreCount;
            private readonly int _ecoreCount;

            internal CpuInfo(List<SYSTEM_CPU_SET_INFORMATION> list)
            {
                _list = list;
                _pCoreCount = _list.Count(e => e.IsPCore);
                _ecoreCount = _list.Count(e => e.IsECore);
                // For example, 12 sets of efficiency class 0 give a pCoreCount of 0, so the CPU is
                // not hybrid and both counts are reset to 0. Four sets of class 1 plus 8 of class
                // 0 give a hybrid CPU with counts 4 and 8.
                _isHybrid = _pCoreCount > 0 && _ecoreCount > 0;
                if (!_isHybrid)
                {
                    _pCoreCount = 0;
                    _ecoreCount = 0;
                }
            }

            public int LogicalCoreCount
            {
                get { return _list.Count; }
            }

            public SYSTEM_CPU_SET_INFORMATION this[int index]
            {
                get { return _list[index]; }
            }

            public IEnumerator<SYSTEM_CPU_SET_INFORMATION> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            public bool IsHybrid
            {
                get { return _isHybrid; }
            }

            public int pCoreCount
            {
                get { return _pCoreCount; }
            }

            public int eCoreCount
            {
                get { return _ecoreCount; }
            }
        }

        public enum CPU_SET_INFORMATION_TYPE
        {
            /// <summary>
            /// The single member has the value 0.
            /// </summary>
            CpuSetInformation
        }

        public struct CPU_INNER_STATUS
        {
            public byte Status;

            /// <summary>
            /// Each property tests one bit of Status. For example, Status 0x3 makes Parked and
            /// Allocated true and the other two false.
            /// </summary>
            public bool Parked => (Status & (byte)CpuStatusBit.Parked) == (byte)CpuStatusBit.Parked;

            public bool Allocated => (Status & (byte)CpuStatusBit.Allocated) == (byte)CpuStatusBit.Allocated;

            public bool AllocatedToTargetProcess => (Status & (byte)CpuStatusBit.AllocatedToTargetProcess) == (byte)CpuStatusBit.AllocatedToTargetProcess;

            public bool RealTime => (Status & (byte)CpuStatusBit.RealTime) == (byte)CpuStatusBit.RealTime;

            [Flags]
            private enum CpuStatusBit
            {
                Parked = 0x1,
                Allocated = 0x2,
                AllocatedToTargetProcess = 0x4,
                RealTime = 0x8
            }
        }

        /// <summary>
        /// Both fields start at offset 0, so on a little-endian machine SchedulingClass is the low
        /// byte of the 4-byte Reserved value.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct CPU_CLASS
        {
            [FieldOffset(0)]
            public UInt32 Reserved;
            [FieldOffset(0)]
            public byte SchedulingClass;
        }

        /// <summary>
        /// Explicit offsets lay the record out byte for byte. They give a 4-byte Id, a 2-byte
        /// Group, single bytes at offsets 6 to 10, the status byte at 11, the scheduling class at
        /// 12 and the 8-byte AllocationTag at 16. That is 24 bytes in total.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct CPU_SET
        {
            // Structure of CPU_SET
            [FieldOffset(0)]
            public UInt32 Id;

            [FieldOffset(4)]
            public Int16 Group;

            /// <summary>
            /// This is the index that SYSTEM_CPU_SET_INFORMATION.Index returns, and the one used in
            /// the printed core ranges.
            /// </summary>
            [FieldOffset(6)]
            public byte LogicalProcessorIndex;

            [FieldOffset(7)]
            public byte CoreIndex;


            [FieldOffset(8)]
            public byte LastLevelCacheIndex;

            [FieldOffset(9)]
            public byte NumaNodeIndex;

            /// <summary>
            /// Drives the P/E split: 0 counts as an efficiency core, and 1 or higher as a
            /// performance core.
            /// </summary>
            [FieldOffset(10)]
            public byte EfficiencyClass;

            /// <summary>
            /// FlagsAndStatus sits at offset 11 and Scheduling at offset 12, as in the native layout.
            /// </summary>
            [FieldOffset(11)]
            public CPU_STATUS FlagsAndStatus;

            [FieldOffset(12)]
            public CPU_CLASS Scheduling;

            [FieldOffset(16)]
            public ulong AllocationTag;
        }

        /// <summary>
        /// AllFlags and CpuStatus overlay the same single byte, giving raw and bit-decoded views of
        /// one status value.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct CPU_STATUS
        {
            [FieldOffset(0)]
            public byte AllFlags;
            [FieldOffset(0)]
            public CPU_INNER_STATUS CpuStatus;
        }

        // Corresponding Win32 Structure - SYSTEM_CPU_SET_INFORMATION
        public struct SYSTEM_CPU_SET_INFORMATION
        {
            /// <summary>
            /// Record size as reported by the system. The reading loop steps by the marshalled size
            /// instead.
            /// </summary>
            public UInt32 Size;
            public CPU_SET_INFORMATION_TYPE Type;
            public CPU_SET Set;

            public override string ToString()
            {
                // For example, a set with LogicalProcessorIndex 5 and EfficiencyClass 1 prints '5:
                // 1'.
                return string.Format("{0}: {1}", Set.LogicalProcessorIndex, Set.EfficiencyClass);
            }

            public int Index { get => Set.LogicalProcessorIndex; }
            /// <summary>
            /// Class 1 and up is a performance core and class 0 an efficiency core, so every set is
            /// exactly one of the two.
            /// </summary>
            public bool IsPCore { get => Set.EfficiencyClass >= 1; }
            public bool IsECore { get => Set.EfficiencyClass == 0; }
        }

        #endregion

        #region Win32 API - WinAPI

        // Corresponding Win32 Structure - WTS_CONNECTSTATE_CLASS
        public enum WTS_CONNECTSTATE_CLASS
        {
            WTSActive,
            WTSConnected,
            WTSConnectQuery,
            WTSShadow,
            WTSDisconnected,
            WTSIdle,
            WTSListen,
            WTSReset,
            WTSDown,
            WTSInit
        }

        private struct WTS_SESSION_INFO
        {
            public Int32 SessionID;

            [MarshalAs(UnmanagedType.LPStr)]
            public String pWinStationName;

            public WTS_CONNECTSTATE_CLASS State;
        }

        #endregion

        #endregion
    }
}
