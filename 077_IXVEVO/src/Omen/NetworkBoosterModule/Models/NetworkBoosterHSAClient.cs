using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK;
using Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    /// <summary>
    /// Forwards the network booster calls to the Realtek networking service and converts its
    /// objects to the module's models; failures are logged and turned into default values.
    /// </summary>
    public class NetworkBoosterHSAClient
    {
        public static async Task<int> InitialRealtekSDK()
        {
            try
            {
                return await RealtekNetworkingHelper.Initial();
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
                return (int)NetworkBoosterEnums.DualForceInitial.Failed;
            }
        }

        public static async Task<List<AppInfo>> GetAppList(int mode)
        {
            var result = new List<AppInfo>();
            try
            {
                AppList[] apps = await RealtekNetworkingHelper.GetAppList(mode);
                if (apps != null)
                {
                    result.AddRange(apps.Select(app => new AppInfo
                    {
                        AppName = app.AppName,
                        AppIcon = app.AppPath,
                        DownloadSpeed = (uint)app.AppDW,
                        UploadSpeed = (uint)app.AppUP,
                        AppPriority = (NetworkBoosterEnums.Priority)app.AppPri,
                        AppBlock = app.AppBlk != 0,
                        AppBandwidthUsage = (uint)(app.AppDW + app.AppUP),
                        AppOrder = app.AppOrder,
                        Mode = mode
                    }));
                }
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
            }
            return result;
        }

        public static async Task<List<NetworkBoosterEnums.NetworkAdapterInfo>> GetAdapterInfo()
        {
            var result = new List<NetworkBoosterEnums.NetworkAdapterInfo>();
            try
            {
                AdapterInfo[] adapters = await RealtekNetworkingHelper.GetAdapterInfo();
                if (adapters != null)
                {
                    result.AddRange(adapters.Where(a => a != null).Select(a => new NetworkBoosterEnums.NetworkAdapterInfo
                    {
                        adaType = a.AdaType,
                        adaName = a.AdaName,
                        adaIP = a.AdaIP,
                        adaMAC = a.AdaMAC,
                        adaSpeed = a.AdaSpeed,
                        adaState = a.AdaState
                    }));
                }
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
            }
            return result;
        }

        public static async Task<List<NetworkBoosterEnums.NetworkDualForceInfo>> GetDualForceInfoList()
        {
            try
            {
                DualforceInfo info = await RealtekNetworkingHelper.GetDualforceInfo();
                return new List<NetworkBoosterEnums.NetworkDualForceInfo>
                {
                    new NetworkBoosterEnums.NetworkDualForceInfo
                    {
                        Supported = info.IsSupport,
                        High = info.DF_High,
                        Medium = info.DF_Medium,
                        Low = info.DF_Low
                    }
                };
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
                return null;
            }
        }

        public static async Task<bool> GetDualForceState()
        {
            try
            {
                return await RealtekNetworkingHelper.GetDualforceState();
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
                return false;
            }
        }

        public static async Task<bool> SetDualForce(NetworkBoosterEnums.NetworkDualForceInfo info)
        {
            try
            {
                return await RealtekNetworkingHelper.SetDualforce(new SetDualforceRequest
                {
                    ONnOFF = info.Supported,
                    AdaIndex_High = info.High,
                    AdaIndex_Medium = info.Medium,
                    AdaIndex_Low = info.Low
                });
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
                return false;
            }
        }

        public static async Task<bool> SetAppPriority(AppInfo item, NetworkBoosterEnums.Priority priority)
        {
            try
            {
                return await RealtekNetworkingHelper.SetAppPriority(new SetAppRequest { AppIndex = item.AppOrder, AppValue = (int)priority });
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
                return false;
            }
        }

        public static async Task<bool> SetAppBlock(AppInfo item, bool block)
        {
            try
            {
                return await RealtekNetworkingHelper.SetAppBlock(new SetAppRequest { AppIndex = item.AppOrder, AppValue = block ? 1 : 0 });
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
                return false;
            }
        }

        public static async Task<bool> SetTopProcess(string foreground)
        {
            try
            {
                return await RealtekNetworkingHelper.SetTopProcess(foreground);
            }
            catch (Exception ex)
            {
                LogWriter<NetworkBoosterHSAClient>.log_error(ex);
                return false;
            }
        }
    }
}
