/*
 * Entry point for adding pages that implement IPropertyPage to the settings.
 */
namespace IXVEVO.Omen.SharedSettings.Registration
{
    public interface ISettingsRegistry
    {
        void RegisterPropertyPage<TView>(TView view) where TView : IPropertyPage;
    }
}
