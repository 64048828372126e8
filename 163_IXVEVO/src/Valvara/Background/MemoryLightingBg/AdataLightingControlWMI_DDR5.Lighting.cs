/*
 * Drives the RGB lighting of DDR5 memory modules by packing register writes into 128-byte buffers
 * and passing each buffer to a BIOS WMI call, once per module address in _slaveAddrList.
 * ResetLighting turns the chosen mode into an ordered list of register writes (colour data,
 * effect, brightness, speed, direction), and SendAllDIMMCommand stamps each module address into
 * the buffers and finishes every module with a write to register 0x2f. For some animations a
 * background thread then keeps rewriting a position counter on every module, based on elapsed
 * time. Any running sync thread is stopped before new settings are sent, and the sends in
 * ResetLighting and SetLightingOffAsync run under the static _lock.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.MemoryLightingBg
{
    public partial class AdataLightingControlWMI_DDR5 : MemoryLightingControl
    {
        /// <summary>
        /// Rebuilds the lighting from the current mode and animation settings returned by the two
        /// getters.
        /// </summary>
        public override void ResetLighting()
        {   
            ResetLighting(GetLightingMode(), GetAnimationEffect());
        }

        /// <summary>
        /// Stops the sync thread first, outside the lock, so none of its counter writes mix with
        /// the new setup. It then builds the command list for the mode and sends it to every module
        /// while holding _lock. Mode values other than Static, Animation and Off send nothing.
        /// </summary>
        private void ResetLighting(LightingMode mode, LightingAnimationData userData)
        {
            StopAnimationSync();
            lock (_lock)
            {                
                // Read once so the same brightness byte goes to register 0x29 in both the Static
                // and the Animation lists.
                var brightness = GetBrightnessByte();
                List<byte[]> cmds = new List<byte[]>();
                switch (mode)
                {
                    case LightingMode.Static:
                        var color = GetStaticData().Color;
                        try
                        {
                            // Eight copies of one colour, each packed as red, blue, green; at 24
                            // bytes the data takes CreateCommandData's long-length layout.
                            var input = new byte[3 * 8];
                            int i = 0;
                            for (int j = 0; j < 8; j++)
                            {
                                input[i++] = color.Color.R;
                                input[i++] = color.Color.B;
                                input[i++] = color.Color.G;
                            }
                            cmds.Add(CreateCommandData(0x81, 0x60, input));
                            // Register 0x21 takes the effect byte: 0xb1 here, the animation codes
                            // below, and 0x01 in SetLightingOffAsync.
                            cmds.Add(CreateCommandData(0x80, 0x21, new byte[] { 0xb1 }));
                            cmds.Add(CreateCommandData(0x80, 0x29, new byte[] { brightness }));
                            SendAllDIMMCommand(cmds);
                        }
                        catch (Exception e)
                        {
                            this.LogError($"MemoryLightingBg lighting ResetLighting(Static) error {e.Message}");
                        }
                        break;
                    case LightingMode.Animation:
                        // Only Slow, Medium and Fast are mapped: Slow to 0x02 and Fast to 0xfe, which
                        // the sync thread's tables run as ultra slow and fast. Those tables also
                        // list 0xff and 0x01, which this switch never produces.
                        byte earlySpeed = 0x00;
                        switch (userData.Speed)
                        {
                            case LedRunSpeed.Slow:
                                earlySpeed = 0x02; break;
                            case LedRunSpeed.Medium:
                                earlySpeed = 0x00; break;
                            case LedRunSpeed.Fast:
                                earlySpeed = 0xfe; break;
                        }

                        // Any direction other than Left or Right keeps 0x00, the same as Left.
                        byte direction = 0x00;
                        switch (userData.Direction)
                        {
                            case LedDirections.Left: direction = 0x00; break;
                            case LedDirections.Right: direction = 0x01; break;
                        }

                        // Empty default: an Item1 of zero means no colour-data command is added
                        // below.
                        Tuple<byte, byte[]> customLightingTuple = Tuple.Create<byte, byte[]>(0, new byte[0]);
                        // Effect values outside 0 to 6 keep this 0xb2 and send no custom colours.
                        byte effect = 0xb2;
                        switch (userData.Effect)
                        {
                            //Throb
                            case 3:
                                if (userData.Theme == CommonAnimationTheme.Rainbow)
                                    effect = 0xb3;
                                else
                                {
                                    effect = 0xb4;
                                    customLightingTuple = this.AddCustomColorCommand(userData.Theme, userData.CustomColors);
                                }
                                break;
                            // Autopilot 
                            case 1:
                                effect = 0xb2;
                                customLightingTuple = this.AddCustomColorCommand(userData.Theme, userData.CustomColors);
                                break;
                            // Blink
                            case 2:
                                // Returns before anything is written; the sync thread was already
                                // stopped, so no counter updates follow either.
                                this.LogError($"MemoryLightingBg lighting ResetLighting(Animation): Blinking not support, should not have this value");
                                return;
                            // Prism
                            case 0:
                                if (userData.Theme == CommonAnimationTheme.Rainbow)
                                    effect = 0xb5;
                                else
                                {
                                    effect = 0xb6;
                                    customLightingTuple = this.AddCustomColorCommand(userData.Theme, userData.CustomColors);
                                }
                                break;
                            // Spectrum
                            case 4:
                                effect = 0xb7;
                                customLightingTuple = this.AddCustomColorCommand(userData.Theme, userData.CustomColors);
                                break;
                            // StarGaze
                            case 5:
                                if (userData.Theme == CommonAnimationTheme.Rainbow)
                                    effect = 0xb8;
                                else
                                {
                                    effect = 0xb9;
                                    customLightingTuple = this.AddCustomColorCommand(userData.Theme, userData.CustomColors);
                                }
                                break;
                            // Effect 6 uses the same Rainbow-or-other split as Throb, Prism and
                            // StarGaze.
                            case 6:
                                if (userData.Theme == CommonAnimationTheme.Rainbow)
                                    effect = 0xba;
                                else
                                {
                                    effect = 0xbb;
                                    customLightingTuple = this.AddCustomColorCommand(userData.Theme, userData.CustomColors);
                                }
                                break;
                        }
                        try
                        {
                            // Write order: effect, brightness, speed, fixed values for 0x2b and
                            // 0x2c, the optional colour count in 0x2a, and direction last.
                            cmds.Add(CreateCommandData(0x80, 0x21, new byte[] { effect }));
                            cmds.Add(CreateCommandData(0x80, 0x29, new byte[] { brightness }));
                            cmds.Add(CreateCommandData(0x80, 0x22, new byte[] { earlySpeed }));
                            cmds.Add(CreateCommandData(0x80, 0x2b, new byte[] { 0x04 }));
                            cmds.Add(CreateCommandData(0x80, 0x2c, new byte[] { 0x07 }));
                            if (customLightingTuple.Item1 > 0)
                            {
                                // Inserted at index 0, so the colour data is sent ahead of the
                                // effect write, and its count follows later in 0x2a.
                                cmds.Insert(0, customLightingTuple.Item2);
                                cmds.Add(CreateCommandData(0x80, 0x2a, new byte[] { customLightingTuple.Item1 }));
                            }
                            cmds.Add(CreateCommandData(0x80, 0x23, new byte[] { direction }));
                            SendAllDIMMCommand(cmds);

                            // Only effects 0, 1 and 3 start the time-based sync; the others get no
                            // sync thread.
                            switch (userData.Effect)
                            {
                                case 0: // Prism
                                case 1: // Autopilot
                                case 3: // Throb
                                    // For example, Throb with four custom colours gives colorCount
                                    // 4, so the sync thread's cycle is 376 × 4 = 1504 steps.
                                    int colorCount = customLightingTuple.Item1 > 0 ? customLightingTuple.Item1 : 3; //有customcolor 則為custom 顏色數, else for Rainbow顏色數
                                    StartAnimationSync((AnimationEffect)userData.Effect, userData.Theme, earlySpeed, colorCount);
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            this.LogError($"MemoryLightingBg lighting ResetLighting(Animation: {userData.Effect}) error {e.Message}");
                        }

                        break;
                    case LightingMode.Off:
                        // This call takes _lock again on the same thread; Monitor locks are
                        // re-entrant, so it does not block, and its StopAnimationSync finds no
                        // thread.
                        this.SetLightingOffAsync();
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves the theme to a colour list. Themes ordered at or below Green come from the
        /// shared theme table, Custom converts each brush to its colour, and any other theme leaves
        /// the list null, which yields the empty result.
        /// </summary>
        private Tuple<byte, byte[]> AddCustomColorCommand(CommonAnimationTheme theme, List<SolidColorBrush> customColors)
        {
            List<Color> customColorList = null;
            if (theme <= CommonAnimationTheme.Green)
                customColorList = LightingAniColorSpeedHelper.ThemeColorTable[theme];
            else if (theme == CommonAnimationTheme.Custom)
            {
                customColorList = new List<Color>();
                foreach (var brush in customColors)
                {
                    customColorList.Add(brush.Color);
                }
            }
            return AddCustomColorCommand(customColorList);
        }

        /// <summary>
        /// Packs the colours as red, blue, green triples into one 0x81/0x60 command and returns it
        /// with the colour count. With three colours the data is 9 bytes, stored from buffer byte 6
        /// with 9 in byte 5. A buffer holds at most 122 data bytes, so more than 40 colours throws
        /// IndexOutOfRangeException from CreateCommandData.
        /// </summary>
        private Tuple<byte, byte[]> AddCustomColorCommand(List<Color> customColors)
        {
            if (customColors != null && customColors.Count > 0)
            {
                byte[] customColorsubataArray = new byte[customColors.Count * 3];
                int i = 0;
                for (int j = 0; j < customColors.Count; j++)
                {
                    customColorsubataArray[i++] = customColors[j].R;
                    customColorsubataArray[i++] = customColors[j].B;
                    customColorsubataArray[i++] = customColors[j].G;
                }
                return Tuple.Create<byte, byte[]>((byte)customColors.Count, this.CreateCommandData(0x81, 0x60, customColorsubataArray));
            }
            else
            {
                // A count of 0 tells ResetLighting to skip this buffer, so its one-byte content is
                // never sent.
                return Tuple.Create<byte, byte[]>((byte)0, new byte[1]);
            }
        }

        /// <summary>
        /// Stops the sync thread, then writes 0x01 to register 0x21 on every module under _lock,
        /// returning only after the sends finish. Any exception is logged, not thrown.
        /// </summary>
        public override void SetLightingOffAsync()
        {
            try
            {
                StopAnimationSync();
                lock (_lock)
                {
                    this.LogInfo($"MemoryLightingBg SetLightingOffAsync Set command {DateTime.Now}");

                    List<byte[]> results = new List<byte[]>() {
                        CreateCommandData(0x80, 0x21, new byte[]{ 0x01 }),
                    };

                    SendAllDIMMCommand(results);

                    this.LogInfo($"MemoryLightingBg SetLightingOffAsync Set Done command {DateTime.Now}");
                }
            }
            catch (Exception ex)
            {
                this.LogError($"MemoryLightingBg SetLightingOffAsync error {ex.Message}");
            }
        }

        /// <summary>
        /// Builds one 128-byte request. Byte 0 is left for the module address that
        /// SendAllDIMMCommand fills, byte 1 stays zero, and bytes 2 and 3 hold the register pair.
        /// With one or two data bytes, byte 4 holds the count and the data starts at byte 5, so a
        /// single 0xb1 lands in byte 5. With three or more, byte 4 is 3, byte 5 is the count and
        /// the data starts at byte 6, so 24 colour bytes fill bytes 6 to 29.
        /// </summary>
        private byte[] CreateCommandData(byte registerHigh, byte registerLow, params byte[] datas)
        {
            byte[] newResult = new byte[0x80];
            newResult[2] = registerHigh;
            newResult[3] = registerLow;
            int i = 5;
            // DDR5 bytes datas
            if (datas.Length >= 3)
            {
                newResult[4] = 3;
                newResult[5] = (byte)datas.Length;
                i = 6;
            }
            else
            {
                newResult[4] = (byte)datas.Length;
                i = 5;
            }

            foreach (byte data in datas)
            {
                newResult[i] = data;
                i++;
            }
            return newResult;
        }

        /// <summary>
        /// Sends the whole list to one module before moving to the next, walking the addresses from
        /// last to first. The buffers are shared by all modules, and byte 0 is overwritten with
        /// each address just before its send. After every module has its list, a second pass writes
        /// 1 to register 0x2f on each module, again from last to first. An empty address list sends
        /// nothing.
        /// </summary>
        private void SendAllDIMMCommand(List<byte[]> commands, int sleepTime = 5)
        {
            for(int i = _slaveAddrList.Count - 1; i >= 0; i--)
            {
                foreach (var command in commands)
                {
                    command[0] = _slaveAddrList[i];
                    SendCommand(command, sleepTime);
                }            
            }

            for(int i = _slaveAddrList.Count - 1; i >= 0; i--)
            {
                byte[] command = new byte[0x80];
                command[0] = _slaveAddrList[i]; // addr slave
                command[2] = 0x80;
                command[3] = 0x2f;
                command[4] = 1;
                command[5] = 1;
                SendCommand(command, 50);
            }
        }

        /// <summary>
        /// Blocks the calling thread on the asynchronous BIOS WMI call by running it on the thread
        /// pool and waiting for the result. A non-zero returnCode is raised and caught here
        /// together with any other exception, so failures are only logged and callers go on to the
        /// next command.
        /// </summary>
        protected override void SendCommand(byte[] inputData, int sleepTime = 50)
        {
            try
            {                
                var obj = Task.Run(() => OmenHsaClient.ExecuteBiosWmiCommandAsync(131081, 10, inputData.Length, inputData, 4)).ConfigureAwait(false).GetAwaiter().GetResult();
                if (obj["returnCode"].ToObject<int>() != 0)
                {
                    throw new InvalidOperationException($"ExecuteBiosWmiCommandAsync fail, return code : {obj["returnCode"].ToObject<int>()}, inputData = {inputData}");
                }
              
            }
            catch (Exception e)
            {
                this.LogError($"MemoryLightingBg lighting DDR5 SendCommand: {e.Message}");
            }
        }

        /// <summary>
        /// Starts one background thread per instance. Every 850 ms it writes the animation's
        /// current step to each module, as a high byte in register 0xf3 and a low byte in 0xf2. The
        /// step is (ms since start / elapseTime) % elapseModTime. Returns at once if a thread
        /// already exists.
        /// </summary>
        private void StartAnimationSync(AnimationEffect effect, CommonAnimationTheme theme, byte speed, int colorCount)
        {
            // Captured before the thread starts, so every step is measured from the moment the
            // animation settings were sent.
            int previousTick = Environment.TickCount;
            if (this._syncThread != null)
            {
                this.LogInfo($"MemoryLightingBg StartAnimationSync thread not null");
                return;
            }
            this._syncThread = new Thread(delegate ()
            {
                try
                {
                    // Loops until StopAnimationSync aborts the thread or an exception ends it; the
                    // catch below logs the exception.
                    while (true)
                    {
                        int elapseModTime = 0;
                        int elapseTime = 0;

                        // elapseTime is the number of milliseconds per step for the effect, the
                        // theme and the speed byte.
                        switch (effect)
                        {
                            case AnimationEffect.Autopilot: //autopilot
                                if (theme == CommonAnimationTheme.Rainbow)
                                {
                                    switch (speed)
                                    {
                                        case 0xfe: //fast
                                            elapseTime = 18; break;
                                        case 0xff: //normal
                                            elapseTime = 30; break;
                                        case 0x00: //slow
                                            elapseTime = 42; break;
                                        case 0x01: //very slow
                                            elapseTime = 54; break;
                                        case 0x02: //ultra slow
                                            elapseTime = 66;  break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (speed)
                                    {
                                        case 0xfe: //fast
                                            elapseTime = 20; break;
                                        case 0xff: //normal
                                            elapseTime = 32; break;
                                        case 0x00: //slow
                                            elapseTime = 44; break;
                                        case 0x01: //very slow
                                            elapseTime = 56; break;
                                        case 0x02: //ultra slow
                                            elapseTime = 68; break;
                                        default:
                                            break;
                                    }
                                }

                                break;
                            case AnimationEffect.Throb: //throb
                                switch (speed)
                                {
                                    case 0xfe: //fast
                                        elapseTime = 10; break;
                                    case 0xff: //normal
                                        elapseTime = 20; break;
                                    case 0x00: //slow
                                        elapseTime = 30; break;
                                    case 0x01: //very slow
                                        elapseTime = 40; break;
                                    case 0x02: //ultra slow
                                        elapseTime = 50; break;
                                    default:
                                        break;
                                }
                                break;
                            case AnimationEffect.Spectrum: //Spectrum
                                switch (speed)
                                {
                                    case 0xfe: //fast
                                        elapseTime = 9; break;
                                    case 0xff: //normal
                                        elapseTime = 20; break;
                                    case 0x00: //slow
                                        elapseTime = 31; break;
                                    case 0x01: //very slow
                                        elapseTime = 42; break;
                                    case 0x02: //ultra slow
                                        elapseTime = 53; break;
                                    default:
                                        break;
                                }
                                break;
                        }
                        // elapseModTime is the cycle length in steps. For example, Autopilot with
                        // three custom colours at speed 0x00 gives 44 ms per step and a 126-step
                        // cycle, so after 10,000 ms the step is 227 % 126 = 101.
                        if (effect == AnimationEffect.Throb) //throb
                            elapseModTime = 376 * colorCount;
                        else if (effect == AnimationEffect.Spectrum || effect == AnimationEffect.Autopilot)
                        {
                            if (theme == CommonAnimationTheme.Rainbow) //Spectrum, rainbow
                                elapseModTime = 255; 
                            else
                                elapseModTime = 42 * colorCount;
                        }

                        for (int i = _slaveAddrList.Count - 1; i >= 0; i--)//send first to reduce the delay
                        {
                            // Recomputed for each module, so each one gets the time at its own
                            // send.
                            int currentVal = (Environment.TickCount - previousTick) / elapseTime % elapseModTime;

                            // After the modulo the step is always below elapseModTime, so this
                            // test only skips the last ten steps of each cycle, such as 1118 to
                            // 1127 in a 1128-step Throb cycle.
                            if (currentVal < elapseModTime - 10 || currentVal > elapseModTime + 10 )
                            {
                                byte[] command = new byte[0x80]; //set LED starter highest
                                command[0] = _slaveAddrList[i]; //slave addr
                                command[2] = 0x80;
                                command[3] = 0xf3;
                                command[4] = 1;
                                // High byte first: step 300 sends 0x01 here and 0x2C in the next
                                // write.
                                command[5] = (byte)(currentVal >> 8);
                                SendCommand(command, 50);

                                command = new byte[0x80];
                                command[0] = _slaveAddrList[i]; //slave addr
                                command[2] = 0x80;
                                command[3] = 0xf2;
                                command[4] = 1;
                                command[5] = (byte)(currentVal & 0xff);
                                SendCommand(command, 50);

                            }
                        }

                        Thread.Sleep(850);
                    }
                }
                catch (Exception e)
                {
                    this.LogError($"MemoryLightingBg StartAnimationSync thread error: {e.Message}");
                }
            });

            // A background thread does not keep the process alive at exit.
            this._syncThread.IsBackground = true;
            this._syncThread.Start();


        }

        /// <summary>
        /// Aborts the sync thread and clears the field so the next StartAnimationSync can create a
        /// new one; with no thread it does nothing.
        /// </summary>
        private void StopAnimationSync()
        {
            if (this._syncThread == null)
            {
                return;
            }

            this._syncThread.Abort();
            this._syncThread = null;
        }

        /// <summary>
        /// Static, so one lock serialises lighting writes across all instances of this class and
        /// any other code in the assembly that takes it.
        /// </summary>
        internal static object _lock = new object();
        /// <summary>
        /// Holds at most one sync thread per instance; StartAnimationSync sets it and
        /// StopAnimationSync clears it.
        /// </summary>
        private Thread _syncThread = null;
       
        /// <summary>
        /// Holds the module addresses filled in by the constructor; every command loop walks it
        /// from last to first.
        /// </summary>
        private readonly List<byte> _slaveAddrList = new List<byte> { };

        /// <summary>
        /// Runs effects 0 to 3, then Static, then Off, each through the full reset path; effect 2
        /// only logs and sends nothing.
        /// </summary>
        public void RunResetLightingUnitTest()
        {
            var userData = GetAnimationEffect();

            for (int i = 0; i < 4; i++)
            {
                userData.Effect = i;
                ResetLighting(LightingMode.Animation, userData);
            }
            ResetLighting(LightingMode.Static, userData);
            ResetLighting(LightingMode.Off, userData);
        }
    }
}
