// Stand-in for Prism 7.2 (Prism.Wpf): region navigation (confirmation, view reuse through IsNavigationTarget,
// view creation by RegisterForNavigation name, OnNavigatedFrom / OnNavigatedTo, journal).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Regions
{
    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly IContainerProvider _container;
        private NavigationContext _currentNavigationContext;

        public RegionNavigationService(IContainerProvider container)
        {
            _container = container;
            Journal = new RegionNavigationJournal();
        }

        public IRegion Region { get; set; }

        public IRegionNavigationJournal Journal { get; }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback) =>
            RequestNavigate(target, navigationCallback, null);

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (navigationCallback == null) throw new ArgumentNullException(nameof(navigationCallback));
            try
            {
                if (target == null) throw new ArgumentNullException(nameof(target));
                if (Region == null) throw new InvalidOperationException("The navigation service needs a region.");
                var navigationContext = new NavigationContext(this, target, navigationParameters);
                _currentNavigationContext = navigationContext;
                RequestCanNavigateFromActiveViews(navigationContext, navigationCallback, Region.ActiveViews.ToArray(), 0);
            }
            catch (Exception e)
            {
                navigationCallback(new NavigationResult(new NavigationContext(this, target), e));
            }
        }

        // Each active view, then its DataContext, that implements IConfirmNavigationRequest may veto.
        private void RequestCanNavigateFromActiveViews(NavigationContext context, Action<NavigationResult> callback, object[] activeViews, int index)
        {
            if (index >= activeViews.Length)
            {
                ExecuteNavigation(context, activeViews, callback);
                return;
            }
            var view = activeViews[index];
            Action afterView = () =>
            {
                if (view is FrameworkElement element && element.DataContext is IConfirmNavigationRequest vetoingViewModel && !ReferenceEquals(vetoingViewModel, view))
                {
                    vetoingViewModel.ConfirmNavigationRequest(context, canNavigate => Continue(context, callback, canNavigate,
                        () => RequestCanNavigateFromActiveViews(context, callback, activeViews, index + 1)));
                }
                else
                {
                    RequestCanNavigateFromActiveViews(context, callback, activeViews, index + 1);
                }
            };
            if (view is IConfirmNavigationRequest vetoingView)
            {
                vetoingView.ConfirmNavigationRequest(context, canNavigate => Continue(context, callback, canNavigate, afterView));
            }
            else
            {
                afterView();
            }
        }

        private void Continue(NavigationContext context, Action<NavigationResult> callback, bool canNavigate, Action next)
        {
            if (_currentNavigationContext == context && canNavigate)
            {
                next();
            }
            else
            {
                callback(new NavigationResult(context, false));
            }
        }

        private void ExecuteNavigation(NavigationContext context, object[] activeViews, Action<NavigationResult> callback)
        {
            try
            {
                if (_currentNavigationContext != context)
                {
                    callback(new NavigationResult(context, false));
                    return;
                }
                foreach (var activeView in activeViews)
                {
                    Prism.Regions.Region.InvokeOnViewAndViewModel<INavigationAware>(activeView, n => n.OnNavigatedFrom(context));
                }
                var view = LoadContent(context);
                Region.Activate(view);
                Journal.RecordNavigation(new RegionNavigationJournalEntry { Uri = context.Uri, Parameters = context.Parameters });
                Prism.Regions.Region.InvokeOnViewAndViewModel<INavigationAware>(view, n => n.OnNavigatedTo(context));
                callback(new NavigationResult(context, true));
            }
            catch (Exception e)
            {
                callback(new NavigationResult(context, e));
            }
        }

        private object LoadContent(NavigationContext context)
        {
            var contract = NavigationContext.GetPath(context.Uri);
            var candidates = GetCandidatesFromRegion(contract);
            var view = candidates.FirstOrDefault(v =>
            {
                if (v is INavigationAware navigationAware && !navigationAware.IsNavigationTarget(context)) return false;
                if (!(v is FrameworkElement element)) return true;
                return !(element.DataContext is INavigationAware viewModel) || viewModel.IsNavigationTarget(context);
            });
            if (view != null) return view;

            try
            {
                if (_container == null) throw new InvalidOperationException("No container is available to create views.");
                view = _container.Resolve(typeof(object), contract);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException($"Cannot create navigation target '{contract}'.", e);
            }
            ViewModelLocator.AutowireIfNeeded(view);
            Region.Add(view);
            return view;
        }

        private IEnumerable<object> GetCandidatesFromRegion(string contract)
        {
            var candidates = Region.Views.Where(v => v.GetType().Name == contract || v.GetType().FullName == contract).ToList();
            if (candidates.Count == 0)
            {
                var registeredType = IContainerRegistryExtensions.GetRegisteredViewType(contract);
                if (registeredType != null)
                {
                    candidates = Region.Views.Where(v => v.GetType().FullName == registeredType.FullName).ToList();
                }
            }
            return candidates;
        }
    }
}
