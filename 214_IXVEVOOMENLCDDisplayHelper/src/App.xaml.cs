using System;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Drawing;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using Newtonsoft.Json;
using Accord.Video.FFMPEG;
using IXVEVO.Omen.Core.Common.PipeUtility;
using System.Timers;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using System.Windows.Media.Animation;
using System.Threading;
using System.Threading.Tasks;
using static IXVEVO.OMEN.LCDDisplayHelper.App;
using System.Security.Cryptography;
using System.Management;

namespace IXVEVO.OMEN.LCDDisplayHelper
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Device id from the CM SDK's plug-in callback; -1 means no CM device, and unplugging sets
        /// it back to -1. Every CMSDK_* call passes this value as it stands, so calls made while it
        /// is -1 go to the SDK with -1.
        /// </summary>
        public int devId = -1;

        /// <summary>
        /// Serializes every device write: Apply_Config packets, both LCD_SynchronizeImage methods
        /// and the boot download all take it, so frames from timers, clip threads and pipe handlers
        /// cannot interleave on the device. Apply_Boot holds it for the whole download, so every
        /// other push waits behind it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Held for the whole of each Refresh*Image method, so a timer tick that arrives while a
        /// push is still running waits for it instead of pushing a second frame at the same time.
        /// </summary>
        private readonly object _lockApplyImageTimer = new object();

        #region import dll witmodSdkOther.dll

        //Hid 指针，当句柄为空时无效
        private unsafe void* _handle = null;
        /// <summary>
        /// Device path picked by SDK_Initial when the handle is opened; the HID write call takes it
        /// together with the handle on every packet, so it must stay in step with _handle.
        /// </summary>
        private string _hidCurrentConnectPath = string.Empty;
        /// <summary>
        /// Folder of the running executable, passed to CWitmodHid_InitImageProcessing each time
        /// SDK_Initial opens a handle.
        /// </summary>
        public string _strExeRuningFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Both DLL paths are relative, and DllImport resolves a library only when the first
        /// function from it is called, so a missing file surfaces as DllNotFoundException at that
        /// first call rather than at startup.
        /// </summary>
        private const string INPUT_DLL_PATH = @"bin\\witmodSdkOther.dll";
        private const string CM_DLL_PATH = @"CM_SDK\\CMDeviceCtrlSDK.dll";

        /// <summary>
        /// vid and pid are filled from the CM plug-in callback at the same time as devId and are
        /// not reset on unplug.
        /// </summary>
        public ushort vid;
        public ushort pid;

        /// <summary>
        /// Bytes in one CM frame: 480 × 480 pixels at 2 bytes each in RGB565 is 460800, which
        /// LCD_SynchronizeImage_CM allocates and sends per frame.
        /// </summary>
        public const int SSR_IMAGE_SIZE = 460800;
        public const int MAXIMUM_ANIMATION_FRAME = 68;

        /// <summary>
        /// The CM device callback is kept in a field because CMSDK_init hands the delegate to
        /// native code; a delegate reachable only from a local could be collected while the SDK may
        /// still call it.
        /// </summary>
        private CMDeviceCallback _deviceCallback = null;
        /// <summary>
        /// Kept in a field for the same lifetime reason while CMSDK_upgradeDeviceAnimations runs in
        /// Apply_Boot.
        /// </summary>
        public CMUpdateDeviceAnimationsCallback _updateDeviceAnimationsCallback_CM = null;


        /// <summary>
        /// All witmod imports use StdCall; functions that take a handle receive the raw pointer
        /// returned by CWitmodHid_OpenPath, which is why they and their callers are declared
        /// unsafe.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_Init();

        /// <summary>
        /// Writes version text into the buffer that begins at the referenced byte, so a caller must
        /// pass the first element of an array large enough for the text.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern void CWitmodSDK_VersionStr(ref byte strVer);

        /// <summary>
        /// Fills the struct in place; only the first effectiveLenth of its 16 slots carry data.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern void CWitmodHid_GetSupportInfoListOut(ref hidSupportInfoOut hidSupportInfoOutPPP);

        /// <summary>
        /// SDK_Initial calls this to list device paths and opens one of them.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern void CWitmodHid_GetHidInfoListOut(ref hidPathInfoOut hidPathInfoOut01);

        /// <summary>
        /// Fills both structs for the given path; the ByValTStr sizes below must match the native
        /// buffers exactly or every later field is read from the wrong offset.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern bool CWitmodHid_GetHidAndFirmwareInfoStu(string strHidPath, ref hidStructInfo stuInfoOut01, ref firmwareAllStructInfo stuInfoOut02);

        /// <summary>
        /// Fills per-device display info in the same 16-slot form.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern void CWitmodHid_GetHidInfoStuMapListOut(ref hidInfoOut dataStuArray);

        /// <summary>
        /// Returns a null pointer when the device cannot be opened; SDK_Initial stores the result
        /// in _handle and treats null as not connected.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe void* CWitmodHid_OpenPath(string strHidPath);

        /// <summary>
        /// SDK_Initial passes 1 right after opening the handle.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_SetNonblocking(void* handle, int nonblock);

        /// <summary>
        /// Returns -1 on failure, which Apply_Config and the handshakes check; the packet travels
        /// as a string, so callers first turn their byte buffers into text.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_HidWriteBuff(void* handle, string strHidCmd, string strHidPath);

        /// <summary>
        /// Reads a reply into a buffer given by a reference to its first byte.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_HidReadBuff(void* handle, ref byte backData);

        /// <summary>
        /// Close_LCD clears _handle only when this does not return -1.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_Close(void* handle);

        /// <summary>
        /// Downloads take a progress callback that the SDK may call while the download runs, so the
        /// delegate has to stay reachable until the call returns.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_DownloadImage(void* handle, string imageFullPath, RuningProgressNumCallback downloadRuningProgressNumCallback);

        /// <summary>
        /// Pushes one image file to the screen; LCD_SynchronizeImage wraps it, and the clip loops
        /// treat a return of 0 as a sent frame.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_SynchronizeImage(void* handle, string imageFullPath);

        /// <summary>
        /// Apply_Boot calls this with WITMOD_DOWNLOAD_AVI after CWitmodHid_AviProcessing has
        /// produced the converted clip, and loops on the result code.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_DownloadAvi(void* handle, int downloadType, RuningProgressNumCallback downloadRuningProgressNumCallback);

        /// <summary>
        /// Same progress-callback pattern as the AVI download.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int CWitmodHid_DownloadVideo(void* handle, RuningProgressNumCallback downloadRuningProgressNumCallback);

        /// <summary>
        /// Runs after each successful open in SDK_Initial, with the executable folder and a temp
        /// folder under the common application data folder.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_InitImageProcessing(string exeRuningFolder, string outputFileTempFolder);

        /// <summary>
        /// Converts a video to frames of the given size.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_VideoProcessing(string inVideoFullPath, int outFrameWidth, int outFrameHeight, bool isFull);

        /// <summary>
        /// Converts a GIF to frames of the given size.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_GifProcessing(string inVideoFullPath, int outFrameWidth, int outFrameHeight, bool isFull);

        /// <summary>
        /// Converts a clip for download at the given size; Apply_Boot passes 480 × 480 with isFull
        /// true and downloads only when this returns 0.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_AviProcessing(string inVideoFullPath, int outFrameWidth, int outFrameHeight, bool isFull);

        /// <summary>
        /// Starts SDK-side playback that reports each decoded frame through PlayVideoCallback;
        /// OnDecodecSendProgressNum has that delegate's shape.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_startPlayingVideo(int frameRateNum, PlayVideoCallback playingVideoCallback);

        /// <summary>
        /// Ends SDK-side playback started by CWitmodHid_startPlayingVideo.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_stopPlayVideo();

        /// <summary>
        /// Fills frame name, frame count and frame rate for the current clip.
        /// </summary>
        [DllImport(INPUT_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern int CWitmodHid_GetVideoFrameInfo(ref videoFrameInfo videoFrameInfoStu);

        /// <summary>
        /// Firmware details for one device; each string is an inline buffer of SizeConst bytes, so
        /// the sizes fix where every following field sits in the native layout.
        /// </summary>
        public struct firmwareAllStructInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidBoot;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidCustomerModel;

            /// <summary>
            /// The name buffer is 128 bytes and the path buffer 256, unlike the 64-byte fields
            /// around them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string hidHidName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidFirmwareVer;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidFirVerDateTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string hidPath;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hexNewHidFirmwareVer;
        }


        /// <summary>
        /// Identity record of one HID device; struct fields are laid out in declaration order, so
        /// reordering them would break the native mapping.
        /// </summary>
        public struct hidStructInfo
        {
            //hid pid vid
            public int hidVid;
            public int hidPid;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string hidPath;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidManufacturer;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidProduct;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string hidName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string hidFirmwareNUC;

            /// <summary>
            /// hidType and hidUsbOrDongle follow the four string buffers as plain ints.
            /// </summary>
            public int hidType;
            public int hidUsbOrDongle;
        }

        /// <summary>
        /// Up to 16 device paths from CWitmodHid_GetHidInfoListOut; only the first effectiveLenth
        /// entries are valid, and SDK_Initial reads exactly that many.
        /// </summary>
        public struct hidPathInfoOut
        {
            public int effectiveLenth;

            /// <summary>
            /// ByValArray embeds all 16 entries inline, each 256 bytes of path text.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public hidPathStu[] dataStuABC;
        }

        /// <summary>
        /// One 256-byte path; SDK_Initial passes its text straight to CWitmodHid_OpenPath.
        /// </summary>
        public struct hidPathStu
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string hidPath;
        }

        /// <summary>
        /// Supported-device records in the same 16-slot form, with effectiveLenth giving the filled
        /// count.
        /// </summary>
        public struct hidSupportInfoOut
        {
            public int effectiveLenth;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public hidSupportInfo[] dataStu;
        }

        /// <summary>
        /// Per-device display information in the same 16-slot form.
        /// </summary>
        public struct hidInfoOut
        {
            public int effectiveLenth;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public hidInfo[] dataStuArray;
        }

        /// <summary>
        /// One supported display: type text, time text, pixel size, language and key counts and
        /// fixed-length names, in native field order.
        /// </summary>
        public struct hidInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidType;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string addTime;

            public int transparentImg;

            public int SizeWidth;
            public int SizeHeight;
            public int LanguageNum;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string hidName;

            public int keyNum;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string productName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string likeName;
        }

        /// <summary>
        /// One supported device entry; vid and pid arrive here as 16-byte strings rather than
        /// numbers.
        /// </summary>
        public struct hidSupportInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hidType;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string addTime;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string hidVid;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string hidPid;

            public int hidTypeSel;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string hidNucName;
        }

        /// <summary>
        /// Values Apply_Config copies byte by byte into its packet: brightness, rotation and frame
        /// rate for code 0x04, and the three colour values for code 0x05.
        /// </summary>
        public struct hidConfigInfo
        {
            public int controlUiShow;
            public int lcdBrightnessNum;
            public int selRotateMode;
            public int frameRateNum;
            public int selTestMode;
            public int colorRNum;
            public int colorGNum;
            public int colorBNum;
        }

        /// <summary>
        /// Frame name, frame count and frame rate as reported by CWitmodHid_GetVideoFrameInfo.
        /// </summary>
        public struct videoFrameInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string frameName;
            public int totalFramesNum;
            public int frameRateNum;
        }

        /// <summary>
        /// Members carry no explicit values, so they number 0, 1, 2 and so on in order; the hex
        /// text in each name is not its numeric value, and WITMOD_HIDCMD_0x41 is 0.
        /// </summary>
        public enum _hid_cmd_ : int
        {
            WITMOD_HIDCMD_0x41, WITMOD_HIDCMD_0x42, WITMOD_HIDCMD_0x43,
            WITMOD_HIDCMD_0x44, WITMOD_HIDCMD_0x45, WITMOD_HIDCMD_0x46,

            WITMOD_HIDCMD_0x47, WITMOD_HIDCMD_0x48, WITMOD_HIDCMD_0x49,
            WITMOD_HIDCMD_0x4A, WITMOD_HIDCMD_0x4B, WITMOD_HIDCMD_0x4C,
            WITMOD_HIDCMD_0x4D,

            WITMOD_HIDCMD_0x6A, WITMOD_HIDCMD_0x6B,
            WITMOD_HIDCMD_0x6C, WITMOD_HIDCMD_0x6D, WITMOD_HIDCMD_0x6E, WITMOD_HIDCMD_0x6F,

            WITMOD_HIDCMD_0x70, WITMOD_HIDCMD_0x71, WITMOD_HIDCMD_0x72,
            WITMOD_HIDCMD_0x73, WITMOD_HIDCMD_0x74, WITMOD_HIDCMD_0x75, WITMOD_HIDCMD_0x76, WITMOD_HIDCMD_0x77,

            WITMOD_HIDCMD_0x78, WITMOD_HIDCMD_0x79,
            WITMOD_HIDCMD_0x7A
        }

        /// <summary>
        /// Packet sizes: Apply_Config builds 1024-byte buffers, the handshakes 64-byte buffers, and
        /// 8 is the payload length written into config packets.
        /// </summary>
        public const int HID_DATA_LENGTH_64_BIT = 64;
        public const int HID_DATA_LENGTH_1024_BIT = 1024;
        public const int CONFIG_DATA_LENGTH_8_BIT = 8;

        /// <summary>
        /// WITMOD_DOWNLOAD_GIF is 0 and WITMOD_DOWNLOAD_AVI is 1; Apply_Boot passes the AVI value.
        /// </summary>
        public enum _downloadType_ : int
        {
            WITMOD_DOWNLOAD_GIF,
            WITMOD_DOWNLOAD_AVI
        }

        /// <summary>
        /// Holds the download progress delegate for as long as the native download runs, so it
        /// cannot be collected while the SDK may still call it.
        /// </summary>
        public RuningProgressNumCallback _runingProgressNumCallbackRead;

        /// <summary>
        /// Holds a frame callback in the same way for SDK-side playback.
        /// </summary>
        public PlayVideoCallback _runingPlayVideoCallback;

        /// <summary>
        /// Progress signature; Apply_Boot binds it to OnDataSendProgressNum.
        /// </summary>
        public delegate void RuningProgressNumCallback(int dataPkgNum, int upgradeProgressNum);
        /// <summary>
        /// Frame signature: the SDK hands each frame as a pointer and a size, so a handler must
        /// copy the data out during the call.
        /// </summary>
        public delegate void PlayVideoCallback(int totalFramesNum, int currFrameNum, int currFrameSize, IntPtr currFrameData);

        /// <summary>
        /// Repeating 500 ms handshake timer created by InitialHandShakeTimer; while it is null,
        /// StartHandShakeTimer and StopHandShakeTimer do nothing past their null check.
        /// </summary>
        private System.Timers.Timer _handShakeTimer;
        /// <summary>
        /// True selects the witmod HID path and false the CM path; set once in OnStartup and
        /// consulted by nearly every method to pick the SDK calls.
        /// </summary>
        private bool IsSQSDK { get; set; }

        #endregion

        /// <summary>
        /// Last profile read by LoadJSON; its mode id, on/off, brightness and rotation are copied
        /// into the LCDCurrent* properties.
        /// </summary>
        private LCDProfileSetting LCDProfileSetting { get; set; } = new LCDProfileSetting();
        /// <summary>
        /// Fan list from fantype.json; Fan_N system-monitor modes index it by N for the fan's name
        /// and type.
        /// </summary>
        private ObservableCollection<FanSettingsDT> DTFanCollection { get; set; } = new ObservableCollection<FanSettingsDT>();
        /// <summary>
        /// Id of the configured effect to show; Apply_CurrentEffect falls back to the first
        /// configured item and rewrites this id when nothing matches.
        /// </summary>
        public string LCDCurrentModeId { get; set; } = string.Empty;
        /// <summary>
        /// Screen on/off state; Apply_OnOff reads it, and LoadJSON replaces it with the stored
        /// profile value.
        /// </summary>
        public bool LCDCurrentOnOff { get; set; } = true;
        /// <summary>
        /// Percent from 0 to 100; Apply_Brightness returns without doing anything for values
        /// outside that range.
        /// </summary>
        public int LCDCurrentBrightness { get; set; } = 100;
        /// <summary>
        /// Degrees; only 0, 90, 180 and 270 rotate frames, and any other value leaves them
        /// unrotated.
        /// </summary>
        private int LCDCurrentRotation { get; set; }
        /// <summary>
        /// True while Apply_Boot downloads the boot animation; while set, config packets and image
        /// pushes are dropped and game-tile requests are not applied.
        /// </summary>
        public bool IsApplyBooting { get; set; }
        /// <summary>
        /// True while a persistent game tile owns the screen; plain pushes are then refused by
        /// LCD_SynchronizeImage and LCD_SynchronizeImage_CM, and pipe commands for other effects
        /// are not started.
        /// </summary>
        public bool IsApplyGameTile { get; set; }

        #region ApplyImageTimer

        /// <summary>
        /// One-shot pusher: each Refresh* method re-enables it at the end, so the next push starts
        /// one interval after the previous push finished. It is set to null on disposal, which
        /// tells a refresh still running not to re-arm it.
        /// </summary>
        private System.Timers.Timer ApplyImageTimer { get; set; } = new System.Timers.Timer();
        /// <summary>
        /// Repeating producer: picks the next slideshow image or re-renders the system, clock,
        /// game-tile or event picture into its output file at the effect's interval.
        /// </summary>
        private System.Timers.Timer UpdateCurrentImageTimer { get; set; } = new System.Timers.Timer();

        /// <summary>
        /// Set by DisposeApplyImageTimer and cleared by each Create*Timer method; a refresh that
        /// finishes after disposal checks it before re-enabling the pusher.
        /// </summary>
        private bool ApplyImageTimerStopFlag { get; set; }

        /// <summary>
        /// Slideshow image the pusher sends next; OnUpdateCurrentImageEvent advances it.
        /// </summary>
        private string CurrentImage { get; set; } = string.Empty;
        /// <summary>
        /// System-monitor mode currently shown, such as CPU or Fan_1; the producer cycles it
        /// through the mode list and it survives between effects.
        /// </summary>
        private string CurrentSystemMode { get; set; } = string.Empty;

        #endregion

        #region Video

        /// <summary>
        /// Thread playing a GIF, video or event clip; assigning a new thread tells an older GIF or
        /// video loop to stop, since those loops compare VideoThread with themselves before each
        /// frame.
        /// </summary>
        private Thread VideoThread { get; set; }
        /// <summary>
        /// Stop flag for the clip loops; StopVideoThread clears it and each loop reads it before
        /// every frame.
        /// </summary>
        private bool VideoIsPlaying { get; set; }
        /// <summary>
        /// 921600 bytes is one 480 × 480 frame at 4 bytes per pixel, the amount
        /// OnDecodecSendProgressNum copies into FrameImage.
        /// </summary>
        private byte[] FramebBuff { get; set; } = new byte[921600];
        /// <summary>
        /// Working bitmap for clip frames; the clip loops point it at each decoded frame and rotate
        /// that frame in place before saving or sending it.
        /// </summary>
        private Bitmap FrameImage { get; set; } = new Bitmap(480, 480, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
        /// <summary>
        /// Full 480 × 480 area locked when a raw frame is copied into FrameImage.
        /// </summary>
        private System.Drawing.Rectangle FrameRectangle { get; set; } = new System.Drawing.Rectangle(0, 0, 480, 480);
        /// <summary>
        /// Lock state between LockBits and UnlockBits in OnDecodecSendProgressNum.
        /// </summary>
        private System.Drawing.Imaging.BitmapData FrameBMPData { get; set; }

        /// <summary>
        /// JPEG encoder and a single-slot parameter set filled by InitialCodecInfo; the clip loops
        /// put a quality-100 parameter into slot 0 before every save.
        /// </summary>
        private System.Drawing.Imaging.ImageCodecInfo ImageCodecInfo { get; set; }
        private System.Drawing.Imaging.Encoder ImageEncoder { get; set; }
        private System.Drawing.Imaging.EncoderParameter ImageEncoderParameter { get; set; }
        /// <summary>
        /// One shared parameter array is reused by every clip frame, so only one clip thread should
        /// be saving at a time.
        /// </summary>
        private System.Drawing.Imaging.EncoderParameters ImageEncoderParameters { get; set; }

        #endregion

        #region Game Tile

        /// <summary>
        /// Tile image path and game name kept so a persistent tile can be redrawn after resume,
        /// boot or an event clip.
        /// </summary>
        private string GameTilePath { get; set; } = string.Empty;
        private string GameTileName { get; set; } = string.Empty;
        /// <summary>
        /// Counts game-tile refresh runs for a show-once tile; Apply_GameTile resets it, and
        /// reaching 6 resets it and ends the tile.
        /// </summary>
        private int GameTileElapsedSeconds { get; set; }

        #endregion

        #region OGH Event

        /// <summary>
        /// Counts refresh runs of an event picture; the sixth run resets it and ends the event.
        /// </summary>
        private int OGHEventElapsedSeconds { get; set; }

        #endregion

        #region Override
        /// <summary>
        /// A second instance shuts down and returns before logging or touching the device.
        /// Otherwise the log is started first so every later step can log, and the SDK choice is
        /// made before LCDDisplayInitial, which depends on it.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Check if another instance of the application is running
            if (LCDDisplayUtility.IsAnotherInstanceRunning(LCDDisplayUtility.LAUNCHER_NAME))
            {
                // Another instance is running, close this instance
                Application.Current.Shutdown();
                // The return matters: Shutdown does not stop this method, so without it startup
                // would continue in the closing instance.
                return;
            }

            // No other instance is running, continue with startup
            InitializeLog();
            OMENEventSource.Log.Info($"LCDDisplayHelper Initial");
            try
            {
                // A matching HID device in Win32_PnPEntity selects the CM path (IsSQSDK false); no
                // match selects the witmod path, and if the WMI query throws the CM path is
                // chosen.
                ManagementObjectSearcher VVDetectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE PNPClass = 'HIDClass' AND (DeviceID LIKE '%HID\\\\VID_03F0&PID_02BE%')");
                if (VVDetectSearcher.Get().Count > 0)
                {
                    IsSQSDK = false;
                }
                else
                {
                    IsSQSDK = true;
                }
            }
            catch
            {
                IsSQSDK = false;
            }
            // The chosen path is logged, since every later SDK call depends on it.
            OMENEventSource.Log.Info($"LCDDisplayHelper IsSQSDK = {IsSQSDK}");
            try
            {
                // Pipes, JPEG encoder and stored profile are prepared before LCDDisplayInitial, so
                // the first effect has its settings and encoder; any failure in this chain is
                // logged and the process keeps running.
                InitialPipe();
                InitialCodecInfo();
                LoadJSON();

                LCDDisplayInitial();
                OMENEventSource.Log.Info($"LCDDisplayHelper Success");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper ex:" + ex.ToString());
            }
        }

        /// <summary>
        /// Opens the chosen SDK and, only when that succeeds, shows the stored effect and then
        /// applies brightness and on/off in that order. On the CM path the notify callback is
        /// created, stored and passed to CMSDK_init so plug-in events can fill devId.
        /// </summary>
        private void LCDDisplayInitial()
        {
            LCDCurrentRotation = LCDCurrentRotation;
            if (IsSQSDK)
            {
                // A failed open leaves the screen untouched until a later command or resume
                // reconnects.
                if (SDK_Initial())
                {
                    Apply_CurrentEffect();
                    Apply_Brightness();
                    Apply_OnOff();
                }
            }
            else
            {
                _deviceCallback = new CMDeviceCallback(CMDevice_NotifyEvent);
                if (CMSDK_init(_deviceCallback) == CM_STATUS_CODE.CM_SUCCESS)
                {
                    Apply_CurrentEffect();
                    Apply_Brightness();
                    Apply_OnOff();
                }
            }
        }

        /// <summary>
        /// Lists HID paths, keeps the last one, and opens it when no handle is held or when force
        /// is set; ReInitialLCD passes force to reopen after a failed handshake. Returns false only
        /// when no path is found or the open fails, and true when an existing handle was kept.
        /// </summary>
        unsafe private bool SDK_Initial(bool force = false)
        {
            // The init result is only logged; enumeration continues whatever it returns.
            int res = CWitmodHid_Init();
            OMENEventSource.Log.Info($"LCDDisplayHelper SDK_Initial SDK Init res:" + res.ToString());

            string path = "";
            hidPathInfoOut hid_path;
            hid_path = new hidPathInfoOut();
            CWitmodHid_GetHidInfoListOut(ref hid_path);
            int dataSize = hid_path.effectiveLenth;
            // Each pass overwrites path, so with several devices the last entry wins; with
            // effectiveLenth 0 the loop does not run and path stays empty.
            for (int i = 0; i < dataSize; i++)
            {
                hidPathStu infoStu = hid_path.dataStuABC[i];
                OMENEventSource.Log.Info($"LCDDisplayHelper SDK_Initial infoStu.hidPath:" + infoStu.hidPath);
                path = infoStu.hidPath;
            }
            // Either an empty last path or no entries at all counts as no device.
            if (path == "" || dataSize == 0)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper SDK_Initial [No device found]");

                return false;
            }

            OMENEventSource.Log.Info($"LCDDisplayHelper SDK_Initial [Start Open Hid]");
            // The single | evaluates both sides; a missing handle or force opens the device again,
            // otherwise the current handle and path are kept.
            if (_handle == null | force)
            {
                // The path is recorded before opening, so it already names the device that this
                // handle belongs to.
                _hidCurrentConnectPath = path;

                _handle = CWitmodHid_OpenPath(path);
                if (_handle == null)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper SDK_Initial [Open Hid Failed]");
                    return false;
                }
                OMENEventSource.Log.Info($"LCDDisplayHelper SDK_Initial [Hid Connected]");

                // Non-blocking mode is set immediately after a successful open, before any read or
                // write on the new handle.
                CWitmodHid_SetNonblocking(_handle, 1);

                // Temp output folder under the common application data folder, handed to the SDK's
                // image-processing setup together with the executable folder.
                var outputFileTempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IXVEVO\\LCDDisplayHelper\\HPLcdPumpTempDir");
                CWitmodHid_InitImageProcessing(_strExeRuningFolder, outputFileTempFolder);

                OMENEventSource.Log.Info($"LCDDisplayHelper SDK_Initial _strExeRuningFolder: " + _strExeRuningFolder);
                OMENEventSource.Log.Info($"LCDDisplayHelper SDK_Initial outputFileTempFolder: " + outputFileTempFolder);
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper SDK_Initial [End]");
            return true;
        }

        /// <summary>
        /// Witmod path: sends one handshake, and if the write fails calls ReInitialLCD, which stops
        /// clip playback and both timers before reopening. CM path: always true without contacting
        /// the device. Every Apply method calls this first.
        /// </summary>
        private bool CheckLCDIsAlive()
        {
            var result = false;
            if (IsSQSDK)
            {
                if (!OneShotHandShake())
                {
                    // The reopen result becomes the answer, so a device that reopens counts as
                    // alive even though the handshake failed.
                    result = ReInitialLCD();
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper CheckLCDIsAlive {result}");
            return result;
        }

        /// <summary>
        /// Stops clip playback, the handshake timer and both timers before reopening, because they
        /// would otherwise keep writing through the handle being replaced. On the CM path it does
        /// nothing and returns true.
        /// </summary>
        private bool ReInitialLCD()
        {
            if (IsSQSDK)
            {
                StopVideoThread();
                StopHandShakeTimer();
                DisposeApplyImageTimer();
                DisposeUpdateCurrentImageTimer();
                return SDK_Initial(true);
            }
            return true;
        }

        /// <summary>
        /// Looks up the configured effect by LCDCurrentModeId and dispatches on its LCDEffectMode
        /// string to the matching Apply method. Stored durations are seconds and become
        /// milliseconds here, so SlideShowDuration 5 gives 5000 ms between images.
        /// </summary>
        private void Apply_CurrentEffect()
        {
            try
            {
                OMENEventSource.Log.Info($"LCDDisplayHelper Apply_CurrentEffect");
                var effectList = LCDDisplayUtility.GetLCDConfiguredEffectItemList();

                var currentEffect = effectList.FirstOrDefault(x => x.LCDEffectItemId == LCDCurrentModeId);

                // No match falls back to the first item and records its id, so later calls choose
                // the same item. With an empty list currentEffect stays null, the logging line
                // throws, and the catch logs it with the display unchanged.
                if (currentEffect == null && effectList.Count > 0)
                {
                    currentEffect = effectList[0];
                    LCDCurrentModeId = effectList[0].LCDEffectItemId;
                }

                OMENEventSource.Log.Info($"LCDDisplayHelper LCDEffectMode: " + currentEffect.LCDEffectMode);

                // Modes are compared by enum name, so a stored mode string that matches none of
                // the five branches does nothing.
                if (currentEffect.LCDEffectMode == LCDEffectMode.Image.ToString())
                {
                    // Convert.ToInt32 on the stored value; "5" becomes 5 and then 5000 ms.
                    var durationSeconds = Convert.ToInt32(currentEffect.SlideShowDuration) * 1000;
                    Apply_Image(durationSeconds, currentEffect.CurrentPath);
                }
                else if (currentEffect.LCDEffectMode == LCDEffectMode.GIF.ToString())
                {
                    // GIF and video effects use only the first entry of CurrentPath, with the
                    // stored frame rate.
                    Apply_GIF(currentEffect.CurrentPath[0], currentEffect.LCDEffectFPS);
                }
                else if (currentEffect.LCDEffectMode == LCDEffectMode.Video.ToString())
                {
                    Apply_Video(currentEffect.CurrentPath[0], currentEffect.LCDEffectFPS);
                }
                else if (currentEffect.LCDEffectMode == LCDEffectMode.System.ToString())
                {
                    // System monitor: the duration sets how often the producer moves to the next
                    // mode, e.g. 3 seconds gives 3000 ms per mode.
                    var durationSeconds = Convert.ToInt32(currentEffect.SystemMonitorDuration) * 1000;
                    Apply_SystemMonitor(durationSeconds, currentEffect.SystemMonitorMode, currentEffect.SystemMonitorTheme);
                }
                else if (currentEffect.LCDEffectMode == LCDEffectMode.Clock.ToString())
                {
                    // The clock is re-rendered every second whatever else is stored for it.
                    var durationSeconds = 1 * 1000;
                    Apply_Clock(durationSeconds, currentEffect.ClockTheme);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_CurrentEffect ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Witmod path: pushes the off image, then sends a config packet with brightness 0,
        /// rotation 0 and frame rate 25. CM path: turns display control off through the SDK.
        /// </summary>
        private void Apply_Sleep()
        {
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Sleep");
            if (IsSQSDK)
            {
                var LCDOffImagePath = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Off.jpg");
                Apply_Black_Image(LCDOffImagePath);
                hidConfigInfo hid_valip;
                hid_valip = new hidConfigInfo();
                hid_valip.controlUiShow = 0x04;
                hid_valip.lcdBrightnessNum = 0;
                hid_valip.selRotateMode = 0;
                hid_valip.frameRateNum = 25;
                Apply_Config(hid_valip);
            }
            else
            {
                CMSDK_setDisplayCtrlMode(devId, false);
            }
        }

        /// <summary>
        /// Witmod: values from 0 to 10 are sent as 0, so 8 becomes 0 while 50 stays 50, and the
        /// same packet also sends rotation 0 and frame rate 25. CM: the value goes to the SDK as a
        /// byte. Values outside 0 to 100 return before either path.
        /// </summary>
        private void Apply_Brightness()
        {
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Brightness");
            var brightness = LCDCurrentBrightness;
            if (brightness < 0 || brightness > 100)
            {
                return;
            }
            if (IsSQSDK)
            {
                if (brightness <= 10)
                {
                    brightness = 0;
                }
                hidConfigInfo hid_valip;
                hid_valip = new hidConfigInfo();
                hid_valip.controlUiShow = 0x04;
                hid_valip.lcdBrightnessNum = brightness;
                hid_valip.selRotateMode = 0;
                hid_valip.frameRateNum = 25;
                Apply_Config(hid_valip);
            }
            else
            {
                CMSDK_setDisplayCtrlBrightness(devId, (byte)brightness);
            }
        }

        /// <summary>
        /// Off on witmod: shows LCD_Off.jpg as a one-image slideshow and sends brightness 0. On:
        /// reloads the profile, then reapplies the persistent tile or the stored effect and
        /// brightness. CM: one SDK call with the flag.
        /// </summary>
        private void Apply_OnOff()
        {
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_OnOff");
            var onoff = LCDCurrentOnOff;
            if (IsSQSDK)
            {
                if (!onoff)
                {
                    var LCDOffImagePath = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Off.jpg");
                    var pathList = new List<string>() { LCDOffImagePath };
                    // The one-image list keeps the pusher re-sending the off image every 500 ms
                    // until another effect replaces it.
                    Apply_Image(1000, pathList);
                    hidConfigInfo hid_valip;
                    hid_valip = new hidConfigInfo();
                    hid_valip.controlUiShow = 0x04;
                    hid_valip.lcdBrightnessNum = 0;
                    hid_valip.selRotateMode = 0;
                    hid_valip.frameRateNum = 25;
                    Apply_Config(hid_valip);
                }
                else
                {
                    // LoadJSON also overwrites LCDCurrentOnOff, LCDCurrentBrightness and
                    // LCDCurrentRotation with the stored profile values, so the values applied
                    // below are the stored ones.
                    LoadJSON();
                    if (IsApplyGameTile)
                    {
                        Apply_GameTile(1000, GameTilePath, GameTileName, false);
                    }
                    else
                    {
                        Apply_CurrentEffect();
                    }
                    Apply_Brightness();
                }
            }
            else
            {
                // The CM SDK switches the display state directly; no image is pushed on this path.
                CMSDK_setDisplayCtrlMode(devId, onoff);
            }
        }

        /// <summary>
        /// Builds a 1024-byte config packet: bytes 0 and 1 fixed, bytes 2 to 5 hold res big-endian
        /// (1 gives 00 00 00 01), bytes 6 to 8 hold hidCmdLength in three big-endian bytes (00 00
        /// 01), byte 9 is zero, byte 10 the payload length 8, byte 11 the command code, and the
        /// payload follows.
        /// </summary>
        unsafe private void Apply_Config(hidConfigInfo infoStu)
        {
            // Checks the link first; a failed handshake leads to a reopen, and the packet is
            // dropped when the reopen fails.
            if (!CheckLCDIsAlive())
            {
                return;
            }
            int res = 1;
            int hidCmdLength = 1;

            byte[] cmdStr = new byte[HID_DATA_LENGTH_1024_BIT];
            cmdStr[0] = 0x02;
            cmdStr[1] = 0x0F;

            // Masking with the unsigned constant promotes the expression to long before the shift,
            // so the top byte comes out without sign extension.
            cmdStr[2] = (byte)((res & 0xff000000) >> 24);
            cmdStr[3] = (byte)((res & 0x00ff0000) >> 16);
            cmdStr[4] = (byte)((res & 0x0000ff00) >> 8);
            cmdStr[5] = (byte)((res & 0x000000ff) >> 0);

            // Only three bytes carry the length, so lengths above 0xFFFFFF would lose their top
            // byte.
            cmdStr[6] = (byte)((hidCmdLength & 0x00ff0000) >> 16);
            cmdStr[7] = (byte)((hidCmdLength & 0x0000ff00) >> 8);
            cmdStr[8] = (byte)((hidCmdLength & 0x000000ff) >> 0);

            cmdStr[9] = 0x00;
            cmdStr[10] = CONFIG_DATA_LENGTH_8_BIT;

            // Only codes 0x04 and 0x05 fill payload bytes; any other code is sent with an all-zero
            // payload.
            int hidCommandCode = infoStu.controlUiShow;
            cmdStr[11] = (byte)hidCommandCode;
            if (hidCommandCode == 0x04)
            { //background color attrib
                cmdStr[12] = (byte)infoStu.lcdBrightnessNum;
                cmdStr[13] = (byte)infoStu.selRotateMode;
                // Frame rate sits at byte 18, after the colour bytes 15 to 17 that code 0x05 uses.
                cmdStr[18] = (byte)infoStu.frameRateNum;
                OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Config Brightness: {infoStu.lcdBrightnessNum}, Angle: {infoStu.selRotateMode}, FPS: {infoStu.frameRateNum}");
            }
            else if (hidCommandCode == 0x05)
            { //slider attrib
                cmdStr[15] = (byte)infoStu.colorRNum;
                cmdStr[16] = (byte)infoStu.colorGNum;
                cmdStr[17] = (byte)infoStu.colorBNum;
            }

            // UTF-8 decoding turns the byte buffer into the string parameter that
            // CWitmodHid_HidWriteBuff takes.
            string strHidCmdWrite = System.Text.Encoding.UTF8.GetString(cmdStr);
            lock (_lock)
            {
                // Checked while holding _lock, so no config write goes out while a boot download
                // is in progress.
                if (!IsApplyBooting)
                {
                    // The current path goes with the handle; both come from the same SDK_Initial
                    // call.
                    if (CWitmodHid_HidWriteBuff(_handle, strHidCmdWrite, _hidCurrentConnectPath) == -1)
                    {
                        OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Config [Hid WriteBuff Failed]");
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Config [Hid WriteBuff OK]");
                    }
                }
            }
        }

        /// <summary>
        /// Stops the handshake timer, starts the producer, which renders the first picture at once,
        /// and then the pusher; this order lets the pusher's immediate first run find a fresh
        /// output file.
        /// </summary>
        private void Apply_SystemMonitor(int duration, List<string> modes, string systemMonitorTheme)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_SystemMonitor");
            try
            {
                // Stopping the handshake timer also sends one handshake when the timer exists.
                StopHandShakeTimer();
                RunUpdateSystemMonitorCurrentImage(duration, modes, systemMonitorTheme);
                CreateApplySystemMonitorTimer();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_SystemMonitor ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Same producer-then-pusher order as the system monitor; callers pass a 1000 ms interval.
        /// </summary>
        private void Apply_Clock(int duration, string clockTheme)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Clock");
            try
            {
                StopHandShakeTimer();
                RunUpdateClockCurrentImage(duration, clockTheme);
                CreateApplyClockTimer();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Clock ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Resets the show-once counter before starting, so each tile request gets its full run of
        /// refreshes.
        /// </summary>
        private void Apply_GameTile(int duration, string gameTilePath, string appFriendlyName, bool showOnce)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_GameTile");
            try
            {
                GameTileElapsedSeconds = 0;
                StopHandShakeTimer();
                RunUpdateGameTileCurrentImage(duration, gameTilePath, appFriendlyName);
                // showOnce decides whether the pusher ends the tile after six runs or keeps it
                // until a close command.
                CreateApplyGameTileTimer(showOnce);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_GameTile ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Balanced, Performance and Extreme render a still picture through the timers for six
        /// refresh runs. Booster, Clean and Scan play a bundled MP4 once on VideoThread and then
        /// restore the tile or the stored effect. Any other value leaves path empty, File.Exists
        /// fails and nothing changes.
        /// </summary>
        unsafe private void Apply_OGHEvent(int duration, LCDOGHEvent lcdOGHeEventMode)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_OGHEvent");
            try
            {
                // Still pictures reuse the timer pair; the pusher counts its runs and restores the
                // display itself.
                if (lcdOGHeEventMode == LCDOGHEvent.Balanced || lcdOGHeEventMode == LCDOGHEvent.Performance || lcdOGHeEventMode == LCDOGHEvent.Extreme)
                {
                    StopHandShakeTimer();
                    RunUpdateOGHEventCurrentImage(duration, lcdOGHeEventMode);
                    CreateApplyOGHEventTimer();
                }
                else
                {
                    var path = string.Empty;
                    if (lcdOGHeEventMode == LCDOGHEvent.Booster)
                    {
                        path = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Booster.mp4");
                    }
                    else if (lcdOGHeEventMode == LCDOGHEvent.Clean)
                    {
                        path = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Clean.mp4");
                    }
                    else if (lcdOGHeEventMode == LCDOGHEvent.Scan)
                    {
                        path = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Scan.mp4");
                    }
                    // A missing clip file ends the call before anything is stopped, so the current
                    // effect keeps running.
                    if (!File.Exists(path))
                    {
                        return;
                    }
                    // Stops clip playback and both timers so nothing else writes while the clip
                    // plays.
                    StopVideoThread();
                    DisposeApplyImageTimer();
                    DisposeUpdateCurrentImageTimer();
                    // Runs the handshake timer for 300 ms and stops it; stopping sends one more
                    // handshake, so when the timer exists the device sees handshakes right before
                    // the first clip frame.
                    StartHandShakeTimer();
                    Thread.Sleep(300);
                    StopHandShakeTimer();
                    VideoIsPlaying = true;
                    // The outer loop runs once, so the clip plays a single time from first to last
                    // frame.
                    VideoThread = new Thread(() =>
                    {
                        for (int i = 0; i < 1; i++)
                        {
                            using (VideoFileReader vFReader = new VideoFileReader())
                            {
                                vFReader.Open(path);
                                for (var j = 0; j < vFReader.FrameCount; j++)
                                {
                                    // VideoIsPlaying is read before every frame; clearing it
                                    // closes the reader and ends the thread without restoring any
                                    // effect.
                                    if (VideoIsPlaying == false)
                                    {
                                        vFReader.Close();
                                        return;
                                    }
                                    try
                                    {
                                        // Frames are read by index, from 0 up to FrameCount minus
                                        // 1.
                                        var bitMap = vFReader.ReadVideoFrame(j);
                                        FrameImage = bitMap;

                                        var imagesPath = LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT;
                                        // Rotation is read for every frame, so an Angle command
                                        // takes effect mid-clip.
                                        if (LCDCurrentRotation == 0)
                                        {
                                            FrameImage.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                                        }
                                        else if (LCDCurrentRotation == 90)
                                        {
                                            FrameImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                        }
                                        else if (LCDCurrentRotation == 180)
                                        {
                                            FrameImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                        }
                                        else if (LCDCurrentRotation == 270)
                                        {
                                            FrameImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                        }
                                        // Witmod frames go through a JPEG at the event output
                                        // path; CM frames are converted in memory. Both pass
                                        // skipGameTileCommand true, so the clip shows even while a
                                        // persistent game tile is active.
                                        if (IsSQSDK)
                                        {
                                            // Quality 100 is placed in the shared parameter slot
                                            // just before each save.
                                            ImageEncoderParameter = new System.Drawing.Imaging.EncoderParameter(ImageEncoder, 100L);
                                            ImageEncoderParameters.Param[0] = ImageEncoderParameter;
                                            FrameImage.Save(imagesPath, ImageCodecInfo, ImageEncoderParameters);
                                            if (File.Exists(imagesPath))
                                            {
                                                if (LCD_SynchronizeImage(_handle, imagesPath, true) == 0)
                                                {
                                                    //save ok
                                                }
                                            }
                                        }
                                        else
                                        {
                                            LCD_SynchronizeImage_CM(FrameImage, true);
                                        }
                                        // The decoded bitmap is disposed only after its push has
                                        // finished.
                                        bitMap.Dispose();
                                        // Booster frames get an extra 5 ms pause; the other clips
                                        // push frames back to back, paced only by decoding,
                                        // encoding and device time.
                                        if (lcdOGHeEventMode == LCDOGHEvent.Booster)
                                        {
                                            Thread.Sleep(5);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                vFReader.Close();
                            }
                        }
                        // After the last frame the screen returns to the persistent tile if one
                        // exists, otherwise to the stored effect with brightness and on/off
                        // reapplied.
                        if (IsApplyGameTile)
                        {
                            Apply_GameTile(1000, GameTilePath, GameTileName, false);
                        }
                        else
                        {
                            LoadJSON();
                            Apply_CurrentEffect();
                            Apply_Brightness();
                            Apply_OnOff();
                        }
                    });
                    // The caller returns as soon as the thread starts; a later effect stops it by
                    // clearing VideoIsPlaying.
                    VideoThread.Start();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_OGHEvent ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Stops every producer and pusher, waits 300 ms and pushes the given file once;
        /// Apply_Sleep uses it for the off image. The push obeys the usual booting and game-tile
        /// gates.
        /// </summary>
        unsafe private void Apply_Black_Image(string path)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Black_Image");
            try
            {
                StopVideoThread();
                StopHandShakeTimer();
                DisposeApplyImageTimer();
                DisposeUpdateCurrentImageTimer();
                // StopVideoThread only clears a flag, so a clip thread may still be finishing its
                // current frame; the 300 ms pause lets that frame complete before this push.
                Thread.Sleep(300);
                LCD_SynchronizeImage(_handle, path);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Black_Image ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Starts the slideshow producer and then the pusher, which sends CurrentImage every 500
        /// ms; the producer changes CurrentImage at the given interval.
        /// </summary>
        private void Apply_Image(int duration, List<string> paths)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Image");
            try
            {
                StopHandShakeTimer();
                RunUpdateCurrentImage(duration, paths);
                CreateApplyImageTimer();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Image ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Plays an animated file in a loop on VideoThread after stopping everything else. The
        /// pause between frames is 1000 / fps − 20 ms, floored at 20: fps 25 gives 20 ms, fps 10
        /// gives 80 ms and fps 60 gives −3, raised to 20. On the CM path it is fixed at 15 ms.
        /// Expects a positive fps.
        /// </summary>
        unsafe private void Apply_GIF(string path, int fps)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_GIF");
            try
            {
                StopVideoThread();
                DisposeApplyImageTimer();
                DisposeUpdateCurrentImageTimer();
                StartHandShakeTimer();
                Thread.Sleep(300);
                StopHandShakeTimer();
                // Set before the new thread starts, so its first check already sees true.
                VideoIsPlaying = true;
                VideoThread = new Thread(() =>
                {
                    var spd = 1000 / fps - 20;
                    if (spd < 20)
                    {
                        spd = 20;
                    }
                    if (!IsSQSDK)
                    {
                        spd = 15;
                    }
                    int ret = 0;
                    // Replays the file until stopped, replaced, or until a witmod push returns
                    // non-zero, such as -1 when the push is refused during boot or under a
                    // persistent game tile.
                    while (ret == 0 && VideoIsPlaying)
                    {
                        using (VideoFileReader vFReader = new VideoFileReader())
                        {
                            try
                            {
                                // A file that cannot be opened is logged and ends the thread,
                                // leaving the last frame on screen.
                                vFReader.Open(path);
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_GIF Open ex: " + ex.ToString());
                                return;
                            }
                            for (var j = 0; j < vFReader.FrameCount; j++)
                            {
                                // Besides the flag, the thread checks that it is still the current
                                // VideoThread: a new Apply_GIF or Apply_Video sets the flag to
                                // true again right after StopVideoThread clears it, so the
                                // identity check is what stops the older thread.
                                if (VideoIsPlaying == false || VideoThread != Thread.CurrentThread)
                                {
                                    ret = -1;
                                    vFReader.Close();
                                    break;
                                }
                                // A frame that fails to decode, rotate, save or push is skipped
                                // silently and playback moves on.
                                try
                                {
                                    var bitMap = vFReader.ReadVideoFrame(j);
                                    FrameImage = bitMap;

                                    // All GIF and video frames share one output file, overwritten
                                    // for each frame.
                                    var imagesPath = LCDDisplayUtility.LCD_VIDEO_OUTPUT;
                                    if (LCDCurrentRotation == 0)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                                    }
                                    else if (LCDCurrentRotation == 90)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                    }
                                    else if (LCDCurrentRotation == 180)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                    }
                                    else if (LCDCurrentRotation == 270)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                    }

                                    // On the witmod path the push result goes into ret; a refused
                                    // frame does not stop the current pass but ends the outer
                                    // replay loop after it.
                                    if (IsSQSDK)
                                    {
                                        ImageEncoderParameter = new System.Drawing.Imaging.EncoderParameter(ImageEncoder, 100L);
                                        ImageEncoderParameters.Param[0] = ImageEncoderParameter;
                                        FrameImage.Save(imagesPath, ImageCodecInfo, ImageEncoderParameters);
                                        if (File.Exists(imagesPath))
                                        {
                                            ret = LCD_SynchronizeImage(_handle, imagesPath);
                                            if (ret == 0)
                                            {
                                                //save ok
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The CM push has no return value, so on this path only
                                        // the flag or a newer thread ends the replay loop.
                                        LCD_SynchronizeImage_CM(FrameImage);
                                    }

                                    bitMap.Dispose();
                                    // Sleeps the computed pause after every frame, including after
                                    // the last one before the file is reopened.
                                    Thread.Sleep(spd);
                                }
                                catch
                                {
                                }
                            }
                            // The reader is closed after each pass and reopened for the next, so
                            // the file is read from the start on every loop.
                            vFReader.Close();
                        }
                    }
                });
                VideoThread.Start();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_GIF ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Same playback loop as Apply_GIF; the witmod pause uses the same formula, but on the CM
        /// path there is no pause, so frames go out as fast as decoding and conversion allow.
        /// </summary>
        unsafe private void Apply_Video(string path, int fps)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Video");
            try
            {
                StopVideoThread();
                DisposeApplyImageTimer();
                DisposeUpdateCurrentImageTimer();
                StartHandShakeTimer();
                Thread.Sleep(300);
                StopHandShakeTimer();
                VideoIsPlaying = true;
                VideoThread = new Thread(() =>
                {
                    // fps 30 gives 1000 / 30 − 20 = 13 ms, raised to 20 by the floor below.
                    var spd = 1000 / fps - 20;
                    if (spd < 20)
                    {
                        spd = 20;
                    }
                    if (!IsSQSDK)
                    {
                        spd = 0;
                    }
                    int ret = 0;
                    // Replays until stopped, replaced, or until a witmod push returns a non-zero
                    // result.
                    while (ret == 0 && VideoIsPlaying)
                    {
                        using (VideoFileReader vFReader = new VideoFileReader())
                        {
                            try
                            {
                                // Open failures end the thread after logging; the screen keeps its
                                // last frame.
                                vFReader.Open(path);
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Video Open ex: " + ex.ToString());
                                return;
                            }
                            for (var j = 0; j < vFReader.FrameCount; j++)
                            {
                                // Same stop test as the GIF loop: the flag or a newer VideoThread
                                // ends this one and closes its reader.
                                if (VideoIsPlaying == false || VideoThread != Thread.CurrentThread)
                                {
                                    ret = -1;
                                    vFReader.Close();
                                    break;
                                }
                                try
                                {
                                    // ReadVideoFrame returns a new bitmap each call, which is
                                    // disposed after its push.
                                    System.Drawing.Bitmap bitMap = vFReader.ReadVideoFrame(j);
                                    FrameImage = bitMap;

                                    var imagesPath = LCDDisplayUtility.LCD_VIDEO_OUTPUT;
                                    if (LCDCurrentRotation == 0)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                                    }
                                    else if (LCDCurrentRotation == 90)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                    }
                                    else if (LCDCurrentRotation == 180)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                    }
                                    else if (LCDCurrentRotation == 270)
                                    {
                                        FrameImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                    }

                                    // JPEG at full quality on witmod, direct RGB565 on CM; neither
                                    // passes skipGameTileCommand, so a persistent game tile blocks
                                    // these frames.
                                    if (IsSQSDK)
                                    {
                                        ImageEncoderParameter = new System.Drawing.Imaging.EncoderParameter(ImageEncoder, 100L);
                                        ImageEncoderParameters.Param[0] = ImageEncoderParameter;
                                        FrameImage.Save(imagesPath, ImageCodecInfo, ImageEncoderParameters);
                                        if (File.Exists(imagesPath))
                                        {
                                            ret = LCD_SynchronizeImage(_handle, imagesPath);
                                            if (ret == 0)
                                            {
                                                //save ok
                                            }
                                        }
                                    }
                                    else
                                    {
                                        LCD_SynchronizeImage_CM(FrameImage);
                                    }

                                    bitMap.Dispose();
                                    Thread.Sleep(spd);
                                }
                                catch
                                {
                                }
                            }
                            vFReader.Close();
                        }
                    }
                });
                VideoThread.Start();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Video ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Frame handler for SDK-side playback: copies exactly 921600 bytes (480 × 480 × 4) from
        /// the native frame into FramebBuff and then into FrameImage's locked pixels, rotates,
        /// saves a JPEG and pushes it. The native frame must hold at least that many bytes; errors
        /// are logged and the frame dropped.
        /// </summary>
        unsafe public void OnDecodecSendProgressNum(int totalFramesNum, int currFrameNum, int currFrameSize, IntPtr currFrameData)
        {
            try
            {
                var imagesPath = LCDDisplayUtility.LCD_VIDEO_OUTPUT;
                // LockBits needs FrameImage to be at least 480 × 480; rotating a square image by
                // 90 or 270 keeps it 480 × 480, so later frames still fit.
                FrameBMPData = FrameImage.LockBits(FrameRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                // Two copies are needed because Marshal.Copy moves data between unmanaged memory
                // and managed arrays, not from one pointer straight to another.
                Marshal.Copy(currFrameData, FramebBuff, 0, FramebBuff.Length);
                Marshal.Copy(FramebBuff, 0, FrameBMPData.Scan0, FramebBuff.Length);
                // Bits must be unlocked before RotateFlip or Save can use the bitmap.
                FrameImage.UnlockBits(FrameBMPData);
                if (LCDCurrentRotation == 0)
                {
                    FrameImage.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                }
                else if (LCDCurrentRotation == 90)
                {
                    FrameImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                else if (LCDCurrentRotation == 180)
                {
                    FrameImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }
                else if (LCDCurrentRotation == 270)
                {
                    FrameImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                }
                // Uses the default JPEG encoder settings, not the quality-100 parameters the clip
                // loops use.
                FrameImage.Save(imagesPath, System.Drawing.Imaging.ImageFormat.Jpeg);
                if (File.Exists(imagesPath))
                {
                    LCD_SynchronizeImage(_handle, imagesPath);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper OnDecodecSendProgressNum ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Replaces the device's boot animation: pauses performance monitoring and all playback,
        /// then under _lock converts and downloads an AVI on witmod, or uploads the file as boot
        /// animation on CM. A background task then closes and reopens the device, restores the
        /// display and writes the download result to lcdconfig.json in the boot folder.
        /// </summary>
        unsafe private void Apply_Boot(string path)
        {
            if (!CheckLCDIsAlive())
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Boot");
            try
            {
                // Set before the lock is taken, so pushes and config writes from other threads are
                // refused while the download runs.
                IsApplyBooting = true;
                // Unregisters GPU, CPU and fan monitoring by passing false; the background task
                // registers them again with true.
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE, 1000);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE, 1000);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.FAN_DT, 1000);
                // Stops clip playback and both timers, then runs the handshake timer for 300 ms,
                // the same hand-over used before clip playback.
                StopVideoThread();
                DisposeApplyImageTimer();
                DisposeUpdateCurrentImageTimer();
                StartHandShakeTimer();
                Thread.Sleep(300);
                StopHandShakeTimer();
                // Stays -1 on the CM path and when conversion fails; that value is what reaches
                // lcdconfig.json.
                var result = -1;
                lock (_lock)
                {
                    if (IsSQSDK)
                    {
                        var inVideoFullPath = path;
                        var resolution = 480;
                        var isFull = true;
                        // The converted clip is produced at 480 × 480 with isFull true before any
                        // download is attempted.
                        var res_conver = CWitmodHid_AviProcessing(inVideoFullPath, resolution, resolution, isFull);
                        OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Boot CWitmodHid_AviProcessing() inVideoFullPath: " + inVideoFullPath);
                        OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Boot CWitmodHid_AviProcessing() Result: " + res_conver.ToString());
                        if (res_conver == 0)
                        {
                            // Loops while the SDK reports 106, the busy code per the inline note;
                            // 0 ends the loop as success and any other code ends it as failure.
                            while (true)
                            {
                                // A fresh delegate for each attempt, stored in the field so it
                                // stays reachable while the native download can call it.
                                _runingProgressNumCallbackRead = new RuningProgressNumCallback(OnDataSendProgressNum);
                                result = CWitmodHid_DownloadAvi(_handle, (int)_downloadType_.WITMOD_DOWNLOAD_AVI, _runingProgressNumCallbackRead);
                                if (result == 0)
                                {
                                    OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Boot [Download Avi Successful]");
                                    break;
                                }
                                else if (result == 106) // busy 
                                {
                                    OMENEventSource.Log.Info($"LCDDisplayHelper Apply_Boot [CWitmodHid_DownloadAvi == 106]");
                                    // Retries straight away with no pause between attempts.
                                    continue;
                                }
                                else
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Boot [Failed " + result.ToString() + "]");
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The CM upload starts only after display control stops with status 0;
                        // otherwise nothing is uploaded.
                        if ((ushort)CMSDK_stopDisplayCtrl(devId) == 0)
                        {
                            // Stored in a field so the delegate outlives the native upload call.
                            _updateDeviceAnimationsCallback_CM = new CMUpdateDeviceAnimationsCallback(OnUpgradeCallback);
                            CMSDK_upgradeDeviceAnimations(devId, UPGRADE_ANIMATIONS.CM_BOOT_MODE, path, _updateDeviceAnimationsCallback_CM);
                        }
                    }
                }
                // Cleared once the download has returned; the reconnect below runs on a pool
                // thread and this method returns without waiting for it.
                IsApplyBooting = false;
                // Everything after the download runs here so the pipe handler that started
                // Apply_Boot is not held up by the reconnect.
                Task.Run(() =>
                {
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE, 1000);
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE, 1000);
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.FAN_DT, 1000);
                    // Closing the handle makes the next handshake fail, which drives ReInitialLCD
                    // to reopen the device; after a 3-second wait the loop polls every 2 seconds.
                    // On the CM path the check passes at once.
                    Close_LCD();
                    Thread.Sleep(3000);
                    try
                    {
                        while (!CheckLCDIsAlive())
                        {
                            Thread.Sleep(2000);
                        }
                        // Restores the persistent tile if one is set, otherwise the stored effect,
                        // brightness and on/off.
                        if (IsApplyGameTile)
                        {
                            Apply_GameTile(1000, GameTilePath, GameTileName, false);
                        }
                        else
                        {
                            LoadJSON();
                            Apply_CurrentEffect();
                            Apply_Brightness();
                            Apply_OnOff();
                        }
                        Thread.Sleep(500);
                        // Writes the numeric download result with full type names and indentation
                        // to lcdconfig.json in the boot folder, overwriting any earlier file.
                        path = Path.Combine(LCDDisplayUtility.GetBootFolder(), "lcdconfig.json");
                        File.WriteAllText(path, JsonConvert.SerializeObject(result,
                        new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.All,
                            Formatting = Newtonsoft.Json.Formatting.Indented
                        }));
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Boot ex: " + ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Boot ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Progress from the native download is only printed to the console, as upgraded packages
        /// out of the total.
        /// </summary>
        public void OnDataSendProgressNum(int dataPkgNum, int upgradeProgressNum)
        {
            Console.WriteLine("Download progress: " + upgradeProgressNum.ToString() + "/" + dataPkgNum.ToString());
        }

        public void OnUpgradeCallback(UPGRADE_ANIMATIONS upgradeMode, UPGRADE_DEVICE_EVENT_ID eventId, int upgradeProgress)
        {

        }

        /// <summary>
        /// Closes the witmod handle and clears _handle only when the close succeeds; with no handle
        /// it returns at once, and on the CM path it does nothing.
        /// </summary>
        unsafe private void Close_LCD()
        {
            if (_handle == null)
            {
                return;
            }
            OMENEventSource.Log.Info($"LCDDisplayHelper Close_LCD");
            if (IsSQSDK)
            {
                if (CWitmodHid_Close(_handle) == -1)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper Close_LCD [Hid closed Failed]");
                }
                else
                {
                    _handle = null;
                    OMENEventSource.Log.Info($"LCDDisplayHelper Close_LCD [Hid closed OK]");
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread: reads the effect item JSON at path, lists its current-effect
        /// folder and deletes every file not in currentList. Directory entries lose trailing
        /// backslashes and are then compared exactly and case-sensitively, so "A.jpg" in the list
        /// does not keep "a.jpg" on disk.
        /// </summary>
        private void CurrentFolderClean(string path, List<string> currentList)
        {
            Task.Run(() =>
            {
                try
                {
                    OMENEventSource.Log.Info($"LCDDisplayHelper CurrentFoldeClean");
                    // A missing effect file skips cleaning altogether; a failed delete is logged
                    // and the remaining files are still processed.
                    if (File.Exists(path))
                    {
                        var effectItem = (LCDEffectItem)JsonConvert.DeserializeObject(File.ReadAllText(path), typeof(LCDEffectItem), new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.None
                        });
                        // The folder is found from the item's id and mode, so the same id in
                        // another mode cleans a different folder.
                        new List<string>(Directory.GetFiles(LCDDisplayUtility.GetCurrentFolder(effectItem.LCDEffectItemId, effectItem.LCDEffectMode))).Select(x => x.TrimEnd('\\')).ToList().ForEach(x =>
                        {
                            try
                            {
                                if (!currentList.Contains(x))
                                {
                                    File.Delete(x);
                                }
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error($"LCDDisplayHelper CurrentFoldeClean Del: " + ex.ToString());
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper CurrentFoldeClean ex: " + ex.ToString());
                }
            });
        }

        /// <summary>
        /// Same cleaning as CurrentFolderClean, but in the power-on folder of the effect item.
        /// </summary>
        private void PowerOnCurrentFolderClean(string path, List<string> currentList)
        {
            Task.Run(() =>
            {
                try
                {
                    OMENEventSource.Log.Info($"LCDDisplayHelper PowerOnCurrentFolderClean");
                    if (File.Exists(path))
                    {
                        var effectItem = (LCDEffectItem)JsonConvert.DeserializeObject(File.ReadAllText(path), typeof(LCDEffectItem), new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.None
                        });
                        // The power-on folder is found the same way, from the item's id and mode.
                        new List<string>(Directory.GetFiles(LCDDisplayUtility.GetPowerOnCurrentFolder(effectItem.LCDEffectItemId, effectItem.LCDEffectMode))).Select(x => x.TrimEnd('\\')).ToList().ForEach(x =>
                        {
                            try
                            {
                                if (!currentList.Contains(x))
                                {
                                    File.Delete(x);
                                }
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error($"LCDDisplayHelper PowerOnCurrentFolderClean Del: " + ex.ToString());
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper PowerOnCurrentFolderClean ex: " + ex.ToString());
                }
            });
        }
        #endregion

        #region CM Command

        /// <summary>
        /// Pushes a file to the witmod device under _lock. Returns the SDK result, or -1 without
        /// sending while booting, and also while a persistent game tile is active unless
        /// skipGameTileCommand is true; the game-tile and event refreshes pass true so they get
        /// through.
        /// </summary>
        unsafe private int LCD_SynchronizeImage(void* handle, string path, bool skipGameTileCommand = false)
        {
            lock (_lock)
            {
                var result = -1;
                // With skipGameTileCommand only booting blocks the push; without it booting or a
                // persistent tile does.
                if (skipGameTileCommand)
                {
                    if (!IsApplyBooting)
                    {
                        result = CWitmodHid_SynchronizeImage(handle, path);
                    }
                }
                else
                {
                    if ((!IsApplyBooting) && (!IsApplyGameTile))
                    {
                        result = CWitmodHid_SynchronizeImage(handle, path);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// CM counterpart: reads the top-left 480 × 480 block, converts each pixel to RGB565 and
        /// sends 460800 bytes, under the same booting and game-tile gates. The image must be at
        /// least 480 × 480 or LockBits throws.
        /// </summary>
        private void LCD_SynchronizeImage_CM(System.Drawing.Bitmap image, bool skipGameTileCommand = false)
        {
            lock (_lock)
            {
                var state = false;
                if (skipGameTileCommand)
                {
                    if (!IsApplyBooting)
                    {
                        state = true;
                    }
                }
                else
                {
                    if ((!IsApplyBooting) && (!IsApplyGameTile))
                    {
                        state = true;
                    }
                }
                if (state)
                {
                    int desiredWidth = 480;//480
                    int desiredHeight = 480;//480

                    byte[] image_CM = new byte[SSR_IMAGE_SIZE];
                    var rect = new Rectangle(0, 0, desiredWidth, desiredHeight);
                    // Format32bppRgb keeps each pixel in memory as blue, green, red and an unused
                    // byte, which is why the loop reads index, index + 1 and index + 2 as blue,
                    // green and red.
                    System.Drawing.Imaging.BitmapData bmpData = image.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    IntPtr ptr = bmpData.Scan0;
                    // Stride can exceed 480 × 4 for padded bitmaps, so both the copy size and the
                    // per-row index use it instead of the width.
                    int bytes = Math.Abs(bmpData.Stride) * desiredHeight;
                    byte[] rgbValues = new byte[bytes];
                    System.Runtime.InteropServices.Marshal.Copy(ptr, rgbValues, 0, bytes);
                    // The pixels are copied out first so the bitmap can be unlocked before the
                    // slower conversion.
                    image.UnlockBits(bmpData);

                    ushort[] rgb565Array = new ushort[desiredWidth * desiredHeight];
                    // Rows are independent, so they convert in parallel, each writing only its own
                    // row of rgb565Array.
                    Parallel.For(0, desiredHeight, y =>
                    {
                        for (int x = 0; x < desiredWidth; x++)
                        {
                            // Row y starts at y × Stride in the copy, and each pixel takes 4
                            // bytes.
                            int index = y * bmpData.Stride + x * 4;
                            byte blue = rgbValues[index];
                            byte green = rgbValues[index + 1];
                            byte red = rgbValues[index + 2];
                            ushort rgb565Value = RGBToRGB565(red, green, blue);
                            rgb565Array[y * desiredWidth + x] = rgb565Value;
                        }
                    });

                    // Each 16-bit value is stored low byte first: 0xFC00 becomes 0x00 followed by
                    // 0xFC.
                    Parallel.For(0, desiredWidth * desiredHeight, i =>
                    {
                        image_CM[i * 2] = (byte)(rgb565Array[i] & 0xFF);
                        image_CM[i * 2 + 1] = (byte)(rgb565Array[i] >> 8);
                    });

                    // The size argument always equals the buffer length, 460800.
                    CMSDK_displayCtrlSSRSendVideotFrame(devId, image_CM, SSR_IMAGE_SIZE);
                }
            }
        }
        #endregion

        #region CM Event

        /// <summary>
        /// Mirror of the SDK's device record with 1-byte packing: two ushorts, two pointers to
        /// native strings, then two ints; serid and modelName are raw pointers and are not read
        /// here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CMDevice
        {
            public ushort vid;  // product Vendor ID
            public ushort pid;  // product ID
            public IntPtr serid;    // product serial number
            public IntPtr modelName;    // product name
            public int type; // product type: DEVICE_TYPE_ID
            public int devId; // SDK dynamic allot device id, this dev id is allotted to 0 and added 1 automatically, when device plugin in, and cleared closed
        };

        /// <summary>
        /// A plug-in event stores the device's id, vid and pid; an unplug sets devId to -1. Other
        /// event ids are ignored, and with several devices the last one plugged in wins.
        /// </summary>
        public void CMDevice_NotifyEvent(ref CMDevice dev, DEVICE_CALLBACK_EVENT_ID eventId)
        {
            if (eventId == DEVICE_CALLBACK_EVENT_ID.CM_PLUGGEDIN)
            {
                devId = dev.devId;
                vid = dev.vid;
                pid = dev.pid;
            }
            else if (eventId == DEVICE_CALLBACK_EVENT_ID.CM_UNPLUGGED)
            {
                devId = -1;
            }
        }
        #endregion

        #region Tool

        /// <summary>
        /// Keeps the top 5 bits of red, 6 of green and 5 of blue: red 255, green 128, blue 0 gives
        /// 31 &lt;&lt; 11 | 32 &lt;&lt; 5 | 0 = 64512, which is 0xFC00.
        /// </summary>
        public ushort RGBToRGB565(System.Drawing.Color color)
        {
            int r = color.R >> 3;
            int g = color.G >> 2;
            int b = color.B >> 3;
            ushort rgb565 = (ushort)((r << 11) | (g << 5) | b);
            return rgb565;
        }

        /// <summary>
        /// Same packing from separate bytes; this overload is the one the CM frame converter calls.
        /// </summary>
        public ushort RGBToRGB565(byte red, byte green, byte blue)
        {
            ushort rgb565 = (ushort)(((red >> 3) << 11) | ((green >> 2) << 5) | (blue >> 3));
            return rgb565;
        }

        #endregion

        #region HandShake Timer

        /// <summary>
        /// Stops all witmod playback and both timers and leaves only the handshake timer running;
        /// on the CM path it does nothing.
        /// </summary>
        private void KeepHandShake()
        {
            if (IsSQSDK)
            {
                StopVideoThread();
                DisposeApplyImageTimer();
                DisposeUpdateCurrentImageTimer();
                StartHandShakeTimer();
            }
        }

        /// <summary>
        /// Creates the 500 ms repeating handshake timer and sends one handshake at once, so the
        /// first one does not wait a full interval.
        /// </summary>
        private void InitialHandShakeTimer()
        {
            if (IsSQSDK)
            {
                _handShakeTimer = new System.Timers.Timer();
                _handShakeTimer.Interval = 500;
                _handShakeTimer.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
                {
                    OnHandShakeEvent();
                };
                _handShakeTimer.Start();
                OnHandShakeEvent();
            }
        }

        /// <summary>
        /// Stop followed by Start restarts the interval from now; nothing happens before
        /// InitialHandShakeTimer has created the timer.
        /// </summary>
        private void StartHandShakeTimer()
        {
            if (IsSQSDK)
            {
                if (_handShakeTimer != null)
                {
                    _handShakeTimer.Stop();
                    _handShakeTimer.Start();
                }
            }
        }

        /// <summary>
        /// Stopping is always followed by one handshake write, so every hand-over between effects
        /// sends a handshake when the timer exists.
        /// </summary>
        private void StopHandShakeTimer()
        {
            if (IsSQSDK)
            {
                if (_handShakeTimer != null)
                {
                    _handShakeTimer.Stop();
                    OneShotHandShake();
                }
            }
        }

        /// <summary>
        /// Each tick sends one handshake; the tick handler itself has no other effect.
        /// </summary>
        private void OnHandShakeEvent()
        {
            if (IsSQSDK)
            {
                OneShotHandShake();
            }
        }

        /// <summary>
        /// Sends a 64-byte packet with bytes 0 and 5 set to 1 and the rest zero, and returns false
        /// only for a missing handle or a write returning -1. The CM path always returns true.
        /// CheckLCDIsAlive uses this result to decide whether to reopen.
        /// </summary>
        unsafe private bool OneShotHandShake()
        {
            if (IsSQSDK)
            {
                if (_handle == null)
                {
                    return false;
                }
                else
                {
                    byte[] handshakeHidStr = new byte[HID_DATA_LENGTH_64_BIT];
                    handshakeHidStr[0] = 0x01;
                    handshakeHidStr[1] = 0x00;
                    handshakeHidStr[5] = 0x01;
                    handshakeHidStr[6] = 0x00;

                    // Converted to text the same way as the config packet, because the write call
                    // takes a string.
                    string strHidCmdHand = System.Text.Encoding.UTF8.GetString(handshakeHidStr);
                    {
                        if (CWitmodHid_HidWriteBuff(_handle, strHidCmdHand, _hidCurrentConnectPath) == -1)
                        {
                            OMENEventSource.Log.Error($"LCDDisplayHelper OneShotHandShake [Hid WriteBuff Failed]");
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sends the same packet as OneShotHandShake with its own log text; the resume path calls
        /// it until it succeeds or the retry limit is reached.
        /// </summary>
        unsafe private bool RetryHandShake()
        {
            if (IsSQSDK)
            {
                if (_handle == null)
                {
                    return false;
                }
                else
                {
                    byte[] handshakeHidStr = new byte[HID_DATA_LENGTH_64_BIT];
                    handshakeHidStr[0] = 0x01;
                    handshakeHidStr[1] = 0x00;
                    handshakeHidStr[5] = 0x01;
                    handshakeHidStr[6] = 0x00;

                    string strHidCmdHand = System.Text.Encoding.UTF8.GetString(handshakeHidStr);
                    {
                        if (CWitmodHid_HidWriteBuff(_handle, strHidCmdHand, _hidCurrentConnectPath) == -1)
                        {
                            OMENEventSource.Log.Error($"LCDDisplayHelper RetryHandShake [Hid WriteBuff Failed]");
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region UI

        /// <summary>
        /// Restarts the pusher's interval from now.
        /// </summary>
        private void StartApplyImageTimer()
        {
            ApplyImageTimer.Stop();
            ApplyImageTimer.Start();
        }

        /// <summary>
        /// Flag first, then stop, then null: a refresh still inside its lock then sees either the
        /// flag or the null and does not re-arm the pusher.
        /// </summary>
        private void DisposeApplyImageTimer()
        {
            if (ApplyImageTimer != null)
            {
                ApplyImageTimerStopFlag = true;
                ApplyImageTimer.Stop();
                ApplyImageTimer = null;
            }
        }

        /// <summary>
        /// Disposes any earlier pusher and stops clip playback, creates a one-shot 500 ms timer,
        /// starts it and pushes once immediately, so the new image shows without waiting an
        /// interval.
        /// </summary>
        private void CreateApplyImageTimer()
        {
            DisposeApplyImageTimer();
            StopVideoThread();
            ApplyImageTimer = new System.Timers.Timer();
            ApplyImageTimer.Interval = 500;
            // AutoReset false gives one tick per start; RefreshImage re-enables the timer in its
            // finally, so ticks never overlap.
            ApplyImageTimer.AutoReset = false;
            ApplyImageTimerStopFlag = false;
            ApplyImageTimer.Elapsed += (sender, e) =>
            {
                RefreshImage(CurrentImage);
            };
            ApplyImageTimer.Start();
            // This first push runs on the caller's thread, before the first tick fires.
            RefreshImage(CurrentImage);
        }

        /// <summary>
        /// Loads the slideshow image, rotates it, and either saves it as the JPEG the witmod SDK
        /// sends or converts it directly for CM. A missing file skips the push, but the finally
        /// still re-arms the pusher, so the file is looked for again on the next tick.
        /// </summary>
        unsafe private void RefreshImage(string path)
        {
            lock (_lockApplyImageTimer)
            {
                try
                {
                    //https://stackoverflow.com/questions/12727179/a-generic-error-occurred-in-gdi-when-saving-to-path
                    var imageFile = path;
                    if (!File.Exists(imageFile))
                    {
                        OMENEventSource.Log.Info($"LCDDisplayHelper RefreshImage File No Exist");
                        return;
                    }
                    // The using releases the hold on the source file after each push, so it can be
                    // replaced or deleted between pushes.
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(imageFile))
                    {
                        if (LCDCurrentRotation == 0)
                        {
                            image.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        }
                        if (IsSQSDK)
                        {
                            // The witmod path first writes a fixed JPEG output file and then
                            // pushes that file below.
                            image.Save(LCDDisplayUtility.LCD_IMAGE_OUTPUT, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        else
                        {
                            LCD_SynchronizeImage_CM((System.Drawing.Bitmap)image);
                        }
                    }
                    // The witmod push needs an open handle; on the CM path the frame was already
                    // sent inside the using.
                    if (_handle == null)
                    {
                        return;
                    }
                    if (IsSQSDK)
                    {
                        LCD_SynchronizeImage(_handle, LCDDisplayUtility.LCD_IMAGE_OUTPUT);
                    }
                }
                finally
                {
                    // The owning thread may re-enter the same lock; the null and flag checks keep
                    // a disposed pusher from being re-armed.
                    lock (_lockApplyImageTimer)
                    {
                        if (ApplyImageTimer != null)
                        {
                            if (!ApplyImageTimerStopFlag)
                            {
                                ApplyImageTimer.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pusher set-up as the slideshow, sending the picture that the system-monitor
        /// producer renders.
        /// </summary>
        private void CreateApplySystemMonitorTimer()
        {
            DisposeApplyImageTimer();
            StopVideoThread();
            ApplyImageTimer = new System.Timers.Timer();
            ApplyImageTimer.Interval = 500;
            ApplyImageTimer.AutoReset = false;
            ApplyImageTimerStopFlag = false;
            ApplyImageTimer.Elapsed += (sender, e) =>
            {
                RefreshSystemMonitorImage();
            };
            ApplyImageTimer.Start();
            RefreshSystemMonitorImage();
        }

        /// <summary>
        /// Witmod: pushes the rendered file if present, otherwise sends a handshake to keep the
        /// link active. CM: reads the file through a shared-read stream into memory before
        /// decoding, so the producer can overwrite it and the bitmap holds no file lock.
        /// </summary>
        unsafe private void RefreshSystemMonitorImage()
        {
            lock (_lockApplyImageTimer)
            {
                try
                {
                    //https://stackoverflow.com/questions/12727179/a-generic-error-occurred-in-gdi-when-saving-to-path
                    if (IsSQSDK)
                    {
                        // The file exists only after the producer's first render.
                        if (File.Exists(LCDDisplayUtility.LCD_SYSTEM_OUTPUT))
                        {
                            if (_handle == null)
                            {
                                return;
                            }
                            LCD_SynchronizeImage(_handle, LCDDisplayUtility.LCD_SYSTEM_OUTPUT);
                        }
                        else
                        {
                            OneShotHandShake();
                        }
                    }
                    else
                    {
                        if (File.Exists(LCDDisplayUtility.LCD_SYSTEM_OUTPUT))
                        {
                            try
                            {
                                // FileShare.ReadWrite lets this read succeed while the renderer
                                // has the file open for writing; a half-written file then fails to
                                // decode, and the empty catch drops that frame.
                                using (var fs = new FileStream(LCDDisplayUtility.LCD_SYSTEM_OUTPUT, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (var ms = new MemoryStream())
                                {
                                    fs.CopyTo(ms);
                                    ms.Position = 0; // Reset the stream position to the start
                                    // FromStream needs its stream open for the image's whole
                                    // lifetime, so the image is disposed inside the MemoryStream's
                                    // using.
                                    using (var image = System.Drawing.Image.FromStream(ms))
                                    {
                                        LCD_SynchronizeImage_CM((System.Drawing.Bitmap)image);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    lock (_lockApplyImageTimer)
                    {
                        if (ApplyImageTimer != null)
                        {
                            if (!ApplyImageTimerStopFlag)
                            {
                                ApplyImageTimer.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The CM clock pusher runs every 250 ms and the witmod one every 500 ms.
        /// </summary>
        private void CreateApplyClockTimer()
        {
            DisposeApplyImageTimer();
            StopVideoThread();
            ApplyImageTimer = new System.Timers.Timer();
            ApplyImageTimer.Interval = IsSQSDK ? 500 : 250;
            ApplyImageTimer.AutoReset = false;
            ApplyImageTimerStopFlag = false;
            ApplyImageTimer.Elapsed += (sender, e) =>
            {
                RefreshClockImage();
            };
            ApplyImageTimer.Start();
            RefreshClockImage();
        }

        /// <summary>
        /// Same push logic as the system monitor, reading the clock output file instead.
        /// </summary>
        unsafe private void RefreshClockImage()
        {
            lock (_lockApplyImageTimer)
            {
                try
                {
                    //https://stackoverflow.com/questions/12727179/a-generic-error-occurred-in-gdi-when-saving-to-path
                    if (IsSQSDK)
                    {
                        if (File.Exists(LCDDisplayUtility.LCD_CLOCK_OUTPUT))
                        {
                            if (_handle == null)
                            {
                                return;
                            }
                            LCD_SynchronizeImage(_handle, LCDDisplayUtility.LCD_CLOCK_OUTPUT);
                        }
                        else
                        {
                            OneShotHandShake();
                        }
                    }
                    else
                    {
                        //read file use filestream,otherwise this file be used
                        if (File.Exists(LCDDisplayUtility.LCD_CLOCK_OUTPUT))
                        {
                            try
                            {
                                // Shared read access, as for the system file, because the clock
                                // renderer may be rewriting this file every second.
                                using (var fs = new FileStream(LCDDisplayUtility.LCD_CLOCK_OUTPUT, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (var ms = new MemoryStream())
                                {
                                    fs.CopyTo(ms);
                                    ms.Position = 0; // Reset the stream position to the start
                                    using (var image = System.Drawing.Image.FromStream(ms))
                                    {
                                        LCD_SynchronizeImage_CM((System.Drawing.Bitmap)image);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    lock (_lockApplyImageTimer)
                    {
                        if (ApplyImageTimer != null)
                        {
                            if (!ApplyImageTimerStopFlag)
                            {
                                ApplyImageTimer.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// showOnce is captured by the tick handler, so a show-once tile keeps counting on every
        /// tick until it ends itself.
        /// </summary>
        private void CreateApplyGameTileTimer(bool showOnce)
        {
            DisposeApplyImageTimer();
            StopVideoThread();
            ApplyImageTimer = new System.Timers.Timer();
            ApplyImageTimer.Interval = 500;
            ApplyImageTimer.AutoReset = false;
            ApplyImageTimerStopFlag = false;
            ApplyImageTimer.Elapsed += (sender, e) =>
            {
                RefreshGameTileImage(showOnce);
            };
            ApplyImageTimer.Start();
            RefreshGameTileImage(showOnce);
        }

        /// <summary>
        /// For a show-once tile each run adds 1, and the sixth disposes the pusher and restores the
        /// stored effect instead of pushing; with an immediate first run and at least 500 ms
        /// between later ones, that is roughly 2.5 seconds plus processing time. Pushes pass
        /// skipGameTileCommand true so the tile gets past the IsApplyGameTile gate.
        /// </summary>
        unsafe private void RefreshGameTileImage(bool showOnce)
        {
            lock (_lockApplyImageTimer)
            {
                try
                {
                    //https://stackoverflow.com/questions/12727179/a-generic-error-occurred-in-gdi-when-saving-to-path
                    if (showOnce)
                    {
                        GameTileElapsedSeconds += 1;
                        if (GameTileElapsedSeconds >= 6)
                        {
                            GameTileElapsedSeconds = 0;
                            DisposeApplyImageTimer();
                            // Restoring runs on the timer thread while _lockApplyImageTimer is
                            // still held; the new effect's first refresh re-enters that lock on
                            // the same thread.
                            LoadJSON();
                            Apply_CurrentEffect();
                            Apply_Brightness();
                            Apply_OnOff();
                            return;
                        }
                    }
                    if (IsSQSDK)
                    {
                        if (File.Exists(LCDDisplayUtility.LCD_GAME_TILE_OUTPUT))
                        {
                            if (_handle == null)
                            {
                                return;
                            }
                            // true lets the tile through even while IsApplyGameTile is set.
                            LCD_SynchronizeImage(_handle, LCDDisplayUtility.LCD_GAME_TILE_OUTPUT, true);
                        }
                        else
                        {
                            // Without a rendered tile yet, a handshake keeps the link in use until
                            // the producer writes the file.
                            OneShotHandShake();
                        }
                    }
                    else
                    {
                        //read file use filestream,otherwise this file be used
                        if (File.Exists(LCDDisplayUtility.LCD_GAME_TILE_OUTPUT))
                        {
                            try
                            {
                                using (var fs = new FileStream(LCDDisplayUtility.LCD_GAME_TILE_OUTPUT, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (var ms = new MemoryStream())
                                {
                                    fs.CopyTo(ms);
                                    ms.Position = 0; // Reset the stream position to the start
                                    using (var image = System.Drawing.Image.FromStream(ms))
                                    {
                                        // The CM tile push also skips the game-tile gate.
                                        LCD_SynchronizeImage_CM((System.Drawing.Bitmap)image, true);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    lock (_lockApplyImageTimer)
                    {
                        if (ApplyImageTimer != null)
                        {
                            if (!ApplyImageTimerStopFlag)
                            {
                                ApplyImageTimer.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pusher pattern for the event picture.
        /// </summary>
        private void CreateApplyOGHEventTimer()
        {
            DisposeApplyImageTimer();
            StopVideoThread();
            ApplyImageTimer = new System.Timers.Timer();
            ApplyImageTimer.Interval = 500;
            ApplyImageTimer.AutoReset = false;
            ApplyImageTimerStopFlag = false;
            ApplyImageTimer.Elapsed += (sender, e) =>
            {
                RefreshOGHEventImage();
            };
            ApplyImageTimer.Start();
            RefreshOGHEventImage();
        }

        /// <summary>
        /// Each run adds 1, and on the sixth, about 2.5 seconds after the first, the pusher is
        /// disposed and the screen returns to the persistent tile or to the stored effect. Pushes
        /// pass skipGameTileCommand true, so the event shows over a persistent tile.
        /// </summary>
        unsafe private void RefreshOGHEventImage()
        {
            lock (_lockApplyImageTimer)
            {
                try
                {
                    OGHEventElapsedSeconds += 1;
                    if (OGHEventElapsedSeconds >= 6)
                    {
                        OGHEventElapsedSeconds = 0;
                        // The pusher is disposed before restoring so the new effect's Create*Timer
                        // starts from a clean state.
                        DisposeApplyImageTimer();
                        if (IsApplyGameTile)
                        {
                            Apply_GameTile(1000, GameTilePath, GameTileName, false);
                        }
                        else
                        {
                            LoadJSON();
                            Apply_CurrentEffect();
                            Apply_Brightness();
                            Apply_OnOff();
                        }
                        return;
                    }
                    //https://stackoverflow.com/questions/12727179/a-generic-error-occurred-in-gdi-when-saving-to-path
                    if (IsSQSDK)
                    {
                        if (File.Exists(LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT))
                        {
                            if (_handle == null)
                            {
                                return;
                            }
                            // The event picture uses the same output path as the event clip
                            // frames.
                            LCD_SynchronizeImage(_handle, LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT, true);
                        }
                        else
                        {
                            OneShotHandShake();
                        }
                    }
                    else
                    {
                        //read file use filestream,otherwise this file be used
                        if (File.Exists(LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT))
                        {
                            try
                            {
                                using (var fs = new FileStream(LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (var ms = new MemoryStream())
                                {
                                    fs.CopyTo(ms);
                                    ms.Position = 0; // Reset the stream position to the start
                                    using (var image = System.Drawing.Image.FromStream(ms))
                                    {
                                        LCD_SynchronizeImage_CM((System.Drawing.Bitmap)image, true);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    lock (_lockApplyImageTimer)
                    {
                        if (ApplyImageTimer != null)
                        {
                            if (!ApplyImageTimerStopFlag)
                            {
                                ApplyImageTimer.Enabled = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region UpdateCurrentImage

        /// <summary>
        /// Stops and drops the producer; a tick already running still finishes, so its output file
        /// may be written after this returns.
        /// </summary>
        private void DisposeUpdateCurrentImageTimer()
        {
            if (UpdateCurrentImageTimer != null)
            {
                UpdateCurrentImageTimer.Stop();
                UpdateCurrentImageTimer = null;
            }
        }

        /// <summary>
        /// Sets CurrentImage to the first path and advances it once at once, so with [a, b, c] the
        /// first push shows b, then c, then a; with one path it stays on it. An empty list throws
        /// on paths[0] into Apply_Image's catch.
        /// </summary>
        private void RunUpdateCurrentImage(int interval, List<string> paths)
        {
            CurrentImage = paths[0];
            DisposeUpdateCurrentImageTimer();
            UpdateCurrentImageTimer = new System.Timers.Timer();
            // AutoReset stays at its default true, so the producer keeps firing every interval
            // until disposed.
            UpdateCurrentImageTimer.Interval = interval;
            UpdateCurrentImageTimer.Elapsed += (sender, e) =>
            {
                OnUpdateCurrentImageEvent(paths);
            };
            UpdateCurrentImageTimer.Start();
            OnUpdateCurrentImageEvent(paths);
        }

        /// <summary>
        /// Finds the current image and steps to the next, wrapping at the end; an image not in the
        /// list gives index -1, which becomes 0, the first entry.
        /// </summary>
        private void OnUpdateCurrentImageEvent(List<string> paths)
        {
            var imageIndex = paths.FindIndex(x => x == CurrentImage);
            imageIndex++;
            // With three paths, index 3 exceeds the last index 2 and wraps to 0.
            if (imageIndex > paths.Count - 1)
            {
                imageIndex = 0;
            }
            CurrentImage = paths[imageIndex];
        }

        /// <summary>
        /// Does not reset CurrentSystemMode, so a new list that contains the last mode shown
        /// continues from the mode after it.
        /// </summary>
        private void RunUpdateSystemMonitorCurrentImage(int interval, List<string> modes, string systemMonitorTheme)
        {
            DisposeUpdateCurrentImageTimer();
            UpdateCurrentImageTimer = new System.Timers.Timer();
            UpdateCurrentImageTimer.Interval = interval;
            UpdateCurrentImageTimer.Elapsed += (sender, e) =>
            {
                OnUpdateSystemMonitorCurrentImageEvent(modes, systemMonitorTheme);
            };
            UpdateCurrentImageTimer.Start();
            OnUpdateSystemMonitorCurrentImageEvent(modes, systemMonitorTheme);
        }

        /// <summary>
        /// Cycles like the slideshow: with [CPU, GPU, Ram] and current GPU it moves to Ram, and
        /// from Ram it wraps to CPU, then renders the chosen mode into the system output file.
        /// </summary>
        private void OnUpdateSystemMonitorCurrentImageEvent(List<string> modes, string systemMonitorTheme)
        {
            var imageMode = modes.FindIndex(x => x == CurrentSystemMode);
            imageMode++;
            if (imageMode > modes.Count - 1)
            {
                imageMode = 0;
            }
            CurrentSystemMode = modes[imageMode];

            // Rendering happens right after the mode changes, on the producer's thread through the
            // dispatcher.
            GetSystemThemeStyle(systemMonitorTheme, CurrentSystemMode);
        }

        /// <summary>
        /// Renders the clock now and then again at each interval.
        /// </summary>
        private void RunUpdateClockCurrentImage(int interval, string clockTheme)
        {
            DisposeUpdateCurrentImageTimer();
            UpdateCurrentImageTimer = new System.Timers.Timer();
            UpdateCurrentImageTimer.Interval = interval;
            UpdateCurrentImageTimer.Elapsed += (sender, e) =>
            {
                OnUpdateClockCurrentImageEvent(clockTheme);
            };
            UpdateCurrentImageTimer.Start();
            OnUpdateClockCurrentImageEvent(clockTheme);
        }

        /// <summary>
        /// Each call reads the current time, so the interval sets how often the picture changes.
        /// </summary>
        private void OnUpdateClockCurrentImageEvent(string clockTheme)
        {
            GetClockThemeStyle(clockTheme);
        }

        /// <summary>
        /// Renders the tile now and at every interval from the path and name captured here.
        /// </summary>
        private void RunUpdateGameTileCurrentImage(int interval, string gameTilePath, string appFriendlyName)
        {
            DisposeUpdateCurrentImageTimer();
            UpdateCurrentImageTimer = new System.Timers.Timer();
            UpdateCurrentImageTimer.Interval = interval;
            UpdateCurrentImageTimer.Elapsed += (sender, e) =>
            {
                OnUpdateGameTileCurrentImageEvent(gameTilePath, appFriendlyName);
            };
            UpdateCurrentImageTimer.Start();
            OnUpdateGameTileCurrentImageEvent(gameTilePath, appFriendlyName);
        }

        private void OnUpdateGameTileCurrentImageEvent(string gameTilePath, string appFriendlyName)
        {
            GetGameTileStyle(gameTilePath, appFriendlyName);
        }

        /// <summary>
        /// Renders the event picture now and at every interval.
        /// </summary>
        private void RunUpdateOGHEventCurrentImage(int interval, LCDOGHEvent lcdOGHeEventMode)
        {
            DisposeUpdateCurrentImageTimer();
            UpdateCurrentImageTimer = new System.Timers.Timer();
            UpdateCurrentImageTimer.Interval = interval;
            UpdateCurrentImageTimer.Elapsed += (sender, e) =>
            {
                OnUpdateOGHEventCurrentImageEvent(lcdOGHeEventMode);
            };
            UpdateCurrentImageTimer.Start();
            OnUpdateOGHEventCurrentImageEvent(lcdOGHeEventMode);
        }

        private void OnUpdateOGHEventCurrentImageEvent(LCDOGHEvent lcdOGHeEventMode)
        {
            GetOGHEventStyle(lcdOGHeEventMode);
        }
        #endregion

        #region Video Thread

        /// <summary>
        /// Only clears the flag; it does not wait for the thread, so the current frame may still be
        /// pushed after this returns. Does nothing while no thread has ever been created.
        /// </summary>
        private void StopVideoThread()
        {
            if (VideoThread != null)
            {
                VideoIsPlaying = false;
            }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Status values returned by the CMSDK_* imports; the results of CMSDK_init and
        /// CMSDK_stopDisplayCtrl are the ones checked.
        /// </summary>
        public enum CM_STATUS_CODE : ushort
        {
            CM_SUCCESS = 0,
            CM_ERROR = 1,
            CM_FILE_NOT_FOUND = 2,
            CM_INVALID_ARGUMENT = 3,
        };

        public enum DEVICE_CALLBACK_EVENT_ID : ushort  // event id
        {
            CM_PLUGGEDIN = 1, // device is plugged
            CM_UNPLUGGED = 2, // device is unplugged
        };

        public enum DEVICE_TYPE_ID : ushort // device type
        {
            CM_RGB_CONTROLLER = 1, // rgb controller, include graphic card and main board
            CM_LIQUID_COOLER = 2,   // liquid cooler radiator
        };

        public enum UPGRADE_DEVICE_EVENT_ID : ushort  // event id
        {
            CM_UPGRADE_SUCCESS = 0, // upgrade firmware successful
            CM_UPGRADE_PROGRESS = 1, // upgrade firmware progress
            CM_UPGRADE_UNKNOWN_ERROR = 2, // unknown error
            CM_UPGRADE_NOT_FIND_DEVICE_ERROR = 3, // not find specified device
            CM_UPGRADE_INVALID_FORMAT_ERROR = 4, // invalid firmware file format or file path 
        };

        public enum UPGRADE_ANIMATIONS : byte
        {
            CM_BOOT_MODE = 0,
            CM_CUSTOM_MODE = 1,
        };

        /// <summary>
        /// CMDeviceCallback is what CMSDK_init receives; the other two delegate types match the
        /// firmware and animation upgrade callbacks.
        /// </summary>
        public delegate void CMDeviceCallback(ref CMDevice dev, DEVICE_CALLBACK_EVENT_ID eventId);
        public delegate void CMFirmwareUpgradeCallback(ref CMDevice dev, UPGRADE_DEVICE_EVENT_ID eventId, int upgradeProgress);
        public delegate void CMUpdateDeviceAnimationsCallback(UPGRADE_ANIMATIONS upgradeMode, UPGRADE_DEVICE_EVENT_ID eventId, int upgradeProgress);

        #endregion

        #region import dll CM_SDK\CMDeviceCtrlSDK.dll

        /// <summary>
        /// CMSDK_init must succeed before other CM calls; the resume path calls CMSDK_exit first
        /// and then retries init.
        /// </summary>
        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_init(CMDeviceCallback callback);

        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern void CMSDK_exit();

        /// <summary>
        /// Takes a raw frame buffer and its size in bytes; LCD_SynchronizeImage_CM passes 460800
        /// bytes of RGB565.
        /// </summary>
        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_displayCtrlSSRSendVideotFrame(int devId, byte[] data, uint size);

        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_displayCtrlSSRSendStillImage(int devId, string filePath, int rotation);

        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_displayCtrlSSRSendGIF(int devId, string filePath, int rotation);

        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_displayCtrlSSRSendVideoFile(int devId, string filePath, int rotation);

        /// <summary>
        /// turnOn true shows the display and false turns it off; Apply_OnOff and Apply_Sleep use
        /// it.
        /// </summary>
        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_setDisplayCtrlMode(int devId, bool turnOn);

        /// <summary>
        /// Brightness as a byte; Apply_Brightness passes 0 to 100 unchanged on this path.
        /// </summary>
        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_setDisplayCtrlBrightness(int devId, byte brightness);

        /// <summary>
        /// Apply_Boot uses CM_BOOT_MODE with the file path and a stored callback.
        /// </summary>
        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_upgradeDeviceAnimations(int devId, UPGRADE_ANIMATIONS animationMode, string filePath, CMUpdateDeviceAnimationsCallback upgradeCallback);

        /// <summary>
        /// Must return success before Apply_Boot starts the animation upload.
        /// </summary>
        [DllImport(CM_DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern CM_STATUS_CODE CMSDK_stopDisplayCtrl(int devId);

        #endregion

        #region Initialze

        /// <summary>
        /// Starts file tracing to LCDDisplayHelper_.log under the local application data folder;
        /// any failure is swallowed and the app runs on without a log.
        /// </summary>
        private static void InitializeLog()
        {
            try
            {

                var fileName = "LCDDisplayHelper";
                fileName = $"{fileName}_.log";

                string basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                IXVEVO.Omen.Core.Logger.OMENLogConfig.Instance.StartTracing(IXVEVO.Omen.Core.Logger.OMENTrace.Log, basePath, "OGH", fileName, 30, false, false);
                OMENEventSource.Log.Info("LCDDisplayHelper log Start");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Picks the JPEG encoder and creates a one-slot parameter array; the clip loops fill slot
        /// 0 with quality 100 before each save.
        /// </summary>
        private void InitialCodecInfo()
        {
            ImageCodecInfo = GetEncoderInfo("image/jpeg");//jpeg
            ImageEncoder = System.Drawing.Imaging.Encoder.Quality;//Quality
            ImageEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
        }

        /// <summary>
        /// Linear search of the installed GDI+ encoders by MIME type; returns null when none
        /// matches.
        /// </summary>
        private System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            System.Drawing.Imaging.ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                {
                    return encoders[j];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads profilelcdsettings.json and, only if it exists, copies its mode, on/off,
        /// brightness and rotation into the current properties and reloads fantype.json. A missing
        /// profile leaves every current value as it was.
        /// </summary>
        private void LoadJSON()
        {
            OMENEventSource.Log.Info($"LCDDisplayHelper LoadJSON");
            var profileSettingPath= Path.Combine(LCDDisplayUtility.GetShareFolder(), "profilelcdsettings.json");
            if (File.Exists(profileSettingPath))
            {
                // TypeNameHandling None keeps the JSON's type hints from choosing the object type;
                // the target type is fixed here.
                LCDProfileSetting = (LCDProfileSetting)JsonConvert.DeserializeObject(File.ReadAllText(profileSettingPath), typeof(LCDProfileSetting), new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None
                });

                LCDCurrentModeId = LCDProfileSetting.LCDCurrentModeId;
                LCDCurrentOnOff = LCDProfileSetting.LCDOnOff;
                LCDCurrentBrightness = LCDProfileSetting.LCDBrightness;
                LCDCurrentRotation = LCDProfileSetting.LCDRotation;

                var fanPath = Path.Combine(LCDDisplayUtility.GetShareFolder(), "fantype.json");
                // fantype.json is read whenever the profile exists; its list order defines the N
                // in Fan_N modes.
                DTFanCollection = (ObservableCollection<FanSettingsDT>)JsonConvert.DeserializeObject(File.ReadAllText(fanPath), typeof(ObservableCollection<FanSettingsDT>), new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None
                });
            }
        }

        /// <summary>
        /// Normalises both paths and appends a backslash to the base, so for base C:\Share only
        /// paths below it match: C:\Share\a passes, while C:\Share2\a, C:\Share\..\x and C:\Share
        /// itself fail. Case is ignored.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string baseFolder)
        {
            var root = Path.GetFullPath(baseFolder).TrimEnd('\\') + "\\";
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Receive

        /// <summary>
        /// The command pipe's name ends with the session id, so each Windows session has its own
        /// server. The performance pipe has a fixed name and is created on a pool thread, after
        /// which GPU, CPU and fan monitoring are registered with an argument of 1000.
        /// </summary>
        public void InitialPipe()
        {
            OMENEventSource.Log.Info($"LCDDisplayHelper InitialPipe");
            _pipeServer = new PipeServerV3("IXVEVO.Omen.Background.LCDDisplayHelper" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg, false, null, 3);
            _pipeServer.StartServer();
            OMENEventSource.Log.Info($"LCDDisplayHelper InitialPipe start with string IXVEVO.Omen.Background.LCDDisplayHelper" + Process.GetCurrentProcess().SessionId.ToString());
            Task.Factory.StartNew(() =>
            {
                // Created only when the field is still null, so a second call does not start a
                // second performance server.
                if (_pipeServer_PerformanceMonitor == null)
                {
                    _pipeServer_PerformanceMonitor = new PipeServerV3("IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", ReceiveMsg_PerformanceMonitor, false, null, 3);
                    _pipeServer_PerformanceMonitor.StartServer();
                    OMENEventSource.Log.Info($"LCDDisplayHelper InitialPipe start with string IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor" + Process.GetCurrentProcess().SessionId.ToString());
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE, 1000);
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE, 1000);
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor", PerformanceMonitorRegisterType.FAN_DT, 1000);
                }
            });
        }

        /// <summary>
        /// Dispatches pipe commands by FuncType. Display changes are skipped while a persistent
        /// game tile is active or a boot download runs, file housekeeping runs on pool threads, and
        /// every error is logged so the handler never throws back into the pipe server.
        /// </summary>
        private void ReceiveMsg(object obj)
        {
            OMENEventSource.Log.Info($"LCDDisplayHelper ReceiveMsg");
            try
            {
                // An object that is not a PerseusRevMsg makes this cast throw, which the outer
                // catch logs.
                var arg = (PerseusRevMsg)obj;
                if (arg == null)
                {
                    return;
                }
                // Enum.GetName yields null for an unknown FuncType, so the log line shows an empty
                // name and the switch matches no case.
                OMENEventSource.Log.Info("LCDDisplayHelper LCDDisplayCommand: " + Enum.GetName(typeof(LCDDisplayCommand), arg.FuncType));
                var type = (LCDDisplayCommand)arg.FuncType;
                switch (type)
                {
                    case LCDDisplayCommand.ApplyCurrent:
                        {
                            LoadJSON();
                            // With a persistent tile only the tile and brightness are reapplied;
                            // the stored effect stays hidden.
                            if (IsApplyGameTile)
                            {
                                Apply_GameTile(1000, GameTilePath, GameTileName, false);
                                Apply_Brightness();
                            }
                            else
                            {
                                Apply_CurrentEffect();
                                Apply_Brightness();
                                Apply_OnOff();
                            }
                        }
                        break;
                    // Resume, unlock and session-change events all rebuild the device connection
                    // before reapplying the display.
                    case LCDDisplayCommand.Resume:
                    case LCDDisplayCommand.UserUnlock:
                    case LCDDisplayCommand.SessionUnlock:
                    case LCDDisplayCommand.RequestSessionChange:
                        {
                            OMENEventSource.Log.Info($"LCDDisplayCommand.Resume start");
                            // Stops clip playback and both timers, then waits one second before
                            // reloading the profile and reconnecting.
                            StopVideoThread();
                            DisposeApplyImageTimer();
                            DisposeUpdateCurrentImageTimer();
                            Thread.Sleep(1000);
                            LoadJSON();
                            if (IsSQSDK)
                            {
                                // Up to 300 reopen attempts one second apart, about five minutes;
                                // giving up returns without restoring the display.
                                var retryCount = 0;
                                while (!ReInitialLCD())
                                {
                                    Thread.Sleep(1000);
                                    retryCount++;
                                    if(retryCount >= 300)
                                    {
                                        return;
                                    }
                                }
                                OMENEventSource.Log.Info($"LCDDisplayCommand.Resume SDK ReInitialLCD");
                                retryCount = 0;
                                // After reopening, handshakes are retried under the same limit of
                                // 300 one-second attempts.
                                while (!RetryHandShake())
                                {
                                    Thread.Sleep(1000);
                                    retryCount++;
                                    if (retryCount >= 300)
                                    {
                                        return;
                                    }
                                }
                                OMENEventSource.Log.Info($"LCDDisplayCommand.Resume RetryHandShake");
                            }
                            else
                            {
                                try
                                {
                                    // The CM SDK is shut down and restarted; an exception from
                                    // exit is logged and the restart still goes ahead after one
                                    // second.
                                    CMSDK_exit();
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayCommand.Resume SDK CMSDK_exit ex:" + ex.ToString());
                                }
                                OMENEventSource.Log.Info($"LCDDisplayCommand.Resume SDK CMSDK_exit");
                                Thread.Sleep(1000);
                                var retryCount_CM = 0;
                                var result_CM = false;
                                while (!result_CM)
                                {
                                    try
                                    {
                                        // A new callback is created for each init attempt and kept
                                        // in _deviceCallback, so the delegate the SDK holds stays
                                        // reachable.
                                        _deviceCallback = new CMDeviceCallback(CMDevice_NotifyEvent);
                                        result_CM = (CMSDK_init(_deviceCallback) == CM_STATUS_CODE.CM_SUCCESS);
                                    }
                                    catch(Exception ex)
                                    {
                                        result_CM = false;
                                        OMENEventSource.Log.Error($"LCDDisplayCommand.Resume SDK CMSDK_init ex:" + ex.ToString());
                                    }
                                    Thread.Sleep(1000);
                                    retryCount_CM++;
                                    // Gives up after 300 attempts, about five minutes, without
                                    // restoring the display.
                                    if (retryCount_CM >= 300)
                                    {
                                        return;
                                    }
                                }
                                OMENEventSource.Log.Info($"LCDDisplayCommand.Resume SDK retryCount_CM");
                            }
                            // After reconnecting, the persistent tile or the stored effect is
                            // shown again.
                            if (IsApplyGameTile)
                            {
                                Apply_GameTile(1000, GameTilePath, GameTileName, false);
                                Apply_Brightness();
                            }
                            else
                            {
                                Apply_CurrentEffect();
                                Apply_Brightness();
                                Apply_OnOff();
                            }
                            OMENEventSource.Log.Info($"LCDDisplayCommand.Resume end");
                        }
                        break;
                    // Sleep stops everything and blanks the screen through Apply_Sleep.
                    case LCDDisplayCommand.Sleep:
                        {
                            StopVideoThread();
                            StopHandShakeTimer();
                            DisposeApplyImageTimer();
                            DisposeUpdateCurrentImageTimer();
                            Apply_Sleep();
                        }
                        break;
                    // ManualSleep only stops producers, pushers and clip playback, leaving the
                    // last frame that was sent on screen.
                    case LCDDisplayCommand.ManualSleep:
                        {
                            StopVideoThread();
                            StopHandShakeTimer();
                            DisposeApplyImageTimer();
                            DisposeUpdateCurrentImageTimer();
                        }
                        break;
                    // The clip starts only without a persistent tile, but when a path is given the
                    // current-folder cleanup runs either way.
                    case LCDDisplayCommand.GIF:
                        {
                            // A null SendParameter makes DeserializeObject throw, which the outer
                            // catch logs.
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var rtrPath = pp.CurrentSourcePath;
                            var currentList = pp.CurrentSourcePathList;
                            var sourceFolderCleanPath = pp.SourceFolderCleanPath;
                            var fps = pp.CurrentFPS;
                            if (rtrPath != null)
                            {
                                if (!IsApplyGameTile)
                                {
                                    Apply_GIF(rtrPath, fps);
                                }
                                try
                                {
                                    CurrentFolderClean(sourceFolderCleanPath, currentList);
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper Apply_GIF CurrentFolderClean ex: " + ex.ToString());
                                }
                            }
                        }
                        break;
                    // Same handling as GIF, for video files.
                    case LCDDisplayCommand.Video:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var rtrPath = pp.CurrentSourcePath;
                            var currentList = pp.CurrentSourcePathList;
                            var sourceFolderCleanPath = pp.SourceFolderCleanPath;
                            var fps = pp.CurrentFPS;
                            if (rtrPath != null)
                            {
                                if (!IsApplyGameTile)
                                {
                                    Apply_Video(rtrPath, fps);
                                }
                                try
                                {
                                    CurrentFolderClean(sourceFolderCleanPath, currentList);
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Video CurrentFolderClean ex: " + ex.ToString());
                                }
                            }
                        }
                        break;
                    // Slideshow: the duration arrives in seconds and becomes milliseconds, so "3"
                    // gives 3000; a null list skips both showing and cleaning.
                    case LCDDisplayCommand.Image:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var currentList = pp.CurrentSourcePathList;
                            var sourceFolderCleanPath = pp.SourceFolderCleanPath;
                            var duratoin = Convert.ToInt32(pp.SlideShowDuration) * 1000;
                            if (currentList != null)
                            {
                                if (!IsApplyGameTile)
                                {
                                    Apply_Image(duratoin, currentList);
                                }
                                try
                                {
                                    CurrentFolderClean(sourceFolderCleanPath, currentList);
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper Apply_Image CurrentFolderClean ex: " + ex.ToString());
                                }
                            }
                        }
                        break;
                    // The system monitor needs a mode list; a theme name that matches none of the
                    // four themes renders nothing.
                    case LCDDisplayCommand.System:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var modeList = pp.CurrentSystemMonitorModeList;
                            var systemMonitorTheme = pp.CurrentSystemMonitorTheme;
                            var duration = Convert.ToInt32(pp.SystemMonitorDuration) * 1000;
                            if (modeList != null)
                            {
                                if (!IsApplyGameTile)
                                {
                                    Apply_SystemMonitor(duration, modeList, systemMonitorTheme);
                                }
                            }
                        }
                        break;
                    // The clock re-renders every 1000 ms whatever the sender asks for, and needs a
                    // theme name to start.
                    case LCDDisplayCommand.Clock:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var clockTheme = pp.CurrentClockTheme;
                            var duration = 1 * 1000;
                            if (clockTheme != null)
                            {
                                if (!IsApplyGameTile)
                                {
                                    Apply_Clock(duration, clockTheme);
                                }
                            }
                        }
                        break;
                    // Only stores the angle; it takes effect on the next rendered or decoded
                    // frame, not on the frame already on screen.
                    case LCDDisplayCommand.Angle:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var rotation = pp.LCDCurrentRotation;
                            LCDCurrentRotation = rotation;
                        }
                        break;
                    // Stored and applied at once; a later LoadJSON replaces it with the profile
                    // value.
                    case LCDDisplayCommand.Brightness:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var brightness = pp.LCDCurrentBrightness;
                            LCDCurrentBrightness = brightness;
                            Apply_Brightness();
                        }
                        break;
                    // Stored and applied; turning on reloads the profile inside Apply_OnOff.
                    case LCDDisplayCommand.OnOff:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var onoff = pp.LCDCurrentOnOff;
                            LCDCurrentOnOff = onoff;
                            Apply_OnOff();
                        }
                        break;
                    // An open game with a non-empty tile path shows the tile: showOnce keeps
                    // IsApplyGameTile false so the stored effect returns after the tile's run,
                    // otherwise the tile stays until the game closes. Closing clears the flag and
                    // restores the stored effect unless a boot download is running.
                    case LCDDisplayCommand.GameTile:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var isGameClosed = pp.CurrentGameClosed;
                            if (!isGameClosed)
                            {
                                var gameTilePath = pp.CurrentSourcePath;
                                // Path and name are stored even when the path is empty, and later
                                // restores use the stored values.
                                GameTilePath = pp.CurrentSourcePath;
                                GameTileName = pp.CurrentGameFriendlyName;
                                var showOnce = pp.CurrentGameShowOnce;
                                if (!string.IsNullOrEmpty(gameTilePath))
                                {
                                    // A show-once tile leaves IsApplyGameTile false, so ordinary
                                    // effects and commands are not blocked while it is visible.
                                    IsApplyGameTile = !showOnce;
                                    if (!IsApplyBooting)
                                    {
                                        Apply_GameTile(1000, gameTilePath, GameTileName, showOnce);
                                    }
                                }
                            }
                            else
                            {
                                IsApplyGameTile = false;
                                if (!IsApplyBooting)
                                {
                                    LoadJSON();
                                    Apply_CurrentEffect();
                                    Apply_Brightness();
                                    Apply_OnOff();
                                }
                            }
                        }
                        break;
                    case LCDDisplayCommand.OGHEvent:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var lcdOGHeEventMode = pp.CurrentOGHEvent;
                            // None is ignored; every other event value goes to Apply_OGHEvent,
                            // which does nothing for values it has no picture or clip for.
                            if (lcdOGHeEventMode != LCDOGHEvent.None)
                            {
                                Apply_OGHEvent(1000, lcdOGHeEventMode);
                            }
                        }
                        break;
                    // Runs on a pool thread because Apply_Boot holds _lock through the native
                    // download; the power-on folder cleanup follows once Apply_Boot returns, which
                    // is before its reconnect task ends.
                    case LCDDisplayCommand.PowerOnAnimation:
                        {
                            var pp = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string);
                            var path = pp.CurrentSourcePath;
                            var currentList = pp.CurrentSourcePathList;
                            var sourceFolderCleanPath = pp.SourceFolderCleanPath;
                            if (path != null)
                            {
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        OMENEventSource.Log.Info($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.PowerOnAnimation");
                                        Apply_Boot(path);
                                        PowerOnCurrentFolderClean(sourceFolderCleanPath, currentList);
                                    }
                                    catch (Exception ex)
                                    {
                                        OMENEventSource.Log.Error($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.PowerOnAnimation ex: " + ex.ToString());
                                    }
                                });
                            }
                        }
                        break;
                    // Deletes the given directory tree only when it exists and lies strictly
                    // inside the share folder, as decided by IsPathInsideFolder.
                    case LCDDisplayCommand.Delete:
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    OMENEventSource.Log.Info($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.Delete");
                                    // SendParameter is parsed inside the task, so a malformed
                                    // parameter is logged there rather than by the outer catch.
                                    DirectoryInfo di = new DirectoryInfo(Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string).CurrentSourcePath);
                                    if (di.Exists && IsPathInsideFolder(di.FullName, LCDDisplayUtility.SHARE_FOLDER))
                                    {
                                        Directory.Delete(di.FullName, true);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.Delete ex: " + ex.ToString());
                                }
                            });
                        }
                        break;
                    // For the effect item at SourceFolderCleanPath, deletes image, GIF and video
                    // source files that the item does not list; files that fail to delete are
                    // skipped.
                    case LCDDisplayCommand.SourceFolderClean:
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    OMENEventSource.Log.Info($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.SourceFolderClean");
                                    var path = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string).SourceFolderCleanPath;
                                    if (File.Exists(path))
                                    {
                                        var effectItem = (LCDEffectItem)JsonConvert.DeserializeObject(File.ReadAllText(path), typeof(LCDEffectItem), new JsonSerializerSettings
                                        {
                                            TypeNameHandling = TypeNameHandling.None
                                        });
                                        // Trailing backslashes are trimmed on both sides; the
                                        // comparison is otherwise exact and case-sensitive.
                                        var imageList = effectItem.ImageList.Select(x => x.SourcePath.TrimEnd('\\')).ToList();
                                        new List<string>(Directory.GetFiles(LCDDisplayUtility.GetSourceFolder(effectItem.LCDEffectItemId, LCDEffectMode.Image))).Select(x => x.TrimEnd('\\')).ToList().ForEach(x =>
                                        {
                                            try
                                            {
                                                if (!imageList.Contains(x))
                                                {
                                                    File.Delete(x);
                                                }
                                            }
                                            catch
                                            {
                                                //file be locked
                                            }
                                        });
                                        // The GIF folder is cleaned against the item's GIF list in
                                        // the same way.
                                        var gifList = effectItem.GIFList.Select(x => x.SourcePath.TrimEnd('\\')).ToList();
                                        new List<string>(Directory.GetFiles(LCDDisplayUtility.GetSourceFolder(effectItem.LCDEffectItemId, LCDEffectMode.GIF))).Select(x => x.TrimEnd('\\')).ToList().ForEach(x =>
                                        {
                                            try
                                            {
                                                if (!gifList.Contains(x))
                                                {
                                                    File.Delete(x);
                                                }
                                            }
                                            catch
                                            {
                                                //file be locked
                                            }
                                        });
                                        // The video folder is cleaned against the item's video
                                        // list in the same way.
                                        var videoList = effectItem.VideoList.Select(x => x.SourcePath.TrimEnd('\\')).ToList();
                                        new List<string>(Directory.GetFiles(LCDDisplayUtility.GetSourceFolder(effectItem.LCDEffectItemId, LCDEffectMode.Video))).Select(x => x.TrimEnd('\\')).ToList().ForEach(x =>
                                        {
                                            try
                                            {
                                                if (!videoList.Contains(x))
                                                {
                                                    File.Delete(x);
                                                }
                                            }
                                            catch
                                            {
                                                //file be locked
                                            }
                                        });
                                    }
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.SourceFolderClean ex: " + ex.ToString());
                                }
                            });
                        }
                        break;
                    // Power-on variant: cleans only the image and GIF source folders of the
                    // power-on tree.
                    case LCDDisplayCommand.PowerOnSourceFolderClean:
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    OMENEventSource.Log.Info($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.PowerOnSourceFolderClean");
                                    var path = Newtonsoft.Json.JsonConvert.DeserializeObject<LCDSendParameter>(arg.SendParameter as string).SourceFolderCleanPath;
                                    if (File.Exists(path))
                                    {
                                        var effectItem = (LCDEffectItem)JsonConvert.DeserializeObject(File.ReadAllText(path), typeof(LCDEffectItem), new JsonSerializerSettings
                                        {
                                            TypeNameHandling = TypeNameHandling.None
                                        });
                                        var imageList = effectItem.ImageList.Select(x => x.SourcePath.TrimEnd('\\')).ToList();
                                        new List<string>(Directory.GetFiles(LCDDisplayUtility.GetPowerOnSourceFolder(effectItem.LCDEffectItemId, LCDEffectMode.Image))).Select(x => x.TrimEnd('\\')).ToList().ForEach(x =>
                                        {
                                            try
                                            {
                                                if (!imageList.Contains(x))
                                                {
                                                    File.Delete(x);
                                                }
                                            }
                                            catch
                                            {
                                                //file be locked
                                            }
                                        });
                                        var gifList = effectItem.GIFList.Select(x => x.SourcePath.TrimEnd('\\')).ToList();
                                        new List<string>(Directory.GetFiles(LCDDisplayUtility.GetPowerOnSourceFolder(effectItem.LCDEffectItemId, LCDEffectMode.GIF))).Select(x => x.TrimEnd('\\')).ToList().ForEach(x =>
                                        {
                                            try
                                            {
                                                if (!gifList.Contains(x))
                                                {
                                                    File.Delete(x);
                                                }
                                            }
                                            catch
                                            {
                                                //file be locked
                                            }
                                        });
                                    }
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.PowerOnSourceFolderClean ex: " + ex.ToString());
                                }
                            });
                        }
                        break;
                    // Keeps the boot, sleep and theme folders plus one folder per configured
                    // effect id and deletes every other subfolder of the share folder; the first
                    // failed delete stops the loop through the outer catch.
                    case LCDDisplayCommand.CloseApp:
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    OMENEventSource.Log.Info($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.CloseApp");
                                    var keepOnlyList = new List<string>() { "boot", "sleep", "theme" };
                                    foreach (var item in LCDDisplayUtility.GetLCDConfiguredEffectItemList())
                                    {
                                        keepOnlyList.Add(item.LCDEffectItemId);
                                    }
                                    var directories = Directory.GetDirectories(LCDDisplayUtility.SHARE_FOLDER);
                                    foreach (var directory in directories)
                                    {
                                        var folderName = new DirectoryInfo(directory).Name;
                                        // Folder names are compared exactly and case-sensitively
                                        // with the keep list.
                                        if (!keepOnlyList.Contains(folderName))
                                        {
                                            Directory.Delete(directory, true);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error($"LCDDisplayHelper ReceiveMsg LCDDisplayCommand.CloseApp ex: " + ex.ToString());
                                }
                            });
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper receive msg " + ex.ToString());
            }
        }

        /// <summary>
        /// Each performance message is deserialized on the UI dispatcher and copied into the
        /// matching field; the theme renderers read those fields on the dispatcher too, so reads
        /// and writes never overlap. Other message types are ignored.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;
            if (message.FuncType == (int)PerformanceMonitorRegisterType.GPU_SIMPLE)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple gpu_Perf_Data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, gpu_Perf_Data);
                });
            }
            else if(message.FuncType == (int)PerformanceMonitorRegisterType.CPU_SIMPLE)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple cpu_Perf_Data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, cpu_Perf_Data);
                });
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.FAN_DT)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Fan fan_Perf_Data = JsonConvert.DeserializeObject<PerformanceMonitorData_Fan>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Fan(ref _fan_Perf_Data, fan_Perf_Data);
                });
            }
        }

        /// <summary>
        /// Pipe servers are kept in fields so they stay alive for the life of the app.
        /// </summary>
        private PipeServer _pipeServer = null;
        private PipeServer _pipeServer_PerformanceMonitor = null;

        /// <summary>
        /// Latest GPU, CPU and fan readings; written only through the dispatcher in
        /// ReceiveMsg_PerformanceMonitor and read by the theme renderers.
        /// </summary>
        private PerformanceMonitorData_Simple _gpu_Perf_Data;
        private PerformanceMonitorData_Simple _cpu_Perf_Data;
        private PerformanceMonitorData_Fan _fan_Perf_Data;
        #endregion

        #region Stream Rap

        /// <summary>
        /// Renders one 480 × 480 monitor frame on the UI thread: picks the theme's XAML style,
        /// fills an LCDThemeItem for the mode, lays out a ContentControl off-screen, renders it at
        /// 96 dpi and saves it as a quality-100 JPEG to the system output file, rotated by the
        /// encoder. Theme and mode are matched by enum name; an unknown theme writes nothing.
        /// </summary>
        private void GetSystemThemeStyle(string systemMonitorTheme, string systemMonitorMode)
        {
            if (systemMonitorTheme == LCDSystemMonitorTheme.Classic.ToString())
            {
                try
                {
                    // Dispatcher.Invoke is needed because WPF controls and resources must be
                    // created and rendered on the UI thread; the producer thread waits until the
                    // file is written.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["ClassicThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        // The defaults show "--" so a mode without data still renders
                        // placeholders.
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            Usage = 0,
                            MenuFontSize = 140,
                            MenuPercentage = "--",
                            MenuDescriptionFontSize = 40,
                            MenuDetail = "--",
                            MenuDetailFontSize = 70,
                        };
                        if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                        {
                            lcdThemeItem.Usage = _cpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_CPU_Utilization;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            // A temperature of -1 shows as "--", giving "--°C", while 54 gives
                            // "54°C".
                            lcdThemeItem.MenuDetail = (_cpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                        {
                            lcdThemeItem.Usage = _gpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_GpuUsage;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = (_gpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                        {
                            // RAM has no temperature line, so MenuDetailVisibility keeps its
                            // default.
                            var ramUsageInt = LCDDisplayUtility.GetRamData();
                            lcdThemeItem.Usage = ramUsageInt;
                            // RAM -1 shows "--" and 37 shows "37%".
                            lcdThemeItem.MenuPercentage = ramUsageInt.ToString() == "-1" ? "--" : ramUsageInt.ToString() + "%";
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_RAMUTILIZATION;
                        }
                        else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                        {
                            // Fan modes look like Fan_N and are matched with Contains; unless
                            // Split('_') yields exactly two parts, only the fan style changes and
                            // the defaults render.
                            style = System.Windows.Application.Current.Resources["ClassicThemeStyle_GPU_FAN"] as Style;
                            contentControl.Style = style;
                            var fanmodes = CurrentSystemMode.Split('_');
                            if (fanmodes.Count() == 2)
                            {
                                // N indexes both DTFanCollection and the speed list, so it must be
                                // valid for both.
                                int fanIndex = Convert.ToInt32(fanmodes[1]);
                                lcdThemeItem.MenuFontSize = 45;
                                lcdThemeItem.MenuDescriptionFontSize = 40;
                                lcdThemeItem.MenuDetailFontSize = 40;
                                lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                                lcdThemeItem.MenuDetail = "RPM";
                                lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                                if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                                {
                                    // The speed reading times 100 gives RPM, and Usage is RPM as a
                                    // share of 10000: a reading of 25 gives 2500 RPM and Usage 25.
                                    int rpm_Fan = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                    lcdThemeItem.Usage = rpm_Fan * 100 / 10000;
                                    lcdThemeItem.MenuDescription = rpm_Fan.ToString();
                                }
                                else
                                {
                                    lcdThemeItem.Usage = 0;
                                    lcdThemeItem.MenuDescription = "--";
                                }
                                // The fan type swaps in a GPU, CPU or shared Other style; PCH, AUX
                                // and OTHER all use the Other style.
                                if (DTFanCollection[fanIndex].FanType == FanType.Gpu)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["ClassicThemeStyle_GPU_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.Cpu)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["ClassicThemeStyle_CPU_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.PCH)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["ClassicThemeStyle_Other_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.AUX)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["ClassicThemeStyle_Other_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.OTHER)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["ClassicThemeStyle_Other_FAN"] as Style;
                                }
                            }
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                        {
                            // Storage uses its own style and a list of per-disk items instead of a
                            // single percentage.
                            var style_Storage = System.Windows.Application.Current.Resources["ClassicThemeStyle_Storage"] as Style;
                            contentControl.Style = style_Storage;
                            lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_STORAGE;
                        }
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        // Measure, Arrange and UpdateLayout size the control to 480 × 480 without
                        // a window, which RenderTargetBitmap needs before drawing it.
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        // Pbgra32 at 96 dpi gives a bitmap of exactly 480 × 480 pixels.
                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);
                        renderTargetBitmap.Render(contentControl);

                        // FileMode.Create truncates the previous frame; the CM reader opens the
                        // file with shared access and so may catch it mid-write.
                        var fileStream = new FileStream(LCDDisplayUtility.LCD_SYSTEM_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        // Rotation is applied by the JPEG encoder; angles other than 0, 90, 180
                        // and 270 leave it at its default.
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetSystemThemeStyle ex: " + ex.ToString());
                }
            }
            else if (systemMonitorTheme == LCDSystemMonitorTheme.BloodTank.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // BloodTank follows the same flow with a 120-point main font.
                        var style = System.Windows.Application.Current.Resources["BloodTankThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            Usage = 0,
                            MenuFontSize = 120,
                            MenuPercentage = "--",
                            MenuDescriptionFontSize = 40,
                            MenuDetail = "--",
                            MenuDetailFontSize = 70,
                        };
                        if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                        {
                            lcdThemeItem.Usage = _cpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_CPU_Utilization;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            // The °C suffix is appended in both cases, so an unknown temperature
                            // reads "--°C".
                            lcdThemeItem.MenuDetail = (_cpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                        {
                            lcdThemeItem.Usage = _gpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_GpuUsage;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = (_gpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                        {
                            var ramUsageInt = LCDDisplayUtility.GetRamData();
                            lcdThemeItem.Usage = ramUsageInt;
                            lcdThemeItem.MenuPercentage = ramUsageInt.ToString() == "-1" ? "--" : ramUsageInt.ToString() + "%";
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_RAMUTILIZATION;
                        }
                        else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                        {
                            // BloodTank fans use font sizes 50, 50 and 35 and one fan style for
                            // every fan type.
                            style = System.Windows.Application.Current.Resources["BloodTankThemeStyle_FAN"] as Style;
                            contentControl.Style = style;
                            var fanmodes = CurrentSystemMode.Split('_');
                            if (fanmodes.Count() == 2)
                            {
                                int fanIndex = Convert.ToInt32(fanmodes[1]);
                                lcdThemeItem.MenuFontSize = 50;
                                lcdThemeItem.MenuDescriptionFontSize = 50;
                                lcdThemeItem.MenuDetailFontSize = 35;
                                lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                                lcdThemeItem.MenuDetail = "RPM";
                                lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                                if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                                {
                                    int rpm_Fan = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                    // Same RPM mapping: a reading of 30 gives 3000 RPM and Usage
                                    // 30.
                                    lcdThemeItem.Usage = rpm_Fan * 100 / 10000;
                                    lcdThemeItem.MenuDescription = rpm_Fan.ToString();
                                }
                                else
                                {
                                    lcdThemeItem.Usage = 0;
                                    lcdThemeItem.MenuDescription = "--";
                                }
                            }
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                        {
                            // Storage swaps in the BloodTank storage style and the per-disk list.
                            var style_Storage = System.Windows.Application.Current.Resources["BloodTankThemeStyle_Storage"] as Style;
                            contentControl.Style = style_Storage;
                            lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_STORAGE;
                        }
                        // Layout, render and save steps are the same as in the Classic branch.
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        // Every theme overwrites the same system output file, so the last render
                        // is what gets pushed.
                        var fileStream = new FileStream(LCDDisplayUtility.LCD_SYSTEM_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetSystemThemeStyle ex: " + ex.ToString());
                }
            }
            else if (systemMonitorTheme == LCDSystemMonitorTheme.GradientScale.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // GradientScale stores the remaining share: Usage starts at 100 and each
                        // reading is stored as 100 minus the value, so CPU 70 gives Usage 30.
                        var style = System.Windows.Application.Current.Resources["GradientScaleThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            Usage = 100,
                            MenuFontSize = 140,
                            MenuPercentage = "--",
                            MenuDescriptionFontSize = 40,
                            MenuDetail = "--",
                            MenuDetailFontSize = 70,
                        };
                        if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                        {
                            // The text still shows the real usage; only the Usage value is
                            // inverted.
                            lcdThemeItem.Usage = 100 - _cpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_CPU_Utilization;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = (_cpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                        {
                            lcdThemeItem.Usage = 100 - _gpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_GpuUsage;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = (_gpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                        {
                            var ramUsageInt = LCDDisplayUtility.GetRamData();
                            // RAM is inverted the same way, so 37 percent used gives Usage 63.
                            lcdThemeItem.Usage = 100 - ramUsageInt;
                            lcdThemeItem.MenuPercentage = ramUsageInt.ToString() == "-1" ? "--" : ramUsageInt.ToString() + "%";
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_RAMUTILIZATION;
                        }
                        else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                        {
                            style = System.Windows.Application.Current.Resources["GradientScaleThemeStyle_GPU_FAN"] as Style;
                            contentControl.Style = style;
                            var fanmodes = CurrentSystemMode.Split('_');
                            if (fanmodes.Count() == 2)
                            {
                                int fanIndex = Convert.ToInt32(fanmodes[1]);
                                lcdThemeItem.MenuFontSize = 45;
                                lcdThemeItem.MenuDescriptionFontSize = 40;
                                lcdThemeItem.MenuDetailFontSize = 40;
                                lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                                lcdThemeItem.MenuDetail = "RPM";
                                lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                                if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                                {
                                    int rpm_Fan = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                    // Inverted fan mapping: a reading of 25 gives 2500 RPM and
                                    // Usage 100 − 25 = 75; with no speed data Usage stays 100.
                                    lcdThemeItem.Usage = 100 - rpm_Fan * 100 / 10000;
                                    lcdThemeItem.MenuDescription = rpm_Fan.ToString();
                                }
                                else
                                {
                                    lcdThemeItem.Usage = 100;
                                    lcdThemeItem.MenuDescription = "--";
                                }
                                // The per-type style choice mirrors Classic, using the
                                // GradientScale resource names.
                                if (DTFanCollection[fanIndex].FanType == FanType.Gpu)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["GradientScaleThemeStyle_GPU_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.Cpu)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["GradientScaleThemeStyle_CPU_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.PCH)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["GradientScaleThemeStyle_Other_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.AUX)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["GradientScaleThemeStyle_Other_FAN"] as Style;
                                }
                                else if (DTFanCollection[fanIndex].FanType == FanType.OTHER)
                                {
                                    contentControl.Style = System.Windows.Application.Current.Resources["GradientScaleThemeStyle_Other_FAN"] as Style;
                                }
                            }
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                        {
                            // Storage uses the GradientScale storage style with the per-disk list.
                            var style_Storage = System.Windows.Application.Current.Resources["GradientScaleThemeStyle_Storage"] as Style;
                            contentControl.Style = style_Storage;
                            lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_STORAGE;
                        }
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        // Same output file and encoder settings as the other themes.
                        var fileStream = new FileStream(LCDDisplayUtility.LCD_SYSTEM_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetSystemThemeStyle ex: " + ex.ToString());
                }
            }
            else if (systemMonitorTheme == LCDSystemMonitorTheme.BlurLight.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // BlurLight follows BloodTank's sizing: a 120-point main font, and 50, 50
                        // and 35 for fans.
                        var style = System.Windows.Application.Current.Resources["BlurLightThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            Usage = 0,
                            MenuFontSize = 120,
                            MenuPercentage = "--",
                            MenuDescriptionFontSize = 40,
                            MenuDetail = "--",
                            MenuDetailFontSize = 70,
                        };
                        if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                        {
                            lcdThemeItem.Usage = _cpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_CPU_Utilization;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = (_cpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                        {
                            lcdThemeItem.Usage = _gpu_Perf_Data.UsageInt;
                            lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_GpuUsage;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = (_gpu_Perf_Data.TemperatureInt.ToString() == "-1" ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + "°C";
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                        {
                            var ramUsageInt = LCDDisplayUtility.GetRamData();
                            lcdThemeItem.Usage = ramUsageInt;
                            lcdThemeItem.MenuPercentage = ramUsageInt.ToString() == "-1" ? "--" : ramUsageInt.ToString() + "%";
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_RAMUTILIZATION;
                        }
                        else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                        {
                            // One fan style for every fan type in this theme.
                            style = System.Windows.Application.Current.Resources["BlurLightThemeStyle_FAN"] as Style;
                            contentControl.Style = style;
                            var fanmodes = CurrentSystemMode.Split('_');
                            if (fanmodes.Count() == 2)
                            {
                                int fanIndex = Convert.ToInt32(fanmodes[1]);
                                lcdThemeItem.MenuFontSize = 50;
                                lcdThemeItem.MenuDescriptionFontSize = 50;
                                lcdThemeItem.MenuDetailFontSize = 35;
                                lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                                lcdThemeItem.MenuDetail = "RPM";
                                lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                                if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                                {
                                    // A fan reading of 18 gives 1800 RPM and Usage 18.
                                    int rpm_Fan = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                    lcdThemeItem.Usage = rpm_Fan * 100 / 10000;
                                    lcdThemeItem.MenuDescription = rpm_Fan.ToString();
                                }
                                else
                                {
                                    lcdThemeItem.Usage = 0;
                                    lcdThemeItem.MenuDescription = "--";
                                }

                            }
                        }
                        else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                        {
                            // Storage uses the BlurLight storage style with the per-disk list.
                            var style_Storage = System.Windows.Application.Current.Resources["BlurLightThemeStyle_Storage"] as Style;
                            contentControl.Style = style_Storage;
                            lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                            lcdThemeItem.MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_STORAGE;
                        }
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        // Same output file, encoder settings and rotation handling as the other
                        // themes.
                        var fileStream = new FileStream(LCDDisplayUtility.LCD_SYSTEM_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetSystemThemeStyle ex: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Renders the clock theme into the clock output file on the UI thread: ClockA and ClockB
        /// show two-digit hour and minute text, while ClockC, ClockD and ClockE pass hand angles to
        /// their styles. An unknown theme writes nothing.
        /// </summary>
        private void GetClockThemeStyle(string clockTheme)
        {
            if (clockTheme == LCDClockTheme.ClockA.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["ClockAThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        // Two-digit 24-hour text: 9:05 renders as "09" and "05", and 21:05 as "21"
                        // and "05".
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            MenuFontSize = 90,
                            MenuPercentage = DateTime.Now.Hour.ToString("00"),
                            MenuDescriptionFontSize = 90,
                            MenuDescription = DateTime.Now.Minute.ToString("00"),
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        // Each render replaces the whole clock file, which the clock pusher sends
                        // every 500 ms, or every 250 ms on CM.
                        var fileStream = new FileStream(LCDDisplayUtility.LCD_CLOCK_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetClockThemeStyle ex: " + ex.ToString());
                }
            }
            else if (clockTheme == LCDClockTheme.ClockB.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["ClockBThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        // ClockB computes the same text values and differs only in its style.
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            MenuFontSize = 90,
                            MenuPercentage = DateTime.Now.Hour.ToString("00"),
                            MenuDescriptionFontSize = 90,
                            MenuDescription = DateTime.Now.Minute.ToString("00"),
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        var fileStream = new FileStream(LCDDisplayUtility.LCD_CLOCK_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetClockThemeStyle ex: " + ex.ToString());
                }
            }
            else if (clockTheme == LCDClockTheme.ClockC.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["ClockCThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        // Hand angles in degrees from 12 o'clock: the second hand moves 6° per
                        // second, the minute hand 0.1° per second, and the hour hand 30° per hour
                        // plus 0.5° per minute plus 1/120° per second; at 3:15:30 that gives 180°,
                        // 93° and 97.75°.
                        var now = DateTime.Now;
                        var seconds = now.Second;
                        var secondAngle = seconds * 6;
                        var minutes = now.Minute;
                        var minuteAngle = (minutes * 60 + seconds) * 0.1;
                        var hours = now.Hour;
                        // hours % 12 folds 24-hour time onto the dial, so 15:00 and 3:00 both give
                        // 90°.
                        var hourAngle = (hours % 12) * 30 + (minutes) * 0.5 + seconds * (30.0 / 3600);

                        var lcdThemeItem = new LCDThemeItem()
                        {
                            Second = secondAngle,
                            Minute = minuteAngle,
                            Hour = hourAngle
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        // Time is read once per render, and the one-second producer interval sets
                        // how often the second hand moves.
                        renderTargetBitmap.Render(contentControl);

                        var fileStream = new FileStream(LCDDisplayUtility.LCD_CLOCK_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetClockThemeStyle ex: " + ex.ToString());
                }
            }
            else if (clockTheme == LCDClockTheme.ClockD.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["ClockDThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        // ClockD computes the same angles; only its style differs.
                        var now = DateTime.Now;
                        var seconds = now.Second;
                        var secondAngle = seconds * 6;
                        var minutes = now.Minute;
                        var minuteAngle = (minutes * 60 + seconds) * 0.1;
                        var hours = now.Hour;
                        var hourAngle = (hours % 12) * 30 + (minutes) * 0.5 + seconds * (30.0 / 3600);

                        var lcdThemeItem = new LCDThemeItem()
                        {
                            Second = secondAngle,
                            Minute = minuteAngle,
                            Hour = hourAngle
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        var fileStream = new FileStream(LCDDisplayUtility.LCD_CLOCK_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetClockThemeStyle ex: " + ex.ToString());
                }
            }
            else if (clockTheme == LCDClockTheme.ClockE.ToString())
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["ClockEThemeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        // ClockE computes the same angles again with its own style.
                        var now = DateTime.Now;
                        var seconds = now.Second;
                        var secondAngle = seconds * 6;
                        var minutes = now.Minute;
                        var minuteAngle = (minutes * 60 + seconds) * 0.1;
                        var hours = now.Hour;
                        var hourAngle = (hours % 12) * 30 + (minutes) * 0.5 + seconds * (30.0 / 3600);

                        var lcdThemeItem = new LCDThemeItem()
                        {
                            Second = secondAngle,
                            Minute = minuteAngle,
                            Hour = hourAngle
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        var fileStream = new FileStream(LCDDisplayUtility.LCD_CLOCK_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"LCDDisplayHelper GetClockThemeStyle ex: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Renders the now-playing tile on the UI thread: the tile path, game name and a localized
        /// label are bound through LCDThemeItem, and the JPEG goes to the game-tile output file.
        /// </summary>
        private void GetGameTileStyle(string gameTilePath, string appFriendlyName)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var style = System.Windows.Application.Current.Resources["GameTileStyle"] as Style;
                    var contentControl = new ContentControl
                    {
                        Width = 480,
                        Height = 480,
                        Style = style
                    };
                    var lcdThemeItem = new LCDThemeItem()
                    {
                        MenuDetail = gameTilePath,
                        MenuDescription = appFriendlyName,
                        MenuPercentage = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_NowPlaying
                    };
                    contentControl.DataContext = lcdThemeItem;
                    var visualSize = new System.Windows.Size(480, 480);
                    contentControl.Measure(visualSize);
                    contentControl.Arrange(new System.Windows.Rect(visualSize));
                    contentControl.UpdateLayout();

                    var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                        System.Windows.Media.PixelFormats.Pbgra32);

                    renderTargetBitmap.Render(contentControl);

                    // This is the file RefreshGameTileImage pushes.
                    var fileStream = new FileStream(LCDDisplayUtility.LCD_GAME_TILE_OUTPUT, FileMode.Create);
                    var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                    bitmapEncoder.QualityLevel = 100;
                    bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                    if (LCDCurrentRotation == 0)
                    {
                        bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                    }
                    else if (LCDCurrentRotation == 90)
                    {
                        bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                    }
                    else if (LCDCurrentRotation == 180)
                    {
                        bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                    }
                    else if (LCDCurrentRotation == 270)
                    {
                        bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                    }
                    bitmapEncoder.Save(fileStream);
                    fileStream.Close();
                }
                );
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper GetGameTileStyle ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Renders the still picture for Balanced, Performance or Extreme into the event output
        /// file; other values write nothing.
        /// </summary>
        private void GetOGHEventStyle(LCDOGHEvent lcdOGHeEventMode)
        {
            try
            {
                if (lcdOGHeEventMode == LCDOGHEvent.Balanced)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["OGHEventBalancedStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        // Only the description text is set; everything else in the picture comes
                        // from the style.
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_Balanced,
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        // The event output path is shared with the frames of the Booster, Clean
                        // and Scan clips.
                        var fileStream = new FileStream(LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                else if (lcdOGHeEventMode == LCDOGHEvent.Performance)
                {
                    // Performance uses its own style and label with the same render steps.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["OGHEventPerformanceStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_Performance,
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        var fileStream = new FileStream(LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
                else if (lcdOGHeEventMode == LCDOGHEvent.Extreme)
                {
                    // Extreme uses its own style and label with the same render steps.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var style = System.Windows.Application.Current.Resources["OGHEventExtremeStyle"] as Style;
                        var contentControl = new ContentControl
                        {
                            Width = 480,
                            Height = 480,
                            Style = style
                        };
                        var lcdThemeItem = new LCDThemeItem()
                        {
                            MenuDescription = global::IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources.Text_Extreme,
                        };
                        contentControl.DataContext = lcdThemeItem;
                        var visualSize = new System.Windows.Size(480, 480);
                        contentControl.Measure(visualSize);
                        contentControl.Arrange(new System.Windows.Rect(visualSize));
                        contentControl.UpdateLayout();

                        var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(480, 480, 96d, 96d,
                            System.Windows.Media.PixelFormats.Pbgra32);

                        renderTargetBitmap.Render(contentControl);

                        var fileStream = new FileStream(LCDDisplayUtility.LCD_OGH_EVENT_OUTPUT, FileMode.Create);
                        var bitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        bitmapEncoder.QualityLevel = 100;
                        bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));
                        if (LCDCurrentRotation == 0)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        }
                        else if (LCDCurrentRotation == 90)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        }
                        else if (LCDCurrentRotation == 180)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        }
                        else if (LCDCurrentRotation == 270)
                        {
                            bitmapEncoder.Rotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        }
                        bitmapEncoder.Save(fileStream);
                        fileStream.Close();
                    }
                    );
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDDisplayHelper GetOGHEventStyle ex: " + ex.ToString());
            }
        }
        #endregion
    }

}
