using System;
using System.Globalization;
using Versus;
using Xunit;

namespace IXVEVO.Tests.Versus
{
    public class VsJSONProgressEventTests
    {
        [Fact]
        public void EventTimes_AreGregorianUtc_WhateverTheUsersCulture()
        {
            var previous = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                var start = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);

                var progressEvent = new VsJSONProgressEvent("Match", start, start.ToLocalTime(), 1);

                Assert.Equal("2024-01-02T03:04:05.000000Z", progressEvent.startedAt);
                Assert.Equal("2024-01-02T03:04:05.000000Z", progressEvent.endedAt);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }
    }
}
