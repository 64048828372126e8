namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK
{
    /// <summary>
    /// Shared constants for the network booster helper: JSON field names, defaults, priority levels
    /// and dual-force status codes.
    /// </summary>
    class Constants
    {
        public const string ExpandStringJsonName = "expandString";
        public const string ResultJsonName = "result";
        public const string RegKeyValueNameJsonName = "regKeyValueName";
        public const string DataTypeJsonName = "dataType";
        public const string ValueDataJsonName = "valueData";
        public const string RequestedDataTypeJsonName = "requestedDataType";

        #region Mode
        //Default 0; One step parameter 
        public const int DefaultZero = 0;
        //Default 1024; One step parameter 
        public const int DefaultUnit = 1024;
        //Default 32; One step parameter 
        public const int DefaultSize = 32;
        //Default -1; One step parameter
        public const int DefaultPos = -1;
        #endregion
        #region CArrAppListParam : RealtekNetworkingService.cs->App_List
        /// <summary>
        /// Field names for one entry of the application list. They must match the property names
        /// the JSON layer expects.
        /// </summary>
        public const string AppList_Path = "AppPath";
        public const string AppList_Name = "AppName";
        public const string AppList_UP = "AppUP";
        public const string AppList_DW = "AppDW";
        public const string AppList_Pri = "AppPri";
        public const string AppList_Blk = "AppBlk";
        public const string AppList_Order = "AppOrder";
        #endregion
        #region CAdaInfoParam : RealtekNetworkingService.cs->Refresh_AdapterInfo
        /// <summary>
        /// Field names for one adapter record.
        /// </summary>
        public const string AdapterInfo_Type = "AdaType";
        public const string AdapterInfo_Name = "AdaName";
        public const string AdapterInfo_IP = "AdaIP";
        public const string AdapterInfo_MAC = "AdaMAC";
        public const string AdapterInfo_Speed = "AdaSpeed";
        public const string AdapterInfo_State = "AdaState";
        #endregion
        #region ulDFresult : RealtekNetworkingService.cs->RTK_DualForce_CheckSupport
        #region ShiftNum
        //For checking DF is Supported 
        public const int ShiftNum = 28;
        //For checking DF is Supported
        public const int Bit_28 = 0x10000000;
        #endregion
        #region ANDNum
        //For checking DF is NOT Supported
        public const int ANDNum = 0xF;
        /// <summary>
        /// Masks for the low nibble of a dual-force check result. Hex_4, Hex_8, Hex_10 and Hex_12
        /// map to a DF_* status in GetMultiForceInfo, and any other nibble maps to
        /// DF_NOT_SUPPORTED.
        /// </summary>
        public const int Hex_1 = 0x1;
        public const int Hex_3 = 0x3;
        public const int Hex_4 = 0x4;
        public const int Hex_5 = 0x5;
        public const int Hex_8 = 0x8;
        public const int Hex_10 = 0xA;
        public const int Hex_11 = 0xB;
        public const int Hex_12 = 0xC;
        #endregion
        //RTK DLL initial value for priorities;
        public const int UNDEFINED_VALUE = 0xFF;
        #region CDFResultParam : RealtekNetworkingService.cs->DF_Check
        //Data to show DF is Supported
        public const int DF_SUPPORTED = 0;
        //Data to show DF supported NIC error
        public const int DF_NIC_ERROR = 1;
        //Data to show DF supported WiFi error
        public const int DF_WIFI_ERROR = 2;
        //Data to show DF supported WiFi not link
        public const int DF_WIFI_NOTLINK = 3;
        //Data to show DF supported NIC not link
        public const int DF_NIC_NOTLINK = 4;
        //Data to show DF is NOT Supported
        public const int DF_NOT_SUPPORTED = 5;
        #endregion
        #region nDFPriority : RealtekNetworkingService.cs->
        /// <summary>
        /// Priority levels passed to the service. GetMultiForceInfo and SetMultiForce walk them in
        /// the order High, Medium, Low. VeryLowPri is never used by the helper.
        /// </summary>
        public const int HighPri = 1;
        public const int MediumPri = 3;
        public const int LowPri = 5;
        public const int VeryLowPri = 0;
        #endregion
        #endregion
    }
}
