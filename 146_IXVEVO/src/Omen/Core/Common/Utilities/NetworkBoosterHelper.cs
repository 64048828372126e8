using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK;
using Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Class NetworkBoosterHelper.  Represents all functions related to the Network booster function
    /// </summary>
    public class NetworkBoosterHelper
    {
        /// <summary>
        /// Gets the application list.
        /// </summary>
        /// <returns>List&lt;AppInfo&gt;.</returns>
        public static async Task<List<AppInfo>> GetAppList(int mode)
        {
            // Any failure in the call or the mapping is logged, reported as an RpcCallEvent and
            // turns into a null result, so callers must check for null as well as for an empty
            // list.
            try
            {
                AppList[] appList = await RealtekNetworkingHelper.GetAppList(mode);
                List<AppInfo> appsList = new List<AppInfo>();
                foreach (AppList app in appList)
                {
                    // The last dot-separated segment is treated as the extension and dropped.
                    // "game.exe" gives "game", and "my.game.exe" gives "my game", with the inner
                    // dots replaced by spaces.
                    string[] namePath = app.AppName.Split('.');
                    string name = string.Empty;

                    // A name with no dot splits into one part, so the loop below runs zero times
                    // and the name becomes an empty string.
                    if (namePath.Length == 2)
                    {
                        name = namePath[0];
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder(namePath.Length * 2);
                        for (int i = 0; i < namePath.Length - 1; i++)
                        {
                            // The segment just before the extension is appended without a trailing
                            // space, so the result never ends in a space.
                            if (i == namePath.Length - 2)
                            {
                                sb.Append(namePath[i]);
                            }
                            else
                            {
                                sb.Append(namePath[i]).Append(" ");
                            }
                        }
                        name = sb.ToString();
                    }
                    
                    // The mode field is never set here and stays 0 on every entry, whatever mode
                    // was requested.
                    AppInfo appInfo = new AppInfo()
                    {
                        appName = name,
                        appIcon = app.AppPath,
                        downloadSpeed = (uint)app.AppDW,
                        uploadSpeed = (uint)app.AppUP,
                        appPriority = (Priority)app.AppPri,
                        appBlock = Convert.ToBoolean(app.AppBlk),
                        appBandwidthUsage = (uint)(app.AppDW + app.AppUP),
                        appOrder = app.AppOrder
                    };
                    appsList.Add(appInfo);
                }

                OMENEventSource.Log.Info("GetAppList : " + appsList.Count);
                return appsList;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(ex.ToString());
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetAppList: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// A struct, which contains information about the App
        /// </summary>
        public struct AppInfo
        {
            /// <summary>
            /// The application name
            /// </summary>
            public string appName;
            /// <summary>
            /// The application icon
            /// </summary>
            public string appIcon;
            /// <summary>
            /// The application download speed
            /// </summary>
            public uint downloadSpeed;
            /// <summary>
            /// The application upload speed
            /// </summary>
            public uint uploadSpeed;
            /// <summary>
            /// The application priority
            /// </summary>
            public Priority appPriority;
            /// <summary>
            /// SEt this if the application needs to be blocked
            /// </summary>
            public bool appBlock;
            /// <summary>
            /// The app bandwidth usage
            /// </summary>
            public uint appBandwidthUsage;
            /// <summary>
            /// The application order, specifies the order 
            /// </summary>
            public long appOrder;

            /// <summary>There are three modes of queue the application belongs
            /// mode 0 Gameboosted
            /// mode 1 Gameprotected
            /// mode 2 Gameexception.
            /// </summary>

            public int mode;
        }

        /// <summary>
        /// The priorities that can be applied
        /// </summary>
        public enum Priority
        {
            /// <summary>
            /// Highest Priority which will get the maximum bandwidth
            /// </summary>
            High = 1,
            /// <summary>
            /// The medium priority
            /// </summary>
            Medium = 3,
            /// <summary>
            /// The low priority
            /// </summary>
            Low = 0,
        };
    }
}
