/*
 * Declares the contract for support data: the shared event args, a configuration data object, the
 * current platform's product record, product lookup by tag and model, and video tag checks and
 * resets.
 */
using IXVEVO.Omen.Features.Services.Supports.Module.Events;
using IXVEVO.Omen.Features.Services.Supports.Utility;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Supports.Module.Models
{
    public interface ISupportInfoModel
    {
        SupportEventArgs Args { get; set; }
        DataConfigManager DataObject { get; }
        ProductData ThisPlatform { get; }
        ProductData GetProduct(string tag, string model);
        bool CheckVideoDataExits();
        void ResetVideoTags(List<string> tags);
    }
}
