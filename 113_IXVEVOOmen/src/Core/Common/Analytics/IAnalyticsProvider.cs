namespace IXVEVO.Omen.Core.Common.Analytics
{
    public interface IAnalyticsProvider
    {
        void AddLoadedModule(string moduleName);
    }
}
