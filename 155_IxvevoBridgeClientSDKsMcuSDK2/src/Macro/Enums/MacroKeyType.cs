/*
 * Byte macro key slots. None is 0xFF, keys run 0 to 5, Fn variants run 7 to 11 with 6 unnamed, and
 * mouse keys count up from 0x81 to MTiltR at 0x8B. The wheel keys are 0x8E and 0x8F, and ReKey is
 * 0x90.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum MacroKeyType : byte
    {
        None = 0xFF,

        KOmenKey = 0,   
        P1 = 1,    
        P2 = 2,    
        P3 = 3,   
        P4 = 4,    
        P5 = 5,  

        Fn_P1 = 7,
        Fn_P2 = 8,
        Fn_P3 = 9,
        Fn_P4 = 10,
        Fn_P5 = 11,

        MLeft = 0x81,
        MRight,    
        MWheel, 
        MS1,        
        MS2,      
        MDPI, 
        MDPIDN, 
        MS3,     
        MS4,  
        MTiltL,  
        MTiltR,

        MWheelUP = 0x8e,
        MWheelDown,
        ReKey = 0x90,
    }  
}
