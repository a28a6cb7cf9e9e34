/*
 * Collects PanelTypeID from every public static property in the validation assembly and checks the
 * full set.
 */
using System.Linq;
using System.Reflection;
using Xunit;

namespace Validation.Tests
{
    public class HostLookupTests
    {
        [Fact]
        public void EachPanelTypeIDIsClaimedByExactlyOneClass()
        {
            // Sorting parses each ID as an int, so 103 follows 91. A duplicate would appear twice
            // in the sequence and fail the equality.
            var claimed = typeof(CommonValidation).Assembly.GetTypes()
                .Select(t => t.GetProperty("PanelTypeID", BindingFlags.Public | BindingFlags.Static))
                .Where(p => p != null)
                .Select(p => (string)p.GetValue(null))
                .OrderBy(id => int.Parse(id));
            Assert.Equal(new[] { "1", "2", "6", "50", "51", "52", "65", "70", "80", "83", "90", "91", "103", "110", "115", "120", "125", "130", "135" }, claimed);
        }
    }
}
