/*
 * Contract for showing an announcement message, identified by a key, for a framework element in an
 * owner window. The message is placed by a dialog position and a point offset, and the event
 * aggregator is passed in with each call.
 */
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using System.Windows;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.UI.Notifications;
using Microsoft.Toolkit.Uwp.Notifications;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public interface IAnnouncementDialogService
    {
        void ShowMessage(IEventAggregator eventAggregator, Window owner, string key, FrameworkElement frameworkElement, string message, AnnouncementDialogPosition position, Point offset);
    }
}
