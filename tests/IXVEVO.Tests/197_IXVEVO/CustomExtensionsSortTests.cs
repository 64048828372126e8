using System.Collections.ObjectModel;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using Xunit;

namespace IXVEVO.Tests.GalleryCommon
{
    public class CustomExtensionsSortTests
    {
        [Fact]
        public void SortsACollectionWithRepeatedValues()
        {
            var numbers = new ObservableCollection<int> { 1, 2, 2, 1 };

            numbers.Sort(n => n);

            Assert.Equal(new[] { 1, 1, 2, 2 }, numbers);
        }
    }
}
