using IXVEVO.Omen.Core.Common.Utilities;
using Xunit;

namespace IXVEVO.Tests.CoreCommon
{
    public class NotificationHelperTests
    {
        /// <summary>
        /// The settings store can't be read here, so the lookup fails: that gives no list, not an
        /// exception.
        /// </summary>
        [Fact]
        public void UnreadBlockedCategoriesGiveNoList()
        {
            Assert.Null(new NotificationHelper().GetBlockedNotificationCategories());
        }
    }
}
