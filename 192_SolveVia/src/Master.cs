/*
 * Talks to one HID device through HidSharp: it sends command frames and turns the device's input
 * reports into fan, lighting, serial-number and firmware state. The constructor opens the stream
 * and starts a background thread that loops over Read. That thread dispatches each report on its
 * second byte to a parser that updates Fans, LampEffic, SN or MasterInfo, then raises ReadCallBack
 * with a FanStateInfo. The public Get and Set methods only write request frames, and their results
 * arrive later through that loop. StartHeartbeat adds a one-second timer that keeps requesting fan
 * data. Firmware upgrade is a handshake: Upgrade sends page 0, and each write acknowledgement
 * (report 12) sends the next page until an end frame with page 0xFFFF.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Timers;
using HidSharp;
using Timer = System.Timers.Timer;

namespace SolveVia
{
    /// <summary>
    /// Fans and the other public state are changed on the read thread while callers may read them
    /// from their own threads. ReadCallBack runs on the read thread, except for the first progress
    /// report from Upgrade, which runs on the caller's thread.
    /// </summary>
    public class Master
    {
        /// <summary>
        /// VID
        /// </summary>
        public int VendorID { get; private set; }
        /// <summary>
        /// PID
        /// </summary>
        public int ProductID { get; private set; }
        /// <summary>
        /// BootVID
        /// </summary>
        public int BootVid { get; private set; }
        /// <summary>
        /// BootPID
        /// </summary>
        public int BootPid { get; private set; }
        /// <summary>
        /// 路径
        /// </summary>
        public string Path { get; private set; }
        /// <summary>
        /// 数据流
        /// </summary>
        private HidStream stream;
        /// <summary>
        /// 单次读数据最大长度
        /// </summary>
        private int MaxInputReportLength { get; set; }
        /// <summary>
        /// 单次写数据最大长度
        /// </summary>
        private int MaxOutputReportLength { get; set; }
        /// <summary>
        /// 风扇列表
        /// </summary>
        public List<Fan> Fans { get; private set; }
        /// <summary>
        /// 灯效列表
        /// </summary>
        public List<int> LampEffic { get; private set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SN { get; private set; }
        /// <summary>
        /// 主板的固件升级页索引
        /// </summary>
        private int bootPage { get; set; }
        /// <summary>
        /// 主板固件版本信息
        /// </summary>
        public FirmwareInfo MasterInfo { get; private set; }
        /// <summary>
        /// This is the image being flashed. Upgrade sets it and deviceBootUpgrade reads it on each
        /// acknowledgement; while it is null, boot acknowledgements send nothing.
        /// </summary>
        private BinFile binFile;
        /// <summary>
        /// A failed open is swallowed, which leaves stream null, so Read returns null and Write
        /// does nothing. The read thread is still started. A ReadTimeout of 1200 ms bounds each
        /// blocking Read, so the loop regains control and can see isRun turn false.
        /// </summary>
        public Master(HidDevice hidDevice)
        {
            WmDebug.WriteLine("initialize Master");            
            this.VendorID = hidDevice.VendorID;
            this.ProductID = hidDevice.ProductID;
            this.Path = hidDevice.DevicePath;
            this.MaxInputReportLength = hidDevice.GetMaxInputReportLength();
            this.MaxOutputReportLength = hidDevice.GetMaxOutputReportLength();
            this.Fans = new List<Fan>();
            this.LampEffic = new List<int>();
            this.MasterInfo = new FirmwareInfo(0);
            this.bootPage = 0;
            try
            {
                hidDevice.TryOpen(out stream);
                if (null != stream)
                {
                    stream.ReadTimeout = 1200;
                }
            }
            catch (Exception) { }

            // isInit makes the read loop pause 50–199 ms after each pass until the heartbeat
            // clears it.
            isInit = true;

            // isRun must be true before the thread starts. The do-while checks it after the first
            // pass, and a false value would end the loop at once.
            isRun = true;
            this.ReadThread = new Thread(this.FanReadLoop);
            this.ReadThread.Name = "FanReadLoopThread";
            this.ReadThread.Start();
        }
        /// <summary>
        /// The chained constructor runs first, so the read thread is already running before BootVid
        /// and BootPid are assigned.
        /// </summary>
        public Master(HidDevice hidDevice,int bootVid,int bootPid) : this(hidDevice) 
        {
            this.BootVid = bootVid;
            this.BootPid= bootPid;
        }
        ~Master()
        {
            Close();
        }
        public void Close()
        {
            // Clearing isRun ends the loop at its next check. The timer is disposed and nulled so
            // that StartHeartbeat or a second Close finds no timer.
            this.isRun = false;
            if (null != heartbeatTimer)
            {
                heartbeatTimer.Stop();
                heartbeatTimer.Dispose();
                heartbeatTimer = null;
            }
            if (null != ReadThread)
            {
                if (ReadThread.IsAlive)
                {
                    try
                    {
                        ReadThread.Abort();
                    }
                    catch (ThreadAbortException ObjExp)
                    {
                        WmDebug.WriteLine($"线程被终止：{ObjExp}");

                    }
                }
            }
        }
        /// <summary>
        /// Returns null when there is no stream or the read throws, a timeout included. The read
        /// loop then only needs a null check, and it treats an empty array as nothing read.
        /// </summary>
        private byte[] Read()
        {
            byte[] readBuff;
            if (null != this.stream)
            {
                try
                {
                    readBuff = this.stream.Read();
                }
                catch (Exception)
                {
                    readBuff = null;
                }
            }
            else
            {
                return null;
            }
            return readBuff;
        }
        /// <summary>
        /// Write errors are discarded, so a command to a disconnected device fails without any sign
        /// to the caller.
        /// </summary>
        private void Write(byte[] data)
        {
            if (null != this.stream)
            {
                try
                {
                    this.stream.Write(data);
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// This is the frame layout every command shares. Byte 0 is 1, byte 1 the command, bytes
        /// 3–4 a page number (zero here), byte 5 the body length truncated to one byte, and the
        /// body starts at byte 6. The frame is always MaxOutputReportLength long and zero-padded. A
        /// body longer than that length minus 6 makes CopyTo throw, and this method does not catch
        /// it.
        /// </summary>
        private void WriteDataBuffer(int type, int length, byte[] data)
        {
            byte[] writeBuffer = new byte[this.MaxOutputReportLength];
            writeBuffer[0] = 1;
            writeBuffer[1] = (byte)type;
            writeBuffer[2] = 0;
            writeBuffer[3] = 0;
            writeBuffer[4] = 0;
            writeBuffer[5] = (byte)length;

            data.CopyTo(writeBuffer, 6);
            Write(writeBuffer);
        }
        /// <summary>
        /// Builds the same frame with bytes 3 and 4 taken from page, high byte first, as
        /// deviceBootUpgrade builds it. page needs at least two entries.
        /// </summary>
        private void WriteDataBuffer(int type, int length, byte[] data, byte[] page)
        {
            byte[] writeBuffer = new byte[this.MaxOutputReportLength];
            writeBuffer[0] = 1;
            writeBuffer[1] = (byte)type;
            writeBuffer[2] = 0;
            writeBuffer[3] = page[0];
            writeBuffer[4] = page[1];
            writeBuffer[5] = (byte)length;

            data.CopyTo(writeBuffer, 6);
            Write(writeBuffer);
        }
        /// <summary>
        /// 读线程入口函数
        /// </summary>
        private void FanReadLoop()
        {
            // Each pass reads one report, and only reports whose first byte is 1 are handled,
            // dispatched on byte 1. An exception from a parser is caught and logged, so a
            // malformed report loses its callback but does not end the thread.
            do
            {
                try
                {
                    // This is reset on every pass, so FansChanged is true only for the type-192
                    // report that actually added or removed a fan.
                    this.IsFansChanged = false;
                    FanStateInfo readData = new FanStateInfo();
                    byte[] readBuff = Read();
                    if (null != readBuff)
                    {
                        if (readBuff.Length > 0)
                        {
                            if (readBuff[0] == 1)
                            {
                                // Types 192, 193, 195, 197, 199 and 206 update state before the
                                // callback. Types 11 and 12 drive the upgrade and raise no
                                // callback here, and unknown types are passed on unparsed, with
                                // the raw report in data.
                                switch (readBuff[1])
                                {
                                    case 192://	获取下位机风扇的转速和是否在升级模式
                                        {
                                            initData(readBuff);
                                            readData.State = true;
                                            readData.Type = 192;
                                            readData.FansChanged = this.IsFansChanged;
                                            readData.data = readBuff;
                                            if (null != ReadCallBack)
                                            {
                                                this.ReadCallBack(readData);
                                            }
                                        }
                                        break;
                                    case 193://所有下位机支持的灯列表
                                        {
                                            lightMode(readBuff);
                                            readData.State = true;
                                            readData.Type = 193;
                                            readData.data = readBuff;
                                            if (null != ReadCallBack)
                                            {
                                                this.ReadCallBack(readData);
                                            }
                                        }
                                        break;
                                    case 195:
                                        {
                                            initLightInfo(readBuff);
                                            readData.State = true;
                                            readData.Type = 195;
                                            readData.data = readBuff;
                                            if (null != ReadCallBack)
                                            {
                                                this.ReadCallBack(readData);
                                            }
                                        }
                                        break;
                                    case 197:
                                        {
                                            deviceInfo(readBuff);
                                            readData.State = true;
                                            readData.Type = 197;
                                            readData.data = readBuff;
                                            if (null != ReadCallBack)
                                            {
                                                this.ReadCallBack(readData);
                                            }

                                            break;
                                        }
                                    case 199:
                                        {
                                            deviceSN(readBuff);
                                            readData.State = true;
                                            readData.Type = 199;
                                            readData.data = readBuff;
                                            if (null != ReadCallBack)
                                            {
                                                this.ReadCallBack(readData);
                                            }
                                        }
                                        break;
                                    case 11:
                                        {
                                            deviceBootOpenSuccess(readBuff);
                                        }
                                        break;
                                    case 12:
                                        {
                                            deviceBootWriteSuccess(readBuff);
                                            break;
                                        }
                                    case 206:
                                        {
                                            initLedInfo(readBuff);
                                            readData.State = true;
                                            readData.Type = 206;
                                            readData.data = readBuff;
                                            if (null != ReadCallBack)
                                            {
                                                this.ReadCallBack(readData);
                                            }
                                        }
                                        break;
                                    default:
                                        {
                                            readData.State = true;
                                            readData.Type = readBuff[1];
                                            readData.data = readBuff;
                                            if (null != ReadCallBack)
                                            {
                                                this.ReadCallBack(readData);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WmDebug.WriteLine(ex.Message);
                }
                // Only while isInit holds does the loop sleep a random 50–199 ms, since Next's
                // upper bound is exclusive. After that it relies on the blocking Read alone.
                if (isInit)
                {
                    if (random == null)
                        random = new Random();
                    Thread.Sleep(random.Next(50, 200));
                }
            }
            while (isRun);
        }
        /// <summary>
        /// Parses a type-192 report: byte 2 is the dynamic-lighting flag, byte 5 the payload
        /// length, and from byte 6 there is one 3-byte entry per fan. Fans is updated in place, so
        /// existing Fan objects keep their other state. New linked fans are appended, and fans
        /// missing from the report are removed.
        /// </summary>
        private void initData(byte[] data)
        {
            if (data.Length == 0) return;

            int state = data[2];
            this.WindowsDynamicLightingState = state == 1;
            // A length of 10 gives 3 entries, and the leftover byte is ignored.
            int fanCount = data[5] / 3;//固定长度为3的整数倍

            List<Fan> mFans = new List<Fan>();
            for (int i = 0; i < fanCount; i++)
            {
                int info = data[6 + i * 3];
                // The position byte holds bit 7 linked, bit 6 boot mode, bits 5–4 port and bits
                // 3–0 fan. For 0xA3 (1010_0011) that is linked, not boot, port 2, fan 3.
                int isLink = (info & 0b1000_0000) >> 7;
                int isBoot = (info & 0b0100_0000) >> 6;
                int portNum = (info & 0b0011_0000) >> 4;
                int fanNum = (info & 0b0000_1111);

                // Entries with the link bit clear are skipped, so a fan that is no longer linked
                // gets removed in the pass below.
                if (isLink > 0)//正在连接的风扇
                {
                    // The speed is big-endian: bytes 0x04 and 0xB0 give 1200.
                    int val = (data[7 + i * 3] << 8) | (data[8 + i * 3]);
                    Fan findFan = this.Fans.FirstOrDefault(f => f.PortNumber == portNum && f.FanNumber == fanNum);
                    if (findFan != null)
                    {
                        findFan.Speed = val;
                        findFan.IsBoot = isBoot == 1;
                    }
                    else
                    {
                        this.IsFansChanged = true;
                        findFan = new Fan(portNum, fanNum);
                        findFan.Speed = val;
                        findFan.IsBoot = isBoot == 1;
                        this.Fans.Add(findFan);
                    }
                    mFans.Add(findFan);
                }
            }
            // In this removal pass, j steps back after RemoveAt so the element shifted into slot j
            // is not skipped.
            for (int j = 0; j < this.Fans.Count; j++)
            {
                Fan mFan = this.Fans[j];
                Fan findFan = mFans.FirstOrDefault(f => f.PortNumber == mFan.PortNumber && f.FanNumber == mFan.FanNumber);
                if (null == findFan)
                {
                    this.Fans.RemoveAt(j);
                    j--;
                    this.IsFansChanged = true;
                }
            }
        }
        /// <summary>
        /// 获取下位机支持的灯效列表
        /// </summary>
        /// <param name="data"></param>
        private void lightMode(byte[] data)
        {
            WmDebug.WriteLine("lightMode");
            if (data.Length == 0) return;
            // The effect count is byte 5 minus 4, with effects read from byte 6 on. The list is
            // cleared first, so a length of 4 or less leaves LampEffic empty.
            int length = data[5];
            this.LampEffic.Clear();
            for (int i = 0; i < length - 4; i++)
            {
                this.LampEffic.Add(data[i + 6]);
            }
        }
        private void initLightInfo(byte[] data)
        {
            WmDebug.WriteLine("initLightInfo");
            // Reports shorter than 32 bytes are ignored because byte 31 holds the colour count.
            // Bit 7 of byte 6 marks group lighting. The fan is found by the port and fan number in
            // byte 7, and a report for an unknown fan changes nothing.
            if (data.Length < 32) return;

            int markType = (data[6] & 0b1000_0000) >> 7;
            int protType = (data[6] & 0b0100_0000) >> 6;
            int portNum = (data[7] & 0b0011_0000) >> 4;
            int fanNum = (data[7] & 0b0000_1111);
            Fan fan;
            if (this.findFan(portNum, fanNum, out fan))
            {
                fan.IsGroupLightings = (markType == 1);
                Light light = fan.light;
                light.Mode = data[8];
                light.Brightness = data[9];
                light.Speed = data[10];
                int number = data[31];
                light.Colors.Clear();
                for (int i = 0; i < number; i++)
                {
                    // Colours are RGB triples from byte 11, so colour i sits at 11 + 3i; direction
                    // and power follow at bytes 29 and 30.
                    Color clr = Color.FromArgb(data[i * 3 + 11], data[i * 3 + 12], data[i * 3 + 13]);
                    light.Colors.Add(clr);
                }
                light.Direction = data[29];
                light.Power = data[30];
            }
        }
        /// <summary>
        /// Parses a type-197 report. Byte 6 picks the target: 0 fills MasterInfo, and any other
        /// value fills the firmware info of the fan addressed by byte 7. Byte 8 picks the content:
        /// 1 means six comma-separated fields in the order chip code, boot code, chip type,
        /// company, product, version; 2 means a date and time.
        /// </summary>
        private void deviceInfo(byte[] data)
        {
            WmDebug.WriteLine("deviceInfo");
            if (data.Length == 0) return;
            int length = data[5];
            int type = data[8];
            byte upgradeState = data[6];
            byte[] mdata = new byte[length - 2];
            Array.Copy(data, 9, mdata, 0, length - 3);
            string _data = System.Text.Encoding.Default.GetString(mdata);
            // Removes NUL characters and the other listed sequences so they do not end up in the
            // split fields.
            _data = _data.Replace("\x00", "");
            _data = _data.Replace("\uF8F5", "");
            _data = _data.Replace("\x02\x3f", "");
            if (upgradeState == 0)
            {
                string[] parms = _data.Split(new char[] { ',' });
                if (type == 0x01)
                {
                    if (parms.Length >= 6)
                    {
                        this.MasterInfo.ChipCode = parms[0];
                        this.MasterInfo.BootCode = parms[1];
                        this.MasterInfo.ChipType = parms[2];
                        this.MasterInfo.Company = parms[3];
                        this.MasterInfo.Product = parms[4];
                        this.MasterInfo.Version = parms[5];
                    }
                }
                else if (type == 0x02)
                {
                    if (parms.Length >= 2)
                    {
                        // Only the first eight characters of the second field are used as the
                        // time. A shorter field, or text that DateTime.Parse rejects, throws; the
                        // read loop catches and logs it, and MasterInfo.Time stays unchanged.
                        string time = parms[1].Substring(0, 8);
                        this.MasterInfo.Time = DateTime.Parse(parms[0] + " " + time);
                    }
                }
            }
            else
            {
                int portNum = (data[7] & 0b0011_0000) >> 4;
                int fanNum = (data[7] & 0b0000_1111);
                Fan fan;
                if (this.findFan(portNum, fanNum, out fan))
                {
                    FirmwareInfo slave = fan.slave;
                    string[] parms = _data.Split(new char[] { ',' });
                    if (type == 0x01)
                    {
                        if (parms.Length >= 6)
                        {
                            slave.ChipCode = parms[0];
                            slave.BootCode = parms[1];
                            slave.ChipType = parms[2];
                            slave.Company = parms[3];
                            slave.Product = parms[4];
                            slave.Version = parms[5];
                        }
                    }
                    else if (type == 0x02)
                    {
                        if (parms.Length >= 2)
                        {
                            string[] times = parms[1].Split(new char[] { ':' });
                            // For a fan, the whole second field is used as the time, and a parse
                            // failure also reaches the read loop's catch.
                            slave.Time = DateTime.Parse(parms[0] + " " + parms[1]);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Parses a type-206 report: byte 5 / 3 entries start at byte 6, each a position byte and
        /// two state bytes. The first state byte fills LED keys 0–7 and the second keys 8–15, with
        /// bit j giving LED j. So 0x05 in the first byte turns on LEDs 0 and 2 and clears 1 and
        /// 3–7. Entries for unknown fans are skipped.
        /// </summary>
        private void initLedInfo(byte[] data)
        {
            WmDebug.WriteLine("initLedInfo");
            if (data.Length == 0) return;
            int count = data[5] / 3;
            for (int i = 0; i < count; i++)
            {
                byte info = data[i * 3 + 6];
                int portNum = (info & 0b0011_0000) >> 4;
                int fanNum = (info & 0b0000_1111);
                Fan fan;
                if (this.findFan(portNum, fanNum, out fan))
                {
                    int state = data[i * 3 + 7];
                    for (int j = 0; j < 8; j++)
                    {
                        // The shifted value is masked to one bit, so each stored entry is the
                        // state of that LED.
                        int led = (state >> j) & 1;
                        if (fan.ledState.ContainsKey(j))
                        {
                            fan.ledState[j] = led;
                        }
                        else
                        {
                            fan.ledState.Add(j, led);
                        }
                    }
                    int state2 = data[i * 3 + 8];
                    for (int j = 0; j <= 7; j++)
                    {
                        int led = (state2 >> j) & 1;
                        if (fan.ledState.ContainsKey(j + 8))
                        {
                            fan.ledState[j + 8] = led;
                        }
                        else
                        {
                            fan.ledState.Add(j + 8, led);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Byte 5 is the serial length and the serial text starts at byte 6. A length that runs
        /// past the report end makes Array.Copy throw, and the read loop catches it.
        /// </summary>
        private void deviceSN(byte[] data)
        {
            if (data.Length == 0) return;
            int length = data[5];
            byte[] mdata = new byte[length];
            Array.Copy(data, 6, mdata, 0, length);

            this.SN = System.Text.Encoding.Default.GetString(mdata);
            WmDebug.WriteLine("SN号：" + this.SN);
        }
        /// <summary>
        /// This handles type 11. A non-zero byte 5 restarts the page count and sends page 0 of
        /// binFile, starting the same chain that Upgrade starts.
        /// </summary>
        private void deviceBootOpenSuccess(byte[] data)
        {
            WmDebug.WriteLine("deviceBootOpenSuccess");
            if (data.Length == 0) return;
            int length = data[5];
            if (length > 0)
            {
                this.bootPage = 0;
                deviceBootUpgrade(this.bootPage);
            }
        }
        /// <summary>
        /// This handles type 12. Each acknowledgement advances bootPage by one and sends that page,
        /// so pages go out strictly one per acknowledgement.
        /// </summary>
        private void deviceBootWriteSuccess(byte[] data)
        {
            if (data.Length == 0) return;
            WmDebug.WriteLine($"第{bootPage}包写入完成！");
            this.bootPage++;
            deviceBootUpgrade(this.bootPage);
        }
        /// <summary>
        /// Sends packet page with two random bytes appended, each 1–254, so a 48-byte packet
        /// becomes a 50-byte body in a 56-byte frame. When page equals the packet count, an empty
        /// end frame with page 0xFFFF goes out instead, and beyond that nothing is sent. Progress
        /// is reported in every case.
        /// </summary>
        private void deviceBootUpgrade(int page)
        {
            if (null != binFile)
            {
                if (page < binFile.BinArray.Count)
                {
                    byte[] buff = binFile.BinArray[page];
                    int length = buff.Length;
                    if (random == null)
                        random = new Random();
                    int min = 1;
                    int max = 0xff;
                    byte[] item = new byte[length + 2];
                    buff.CopyTo(item, 0);
                    item[length] = (byte)random.Next(min, max);
                    item[length + 1] = (byte)random.Next(min, max);

                    byte[] arr = new byte[2];
                    // The page number goes big-endian into frame bytes 3–4, so page 300 gives
                    // 0x01, 0x2C.
                    arr[0] = (byte)((page >> 8) & 0xff);
                    arr[1] = (byte)(page & 0xff);
                    WriteDataBuffer(0x0C, length + 2, item, arr);
                }
                else if (page == binFile.BinArray.Count)
                {
                    //发送固件包写完成指令
                    byte[] item = new byte[0];
                    byte[] arr = new byte[2] { 0xff, 0xff };
                    WriteDataBuffer(0x0C, 0, item, arr);
                }
                //反馈升级进度
                FanStateInfo readData = new FanStateInfo();
                readData.State = true;
                readData.Type = 0x0C;
                // Progress is page over packet count: page 5 of 20 gives 25, and the end frame
                // gives 100. The clamp holds any later acknowledgements at 100.
                int progress = (int)((page * 1.0f / binFile.BinArray.Count) * 100);
                if (progress < 0)
                {
                    progress = 0;
                }
                else if (progress > 100)
                {
                    progress = 100;
                }
                readData.Progress = progress;
                if (null != ReadCallBack)
                {
                    this.ReadCallBack(readData);
                }
            }
        }
        /// <summary>
        /// Searches linearly and returns the first fan with the given port and fan number; fan is
        /// null when none matches.
        /// </summary>
        private bool findFan(int portNum, int fanNum, out Fan fan)
        {
            fan = null;
            for (int i = 0; i < Fans.Count; i++)
            {
                Fan mFan = Fans[i];
                if (mFan.PortNumber == portNum && mFan.FanNumber == fanNum)
                {
                    fan = mFan;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Removes only the first matching fan and reports whether one was found.
        /// </summary>
        private bool removeFan(int portNum, int fanNum)
        {
            for (int i = 0; i < Fans.Count; i++)
            {
                Fan mFan = Fans[i];
                if (mFan.PortNumber == portNum && mFan.FanNumber == fanNum)
                {
                    Fans.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// initData sets this when a fan appears or disappears, and the read loop resets it each
        /// pass.
        /// </summary>
        private bool IsFansChanged;
        /// <summary>
        /// windows系统灯光控制状态(开|关)
        /// </summary>
        public bool WindowsDynamicLightingState;
        #region  线程相关变量
        /// <summary>
        /// The read thread reads this and Close writes it from another thread. The loop exits after
        /// its current pass.
        /// </summary>
        private bool isRun;
        private Thread ReadThread = null;
        #endregion

        #region 回调委托
        /// <summary>
        /// 读线程的回调委托
        /// </summary>
        public ThreadCallBackDelegate ReadCallBack;
        #endregion

        /// <summary>
        /// This is true from construction until the fourth heartbeat tick. While it is true, the
        /// read loop sleeps between passes.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// This is created on first use and shared by the read loop's sleeps and the upgrade
        /// padding bytes.
        /// </summary>
        private Random random = null;

        #region 读线程
        /// <summary>
        /// Runs on a timer thread every second. It always requests fan data, counts the first three
        /// ticks, and clears isInit on the fourth and later ticks.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GetFansInfo();
            if (heartbeatCount < 3)
            {
                heartbeatCount++;
                return;
            }
            isInit = false;
        }
        private int heartbeatCount = 0;
        private Timer heartbeatTimer;

        /// <summary>
        /// 上报主板响应
        /// </summary>
        public void StartHeartbeat()
        {
            WmDebug.WriteLine("StartHeartbeat");
            // The timer is kept in a field; an earlier one is stopped first, and Close stops it.
            if (null != heartbeatTimer)
            {
                heartbeatTimer.Stop();
                heartbeatTimer.Dispose();
            }
            Timer timer = new Timer();
            // The interval is in milliseconds, so the timer ticks once a second. AutoReset stays
            // at its default, so the timer repeats.
            timer.Interval = 1000;
            timer.Elapsed += Timer_Elapsed;
            heartbeatTimer = timer;
            timer.Start();
        }

        /// <summary>
        /// 获取风扇信息
        /// </summary>
        public void GetFansInfo()
        {
            // Sends two 0xC0 requests with one-byte bodies 0 and 1. The replies come back as
            // type-192 reports, which initData handles.
            int length = 1;
            byte[] dataBody = new byte[length];
            dataBody[0] = 0;
            WriteDataBuffer(0xc0, length, dataBody);

            byte[] dataBody2 = new byte[length];
            dataBody2[0] = 1;
            WriteDataBuffer(0xc0, length, dataBody2);
        }
        /// <summary>
        /// 获取灯光可设置的灯效
        /// </summary>
        public void GetLightList()
        {
            WmDebug.WriteLine("GetLightList");
            // Sends a bare frame with only bytes 0 and 1 set and length 0. The reply is the
            // type-193 effect list that lightMode parses.
            byte[] writeBuffer = new byte[this.MaxOutputReportLength];

            writeBuffer[0] = 1;
            writeBuffer[1] = 0xc1;

            Write(writeBuffer);
        }
        /// <summary>
        /// 设置灯效
        /// </summary>
        /// 
        public void SetLightInfo(int portNumber, int fanNumber, Light light)
        {
            WmDebug.WriteLine("SetLightInfo");
            // The target byte packs light.Type from bit 6, the port into bits 4–5 and the fan into
            // bits 0–3. Type 1, port 2, fan 3 gives 64 + 32 + 3 = 99.
            int position = (light.Type << 6);
            position += (portNumber << 4);
            position += fanNumber;

            // The body layout is: 0 zero, 1 target, 2–4 mode, brightness and speed, 5–22 up to six
            // RGB colours, 23 direction, 24 power, 25 colour count. Unused colour slots stay zero.
            int length = 26;
            byte[] info = new byte[length];
            info[0] = 0;
            info[1] = (byte)position;
            info[2] = (byte)light.Mode;
            info[3] = (byte)light.Brightness;
            info[4] = (byte)light.Speed;
            for (int i = 0; i < light.Colors.Count; i++)
            {
                Color clr = light.Colors[i];
                info[i * 3 + 5] = clr.R;
                info[i * 3 + 6] = clr.G;
                info[i * 3 + 7] = clr.B;
            }
            info[23] = (byte)light.Direction;
            info[24] = (byte)light.Power;
            info[25] = (byte)light.Colors.Count;

            WriteDataBuffer(0xc2, length, info);
        }
        /// <summary>
        /// 获取指定风扇的灯光状态
        /// </summary>
        public void GetLightInfo(int portNumber, int fanNumber)
        {
            WmDebug.WriteLine("GetLightInfo");
            // Puts the port into bits 4–5 and the fan into bits 0–3, without the type bits. The
            // reply is a type-195 report that initLightInfo reads.
            int position = portNumber << 4;
            position += fanNumber;

            int length = 1;
            byte[] dataBody = new byte[length];
            dataBody[0] = (byte)position;

            WriteDataBuffer(0xc3, length, dataBody);
        }

        /// <summary>
        /// 设置独立风扇内的一个或者多个灯珠
        /// </summary>
        public void SetLedLocalLight(Fan fan)
        {
            WmDebug.WriteLine("SetLedLocalLight");
            // Sends LEDs 0–9 in fixed 5-byte records: the fan position, then the state in bit 7
            // plus the LED index, then RGB. LED 4 switched on gives 0x84 in the second byte.
            // fan.ledState must hold keys 0–9 or its indexer throws, and ledColor is read with the
            // same keys.
            int info = fan.PortNumber << 4;
            info += fan.FanNumber;
            int length = 10;
            byte[] dataBody = new byte[length * 5];
            for (int i = 0; i < length; i++)
            {
                int key = i;
                int state = fan.ledState[key];
                Color color = fan.ledColor[key];

                dataBody[i * 5] = (byte)info;
                int position = (state << 7);
                position += key;
                dataBody[i * 5 + 1] = (byte)position;
                dataBody[i * 5 + 2] = color.R;
                dataBody[i * 5 + 3] = color.G;
                dataBody[i * 5 + 4] = color.B;
            }

            WriteDataBuffer(0xc4, length * 5, dataBody);
        }

        /// <summary>
        /// 同步灯效
        /// </summary>
        /// <param name="fan"></param>
        /// <param name="isHomochromy">是否同阶</param>
        /// <param name="list">灯效集合</param>
        public void SyncLedLight(Fan fan, bool isHomochromy, List<Color> list)
        {
            WmDebug.WriteLine("SyncLedLight");
            if (list == null || list.Count <= 0) return;
            // The position byte puts the same-step flag in bit 7, the port in bits 4–5 and the fan
            // in bits 0–3.
            int info = (isHomochromy ? 1 : 0) << 7;
            info += fan.PortNumber << 4;
            info += fan.FanNumber;
            // In same-step mode the frame holds only the position byte and one colour. Only the
            // first colour of the list is then sent.
            int length = 4; //最高支持4阶
            if (!isHomochromy)
            {
                // Otherwise the body is 3n + 1 bytes, so three colours give 10 bytes: the position
                // byte followed by three RGB triples.
                length = (list.Count) * 3 + 1;
            }
            byte[] dataBody = new byte[length];
            dataBody[0] = (byte)info;
            for (int i = 0; i < (length - 1) / 3; i++)
            {
                dataBody[1 + i * 3] = list[i].R;
                dataBody[2 + i * 3] = list[i].G;
                dataBody[3 + i * 3] = list[i].B;
            }
            WriteDataBuffer(0xcb, length, dataBody);
        }

        /// <summary>
        /// 获取指定风扇灯带LED信息
        /// </summary>
        public void GetLedInfo(int portNumber)
        {
            WmDebug.WriteLine("GetLedInfo");
            // Only the port is sent, in bits 4–5. The reply is a type-206 report that initLedInfo
            // parses.
            int info = portNumber << 4;
            int length = 1;
            byte[] dataBody = new byte[length];
            dataBody[0] = (byte)info;

            WriteDataBuffer(0xce, length, dataBody);
        }

        /// <summary>
        /// 查询固件版本
        /// </summary>
        /// <param name="type">1表示获取风扇固件信息</param>
        public void GetFirmwareInfo(int type, Fan fan)
        {
            WmDebug.WriteLine("GetFirmwareInfo");
            // Builds the frame by hand: body length 2 and the type in byte 6. For type 1 with a
            // fan, byte 7 holds its port and fan position; otherwise byte 7 stays 0. The reply is
            // a type-197 report that deviceInfo parses.
            byte[] writeBuffer = new byte[MaxOutputReportLength];
            writeBuffer[0] = 1;
            writeBuffer[1] = 0xc5;
            writeBuffer[5] = 2;
            writeBuffer[6] = (byte)type;
            if (type == 1)
            {
                if (fan != null)
                {
                    int portNum = (fan.PortNumber << 4);
                    portNum += fan.FanNumber;
                    writeBuffer[7] = (byte)portNum;
                }
            }
            Write(writeBuffer);
        }

        public void SetLedTestMode(Fan fan, int colorCount, Color color1, Color color2, Color color3)
        {
            WmDebug.WriteLine("SetLedTestMode");
            int info = fan.PortNumber << 4;
            info += fan.FanNumber;
            // The body always carries three RGB triples after the position and colorCount bytes,
            // whatever colorCount says.
            int length = 11;
            byte[] dataBody = new byte[length];
            dataBody[0] = (byte)info;
            dataBody[1] = (byte)colorCount;
            dataBody[2] = color1.R;
            dataBody[3] = color1.G;
            dataBody[4] = color1.B;

            dataBody[5] = color2.R;
            dataBody[6] = color2.G;
            dataBody[7] = color2.B;

            dataBody[8] = color3.R;
            dataBody[9] = color3.G;
            dataBody[10] = color3.B;
            WriteDataBuffer(0xC6, length, dataBody);
        }

        /// <summary>
        /// 获取主板序列号
        /// </summary>
        public void GetMasterSN()
        {
            WmDebug.WriteLine("GetMasterSN");
            byte[] writeBuffer = new byte[this.MaxOutputReportLength];

            writeBuffer[0] = 1;
            writeBuffer[1] = 0xc7;

            Write(writeBuffer);
        }
        /// <summary>
        /// 设置主板序列号
        /// </summary>
        /// <param name="data"></param>
        public void SetMasterSN(byte[] data)
        {
            WmDebug.WriteLine("SetMasterSN");
            // Only a serial of exactly 32 bytes is sent; any other length is dropped and the
            // caller gets no sign of it.
            int length = 0x20;
            if (data.Length == length)
            {
                WriteDataBuffer(0xc8, length, data);
            }
        }

        /// <summary>
        /// 设置风扇的灯珠数量和方向等固有属性
        /// </summary>
        public void SetFanData(Fan fan)
        {
            WmDebug.WriteLine("SetFanData");
            // The mark byte holds bit 7 mainboard sync, bit 6 LED direction, bits 4–5 port and
            // bits 0–3 fan. The second byte is fan.PWM truncated to one byte.
            int mark = (fan.IsMainboardSync ? 1 : 0) << 7;
            mark += (fan.Direction << 6);  //led方向
            mark += (fan.PortNumber << 4);
            mark += fan.FanNumber;
            int length = 2;
            byte[] dataBody = new byte[length];
            dataBody[0] = (byte)mark;
            dataBody[1] = (byte)fan.PWM;

            WriteDataBuffer(0xc9, length, dataBody);
        }

        /// <summary>
        /// 打开主板BOOT
        /// </summary>
        public void OpenBoot()
        {
            WmDebug.WriteLine("OpenBoot");
            int length = 0;
            byte[] dataBody = new byte[length];

            // Sends an empty 0x0B command. A type-11 reply with a non-zero byte 5 starts sending
            // pages of binFile, so binFile must already have been set by Upgrade for that reply to
            // send anything.
            WriteDataBuffer(0x0B, length, dataBody);
        }

        /// <summary>
        /// 固件升级
        /// </summary>
        /// <param name="file"></param>
        public void Upgrade(BinFile file)
        {
            WmDebug.WriteLine("Upgrade");
            this.binFile = file;
            // Restarts the page count and sends page 0 right away; each report 12 acknowledgement
            // then triggers the next page.
            this.bootPage = 0;
            deviceBootUpgrade(0);
        }

        /// <summary>
        /// 设置风扇分组
        /// </summary>
        public void SetFanGroup(int groupNum, List<int> array)
        {
            WmDebug.WriteLine("SetFanGroup");
            // The body is the group number, the member count, then one byte per member. The total
            // is at most 32 bytes, so up to 30 members fit, and a longer list sends nothing.
            int length = array.Count + 2;
            if (length <= 0x20)
            {
                byte[] dataBody = new byte[length];
                dataBody[0] = (byte)groupNum;
                dataBody[1] = (byte)array.Count;
                for (int i = 0; i < array.Count; i++)
                {
                    dataBody[i + 2] = (byte)array[i];
                }
                WriteDataBuffer(0xCD, length, dataBody);
            }
        }

        public void SetPortDirection(int portNum, int swap)
        {
            WmDebug.WriteLine("SetPortDirection");
            // The port goes in bits 4–5 with the fan bits zero, and swap is sent as given.
            int info = portNum << 4;
            int length = 2;
            byte[] dataBody = new byte[length];
            dataBody[0] = (byte)info;
            dataBody[1] = (byte)swap;

            WriteDataBuffer(0xCF, length, dataBody);
        }

        /// <summary>
        /// 设置指定组灯光
        /// </summary>
        public void SetGroupLightInfo(int groupNumber, Light light)
        {
            WmDebug.WriteLine("SetGroupLightInfo");
            // Uses the same 26-byte layout as SetLightInfo, with the group number in byte 1
            // instead of a packed fan position, and sends it as command 0xD0.
            int length = 26;
            byte[] info = new byte[length];

            info[0] = 0;
            info[1] = (byte)groupNumber;
            info[2] = (byte)light.Mode;
            info[3] = (byte)light.Brightness;
            info[4] = (byte)light.Speed;
            for (int i = 0; i < light.Colors.Count; i++)
            {
                Color clr = light.Colors[i];
                info[i * 3 + 5] = clr.R;
                info[i * 3 + 6] = clr.G;
                info[i * 3 + 7] = clr.B;
            }
            info[23] = (byte)light.Direction;
            info[24] = (byte)light.Power;
            info[25] = (byte)light.Colors.Count;

            WriteDataBuffer(0xD0, length, info);
        }
        /// <summary>
        /// 灯光测试
        /// </summary>
        /// <param name="portNumber"></param>
        /// <param name="second"></param>
        public void TestLight(int portNumber, int second)
        {
            WmDebug.WriteLine("TestLight");
            int length = 3;
            byte[] info = new byte[length];

            // Byte 0 is the fixed value 0x03, followed by the port number and second, each
            // truncated to one byte.
            info[0] = 0x03;
            info[1] = (byte)portNumber;
            info[2] = (byte)second;

            WriteDataBuffer(0xd2, length, info);
        }

        public void SetLedOffset(Fan fan, int startPoint)
        {
            WmDebug.WriteLine("SetLedOffset");
            // Sends the fan position, packed as in the other commands, then the start LED index as
            // one byte.
            int info = fan.PortNumber << 4;
            info += fan.FanNumber;
            int length = 2;
            byte[] info1 = new byte[length];
            info1[0] = (byte)info;
            info1[1] = (byte)startPoint;
            WriteDataBuffer(0xd3, length, info1);
        }

        public void SetDynamicLighting(bool isOn)
        {
            WmDebug.WriteLine("SetDynamicLighting");
            int length = 1;
            byte[] info = new byte[length];
            // Sends 1 or 0. The device's current state comes back in byte 2 of type-192 reports
            // and is stored in WindowsDynamicLightingState.
            info[0] = (byte)(isOn ? 1 : 0);
            WriteDataBuffer(0xd5, length, info);
        }
        #endregion
    }
}
