/*
 * Inherits Raiden's view model unchanged, so Ratchet offers the same eight modes, STANDARD and
 * CINEMA among them, with the same tables.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class RatchetPictureControlViewModel : RaidenPictureControlViewModel
    {
    }
}
