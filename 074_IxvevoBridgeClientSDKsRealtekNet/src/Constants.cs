namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK
{
    /// <summary>
    /// Constants used within data traffic SDK.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Expand string JSON name.
        /// </summary>
        public const string ExpandStringJsonName = "expandString";
        /// <summary>
        /// Result JSON name.
        /// </summary>
        public const string ResultJsonName = "result";
        /// <summary>
        /// Registry key value name JSON name.
        /// </summary>
        public const string RegKeyValueNameJsonName = "regKeyValueName";
        /// <summary>
        /// Registry value data type JSON name.
        /// </summary>
        public const string DataTypeJsonName = "dataType";
        /// <summary>
        /// Registry value data JSON name.
        /// </summary>
        public const string ValueDataJsonName = "valueData";
        /// <summary>
        /// requestedDataType
        /// </summary>
        public const string RequestedDataTypeJsonName = "requestedDataType";
        /// <summary>
        /// Default zero value
        /// </summary>
        public const int DefaultZero = 0;
        /// <summary>
        /// Default unit (1KB)
        /// </summary>
        public const int DefaultUnit = 1024;
        /// <summary>
        /// Default size (32)
        /// </summary>
        public const int DefaultSize = 32;
        /// <summary>
        /// Default Index of Position(-1).
        /// </summary>
        public const int DefaultPos = -1;

        /// <summary>
        /// App path.
        /// </summary>
        public const string AppList_Path = "AppPath";
        /// <summary>
        /// App name.
        /// </summary>
        public const string AppList_Name = "AppName";
        /// <summary>
        /// App upload.
        /// </summary>
        public const string AppList_UP = "AppUP";
        /// <summary>
        /// App download.
        /// </summary>
        public const string AppList_DW = "AppDW";
        /// <summary>
        /// App priority.
        /// </summary>
        public const string AppList_Pri = "AppPri";
        /// <summary>
        /// App block.
        /// </summary>
        public const string AppList_Blk = "AppBlk";
        /// <summary>
        /// App order.
        /// </summary>
        public const string AppList_Order = "AppOrder";

        /// <summary>
        /// Adapter type.
        /// </summary>
        public const string AdapterInfo_Type = "AdaType";
        /// <summary>
        /// Adapter name.
        /// </summary>
        public const string AdapterInfo_Name = "AdaName";
        /// <summary>
        /// Adapter IP.
        /// </summary>
        public const string AdapterInfo_IP = "AdaIP";
        /// <summary>
        /// Adapter MAC.
        /// </summary>
        public const string AdapterInfo_MAC = "AdaMAC";
        /// <summary>
        /// Adapter Speed.
        /// </summary>
        public const string AdapterInfo_Speed = "AdaSpeed";
        /// <summary>
        /// Adapter State.
        /// </summary>
        public const string AdapterInfo_State = "AdaState";

        /// <summary>
        /// Shift Number
        /// </summary>
        public const int ShiftNum = 28;
        /// <summary>
        /// AND Number
        /// </summary>
        public const int ANDNum = 15;
        /// <summary>
        /// Hex number 1.
        /// </summary>
        public const int Hex_1 = 1;
        /// <summary>
        /// Hex number 3.
        /// </summary>
        public const int Hex_3 = 3;
        /// <summary>
        /// Hex number 4.
        /// </summary>
        public const int Hex_4 = 4;
        /// <summary>
        /// Hex number 5.
        /// </summary>
        public const int Hex_5 = 5;
        /// <summary>
        /// Hex number 8.
        /// </summary>
        public const int Hex_8 = 8;
        /// <summary>
        /// Hex number 10.
        /// </summary>
        public const int Hex_10 = 10;
        /// <summary>
        /// Hex number 11.
        /// </summary>
        public const int Hex_11 = 11;
        /// <summary>
        /// Hex number 12.
        /// </summary>
        public const int Hex_12 = 12;
        /// <summary>
        /// Undefined value.
        /// </summary>
        public const int UNDEFINED_VALUE = 0xFF;
        /// <summary>
        /// DF Supported.
        /// </summary>
        public const int DF_SUPPORTED = 0;
        /// <summary>
        /// DF NIC error.
        /// </summary>
        public const int DF_NIC_ERROR = 1;
        /// <summary>
        /// DF WiFi error.
        /// </summary>
        public const int DF_WIFI_ERROR = 2;
        /// <summary>
        /// DF WiFi not linked.
        /// </summary>
        public const int DF_WIFI_NOTLINK = 3;
        /// <summary>
        /// DF Nic not linked.
        /// </summary>
        public const int DF_NIC_NOTLINK = 4;
        /// <summary>
        /// DF Not supported.
        /// </summary>
        public const int DF_NOT_SUPPORTED = 5;
        /// <summary>
        /// APP priority high.
        /// </summary>
        public const int HighPri = 1;
        /// <summary>
        /// APP priority medium.
        /// </summary>
        public const int MediumPri = 3;
        /// <summary>
        /// APP priority low.
        /// </summary>
        public const int LowPri = 0;

    }
}
