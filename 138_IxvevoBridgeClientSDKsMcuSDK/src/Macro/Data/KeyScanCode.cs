namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data
{
    /// <summary>
    /// Set-1 make codes of the keys KeyToUSBHelper maps.
    /// </summary>
    public static class KeyScanCode
    {
        public const uint Escape = 0x01;
        public const uint n1 = 0x02;
        public const uint n2 = 0x03;
        public const uint n3 = 0x04;
        public const uint n4 = 0x05;
        public const uint n5 = 0x06;
        public const uint n6 = 0x07;
        public const uint n7 = 0x08;
        public const uint n8 = 0x09;
        public const uint n9 = 0x0A;
        public const uint n0 = 0x0B;
        public const uint Minus = 0x0C;
        public const uint Equal = 0x0D;
        public const uint Back = 0x0E;
        public const uint Tab = 0x0F;
        public const uint Q = 0x10;
        public const uint W = 0x11;
        public const uint E = 0x12;
        public const uint R = 0x13;
        public const uint T = 0x14;
        public const uint Y = 0x15;
        public const uint U = 0x16;
        public const uint I = 0x17;
        public const uint O = 0x18;
        public const uint P = 0x19;
        public const uint LeftBracket = 0x1A;
        public const uint RightBracket = 0x1B;
        public const uint Enter = 0x1C;
        public const uint LeftControl = 0x1D;
        public const uint A = 0x1E;
        public const uint S = 0x1F;
        public const uint D = 0x20;
        public const uint F = 0x21;
        public const uint G = 0x22;
        public const uint H = 0x23;
        public const uint J = 0x24;
        public const uint K = 0x25;
        public const uint L = 0x26;
        public const uint SemiColon = 0x27;
        public const uint Singlequote = 0x28;
        public const uint Backquote = 0x29;
        public const uint LeftShift = 0x2A;
        public const uint Backslash = 0x2B;
        public const uint Z = 0x2C;
        public const uint X = 0x2D;
        public const uint C = 0x2E;
        public const uint V = 0x2F;
        public const uint B = 0x30;
        public const uint N = 0x31;
        public const uint M = 0x32;
        public const uint Comma = 0x33;
        public const uint Dot = 0x34;
        public const uint Slash = 0x35;
        public const uint RightShift = 0x36;
        public const uint PrintScreenSysRq = 0x37;
        public const uint LeftAlt = 0x38;
        public const uint Space = 0x39;
        public const uint CapsLock = 0x3A;
        public const uint F1 = 0x3B;
        public const uint F2 = 0x3C;
        public const uint F3 = 0x3D;
        public const uint F4 = 0x3E;
        public const uint F5 = 0x3F;
        public const uint F6 = 0x40;
        public const uint F7 = 0x41;
        public const uint F8 = 0x42;
        public const uint F9 = 0x43;
        public const uint F10 = 0x44;
        public const uint NumLock = 0x45;
        public const uint ScrollLock = 0x46;
        public const uint P7 = 0x47;
        public const uint P8 = 0x48;
        public const uint P9 = 0x49;
        public const uint Subtract = 0x4A;
        public const uint P4 = 0x4B;
        public const uint P5 = 0x4C;
        public const uint P6 = 0x4D;
        public const uint Add = 0x4E;
        public const uint P1 = 0x4F;
        public const uint P2 = 0x50;
        public const uint P3 = 0x51;
        public const uint P0 = 0x52;
        public const uint Decimal = 0x53;
        public const uint F11 = 0x57;
        public const uint F12 = 0x58;
    }
}
