/*
 * Maps a MemoryType to its lighting helper and calls Initialize before returning it. If Initialize
 * fails, the helper's message is copied into the shared static ErrorMessage and null is returned.
 */
using Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK
{
    public static class MemoryLightingFactory
    {
        /// <summary>
        /// Shared by all calls and written only on an init failure, so a later success leaves an
        /// earlier message in place.
        /// </summary>
        public static string ErrorMessage;

        static MemoryLightingFactory()
        {
            ErrorMessage = string.Empty;
        }

        public static IMemoryLightingHelper CreateLightingHelper(MemoryType type)
        {
            IMemoryLightingHelper helper = null;
            // Only Kingston_Fury is mapped; any other value leaves helper null, and null is
            // returned without calling Initialize.
            switch (type)
            {
                case MemoryType.Kingston_Fury:
                    helper = new KingstonFuryLightingHelper();
                    break;
            }

            if (helper != null && !helper.Initialize())
            {
                ErrorMessage = helper.ErrorMessage;
                helper = null;
            }

            return helper;
        }
    }
}
