/*
 * Plain holder for the shared settings that CommonSettingsPublisherStorage reads and writes, with
 * one property per key of its field list; ServerStack is stored by enum name, CountryCode as text,
 * and each bool as lowercase "true" or "false".
 */
using System;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Storage
{
    public class CommonSettings
    {
        public ServerStack ServerStack { get; set; }
        public String CountryCode { get; set; }
        public bool WeChatStatus { get; set; }
        public bool FriendsToggle { get; set; }
        public bool GameInformationPrivacyToggle { get; set; }
        public bool RewardsStatus { get; set; }
        public bool NotificationSettings { get; set; }
        public bool IsOffensiveGamerHandle { get; set; }
        public Boolean IsGameActivityPrivacyOn { get; set;}
        public bool OGHVersionToggle { get; set; }
        public bool VSAppCenterLoggingToggle{ get; set; }
        public bool WELVAVELWeChatWebStatus { get; set;}
        public bool WELVAVELWeChatWebView2Status { get; set;}
        public bool OneCloudMigrationEnableToggle {get; set;}
        public bool UpdateDone {get; set;}
    }
}
