using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using Xunit;

namespace IXVEVO.Tests.KeyboardRemapUtility
{
    [Collection("CurrentDirectory")]
    public class KeyboardRemapProfileTests
    {
        public class LockedStorage : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) => throw new IOException("profile locked");
        }

        [Fact]
        public void KeyAssignmentIsNotReportedSavedWhenStorageThrows()
        {
            var field = typeof(MacrosHelper).GetField("_profileStorage", BindingFlags.NonPublic | BindingFlags.Static);
            var old = field.GetValue(null);
            field.SetValue(null, DispatchProxy.Create<IStorage, LockedStorage>());
            try
            {
                Assert.False(new MacrosHelper().SetKeyAssignTable(65, new MacroItem()));
            }
            finally
            {
                field.SetValue(null, old);
            }
        }

        [Fact]
        public void SavedProfileReadsBackRemapsAndMacroActions()
        {
            var dir = Path.Combine(Path.GetTempPath(), "kbremap-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var oldDir = Environment.CurrentDirectory;
            try
            {
                var table = new Dictionary<int, MacroItem>
                {
                    { 65, new MacroItem { TYPE = MacroItemType.SINGLE_KEY_REMAP, RemapSingleKeyCode = 66 } },
                    { 67, new MacroItem("68+;500~;68-") { TYPE = MacroItemType.KEY_COMBINATION, Mode = 2 } },
                };
                var profile = FileIOUtility.ConvertToProfile(table);
                Assert.True(FileIOUtility.SaveProfile(Path.Combine(dir, FileIOUtility.DefaultProfileName), profile));

                // LoadProfile reads current.json from the working directory.
                Environment.CurrentDirectory = dir;
                var loaded = FileIOUtility.LoadProfile();

                Assert.Equal("66", loaded.RemapKeys.InProcessRemapKeys.Single(k => k.OriginalKeys == "65").NewRemapKeys);
                var macro = loaded.RemapMacros.InProcessRemapKeys.Single();
                Assert.Equal("67", macro.OriginalKeys);
                Assert.Equal("2", macro.Mode);
                var actions = loaded.RemapMacros.InProcessRemapKey_macro.Single().ActionCollection;
                Assert.Equal(new[] { MacroActionType.KeyDown, MacroActionType.Delay, MacroActionType.KeyUP }, actions.Select(a => a.MacroType));
                Assert.Equal("68", actions[0].StrVkCode);
                Assert.Equal(500, actions[1].DelayTimeMs);
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(dir, true);
            }
        }
    }
}
