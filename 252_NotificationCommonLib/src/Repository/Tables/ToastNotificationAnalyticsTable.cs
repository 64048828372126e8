using IXVEVO.Omen.Core.Model.DataRepository;
using System;
using System.Collections.Generic;

namespace NotificationCommonLib.Repository.Tables
{
    /// <summary>
    /// Per-notification toast counters.
    /// </summary>
    internal class ToastNotificationAnalyticsTable : ITable
    {
        public string Name => "ToastNotificationAnalytics";

        public List<string> UniqueContraints => new List<string>();

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>
        {
            { "ID", typeof(string) },
            { "ToastShown", typeof(long) },
            { "ToastDismiss", typeof(long) },
            { "ToastClick", typeof(long) },
            { "ToastReshow", typeof(long) },
            { "ToastBlockForAll", typeof(long) },
            { "ToastBlockForOGH", typeof(long) }
        };

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
