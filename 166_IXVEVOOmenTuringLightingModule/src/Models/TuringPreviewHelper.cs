/*
 * Caches the lighting mode, static color and animation data being previewed, and pushes changes
 * over a named pipe to a background process. The cache is seeded from another setting helper, the
 * user store in the control model. Setting the mode always sends a message for that mode. Setting
 * the color or the animation sends only when the cached mode matches, so a value changed in
 * another mode is held until the mode switches to it. Sends run on tasks that are not awaited, and
 * failures are only logged.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.TuringLightingModule.Enum;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// The helper will inform the background service to execute related commands.
    /// </summary>
    public class TuringPreviewHelper : ITuringSettingHelper
    {
        /// <summary>
        /// Passed to each send as its timeout in milliseconds.
        /// </summary>
        private const int pipeConnectTimeout = 3000; // 3000 ms/3 seconds

        #region ctor define part
        
        /// <summary>
        /// The ctor of helper.
        /// </summary>
        /// <param name="theInitSetting">The initial setting to initial the cache.</param>
        public TuringPreviewHelper(ITuringSettingHelper theInitSetting)
        {
            // The client is static, so each new instance replaces the one all instances send
            // through; the session id in the pipe name ties it to the current Windows session.
            TuringPreviewHelper._pipeclient = new PipeClientV2($"IXVEVO.Omen.Background.TuringBg{System.Diagnostics.Process.GetCurrentProcess().SessionId}", null, false);
            this._lightingMode = theInitSetting.LightingMode;
            this._staticColor = theInitSetting.StaticColorBrush;
            this._animationData = theInitSetting.GetAnimationData();
        }

        #endregion

        #region member define
        private TuringLightingModeEnum _lightingMode;
        private SolidColorBrush _staticColor = new SolidColorBrush();
        private TuringLightingAnimationInfo _animationData = new TuringLightingAnimationInfo();

        private static PipeClientV2 _pipeclient { get; set; }
        #endregion

        #region ITuringSettingHelper Member
        /// <inheritdoc/>
        public TuringLightingModeEnum LightingMode
        {
            get => this._lightingMode;
            set
            {
                this._lightingMode = value;
                this.LogInfo("set TuringPreviewHelper.LightingMode", nameof(this.LightingMode));
                // Sends even when the value did not change; for Static or Animation the message
                // carries the cached color or animation.
                this.PipeLineOut(value);
            }
        }
        /// <inheritdoc/>
        public SolidColorBrush StaticColorBrush
        {
            get => this._staticColor;
            set
            {
                this._staticColor = value;
                // In another mode the color is only cached; a later switch to Static sends it
                // through the LightingMode setter.
                if (this._lightingMode == TuringLightingModeEnum.Static)
                {
                    this.LogInfo("set TuringPreviewHelper.StaticColorBrush", nameof(this.StaticColorBrush));
                    this.PipeLineOut(this._lightingMode);
                }
            }
        }

        /// <inheritdoc/>
        public TuringLightingAnimationInfo GetAnimationData() => this._animationData.Clone() as TuringLightingAnimationInfo;
        /// <inheritdoc/>
        public void SetAnimationData(TuringLightingAnimationInfo animationData)
        {
            // Stores a clone, so later edits to the caller's object are neither kept nor sent.
            this._animationData = animationData.Clone() as TuringLightingAnimationInfo;
            if (this._lightingMode == TuringLightingModeEnum.Animation)
            {
                this.LogInfo("TuringPreviewHelper.SetAnimationData", nameof(this.SetAnimationData));
                this.PipeLineOut(this._lightingMode);
            }
        }
        #endregion

        private void PipeLineOut(TuringLightingModeEnum lightingMode)
        {
            switch (lightingMode)
            {
                case TuringLightingModeEnum.Off:
                    {
                        Task.Factory.StartNew(async () =>
                        {
                            // Off carries a fixed parameter of 1 instead of serialized data.
                            var pipeMessage = new PerseusRevMsg { FuncType = (int)lightingMode,  SendParameter = 1};
                            if (!await _pipeclient.SendMsgAsync(pipeMessage, pipeConnectTimeout))
                            {
                                this.LogError("PipeLineOut TuringLightingModeEnum.Off false", nameof(this.PipeLineOut));
                            }
                        });
                        break;
                    }
                case TuringLightingModeEnum.Static:
                    {
                        // The color is serialized before the task starts, so the message holds the
                        // color as it was at this call.
                        var pipeMessage = new PerseusRevMsg { FuncType = (int)lightingMode, SendParameter = JsonConvert.SerializeObject(_staticColor) };
                        // The setter returns at once; a failed or timed-out send is only written
                        // to the log.
                        Task.Factory.StartNew(async () => 
                        {
                            if (!await _pipeclient.SendMsgAsync(pipeMessage, pipeConnectTimeout))
                            {
                                this.LogError("PipeLineOut TuringLightingModeEnum.Static false", nameof(this.PipeLineOut));
                            }
                        });
                        break;
                    }
                case TuringLightingModeEnum.Animation:
                    {
                        // Serialized before the task starts, so the message holds the animation as
                        // it was at this call.
                        var pipeMessage = new PerseusRevMsg { FuncType = (int)lightingMode, SendParameter = JsonConvert.SerializeObject(_animationData) };
                        Task.Factory.StartNew(async () =>
                        {
                            if (!await _pipeclient.SendMsgAsync(pipeMessage, pipeConnectTimeout))
                            {
                                this.LogError("PipeLineOut TuringLightingModeEnum.Animation false", nameof(this.PipeLineOut));
                            }
                        });
                        break;
                    }
            }
        }
    }
}
