using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Events;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Xunit;

namespace IXVEVO.Tests.AccessoryKeyboardMacros
{
    public class KeyboardMacrosPkeyTests
    {
        [Fact]
        public void DroppingAMacroOnAFourthKeyIsRefused()
        {
            var received = new List<UpdateMacroListEventArgs>();
            var token = UpdateMacroListEvent.Instance.Subscribe(received.Add, true);
            try
            {
                var pkey = new AccessoryKeyboardMacrosPkey(null) { Key = AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4 };
                var macro = new AccessoryMacroItem { Name = "Combo", AppliedButtons = new ObservableCollection<string> { "P1", "P2", "P3" } };

                pkey.Drop(typeof(AccessoryMacroItem), macro);

                Assert.Equal(new[] { "P1", "P2", "P3" }, macro.AppliedButtons);
                var refused = Assert.Single(received);
                Assert.Equal(Commands.AssignFailed, refused.Command);
                Assert.Equal(AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4, refused.Data);

                // Something that is not a macro is ignored.
                pkey.Drop(typeof(string), "Combo");
                Assert.Single(received);
            }
            finally
            {
                UpdateMacroListEvent.Instance.Unsubscribe(token);
            }
        }
    }
}
