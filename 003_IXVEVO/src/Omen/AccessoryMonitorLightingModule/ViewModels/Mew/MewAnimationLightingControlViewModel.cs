/*
 * Supplies the default speed for each animation effect for the Mew family, which the Sly, Spike
 * and MegaDrive animation views inherit. The map is built lazily on first read and cached in the
 * inherited _defaultAnimationData field.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Ewok;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew
{
    public class MewAnimationLightingControlViewModel : EwokAnimationLightingControlViewModel
    {
        public override Dictionary<AnimationEffect, AnimationSpeed> DefaultAnimationData
        {
            get
            {
                // The map is built only while the field is null. A value already present is
                // returned as is, and later reads share one dictionary instance, so any change to
                // it persists.
                if (_defaultAnimationData == null)
                {
                    _defaultAnimationData = new Dictionary<AnimationEffect, AnimationSpeed>()
                    {
                        { AnimationEffect.Colorful, AnimationSpeed.Medium },
                        { AnimationEffect.Random, AnimationSpeed.Fast },
                    };
                }

                return _defaultAnimationData;
            }
        }
    }
}
