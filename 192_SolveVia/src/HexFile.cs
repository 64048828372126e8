/*
 * Loads a firmware image from an Intel HEX text file when the object is built. getHexData reads
 * the data records into one flat byte image and takes the firmware's date, time and
 * comma-separated description from fixed offsets in that image, storing them in Info. initHexData
 * then cuts the image into 48-byte packs and inverts every bit of each byte, collecting them in
 * HexArray. The constructor does all of this, so the object holds no file handle afterwards and
 * reads nothing more from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SolveVia
{
    /// <summary>
    /// hex数据
    /// </summary>
    public class HexFile
    {
        /// <summary>
        /// Set once by the constructor and read by both the extension check and the file reader.
        /// </summary>
        private string Path { get; set; }

        /// <summary>
        /// 固件信息
        /// </summary>
        public FirmwareInfo Info { get; private set; }

        /// <summary>
        /// 固件二进制数据
        /// </summary>
        public List<byte[]> HexArray { get; private set; }

        /// <summary>
        /// hex数据
        /// </summary>
        /// <param name="path">hex文件路径</param>
        public HexFile(string path)
        {
            Path = path;
            Info = new FirmwareInfo(1);
            HexArray = new List<byte[]>();
            // Info and HexArray must exist before this call, because getHexData writes into Info
            // and initHexData appends to HexArray.
            initHexData();
        }

        private void initHexData()
        {
            var hexStr = ".hex";
            // Only an exact ".hex" or ".HEX" ending passes, so a mixed-case ending such as ".Hex"
            // is rejected and HexArray stays empty.
            if (Path.EndsWith(hexStr) || Path.EndsWith(hexStr.ToUpper()))
            {
                byte[] hexData = getHexData();
                if (hexData != null)
                {
                    int hexDataLen = hexData.Length;
                    if (hexDataLen > 0)
                    {
                        // Pack count rounds up: a 100-byte image gives 100 / 48 = 2 full packs, a
                        // remainder of 4, so 3 packs, and the last one holds 4 bytes.
                        int packMaxLen = 48;
                        var packsNum = hexDataLen / packMaxLen;
                        var mod = hexDataLen % packMaxLen;
                        if (mod > 0) packsNum++;
                        WmDebug.WriteLine($"数据总共有{packsNum}包");
                        for (int i = 0; i < packsNum; i++)
                        {
                            byte[] pack = null;
                            // A short pack is built only for the final index when there is a
                            // remainder; an image whose length is a multiple of 48 yields only
                            // full packs.
                            if (i == packsNum - 1 && mod > 0)
                            {
                                pack = new byte[mod];
                                Array.Copy(hexData, i * packMaxLen, pack, 0, mod);

                                for (int j = 0; j < mod; j++)
                                {
                                    // Bitwise NOT on each byte, for example 0x3C becomes 0xC3; the
                                    // full-pack branch below does the same.
                                    pack[j] = (byte)~pack[j];
                                }
                            }
                            else
                            {
                                pack = new byte[packMaxLen];
                                Array.Copy(hexData, i * packMaxLen, pack, 0, packMaxLen);
                                for (int j = 0; j < packMaxLen; j++)
                                {
                                    pack[j] = (byte)~pack[j];
                                }
                            }
                            HexArray.Add(pack);
                        }
                        WmDebug.WriteLine($"数据总共有{HexArray.Count}包");
                    }
                }
            }
            else
            {
                WmDebug.WriteLine("文件格式有误");
            }
        }

        private byte[] getHexData()
        {
            using (StreamReader streamReader = new StreamReader(Path))
            {
                string fileContents = streamReader.ReadToEnd();
                if (fileContents != null)
                {
                    char[] separators = new char[] { '\r', '\n' };
                    string[] lines = fileContents.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                    int totalLength = 0;
                    // Image size comes from the last data record (type 00) in the file. For
                    // example, a record at address 0x2560 with 16 bytes makes the image 0x2570
                    // bytes long.
                    for (int i = lines.Length - 1; i >= 0; i--)
                    {
                        string tempLine = lines[i];
                        if (tempLine.Length >= 9)
                        {
                            int len = Convert.ToInt32(tempLine.Substring(1, 2), 16);
                            int offset = Convert.ToInt32(tempLine.Substring(3, 4), 16);
                            int flag = Convert.ToInt32(tempLine.Substring(7, 2), 16);
                            // Records of any other type are skipped, and only the 16-bit address
                            // field is used.
                            if (flag == 0 && tempLine.Length >= 9 + len)
                            {
                                totalLength = offset + len;
                                break;
                            }
                        }
                    }

                    // With no qualifying data record there is nothing to size the image from, and
                    // the caller builds no packs.
                    if (totalLength == 0)
                    {
                        return null;
                    }

                    // The new array starts zero-filled, so addresses no record covers stay 0x00
                    // and become 0xFF after inversion in initHexData.
                    byte[] sumLines = new byte[totalLength].ToArray();
                    foreach (string tempLine in lines)
                    {
                        int len = int.MinValue;
                        int offset = int.MinValue;
                        if (tempLine.Length >= 9)
                        {
                            len = Convert.ToInt32(tempLine.Substring(1, 2), 16);
                            offset = Convert.ToInt32(tempLine.Substring(3, 4), 16);
                            int flag = Convert.ToInt32(tempLine.Substring(7, 2), 16);
                            if (flag == 0 && tempLine.Length >= 9 + len)
                            {
                                // Data starts at character 9, with two hex characters per byte;
                                // the checksum after the data is not part of this substring.
                                string data = tempLine.Substring(9, len * 2);

                                for (int i = 0; i < len; i++)
                                {
                                    byte hexValue = Convert.ToByte(data.Substring(i * 2, 2), 16);
                                    sumLines[offset + i] = hexValue;
                                }
                            }
                        }
                    }

                    // These are byte offsets into the flat image. 11 bytes of date text start at
                    // the first, 8 bytes of time text at the second, and a 40-byte comma-separated
                    // block at the third.
                    var dateTimeStart = (int)0x2510;
                    var versionStart = (int)0x2520;
                    var otherStart = (int)0x2540;
                    // Date and time are read only when the image extends past both start offsets.
                    if (sumLines.Length > dateTimeStart && sumLines.Length > versionStart)
                    {
                        var hexDate = new byte[11];
                        Array.Copy(sumLines, dateTimeStart, hexDate, 0, 11);
                        var hexTime = new byte[8];
                        Array.Copy(sumLines, versionStart, hexTime, 0, 8);

                        // Both parts are decoded with the system default encoding and then joined
                        // with a space for parsing.
                        var date = Encoding.Default.GetString(hexDate);
                        var time = Encoding.Default.GetString(hexTime);
                        if (!string.IsNullOrEmpty(date) && !string.IsNullOrEmpty(time))
                        {
                            // Padding bytes are decoded too; a date or time that cannot be read
                            // leaves Info.Time at its default.
                            DateTime parsedTime;
                            if (DateTime.TryParse($"{date} {time}", out parsedTime))
                            {
                                Info.Time = parsedTime;
                            }
                        }
                    }

                    // This block is read only when all 40 bytes lie inside the image.
                    if (sumLines.Length >= otherStart + 40)
                    {
                        var hexOther = new byte[40];
                        Array.Copy(sumLines, otherStart, hexOther, 0, 40);
                        var other = Encoding.Default.GetString(hexOther);
                        if (!string.IsNullOrEmpty(other))
                        {
                            var others = other.Split(new char[] { ',' });
                            // The first six fields are assigned in order and any extra fields are
                            // ignored. Fewer than six leaves every one of them unset, and
                            // OEMVersion is never set here.
                            if (others.Length >= 6)//具体类型不同，返回的字段数不一样
                            {
                                Info.ChipCode = others[0];
                                Info.BootCode = others[1];
                                Info.ChipType = others[2];
                                Info.Company = others[3];
                                Info.Product = others[4];
                                Info.Version = others[5];
                            }
                        }
                    }
                    WmDebug.WriteLine($"数据总长度：{sumLines.Length}");
                    // The image is returned uninverted; inversion happens only while packs are
                    // built.
                    return sumLines;

                }
            }
            // Reached only if reading the file yields null.
            return null;
        }
    }
}
