using System.Collections.Generic;
using Ixvevo.Bridge.Client.Error;


namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Const
{
    public class Constants
    {
        public const int MACROKEY_COMMAND_HEADER_LENGTH = 4;    // MCURead/Write Command length = 4
        public const int MCU_DATA_SIZE = 64;                // Each packet for MCU contains "64" bytes
        /// <summary>
        /// 60 data bytes plus the 4-byte header fill one 64-byte packet. The 6 bits of chunk size
        /// in BLength_low can hold this.
        /// </summary>
        public const int MAX_DATA_LEN_FOR_WRITE = 60;        // We use "60 bytes" to Write Macrokey data to MCU per packet.
        public const int MAX_FRAME_COUNT = 200;                    // for MCURead (Get Marco key)
        public const int MAX_EVENTS = 250;                  // To avoid attacking/breaking down of MCU
        /// <summary>
        /// GetMacroBatchCMD rejects payloads longer than this many bytes.
        /// </summary>
        public const int MAX_DATA_LIMIT = 2503;            // To avoid attacking/breaking down of MCU
        public const int MAX_LOOP_TIMES = 999;             // Max Loop times limitation
        public const int MIN_LOOP_TIMES = 0;               // Min Loop times limitation

        public const byte EC_BYTE = 0xEC;
        public const byte AC_BYTE = 0xAC;
        public const byte MACROKEY_SET_DATA_COMMAND = 0x02;          // Set Macro key collection
        public const byte MACROKEY_GET_DATA_COMMAND = 0x82;          // Get Macro key collection
        /// <summary>
        /// Added to keyboard slot indexes for data commands, but not for length commands.
        /// </summary>
        public const byte MACRO_DATA_OFFSET = 0x40;                 // Marcrokey data index offset = 0x40

        public const int WRITE_DELAY_TIME = 100;           // Delay time(ms) to write MCU
        public const int READ_DELAY_TIME = 100;           // Delay time(ms) to read MCU
    }

    public sealed class McuKeyboardMacroErrors
    {
        public McuKeyboardMacroErrors()
        {
        }
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(0);
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(1);
        public static int WriteCommandFail = ErrorParser.ServiceApplicationErrorCode(2);
        public static int WriteCommandException = ErrorParser.ServiceApplicationErrorCode(3);
        public static int ReadMCUFail = ErrorParser.ServiceApplicationErrorCode(4);
        public static int ReadMCUException = ErrorParser.ServiceApplicationErrorCode(5);
        public static int DetectIsHPException = ErrorParser.ServiceApplicationErrorCode(6);
        public static int NonHPHIDNotExist = ErrorParser.ServiceApplicationErrorCode(7);

        /// <summary>
        /// Each message is keyed by the code computed above, so the static fields must be
        /// initialized before this dictionary. Their declaration order guarantees that.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages
            = new Dictionary<int, string>
            {
                [FunctionNotFoundError] = "function is not supported",
                [InternalError] = "internal service error",
                [WriteCommandFail] = "IoCommand executing fail",
                [WriteCommandException] = "IoCommand executing exception occur",
                [ReadMCUFail] = "IoCommand read value from MCU fail",
                [ReadMCUException] = "IoCommand read value from MCU exception occur, please check your service is running or parameters are correct.",
                [DetectIsHPException] = "Detect computer brand exception",
                [NonHPHIDNotExist] = "This is non-HP machine, please find corresponding hardware ID first"
            };
    }
}
