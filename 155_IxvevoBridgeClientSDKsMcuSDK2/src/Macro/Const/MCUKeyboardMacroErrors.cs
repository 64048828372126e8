/*
 * Defines the fixed sizes, limits and command bytes used for macro transfers to the MCU, along
 * with the macro error codes and their messages. Each error code comes from
 * ErrorParser.ServiceApplicationErrorCode with an index from 0 to 7. ErrorMessages maps those
 * codes to text, so a caller holding a code can look up its message.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Const
{
    /// <summary>
    /// Limits and command bytes shared by the macro code. MOUSETYPE_ENUM_OFFSET is subtracted from
    /// mouse macro types when the type byte is built.
    /// </summary>
    public class Constants
    {
        public const int MACROKEY_COMMAND_HEADER_LENGTH = 4;
        /// <summary>
        /// MCU_DATA_SIZE minus MACROKEY_COMMAND_HEADER_LENGTH equals MAX_DATA_LEN_FOR_WRITE: 64 - 4
        /// = 60.
        /// </summary>
        public const int MCU_DATA_SIZE = 64;
        public const int MAX_DATA_LEN_FOR_WRITE = 60;
        public const int MAX_FRAME_COUNT = 200;
        public const int MAX_EVENTS = 250;
        public const int MAX_DATA_LIMIT = 2503;
        public const int MAX_ACTION_LIMIT = 100;
        public const int MAX_LOOP_TIMES = 999;
        public const int MIN_LOOP_TIMES = 0;
        public const byte MACROKEY_SET_DATA_COMMAND = 0x02;
        /// <summary>
        /// The get command is the set command with the high bit set: 0x02 | 0x80 = 0x82.
        /// </summary>
        public const byte MACROKEY_GET_DATA_COMMAND = 0x82;
        public const byte MACRO_DATA_OFFSET = 0x40;
        public const byte MOUSETYPE_ENUM_OFFSET = 0x80;
        public const byte KEYBOARD_MACRO_FLASH_OFFSET = 0x80;
        public const int WRITE_DELAY_TIME =100;
        public const int READ_DELAY_TIME = 100;
        public const uint DPI_UNIT_SPACE = 50;
        public const byte MACRO_DATA_LENGTH = 0x05;
    }

    public sealed class McuKeyboardMacroErrors
    {

        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(0);
        
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(1);
       
        public static int WriteCommandFail = ErrorParser.ServiceApplicationErrorCode(2);
         
        public static int WriteCommandException = ErrorParser.ServiceApplicationErrorCode(3);
        
        public static int ReadMCUFail=ErrorParser.ServiceApplicationErrorCode(4);
        
        public static int ReadMCUException = ErrorParser.ServiceApplicationErrorCode(5);

        public static int DetectIsHPException = ErrorParser.ServiceApplicationErrorCode(6);

        public static int NonHPHIDNotExist = ErrorParser.ServiceApplicationErrorCode(7);

        /// <summary>
        /// Static fields are initialized in text order, so every code exists before this dictionary
        /// is built. Each code is added as a key, so type initialization throws ArgumentException
        /// if two codes are equal.
        /// </summary>
        public static Dictionary<int,string> ErrorMessages = new Dictionary<int, string> {
            {FunctionNotFoundError,"function is not supported"},
            {InternalError,"internal service error" },
            {WriteCommandFail,"IoCommand executing fail" },
            {WriteCommandException,"IoCommand executing exception occur" },
            {ReadMCUFail,"IoCommand read value from MCU fail" },
            {ReadMCUException,"IoCommand read value from MCU exception occur, please check your service is running or parameters are correct." },
            {DetectIsHPException,"Detect computer brand exception" },
            {NonHPHIDNotExist,"This is non-HP machine, please find corresponding hardware ID first" }

        };
        public McuKeyboardMacroErrors()
        { }

    }
}
