/*
 * Unit tests that pin expected outputs for sample inputs to the string extension helpers, a report
 * model's opt-in percentage and JsonHelper.
 */
using Engage.Core.Helpers;
using Engage.Core.Services.Core._TempMoveToShared.Reports;
using Engage.Core.Web.Dashboard.Shared.Extensions;

namespace Engage.Tests
{
    public class CoreHelperTests
    {
        /// <summary>
        /// A dotless host, a one-letter top-level label and quoted local parts are all expected to
        /// be rejected.
        /// </summary>
        [Theory]
        [InlineData("jane.doe@example.com", true)]
        [InlineData("not an email", false)]
        [InlineData("jane@localhost", false)]
        [InlineData("jane@example.c", false)]
        [InlineData("\"jane doe\"@example.com", false)]
        [InlineData("\"jane..doe\"@example.com", false)]
        public void IsValidEmailAddress(string email, bool expected)
        {
            Assert.Equal(expected, email.IsValidEmailAddress());
        }

        [Theory]
        [InlineData("https://engage.example.com/reports", true)]
        [InlineData("http://engage.example.com/reports", false)]
        [InlineData("/reports", false)]
        public void IsValidUrlAddressTakesOnlyAbsoluteHttps(string url, bool expected)
        {
            Assert.Equal(expected, url.IsValidUrlAddress());
        }

        [Fact]
        public void ToHighlightedStringWrapsEveryMatchInAnyCase()
        {
            // Matching ignores case and keeps each original casing inside its span; no match or an
            // empty term returns the text unchanged.
            Assert.Equal("<span class=\"highlight\">Care</span> plan: <span class=\"highlight\">care</span>, <span class=\"highlight\">CARE</span>.", "Care plan: care, CARE.".ToHighlightedString("care"));
            Assert.Equal("Care plan", "Care plan".ToHighlightedString("report"));
            Assert.Equal("Care plan", "Care plan".ToHighlightedString(""));
        }

        [Fact]
        public void PercentageOptInRateIsTheRatioOfOptInsToStarts()
        {
            // 1 opt-in of 3 starts expects 33, the whole part of 33.3; zero starts expect 0 even
            // after 50 was assigned.
            Assert.Equal(33, new SMBReportModel { PatientStartCount = 3, PatientOptinRateCount = 1 }.PercentageOptInRate);
            Assert.Equal(0, new SMBReportModel { PatientStartCount = 0, PatientOptinRateCount = 1, PercentageOptInRate = 50 }.PercentageOptInRate);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void JsonHelperGivesDefaultForNoJson(string? json)
        {
            // Both inputs must skip the serializer, which throws on empty text and on null.
            Assert.Null(JsonHelper.DeserializeFromJson<string>(json));
            Assert.Equal(0, JsonHelper.DeserializeFromJson<int>(json));
        }
    }
}
