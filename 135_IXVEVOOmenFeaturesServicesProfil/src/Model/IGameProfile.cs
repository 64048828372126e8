using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Prism.Commands;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Model
{
    /// <summary>
    /// This interface declares the members of one game profile.
    /// Menu options are exposed to all objects implementing this interface to allow for use with Commands in the app's UI.
    /// </summary>
    public interface IGameProfile
    {
        /// <summary>
        /// The underlying game profile from ProfileService
        /// </summary>
        IProfile Profile { get; set; }

        /// <summary>
        /// Is the profile selected from the profile dropdown list
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Open Games list from "Select Games" dropdown option
        /// </summary>
        DelegateCommand SelectedCommand { get; set; }

        /// <summary>
        /// Open Create/Edit dialog from "Edit" dropdown option
        /// </summary>
        DelegateCommand EditCommand { get; set; }

        /// <summary>
        /// Duplicate action from "Duplicate" dropdown option
        /// </summary>
        DelegateCommand DuplicateCommand { get; set; }

        /// <summary>
        /// Delete action from "Delete" dropdown option
        /// </summary>
        DelegateCommand DeleteCommand { get; set; }

        /// <summary>
        /// Profile duplication prompt
        /// </summary>
        string MenuOptionDuplicate { get; }

        /// <summary>
        /// Profile edit prompt
        /// </summary>
        string MenuOptionEdit { get; }

        /// <summary>
        /// Profile deletion prompt
        /// </summary>
        string MenuOptionDelete { get; }

        /// <summary>
        /// Used in the UI to check if its the default profile
        /// </summary>
        bool IsDefault { get; }

        /// <summary>
        /// Is game list visible
        /// </summary>
        bool IsGameListVisible { get; set; }


        /// <summary>
        /// Close the Game List for this profile
        /// </summary>
        void CloseGameList();

        /// <summary>
        /// Convert the profile to a string for debugging
        /// </summary>
        /// <returns></returns>
        string ToString();
    }
}
