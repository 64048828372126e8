using System.Reflection;
using IXVEVO.Omen.Core.UI.Controls.Events;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;
using Prism.Events;
using Xunit;

namespace IXVEVO.Tests.GamesModule
{
    public class MyGamesTutorialViewModelTests
    {
        [Fact]
        public void ExitingTheTutorialHidesTheAddGamesButtonAgain()
        {
            var aggregator = new EventAggregator();
            bool? shown = null;
            aggregator.GetEvent<ShowAddGamesButtonEvent>().Subscribe(v => shown = v);

            var vm = new MyGamesTutorialViewModel(aggregator);
            typeof(MyGamesTutorialViewModel).GetMethod("ExitTutorial", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);

            Assert.False(shown);
        }
    }
}
