/*
 * Adds accessory-specific picture views to a Prism region when the module initializes.
 * OnInitialized resolves the region manager's "FeatureRegion" and the analytics service. It then
 * asks DeviceModel.Instance about each display accessory type in turn. For every type reported
 * attached, it creates the matching WPF control and adds it under a fixed view name, unless a view
 * with that name is already there. Once all checks pass, the module's type name is recorded as
 * loaded and a UI activity event is sent. Any exception ends the pass early: views already added
 * stay, the module is not recorded as loaded, and the failure is logged and sent as an event
 * instead.
 */
using System;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Prism.Ioc;
using Prism.Modularity;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule;

public class AccessoryMonitorPictureModule : IModule
{
	public void OnInitialized(IContainerProvider containerProvider)
	{
		try
		{
			// The region is looked up once and reused by every check below, so all views land in
			// the same region.
			var region = containerProvider.Resolve<Prism.Regions.IRegionManager>().Regions["FeatureRegion"];
			// This is resolved before any view is added, so a failure here leaves the region
			// untouched and goes straight to the catch block.
			var analyticsService = containerProvider.Resolve<IAnalyticsService>();

			// Each accessory check is a separate if rather than else-if, so several attached
			// accessories yield several views, added in the order written. With Kimura and Jawa
			// both attached, the region gets KimuraPictureControl first and JawaPictureControl
			// second.
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Kimura ) )
			{
				// The name looked up here and the name passed to Add must be the same string. If
				// they drift apart, this guard never finds the existing view and a repeated
				// initialization would try to add a second one.
				if ( region.GetView( "KimuraPictureControl") == null )
				{
					// A fresh control is created for each add. Its constructor runs
					// InitializeComponent, and for Kimura, Jawa and Ewok also builds inner
					// content, before the view reaches the region.
					region.Add( new KimuraPictureControl(), "KimuraPictureControl" );
				}
			}
			// Same pattern as above: detection through DeviceModel, an existence check by view
			// name, then the add.
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Turbulence ) )
			{
				if ( region.GetView( "TurbulencePictureControl") == null )
				{
					region.Add( new TurbulencePictureControl(), "TurbulencePictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Jawa ) )
			{
				if ( region.GetView( "JawaPictureControl") == null )
				{
					region.Add( new JawaPictureControl(), "JawaPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Ewok ) )
			{
				if ( region.GetView( "EwokPictureControl") == null )
				{
					region.Add( new EwokPictureControl(), "EwokPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Cirrus ) )
			{
				if ( region.GetView( "CirrusPictureControl") == null )
				{
					region.Add( new CirrusPictureControl(), "CirrusPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Rath ) )
			{
				if ( region.GetView( "RathPictureControl") == null )
				{
					region.Add( new RathPictureControl(), "RathPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Hypno ) )
			{
				if ( region.GetView( "HypnoPictureControl") == null )
				{
					region.Add( new HypnoPictureControl(), "HypnoPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Redd ) )
			{
				if ( region.GetView( "ReddPictureControl") == null )
				{
					region.Add( new ReddPictureControl(), "ReddPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Nook ) )
			{
				if ( region.GetView( "NookPictureControl") == null )
				{
					region.Add( new NookPictureControl(), "NookPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_KKSlider ) )
			{
				if ( region.GetView( "KKSliderPictureControl") == null )
				{
					region.Add( new KKSliderPictureControl(), "KKSliderPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Gulliver ) )
			{
				if ( region.GetView( "GulliverPictureControl") == null )
				{
					region.Add( new GulliverPictureControl(), "GulliverPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Isabelle ) )
			{
				if ( region.GetView( "IsabellePictureControl") == null )
				{
					region.Add( new IsabellePictureControl(), "IsabellePictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Blathers ) )
			{
				if ( region.GetView( "BlathersPictureControl") == null )
				{
					region.Add( new BlathersPictureControl(), "BlathersPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Resetti ) )
			{
				if ( region.GetView( "ResettiPictureControl") == null )
				{
					region.Add( new ResettiPictureControl(), "ResettiPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Jynx ) )
			{
				if ( region.GetView( "JynxPictureControl") == null )
				{
					region.Add( new JynxPictureControl(), "JynxPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Mew ) )
			{
				if ( region.GetView( "MewPictureControl") == null )
				{
					region.Add( new MewPictureControl(), "MewPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Raiden ) )
			{
				if ( region.GetView( "RaidenPictureControl") == null )
				{
					region.Add( new RaidenPictureControl(), "RaidenPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Spyro ) )
			{
				if ( region.GetView( "SpyroPictureControl") == null )
				{
					region.Add( new SpyroPictureControl(), "SpyroPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_PaRappa ) )
			{
				if ( region.GetView( "PaRappaPictureControl") == null )
				{
					region.Add( new PaRappaPictureControl(), "PaRappaPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Ratchet ) )
			{
				if ( region.GetView( "RatchetPictureControl") == null )
				{
					region.Add( new RatchetPictureControl(), "RatchetPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Clank ) )
			{
				if ( region.GetView( "ClankPictureControl") == null )
				{
					region.Add( new ClankPictureControl(), "ClankPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Drake ) )
			{
				if ( region.GetView( "DrakePictureControl") == null )
				{
					region.Add( new DrakePictureControl(), "DrakePictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Crash ) )
			{
				if ( region.GetView( "CrashPictureControl") == null )
				{
					region.Add( new CrashPictureControl(), "CrashPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Spike ) )
			{
				if ( region.GetView( "SpikePictureControl") == null )
				{
					region.Add( new SpikePictureControl(), "SpikePictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Sly ) )
			{
				if ( region.GetView( "SlyPictureControl") == null )
				{
					region.Add( new SlyPictureControl(), "SlyPictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_MegaDrive ) )
			{
				if ( region.GetView( "MegaDrivePictureControl") == null )
				{
					region.Add( new MegaDrivePictureControl(), "MegaDrivePictureControl" );
				}
			}
			if  ( DeviceModel.Instance.IsAccessoryAttached( AccessoryEnums.AccessoryType.Display_Sackboy ) )
			{
				if ( region.GetView( "SackboyPictureControl") == null )
				{
					region.Add( new SackboyPictureControl(), "SackboyPictureControl" );
				}
			}
			
			// GetType returns the runtime type, so a derived module would report its own name here
			// and in the catch block.
			var moduleName = GetType().Name;
			// This is reached only when every accessory check and view add above completed without
			// throwing.
			analyticsService.AddToLoadedModules( moduleName );
			// The event carries the same module name that was just recorded with the analytics
			// service.
			VSAppCenterLogger.Instance.SendEvent( "UIActivityEvent", $"Module initialized: {moduleName}" );
		}
		catch ( Exception ex )
		{
			// Only the exception message is kept; the stack trace is passed to neither the log nor
			// the event.
			this.LogError( $"Monitor picture module initial failed: {ex.Message}" );
			// The event name matches the success path, so success and failure are told apart only
			// by the message text.
			VSAppCenterLogger.Instance.SendEvent( "UIActivityEvent", $"{GetType().Name} failed to initialized. Exception:  {ex.Message}" );
		}
	}

	/// <summary>
	/// Nothing is registered here because the views are built directly with new rather than
	/// resolved from the container.
	/// </summary>
	public void RegisterTypes( IContainerRegistry containerRegistry )
	{
	}
}
