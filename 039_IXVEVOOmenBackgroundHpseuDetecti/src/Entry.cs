/*
 * At startup, when DeviceModel.IsOmen is set and the platform's BackgroundFeature list lacks
 * "OmenKey", a background thread waits 20 seconds and then checks whether a named UWP package is
 * installed. If it is missing, the thread shows a reminder toast with two buttons. The toast's
 * activation callback opens a Microsoft Store page only when the install button was pressed, and
 * its dismissal callback hides the toast.
 */
using IXVEVO.Omen.Background.HpseuDetectionBg.Properties;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Logger;
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Background.HpseuDetectionBg
{
    public class Entry : BaseEntry
    {
        public override bool Initial()
        { 
            // The check only starts a thread and returns at once, so base.Initial runs without
            // waiting for the delay.
            if (DeviceModel.IsOmen && !DeviceModel.OmenPlatform.BackgroundFeature.Contains("OmenKey"))
                DetectHpSystemEventUtility();

            return base.Initial();
        }




        private static readonly string ToastArgInstallHpseu = "Toast_DoNothingInstallHpseu";
        static void DetectHpSystemEventUtility()
        {
            new Thread(() =>
            {
                // 1000 * 20 gives a 20000 ms wait before the package check.
                Thread.Sleep(1000 * 20);

                // An exception left unhandled on this thread would end the process, so it is
                // logged here instead.
                try
                {
                    if (!Utility.IsUwpInstalled("AD2F1837.HPSystemEventUtility"))
                    {
                        var imagePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";
                        // Each button's argument string comes back in the activation callback,
                        // which tells the two apart.
                        var buttons = new ToastButton[]
                        {
                            new ToastButton(Resources.Text_Toast_Install, ToastArgInstallHpseu),
                            new ToastButton(Resources.Text_Toast_MaybeLater, "Toast_DoNothing")
                        };
                        Utility.SendToast(Resources.Text_Toast_OmenCommandCenter, Resources.Text_Toast_RecommandIfHpseuNoInstalled, null, imagePath, ToastTag.RecommendToInstallHpseu, true, buttons, ToastScenario.Reminder, ToastActivatedCallBack, ToastDismissedCallBack);
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("DetectHpSystemEventUtility get exception : " + e.Message);
                }
            })
            { IsBackground = true }.Start();
        }

        private static void ToastActivatedCallBack(ToastNotification sender, object args)
        {
            // The match is by substring: "Toast_DoNothing" does not contain
            // "Toast_DoNothingInstallHpseu", so the later button opens nothing.
            if ((args as ToastActivatedEventArgs).Arguments.Contains(ToastArgInstallHpseu))
                Utility.CallUwpProtocol(@"""ms-windows-store://pdp/?productid=9p4w8rfn9m2t""");
        }

        private static void ToastDismissedCallBack(ToastNotification sender, ToastDismissedEventArgs args)
        {
            ToastNotificationManager.CreateToastNotifier().Hide(sender);
        }
    }




}
