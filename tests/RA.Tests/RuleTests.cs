/*
 * Spot-checks RuleHelper's validators with one accepted and one refused value each, except the zip
 * code, which has only an accepted case.
 */
using RA.BAL.Rules;
using Xunit;

namespace RA.Tests
{
    public class RuleTests
    {
        [Fact]
        public void RuleHelperAcceptsGoodValuesAndRefusesBadOnes()
        {
            Assert.True(RuleHelper.IsValidEmail("reader@example.com"));
            Assert.False(RuleHelper.IsValidEmail("reader.example.com"));
            Assert.True(RuleHelper.IsValidPassword("secret1"));
            Assert.False(RuleHelper.IsValidPassword(" five "));
            Assert.True(RuleHelper.IsValidCity("Boston"));
            Assert.False(RuleHelper.IsValidCity("  "));
            Assert.True(RuleHelper.IsValidZipCode(2134));
        }
    }
}
