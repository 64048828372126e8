/*
 * Coordinates three setting holders: the read-only defaults, a persisted user store seeded from
 * them, and a live preview seeded from the user store. It moves static colors, animation data and
 * the lighting mode between them. Apply copies preview or brush into the user store, discard
 * copies the user store back into the preview, and reset copies the defaults into both.
 */
using IXVEVO.Omen.TuringLightingModule.Enum;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <inheritdoc/>
    public class TuringLightingControlModel : ITuringLightingControlModel
    {
        #region ctor define part
        /// <summary>
        /// ctor define.
        /// </summary>
        public TuringLightingControlModel()
        {
            // Created first because the user store falls back to these values when its saved
            // settings cannot be read.
            this._defaultSettingHelper = new TuringDefaultSettingLoadingHelper();
            this._userSettingHelper = new TuringUserSettingLoadingHelper(this._defaultSettingHelper);
            // Seeded from the user store, so the preview starts out showing the saved settings.
            this._previewLightingHelper = new TuringPreviewHelper(this._userSettingHelper);

            this.SubModel = new Dictionary<SubModelEnum, ITuringSettingHelper>();
            this.SubModel.Add(SubModelEnum.Default, this._defaultSettingHelper);
            this.SubModel.Add(SubModelEnum.UserStore, this._userSettingHelper);
            this.SubModel.Add(SubModelEnum.LedPreview, this._previewLightingHelper);
        }
        #endregion

        #region member
        private readonly ITuringSettingHelper _defaultSettingHelper;
        private readonly ITuringSettingHelper _userSettingHelper;
        private readonly ITuringSettingHelper _previewLightingHelper;
        #endregion

        #region ITuringLightingControlModel Member
        /// <inheritdoc/>
        public Dictionary<SubModelEnum, ITuringSettingHelper> SubModel { get; }
        /// <inheritdoc/>
        public SolidColorBrush DiscardInStaticMode()
        {
            // Restores the preview to the saved color; the preview only sends it on while its own
            // mode is Static.
            this.SubModel[SubModelEnum.LedPreview].StaticColorBrush = this.SubModel[SubModelEnum.UserStore].StaticColorBrush;
            return this.SubModel[SubModelEnum.UserStore].StaticColorBrush;
        }

        /// <inheritdoc/>
        public SolidColorBrush ResetInStaticMode()
        {
            // Assignment runs right to left: the user store saves the default brush first, then
            // the same brush object goes to the preview.
            this.SubModel[SubModelEnum.LedPreview].StaticColorBrush = this.SubModel[SubModelEnum.UserStore].StaticColorBrush = this.SubModel[SubModelEnum.Default].StaticColorBrush;
            return this.SubModel[SubModelEnum.Default].StaticColorBrush;
        }

        /// <inheritdoc/>
        public void ApplyInStaticMode(SolidColorBrush brush)
        {
            // Right to left again: the preview receives the brush first, then the user store saves
            // it and records Static as the mode.
            this.SubModel[SubModelEnum.UserStore].StaticColorBrush = this.SubModel[SubModelEnum.LedPreview].StaticColorBrush = brush;
            this.SubModel[SubModelEnum.UserStore].LightingMode = TuringLightingModeEnum.Static;
        }

        /// <inheritdoc/>
        public void ApplyInOffMode()
        {
            // The user store comes first so Off is saved; the preview's setter then sends Off to
            // the background service.
            this.SubModel[SubModelEnum.UserStore].LightingMode = TuringLightingModeEnum.Off;
            this.SubModel[SubModelEnum.LedPreview].LightingMode = TuringLightingModeEnum.Off;
        }

        /// <inheritdoc/>
        public TuringLightingAnimationInfo DiscardInAnimationMode()
        {
            this.SubModel[SubModelEnum.LedPreview].SetAnimationData(this.SubModel[SubModelEnum.UserStore].GetAnimationData());
            // Each GetAnimationData call returns a fresh clone, so the returned object is
            // independent of the one the preview now holds.
            return this.SubModel[SubModelEnum.UserStore].GetAnimationData();
        }

        /// <inheritdoc/>
        public void ApplyInAnimationMode(TuringLightingAnimationInfo animationInfo)
        {
            // The saved animation is whatever the preview currently holds; the mode is then
            // recorded as Animation.
            this.SubModel[SubModelEnum.UserStore].SetAnimationData(this.SubModel[SubModelEnum.LedPreview].GetAnimationData());
            this.SubModel[SubModelEnum.UserStore].LightingMode = TuringLightingModeEnum.Animation;
        }

        /// <inheritdoc/>
        public TuringLightingAnimationInfo ResetInAnimationMode()
        {
            // Three separate clones of the defaults go to the preview, the user store and the
            // caller.
            this.SubModel[SubModelEnum.LedPreview].SetAnimationData(this.SubModel[SubModelEnum.Default].GetAnimationData());
            this.SubModel[SubModelEnum.UserStore].SetAnimationData(this.SubModel[SubModelEnum.Default].GetAnimationData());
            return this.SubModel[SubModelEnum.Default].GetAnimationData();
        }
        #endregion
    }

}
