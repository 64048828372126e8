/*
 * Serializable record for one product shown on the support page: a lookup tag string, an image
 * path, a display name and a DisplayProductEnum type.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;

namespace IXVEVO.Omen.Features.Services.Supports.Module.Models
{
    [Serializable]
    public class ShowInfo
    {
        public string TagString
        {
            get;set;
        }

        public string ImagePath
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public DisplayProductEnum Type
        {
            get;set;
        }
    }
}
