/*
 * Loads a firmware image from a path ending in .bin or .BIN, reads the whole file, pulls a build
 * date, a time and a comma-separated product description out of fixed byte offsets, and cuts the
 * complete file into 48-byte packets. All the work happens in the constructor. initBinData checks
 * the extension and calls getBinData, which reads the bytes and fills Info. initBinData then
 * splits those bytes into BinArray, which Master.Upgrade sends one entry per page, in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SolveVia
{
    /// <summary>
    /// A wrong extension or an empty file leaves BinArray empty, and Info keeps whatever its
    /// constructor set.
    /// </summary>
    public class BinFile
    {
        /// <summary>
        /// 文件绝对路径
        /// </summary>
        private string Path { get; set; }
        /// <summary>
        /// 固件信息
        /// </summary>
        public FirmwareInfo Info { get; private set; }
        /// <summary>
        /// 数据数组
        /// </summary>
        public List<byte[]> BinArray { get; private set; }
        /// <summary>
        /// Reading is synchronous, and FileStream errors such as a missing file are not caught
        /// here, so they reach the caller.
        /// </summary>
        public BinFile(string path) 
        {
            this.Path = path;
            this.Info = new FirmwareInfo(1);
            this.BinArray = new List<byte[]>();            
            initBinData();

        }
        private void initBinData()
        {
            string extension = ".bin";
            // Only these two spellings pass, so a name ending in .Bin is rejected and only logged.
            if (Path.EndsWith(extension) || Path.EndsWith(extension.ToUpper()))
            {
                byte[] arry = getBinData();
                if (arry != null)
                {
                    int length = arry.Length;
                    if (length > 0)
                    {
                        int ChunkLength = 48;
                        // The packet count rounds up. A 100-byte file gives 100 / 48 = 2 with
                        // remainder 4, so there are 3 packets of 48, 48 and 4 bytes.
                        int packetCount = length / ChunkLength;
                        int remainder = length % ChunkLength;
                        if (remainder > 0)
                        {
                            packetCount++;
                        }
                        Console.WriteLine($"数据总共有{packetCount}包");
                        for (int i = 0; i < packetCount; i++)
                        {
                            byte[] item = null;
                            if (i == packetCount - 1) //最后一包
                            {
                                // When the length is an exact multiple, such as 96 bytes,
                                // remainder is 0 and the last packet is a full 48 bytes, not an
                                // empty one.
                                int lastLength = remainder > 0 ? remainder : ChunkLength;
                                item = new byte[lastLength];
                                Array.Copy(arry, i * ChunkLength, item, 0, lastLength);
                            }
                            else
                            {
                                item = new byte[ChunkLength];
                                Array.Copy(arry, i * ChunkLength, item, 0, ChunkLength);
                            }
                            BinArray.Add(item);
                        }
                        Console.WriteLine($"数据总共有{BinArray.Count}包");
                    }
                }
            }
            else
            {
                Console.WriteLine($"文件格式有误");
            }
        }

        private byte[] getBinData()
        {
            using (FileStream fileStream = new FileStream(Path, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader bReader = new BinaryReader(fileStream))
                {
                    int length = (int)fileStream.Length;
                    byte[] keyBuffer = bReader.ReadBytes(length);

                    // These are fixed offsets where the encoded header fields are read. The
                    // packets still contain these bytes, because the whole file is returned.
                    int timeIndex = 9488;
                    int dataIndex = 9504;
                    int productIndex = 9536;
                    // The date and time are read only when the file reaches past both offsets;
                    // otherwise Info.Time is left untouched.
                    if (keyBuffer.Length > timeIndex && keyBuffer.Length > dataIndex)
                    {
                        //解析日期、时间
                        byte[] dateBuffer = new byte[11];
                        Array.Copy(keyBuffer, timeIndex, dateBuffer, 0, 11);
                        for (int i = 0; i < dateBuffer.Length; i++)
                        {
                            // Each stored byte is bit-inverted, and flipping it back gives the
                            // text bytes. This works on a copy, so keyBuffer and the packets keep
                            // the stored form.
                            dateBuffer[i] = (byte)~dateBuffer[i];
                        }

                        byte[] timeBuffer = new byte[8];
                        Array.Copy(keyBuffer, dataIndex, timeBuffer, 0, 8);
                        for (int i = 0; i < timeBuffer.Length; i++)
                        {
                            timeBuffer[i] = (byte)~timeBuffer[i];
                        }

                        // Encoding.Default is the platform's default code page, so non-ASCII bytes
                        // can decode differently between systems.
                        string dateStr = System.Text.Encoding.Default.GetString(dateBuffer);
                        string timeStr = System.Text.Encoding.Default.GetString(timeBuffer);
                        if (!string.IsNullOrEmpty(dateStr) && !string.IsNullOrEmpty(timeStr))
                        {
                            // If the decoded text is not a valid date and time, Info.Time keeps
                            // its default and the packets are still built.
                            DateTime parsedTime;
                            if (DateTime.TryParse(dateStr + " " + timeStr, out parsedTime))
                            {
                                this.Info.Time = parsedTime;
                            }
                        }
                    }
                    //解析厂家、芯片版本等信息
                    if (keyBuffer.Length > productIndex)
                    {
                        byte[] productBuffer = new byte[40];
                        Array.Copy(keyBuffer, productIndex, productBuffer, 0, 40);
                        for (int i = 0; i < productBuffer.Length; i++)
                        {
                            productBuffer[i] = (byte)~productBuffer[i];
                        }
                        string productStr = System.Text.Encoding.Default.GetString(productBuffer);
                        if (!string.IsNullOrEmpty(productStr))
                        {
                            // The block must split into at least six comma-separated fields, taken
                            // in this order. Extra fields are ignored, and fewer leave Info's
                            // product fields unchanged.
                            string[] parms = productStr.Split(',');
                            if (parms.Length >= 6)
                            {
                                this.Info.ChipCode = parms[0];
                                this.Info.BootCode = parms[1];
                                this.Info.ChipType = parms[2];
                                this.Info.Company = parms[3];
                                this.Info.Product = parms[4];
                                this.Info.Version = parms[5];
                            }
                        }
                    }
                    Console.WriteLine($"数据总长度：{keyBuffer.Length}");
                    // The full, unmodified file content is returned for initBinData to cut into
                    // packets.
                    return keyBuffer;
                }
            }
        }
    }
}
