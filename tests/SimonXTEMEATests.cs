/*
 * Exercises SimonXTEMEAValidation on the simonxtemea panel file. Edit sets a component and returns
 * Validate's verdict, and the account and rights facts read the security scopes set by
 * ValidateAccount or LimitPropertyAccess. Several edits are accepted while their values are
 * rewritten in place.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class SimonXTEMEATests
    {
        readonly PanelInstance panel = Panels.Load("simonxtemea");

        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return SimonXTEMEAValidation.Validate(panel[name], panel, false);
        }

        [Fact]
        public void CodesMustDifferAndHaveTheAccessCodeLength()
        {
            Assert.False(Edit("SimonXTEMEA.RegularCodes(7).UserCodeCode", "2222"));
            Assert.True(Edit("SimonXTEMEA.RegularCodes(7).UserCodeCode", "7777"));
            // A two-digit panic code fails the access code length check.
            Assert.False(Edit("SimonXTEMEA.SpecificCodes.PanicCode", "77"));
        }

        [Fact]
        public void DealerAndInstallerMayShare4321Only()
        {
            Assert.True(Edit("SimonXTEMEA.SpecificCodes.DealerCode", "4321"));
            panel["SimonXTEMEA.SpecificCodes.InstallerCode"].Value = "5555";
            // InstallerCode was set to 5555 directly, so the dealer code may not match it.
            Assert.False(Edit("SimonXTEMEA.SpecificCodes.DealerCode", "5555"));
        }

        [Fact]
        public void DuplicateSensorIDIsRejectedUnlessMultiZoneSensorsAreAllowed()
        {
            Assert.False(Edit("SimonXTEMEA.Sensors(1).SensorID", "0A1B2C"));
            // Setting 51.38.295 directly, which the test name ties to allowing multi-zone sensors,
            // lets the same ID that was just rejected pass.
            panel["51.38.295"].Value = true;
            Assert.True(Edit("SimonXTEMEA.Sensors(1).SensorID", "0A1B2C"));
        }

        [Fact]
        public void RangesAreCorrectedInPlace()
        {
            Assert.True(Edit("SimonXTEMEA.SystemOptions.SIALimits", true));
            Assert.Equal((byte)30, panel["SimonXTEMEA.EntryDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXTEMEA.ExitDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXTEMEA.DialerDelay"].Value);
            // With SIALimits on, an exit delay of 20 is raised to 45, while 60 is kept as entered.
            Assert.True(Edit("SimonXTEMEA.ExitDelay", (byte)20));
            Assert.Equal((byte)45, panel["SimonXTEMEA.ExitDelay"].Value);
            Assert.True(Edit("SimonXTEMEA.ExitDelay", (byte)60));
            Assert.Equal((byte)60, panel["SimonXTEMEA.ExitDelay"].Value);

            Assert.True(Edit("SimonXTEMEA.SystemOptions.EuropeanCompliance", true));
            Assert.Equal((byte)4, panel["SimonXTEMEA.SystemOptions.SirenTimeout"].Value);
            // With EuropeanCompliance on, a siren timeout of 16 is accepted but brought back to 4.
            Assert.True(Edit("SimonXTEMEA.SystemOptions.SirenTimeout", (byte)16));
            Assert.Equal((byte)4, panel["SimonXTEMEA.SystemOptions.SirenTimeout"].Value);
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            // Result 2 on a contacted panel hides 51.20049.111 and locks PhoneMod1, besides
            // stopping the version upload.
            SimonXTEMEAValidation.ValidateAccount(new PanelAccount(panel, 2, true));
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXTEMEA.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["51.20049.111"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXTEMEA.ReportingChannels.PhoneMod1"].Security.Editable);

            var other = Panels.Load("simonxtemea");
            // Result 1 with contact made keeps 51.113 visible but read-only, and leaves PhoneMod1
            // editable.
            SimonXTEMEAValidation.ValidateAccount(new PanelAccount(other, 1, true));
            Assert.Equal(COMPONENT_SCOPE.NONE, other["51.113"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, other["51.113"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, other["SimonXTEMEA.ReportingChannels.PhoneMod1"].Security.Editable);
        }

        [Fact]
        public void Right71HidesTheCodes()
        {
            // Right 71 is expected to hide DownloaderCode and make the dealer code read-only.
            SimonXTEMEAValidation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXTEMEA.DownloaderCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXTEMEA.SpecificCodes.DealerCode"].Security.Editable);
        }
    }
}
