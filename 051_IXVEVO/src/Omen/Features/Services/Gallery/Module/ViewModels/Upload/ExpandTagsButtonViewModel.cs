/*
 * Defines a tag button type that adds nothing to TagButton except a public parameterless
 * constructor.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class ExpandTagsButtonViewModel : TagButton
    {
        #region CTOR
        public ExpandTagsButtonViewModel()
        {
        }
        #endregion CTOR
    }
}
