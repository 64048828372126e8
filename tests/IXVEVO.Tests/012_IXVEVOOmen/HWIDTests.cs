using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Models;
using Xunit;

namespace IXVEVO.Tests.CoreModel
{
    public class HWIDTests
    {
        [Fact]
        public void EqualHwidFindsTheEntryStoredUnderAnotherInstance()
        {
            var table = new Dictionary<HWID, bool>
            {
                { new HWID { VID = "1A2B", PID = "3C4D", InterfaceString = "mi_01" }, true }
            };

            var lookup = new HWID { VID = "1A2B", PID = "3C4D", InterfaceString = "mi_01" };

            Assert.True(table.ContainsKey(lookup));
            Assert.False(table.ContainsKey(new HWID { VID = "1A2B", PID = "3C4D", InterfaceString = "mi_02" }));
        }
    }
}
