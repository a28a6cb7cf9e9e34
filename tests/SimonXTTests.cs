using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class SimonXTTests
    {
        readonly PanelInstance panel = Panels.Load("simonxt");

        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return SimonXTValidation.Validate(panel[name], panel, false);
        }

        [Fact]
        public void SIALimitsSwitchedOnCorrectTheDelays()
        {
            Assert.True(Edit("SimonXT.SIALimits", true));
            Assert.Equal((byte)30, panel["SimonXT.EntryDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXT.ExitDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXT.DialerDelay"].Value);
        }
    }
}
