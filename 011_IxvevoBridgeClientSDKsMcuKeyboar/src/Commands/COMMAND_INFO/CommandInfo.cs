namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands.COMMAND_INFO
{
    /// <summary>
    /// Byte 0 of an IoCommand: the command type.
    /// </summary>
    public static class CommandType
    {
        public const byte System_Setting = 0x01;
        public const byte LightingSetting = 0x03;
        public const byte UserModeSetting = 0x04;
        public const byte LightingOnOffSetting = 0x09;
        public const byte Get_State = 0x80;
    }

    /// <summary>
    /// Payload lengths written to BLength_low.
    /// </summary>
    public static class CommandByteFormat
    {
        public const byte BLength_low_1 = 0x01;
    }

    /// <summary>
    /// Index of a CommandType.UserModeSetting command.
    /// </summary>
    public enum CommandIndex : byte
    {
        USERMODE_SET_LED = 0x01
    }

    /// <summary>
    /// Index of a CommandType.LightingSetting command.
    /// </summary>
    public enum LightingSettingIndex : byte
    {
        SET_LIGHTTING_EFFECT = 0x01
    }

    /// <summary>
    /// Index of a CommandType.Get_State command.
    /// </summary>
    public enum Get_State_Index : byte
    {
        Inquire_General_Info = 0x01,
        Event_Inquire = 0x04
    }

    /// <summary>
    /// Index of a CommandType.System_Setting command.
    /// </summary>
    public enum System_Setting_Index : byte
    {
        Event_Update = 0x04
    }
}
