using System;

namespace IXVEVO.Omen.TuringLightingModule.Enum
{
    /// <summary>
    /// The sub model enumeration used in <see cref="Models.ITuringLightingControlModel.SubModel"/>.
    /// </summary>
    public enum SubModelEnum
    {
        /// <summary>
        /// Represent default lighting data model.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Represent user lighting settings.
        /// </summary>
        UserStore,
        /// <summary>
        /// Represent LED preview lighting data model.
        /// </summary>
        LedPreview
    }
}
