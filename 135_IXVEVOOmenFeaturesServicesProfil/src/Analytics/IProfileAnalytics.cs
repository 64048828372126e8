using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Profiles.Module.Analytics.Enums;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Analytics
{
    /// <summary>
    /// A service capable of publishing Analytics related to profiles
    /// </summary>
    public interface IProfileAnalytics
    {

        /// <summary>
        /// Track a view
        /// </summary>
        Task TrackView(string moduleName, string viewName, bool isCurrentView);

        /// <summary>
        /// Track an automatic profile change
        /// </summary>
        /// <returns></returns>
        Task ProfileChangeAuto(string gameName);

        /// <summary>
        /// Track a profile change made from the PrimeBar. The label is always the shared step
        /// label.
        /// </summary>
        Task ProfileChangeFromPrimeBar();

        /// <summary>
        /// Track a game being assigned to a profile
        /// </summary>
        /// <returns></returns>
        Task ProfileEditorAddGame(string gameName);

        /// <summary>
        /// Track profile editor save button click
        /// </summary>
        /// <returns></returns>
        Task ProfileEditorSaveClick(ProfileEventActionNames eventAction, int numGamesAdded);

        /// <summary>
        /// Track when a profile is deleted
        /// </summary>
        /// <param name="wasDeleted">Was the profile deleted</param>
        /// <returns></returns>
        Task ProfileManagerDeleteProfile(bool wasDeleted);

        /// <summary>
        /// Track profile editor context menu load button click
        /// </summary>
        /// <returns></returns>
        Task ProfileManagerLoadIconClick(string callingModule);

        /// <summary>
        /// Track profile mode change to auto
        /// </summary>
        /// <returns></returns>
        Task ProfileModeChangeToAuto(bool success);

        /// <summary>
        /// Track profile mode change to manual
        /// </summary>
        /// <returns></returns>
        Task ProfileModeChangeToManual();

        /// <summary>
        /// Tracks the toggle of the sync cloud profile option switch
        /// </summary>
        /// <param name="cloudProfileSync"></param>
        /// <returns></returns>
        Task CloudProfileSyncToggle(bool cloudProfileSync);
    }
}
