/*
 * Base for view models that list installable widget services. A subclass calls
 * SubscribeEventsHelper to hook the shared event aggregator. Service-list changes then reach the
 * subclass's HandleWidgetChanges on the UI thread. Install failures store the store link and show
 * the InstallFail dialog over the main window. Setting WidgetMenuItemCollection also replaces
 * WidgetMenuItemView with that collection's default view, so bindings to either property stay in
 * step.
 */
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using IXVEVO.Omen.Features.Services.Launch.Module.Views;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
using IXVEVO.Omen.Core.Common.Extensions;

public abstract class WidgetsInstallViewModel : BindableBase
{

	public CollectionView? WidgetMenuItemView
	{
		get => _widgetMenuItemView;
		private set => SetProperty(ref _widgetMenuItemView, value);
	}

	public ObservableCollection<MultilevelMenuItem>? WidgetMenuItemCollection
	{
		get => _widgetMenuItemCollection;
		set
		{
			SetProperty(ref _widgetMenuItemCollection, value);
			// The view is taken after the field is set, so it always reflects the newly assigned
			// collection.
			WidgetMenuItemView = (CollectionView)CollectionViewSource.GetDefaultView(_widgetMenuItemCollection);
		}
	}

	public string StoreLink
	{
		get => _storeLink;
		set => SetProperty(ref _storeLink, value);
	}

	private CollectionView? _widgetMenuItemView;
	private ObservableCollection<MultilevelMenuItem>? _widgetMenuItemCollection;
	private string _storeLink = string.Empty;

	protected WidgetsInstallViewModel()
	{
	}

	internal virtual void SubscribeEventsHelper()
	{
		IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator.GetEvent<ServiceListChanged>().Subscribe(HandleWidgetChanges, ThreadOption.UIThread);
		// This subscription gives no thread option, so Prism delivers the event on the publishing
		// thread.
		IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator.GetEvent<InstallFailed>().Subscribe(HandleInstallFailedRequest);
	}

	internal void HandleInstallFailedRequest(string storeLink)
	{
		StoreLink = storeLink;
		InstallFail.Show(Application.Current?.MainWindow, storeLink);
	}

	internal abstract void HandleWidgetChanges(ObservableCollection<MultilevelMenuItem> myServices);

}
