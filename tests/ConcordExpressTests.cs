using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class ConcordExpressTests
    {
        readonly PanelInstance panel = Panels.Load("concordexpress");

        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return ConcordExpressValidation.Validate(panel[name], panel, false);
        }

        [Fact]
        public void UserCodeMustDifferFromOtherUserCodes()
        {
            Assert.False(Edit("ConcordExpress.RegularCodes(2).UserCode", "6666"));
            Assert.True(Edit("ConcordExpress.RegularCodes(2).UserCode", "7777"));
        }
    }
}
