namespace Ixvevo.Bridge.Client.Error
{
    /// <summary>
    /// Builds and reads status codes. A service application code carries the customer bit and the
    /// origin above the low 16 bits that hold the service-local number, so even the local number 0
    /// gives a code different from the RPC success status 0.
    /// </summary>
    public static class ErrorParser
    {
        private const int CustomerBit = 0x20000000;
        private const int OriginShift = 16;
        private const int OriginMask = 0xFF;
        private const int CodeMask = 0xFFFF;

        public static int ServiceApplicationErrorCode(int code)
        {
            return CustomerBit | ((int)ErrorOrigin.ServiceApplication << OriginShift) | (code & CodeMask);
        }

        public static ErrorOrigin GetErrorOrigin(int status)
        {
            if ((status & CustomerBit) == 0)
            {
                return ErrorOrigin.Rpc;
            }
            return (ErrorOrigin)((status >> OriginShift) & OriginMask);
        }

        public static bool IsApplicationErrorCode(int status)
        {
            return GetErrorOrigin(status) == ErrorOrigin.ServiceApplication;
        }
    }
}
