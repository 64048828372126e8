using System;
using IXVEVO.Omen.Onboarding.Utilities;
using Xunit;

namespace IXVEVO.Tests.Onboarding
{
    public class AgeCalculationTests
    {
        [Fact]
        public void CalculateAge_CountsBirthdayNotYetReached()
        {
            Assert.Equal(17, CommonUtilities.CalculateAge(new DateTime(2008, 3, 1), new DateTime(2026, 2, 28)));
            Assert.Equal(18, CommonUtilities.CalculateAge(new DateTime(2008, 3, 1), new DateTime(2026, 3, 1)));
        }
    }
}
