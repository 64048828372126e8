using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Event triggered when a game is selected or unselected (via a checkbox on the game list page)
    /// </summary>
    public class GameSelectedInProfileEvent : PubSubEvent<MyGame> { }
}
