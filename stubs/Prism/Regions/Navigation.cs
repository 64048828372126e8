// Stand-in for Prism 7.2 (Prism.Wpf): region navigation types (INavigationAware, IConfirmNavigationRequest,
// IRegionMemberLifetime, NavigationParameters, NavigationContext, NavigationResult, journal).
using System;
using Prism.Common;

namespace Prism.Regions
{
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);
    }

    public interface IConfirmNavigationRequest : INavigationAware
    {
        void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback);
    }

    public interface IRegionMemberLifetime
    {
        bool KeepAlive { get; }
    }

    public class NavigationParameters : ParametersBase
    {
        public NavigationParameters()
        {
        }

        public NavigationParameters(string query) : base(query)
        {
        }
    }

    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri) : this(navigationService, uri, null)
        {
        }

        public NavigationContext(IRegionNavigationService navigationService, Uri uri, NavigationParameters navigationParameters)
        {
            NavigationService = navigationService;
            Uri = uri;
            Parameters = uri != null ? new NavigationParameters(GetQuery(uri)) : null;
            if (navigationParameters != null)
            {
                Parameters ??= new NavigationParameters();
                foreach (var parameter in navigationParameters)
                {
                    Parameters.Add(parameter.Key, parameter.Value);
                }
            }
        }

        public IRegionNavigationService NavigationService { get; private set; }

        public Uri Uri { get; private set; }

        public NavigationParameters Parameters { get; private set; }

        internal static string GetQuery(Uri uri)
        {
            var text = uri.IsAbsoluteUri ? uri.Query : uri.OriginalString;
            var index = text.IndexOf('?');
            return index >= 0 ? text.Substring(index) : string.Empty;
        }

        internal static string GetPath(Uri uri)
        {
            var text = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
            var index = text.IndexOf('?');
            return (index >= 0 ? text.Substring(0, index) : text).TrimStart('/');
        }
    }

    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            Context = context;
            Error = error;
            Result = false;
        }

        public bool? Result { get; private set; }

        public Exception Error { get; private set; }

        public NavigationContext Context { get; private set; }
    }

    public interface INavigateAsync
    {
        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback);

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }

    public interface IRegionNavigationJournalEntry
    {
        Uri Uri { get; set; }

        NavigationParameters Parameters { get; set; }
    }

    public class RegionNavigationJournalEntry : IRegionNavigationJournalEntry
    {
        public Uri Uri { get; set; }

        public NavigationParameters Parameters { get; set; }

        public override string ToString() => Uri?.ToString() ?? base.ToString();
    }

    public interface IRegionNavigationJournal
    {
        IRegionNavigationJournalEntry CurrentEntry { get; }

        void RecordNavigation(IRegionNavigationJournalEntry entry);
    }

    public class RegionNavigationJournal : IRegionNavigationJournal
    {
        public IRegionNavigationJournalEntry CurrentEntry { get; private set; }

        public void RecordNavigation(IRegionNavigationJournalEntry entry) => CurrentEntry = entry;
    }

    public interface IRegionNavigationService : INavigateAsync
    {
        IRegion Region { get; set; }

        IRegionNavigationJournal Journal { get; }
    }
}
