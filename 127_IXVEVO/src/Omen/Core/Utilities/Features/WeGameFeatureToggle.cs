/*
 * Enables the WeGame feature only when it is not globally disabled, WebView2 is supported, the
 * policy country code is "cn", and an H.264 video decoder is installed. Unlike the other toggles,
 * IsEnabledTask is recomputed on every read. Each read blocks the reading thread while the country
 * and decoder checks run in parallel, for at most five seconds.
 */
using System;
using System.Threading.Tasks;

using static IXVEVO.Omen.Core.Utilities.Constants;
using Windows.Media.Core;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class WeGameFeatureToggle : IIsFeatureEnabled
    {
        private static string CountryCodeChina => "cn";
        /// <summary>
        /// Bounds the wait for both checks to 5000 ms. If either check is still running then, the
        /// feature reads as disabled.
        /// </summary>
        private static int TimeoutInMilliseconds => 5000;

        public WeGameFeatureToggle(
            ISystemInfoUtil systemInfoUtil,
            IPolicyAccess policyAccess,
            IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            SystemInfoUtil = systemInfoUtil;
            PolicyAccess = policyAccess;
            IsGloballyDisabledFeatureHandler =
                isGloballyDisabledFeatureHandler;
        }

        public Task<bool> IsEnabledTask
        {
            get
            {
                // The global-disable check runs first. WebView2 support is queried only when that
                // check passes.
                if (!IsGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(WEGAME_FEATURE, isDisabledDefault: true) && SystemInfoUtil.IsWebView2ControlSupported())
                {
                    Task<bool> IsChinaTask = IsInChina();
                    Task<bool> IsH264DecoderAvailableTask = IsH264DecoderAvailable();
                    Task[] tasks = { IsChinaTask, IsH264DecoderAvailableTask };
                    // Task.WaitAll returns false on timeout, and && stops before reading .Result,
                    // so a slow check yields false without further waiting. A faulted check makes
                    // WaitAll throw an AggregateException.
                    return Task.FromResult(Task.WaitAll(tasks, TimeoutInMilliseconds) && IsChinaTask.Result && IsH264DecoderAvailableTask.Result);
                }

                return Task.FromResult(false);
            }
        }

        private ISystemInfoUtil SystemInfoUtil { get; }
        private IPolicyAccess PolicyAccess { get; }

        private IIsGloballyDisabledFeatureHandler IsGloballyDisabledFeatureHandler { get; }

        private async Task<bool> IsInChina()
        {
            var countryCode = await PolicyAccess.GetCountryCodeAsync()
                .ConfigureAwait(false);
            // A null country code never matches; otherwise it compares case-insensitively, so
            // "CN" also matches.
            return string.CompareOrdinal(CountryCodeChina, countryCode?.ToLower()) == 0;
        }

        /// <summary>
        /// True when CodecQuery finds at least one H264 video decoder.
        /// </summary>
        private async Task<bool> IsH264DecoderAvailable()
        {
            var codecQuery = new CodecQuery();
            var codecs = await codecQuery.FindAllAsync(CodecKind.Video, CodecCategory.Decoder, "H264")
                .AsTask().ConfigureAwait(false);
            return codecs.Count > 0;
        }
    }
}
