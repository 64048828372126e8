/*
 * Fills the shared feature region with display views for the accessories that are attached when
 * the module is initialized. OnInitialized looks up the region once. It then passes an accessory
 * type, a view name and a view factory to AddViewIfAttached for each view. That helper asks the
 * device model whether the accessory is attached, and adds the view only if it is and the region
 * has no view of that name yet. Most accessory types map to a setting view and an overlay view,
 * and each one is checked separately. Failures are logged, not rethrown, and the module is
 * reported as loaded either way.
 */
using System;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule;

public class AccessoryMonitorDisplayModule : IModule
{
    /// <summary>
    /// The region lookup and every view addition share one try block. An exception at any step
    /// skips all later views but still reaches the load reporting after the catch.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
        try
        {
            // The region is looked up by its literal name, so the shell must define it before this
            // runs. If the lookup fails, control goes to the catch and no views are added.
            var featureRegion = containerProvider.Resolve<IRegionManager>().Regions["FeatureRegion"];

            // Each view name is the control's class name, which is also the key the GetView check
            // matches, so each control type appears in the region at most once. For example, if
            // only Display_Redd is attached, this sequence adds ReddSettingControl and
            // ReddOverlayControl and skips everything else.
            AddViewIfAttached(featureRegion, AccessoryType.Display_Jawa, nameof(JawaDisplayControl), () => new JawaDisplayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Ewok, nameof(EwokDisplayControl), () => new EwokDisplayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Cirrus, nameof(CirrusDisplayControl), () => new CirrusDisplayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Rath, nameof(RathDisplayControl), () => new RathDisplayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Hypno, nameof(HypnoSettingControl), () => new HypnoSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Hypno, nameof(HypnoOverlayControl), () => new HypnoOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Redd, nameof(ReddSettingControl), () => new ReddSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Redd, nameof(ReddOverlayControl), () => new ReddOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Nook, nameof(NookSettingControl), () => new NookSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Nook, nameof(NookOverlayControl), () => new NookOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.KKSlider, nameof(KKSliderSettingControl), () => new KKSliderSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.KKSlider, nameof(KKSliderOverlayControl), () => new KKSliderOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Gulliver, nameof(GulliverSettingControl), () => new GulliverSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Gulliver, nameof(GulliverOverlayControl), () => new GulliverOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Isabelle, nameof(IsabelleSettingControl), () => new IsabelleSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Isabelle, nameof(IsabelleOverlayControl), () => new IsabelleOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Blathers, nameof(BlathersSettingControl), () => new BlathersSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Blathers, nameof(BlathersOverlayControl), () => new BlathersOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Resetti, nameof(ResettiSettingControl), () => new ResettiSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Resetti, nameof(ResettiOverlayControl), () => new ResettiOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Jynx, nameof(JynxSettingControl), () => new JynxSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Jynx, nameof(JynxOverlayControl), () => new JynxOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Mew, nameof(MewSettingControl), () => new MewSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Mew, nameof(MewOverlayControl), () => new MewOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Raiden, nameof(RaidenSettingControl), () => new RaidenSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Raiden, nameof(RaidenOverlayControl), () => new RaidenOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Spyro, nameof(SpyroSettingControl), () => new SpyroSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Spyro, nameof(SpyroOverlayControl), () => new SpyroOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_PaRappa, nameof(PaRappaSettingControl), () => new PaRappaSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_PaRappa, nameof(PaRappaOverlayControl), () => new PaRappaOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Ratchet, nameof(RatchetSettingControl), () => new RatchetSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Ratchet, nameof(RatchetOverlayControl), () => new RatchetOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Clank, nameof(ClankSettingControl), () => new ClankSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Clank, nameof(ClankOverlayControl), () => new ClankOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Drake, nameof(DrakeSettingControl), () => new DrakeSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Drake, nameof(DrakeOverlayControl), () => new DrakeOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Crash, nameof(CrashSettingControl), () => new CrashSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Crash, nameof(CrashOverlayControl), () => new CrashOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Spike, nameof(SpikeSettingControl), () => new SpikeSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Spike, nameof(SpikeOverlayControl), () => new SpikeOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Sly, nameof(SlySettingControl), () => new SlySettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Sly, nameof(SlyOverlayControl), () => new SlyOverlayControl());
            // This pair adds its overlay view before its setting view, the reverse of the other
            // pairs. Views reach the region in the order of these calls.
            AddViewIfAttached(featureRegion, AccessoryType.Display_MegaDrive, nameof(MegaDriveOverlayControl), () => new MegaDriveOverlayControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_MegaDrive, nameof(MegaDriveSettingControl), () => new MegaDriveSettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Sackboy, nameof(SackboySettingControl), () => new SackboySettingControl());
            AddViewIfAttached(featureRegion, AccessoryType.Display_Sackboy, nameof(SackboyOverlayControl), () => new SackboyOverlayControl());
        }
        catch (Exception ex)
        {
            // Only the exception message is logged and nothing is rethrown, so module loading
            // carries on.
            this.LogError("AccessoryMonitorDisplayModule initialize failed: " + ex.Message);
        }

        // This runs outside the try, so the module is recorded as loaded and the event is sent
        // even when view setup failed or added nothing.
        AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
        var moduleName = GetType().Name;
        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
    }

    /// <summary>
    /// The module registers no types of its own. Its views are built directly by the factories in
    /// OnInitialized rather than resolved from the container.
    /// </summary>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
    }

    /// <summary>
    /// Taking a factory instead of a finished view means a control is only constructed when it will
    /// be added. Views for absent accessories are never created.
    /// </summary>
    private static void AddViewIfAttached(IRegion region, AccessoryType accessoryType, string viewName, Func<object> createView)
    {
        // Both conditions must hold. The attachment check filters by hardware, and the name check
        // stops a repeated call from adding a second view under the same name. The accessory check
        // comes first, so the region is not searched for accessories that are absent.
        if (DeviceModel.Instance.IsAccessoryAttached(accessoryType) && region.GetView(viewName) == null)
        {
            // The view is registered under viewName, and that is the name later GetView calls look
            // for.
            region.Add(createView(), viewName);
        }
    }
}
