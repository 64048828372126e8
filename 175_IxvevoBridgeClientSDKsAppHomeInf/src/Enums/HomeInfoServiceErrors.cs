/*
 * Defines the numeric command codes sent to the home info service and the error codes it can
 * report, with text for those errors. Each enum value combines bit flags, and each error code
 * comes from ErrorParser.ServiceApplicationErrorCode applied to a small index.
 */
using Ixvevo.Bridge.Client.Error;
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.AppHomeInfoSDK.Enums
{
    /// <summary>
    /// Enum of the possible commands that the home info service correspond to
    /// </summary>
    enum HomeInfoCommands
    {
        /// <summary>
        /// Every command sets bit 4 (16), and the low three bits choose the variant, so values run
        /// from 16 to 23. For example, GetNetworkSpeed is 16|1|2 = 19 and GetHPWMICpuTemp is
        /// 16|1|2|4 = 23.
        /// </summary>
        GetCpuUsage = 1 << 4,
        GetCpuTemp = 1 << 4 | 1 << 0,
        GetMemoryUsage = 1 << 4 | 1 << 1,
        GetNetworkSpeed = 1 << 4 | 1 << 0 | 1 << 1,
        CheckIfnVidia = 1 << 4 | 1 << 2,
        GetNVGPUUsage = 1 << 4 | 1 << 0 | 1 << 2,
        GetNVGPUTemp = 1 << 4 | 1 << 1 | 1 << 2,
        GetHPWMICpuTemp = 1 << 4 | 1 << 0 | 1 << 1 | 1 << 2
    }

	public sealed class HomeInfoServiceErrors
	{
        public HomeInfoServiceErrors()
        {
        }
		/// <summary>
		/// Static field initializers run in the order they appear, so these codes are set before
		/// ErrorMessages uses them as keys. If the dictionary were declared first, every key would
		/// still be 0, the duplicate keys would throw, and type initialization would fail.
		/// HpHsaSuccess has no message entry.
		/// </summary>
		public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode(0);
		public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(1);
		public static int InternalError = ErrorParser.ServiceApplicationErrorCode(2);
		public static int ResultEmpty = ErrorParser.ServiceApplicationErrorCode(3);
		public static int ResultDeserializeError = ErrorParser.ServiceApplicationErrorCode(4);
		public static int ResultBadFormat = ErrorParser.ServiceApplicationErrorCode(5);

		/// <summary>
		/// Message dictionary for  user to identify the error
		/// </summary>
		public static Dictionary<int, String> ErrorMessages = new Dictionary<int, String>()
		{
			{ FunctionNotFoundError,"function is not supported" },
			{ InternalError,"internal service error"},
			{ ResultEmpty,"unable to deserialize result object" },
			{ ResultDeserializeError,"unable to deserialize result object" },
			{ ResultBadFormat,"unable to retrieve result" }

		};
	}
}
