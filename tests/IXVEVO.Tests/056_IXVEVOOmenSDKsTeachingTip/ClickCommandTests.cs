using System;
using IXVEVO.Omen.SDKs.TeachingTip.Command;
using Xunit;

namespace IXVEVO.Tests.TeachingTip
{
    public class ClickCommandTests
    {
        [Fact]
        public void ExecuteHandsTheParameterToListeners()
        {
            var command = new ClickCommand();
            object received = null;
            command.CanExecuteChanged += (sender, args) => received = ((ClickEventArgs)args).Data;

            command.Execute("next");

            Assert.Equal("next", received);
        }
    }
}
