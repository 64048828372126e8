/*
 * Writes debug lines tagged with the caller's location. Each WriteLine overload turns its value
 * into text and passes it to write, together with the file path, member name and line number that
 * the compiler fills in through the caller-info attributes. write always prints a timestamped line
 * to the console. When LogFileName is non-empty, it also appends that line to a dated file in
 * LogDirectory. The three static fields are shared by every caller in the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SolveVia
{
    /// <summary>
    /// 调试
    /// </summary>
    public class WmDebug
    {
        /// <summary>
        /// 日志保存目录
        /// </summary>
        public static string LogDirectory = string.Empty;

        /// <summary>
        /// 日志文件名，为空时则输出控制台
        /// </summary>
        public static string LogFileName = string.Empty;

        /// <summary>
        /// 实例个数
        /// </summary>
        public static int InstanceCount = 0;

        public static void WriteLine(string value,
                                      [CallerFilePath] string filePath = "",
                                      [CallerMemberName] string memberName = "",
                                      [CallerLineNumber] int lineNumber = 0)
        {
            // A null string is logged as empty text rather than passed on.
            write(filePath, lineNumber, memberName, value ?? "");
        }

        public static void WriteLine(bool value,
                                      [CallerFilePath] string filePath = "",
                                      [CallerMemberName] string memberName = "",
                                      [CallerLineNumber] int lineNumber = 0)
        {
            write(filePath, lineNumber, memberName, string.Format("{0}", value));
        }

        public static void WriteLine(int value,
                                      [CallerFilePath] string filePath = "",
                                      [CallerMemberName] string memberName = "",
                                      [CallerLineNumber] int lineNumber = 0)
        {
            write(filePath, lineNumber, memberName, string.Format("{0}", value));
        }

        public static void WriteLine(float value,
                                      [CallerFilePath] string filePath = "",
                                      [CallerMemberName] string memberName = "",
                                      [CallerLineNumber] int lineNumber = 0)
        {
            write(filePath, lineNumber, memberName, string.Format("{0}", value));
        }

        private static void write(string filePath, int lineNumber, string memberName, string value)
        {
            // The split is on backslashes only, so a path written with forward slashes is kept
            // whole as the file name.
            string[] parts = filePath.Split(new[] { '\\' });
            string filename = parts.Last();
            // Checked on every call, so a directory removed at run time is created again before
            // the next write.
            if (!string.IsNullOrEmpty(LogDirectory) && !Directory.Exists(LogDirectory))
            {
                Directory.CreateDirectory(LogDirectory);
            }
            string first = string.Format("{0} {1}({2}) {3} ==> {4}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), filename, lineNumber, memberName, value);
            Console.WriteLine(first);
            // Any non-empty LogFileName switches file output on. Its content is then replaced by
            // the computed name, so a name set by the caller is not kept.
            if (!string.IsNullOrEmpty(LogFileName))
            {
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                // With InstanceCount 2 the name takes the form "log2_yyyy-MM-dd.txt", so output
                // moves to a new file when the date changes.
                string str2 = string.Format("log{0}_{1}.txt", InstanceCount, date);
                if (!str2.Equals(LogFileName))
                {
                    LogFileName = str2;
                }
                // An empty LogDirectory leaves only the file name, which resolves against the
                // current working directory.
                string path = Path.Combine(LogDirectory, LogFileName);
                try
                {
                    // Opened in append mode and closed after each line, so the text is on disk
                    // once the call returns.
                    using (StreamWriter writer = new StreamWriter(path, true))
                    {
                        writer.WriteLine(first);
                    }
                }
                catch (Exception)
                {
                    // A failed write is dropped: the line is already on the console, and writing
                    // it again would fail the same way for as long as the file stays locked.
                }
            }
        }
    }
}
