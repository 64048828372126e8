using System;
using System.IO;
using System.Text;
using SolveVia;
using Xunit;

namespace IXVEVO.Tests.SolveVia
{
    public class FirmwareFileTests
    {
        // One Intel HEX data record (type 00) with its checksum.
        private static string Record(int address, byte[] data)
        {
            var sb = new StringBuilder();
            int sum = data.Length + (address >> 8) + (address & 0xFF);
            sb.Append(':').Append(data.Length.ToString("X2")).Append(address.ToString("X4")).Append("00");
            foreach (byte b in data)
            {
                sb.Append(b.ToString("X2"));
                sum += b;
            }
            sb.Append(((-sum) & 0xFF).ToString("X2"));
            return sb.ToString();
        }

        private static byte[] Bytes16(string text)
        {
            var data = new byte[16];
            Encoding.ASCII.GetBytes(text).CopyTo(data, 0);
            return data;
        }

        private static void InTempDir(Action<string> body)
        {
            string dir = Path.Combine(Path.GetTempPath(), "solvevia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                body(dir);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void BinImageWithoutReadableBuildTimeIsStillSplitIntoPackets()
        {
            InTempDir(dir =>
            {
                // 9600 zero bytes: long enough for the date, time and product fields, none of
                // which holds text.
                string path = Path.Combine(dir, "fw.bin");
                File.WriteAllBytes(path, new byte[9600]);

                var bin = new BinFile(path);

                Assert.Equal(200, bin.BinArray.Count);
                Assert.Equal(DateTime.MinValue, bin.Info.Time);
            });
        }

        [Fact]
        public void HexImageEndingInsideTheProductFieldLoadsWithItsBuildTime()
        {
            InTempDir(dir =>
            {
                // Build date at 0x2510, time at 0x2520; the image ends at 0x2550, 16 bytes into
                // the 40-byte product field at 0x2540.
                string path = Path.Combine(dir, "fw.hex");
                File.WriteAllLines(path, new[]
                {
                    Record(0x2510, Bytes16("2024-01-02 ")),
                    Record(0x2520, Bytes16("12:34:56")),
                    Record(0x2540, new byte[16]),
                    ":00000001FF"
                });

                var hex = new HexFile(path);

                Assert.Equal(0x2550 / 48, hex.HexArray.Count);
                Assert.Equal(new DateTime(2024, 1, 2, 12, 34, 56), hex.Info.Time);
                Assert.Null(hex.Info.ChipCode);
            });
        }

        [Fact]
        public void HexImageWithoutReadableBuildTimeIsStillSplitIntoPacks()
        {
            InTempDir(dir =>
            {
                // Only the last record carries data; the date and time fields stay zero.
                string path = Path.Combine(dir, "fw.hex");
                File.WriteAllLines(path, new[]
                {
                    Record(0x2560, new byte[16]),
                    ":00000001FF"
                });

                var hex = new HexFile(path);

                Assert.Equal(0x2570 / 48 + 1, hex.HexArray.Count);
                Assert.Equal(DateTime.MinValue, hex.Info.Time);
            });
        }

        // Counts the console lines carrying the marker and fails on a second one.
        private sealed class MarkerWriter : StringWriter
        {
            public int Count;

            public override void WriteLine(string value)
            {
                if (value != null && value.Contains("wmdebug-marker") && ++Count > 1)
                    throw new IOException("line written again");
            }
        }

        [Fact]
        public void WmDebugLineIsWrittenOnceWhenTheLogFileCannotBeOpened()
        {
            InTempDir(dir =>
            {
                // A folder under the log file's name makes every open of the file fail.
                Directory.CreateDirectory(Path.Combine(dir, $"log{WmDebug.InstanceCount}_{DateTime.Now:yyyy-MM-dd}.txt"));
                var console = Console.Out;
                var writer = new MarkerWriter();
                WmDebug.LogDirectory = dir;
                WmDebug.LogFileName = "on";
                Console.SetOut(writer);
                try
                {
                    WmDebug.WriteLine("wmdebug-marker");
                }
                finally
                {
                    Console.SetOut(console);
                    WmDebug.LogDirectory = string.Empty;
                    WmDebug.LogFileName = string.Empty;
                }

                Assert.Equal(1, writer.Count);
            });
        }
    }
}
