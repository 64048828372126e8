using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using Xunit;

namespace IXVEVO.Tests.AutoOverclockingModule
{
    public class AutoOverclockingSingletonModelTests
    {
        [Fact]
        public void ActiveCoreLabelsAreSingularThenPluralWithRatiosRoundedAndSmallCoresMarked()
        {
            var model = AutoOverclockingSingletonModel.Instance;

            var big = model.GetActiveCoreViewModel("Core Ratio", new List<decimal> { 45.6m, 44m });
            Assert.Equal("Core Ratio", big.ActiveCoreTitle);
            Assert.Equal(new[] { "1 Active Core ", "2 Active Cores" }, big.ActiveCoreRatios.Select(x => x.PrefixText));
            Assert.Equal(new[] { "46", "44" }, big.ActiveCoreRatios.Select(x => x.PostFixText));

            var small = model.GetActiveCoreViewModel(IXVEVO.Omen.AutoOverclockingModule.Properties.Resources.Text_Small_Core_Ratio_Multiplier, new List<decimal> { 38m, 37m });
            Assert.Equal(new[] { "1 Active Core (Small)", "2 Active Cores (Small)" }, small.ActiveCoreRatios.Select(x => x.PrefixText));
        }

        [Fact]
        public void StoredVoltageOffsetTextIsReadAsEnglishNumberOrNaN()
        {
            var model = AutoOverclockingSingletonModel.Instance;

            Assert.Equal(-0.05, model.GetStringToDoubleWithEN("-0.05"));
            Assert.Equal(12, model.GetStringToDoubleWithEN("+12"));
            Assert.True(double.IsNaN(model.GetStringToDoubleWithEN("1e3")));
            Assert.True(double.IsNaN(model.GetStringToDoubleWithEN(".5")));
            // Only a dot may separate the fraction; "1,5" is not read as fifteen.
            Assert.True(double.IsNaN(model.GetStringToDoubleWithEN("1,5")));
            Assert.True(double.IsNaN(model.GetStringToDoubleWithEN("1a5")));
        }

        [Fact]
        public void EmptyProfileFileGivesNoProfiles()
        {
            // On Linux the save folder's name is a relative path under the test's working folder.
            string dir = IXVEVO.Omen.CommonData.CommonConsts.SystemSaveDir;
            bool made = !Directory.Exists(dir);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "intelligent.json");
            File.WriteAllText(file, "");
            try
            {
                Assert.Null(AutoOverclockingSingletonModel.Instance.GetNewAutoOCData());
            }
            finally
            {
                File.Delete(file);
                if (made)
                    Directory.Delete(dir);
            }
        }
    }
}
