/*
 * Exercises Simon3v5Validation against the simon3v5 panel file. Edit sets a component and returns
 * Validate's verdict, and the account and rights facts read the security scopes left by
 * ValidateAccount or LimitPropertyAccess. Several facts show Validate returning true while it
 * rewrites an out-of-range value in place.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class Simon3v5Tests
    {
        readonly PanelInstance panel = Panels.Load("simon3v5");

        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return Simon3v5Validation.Validate(panel[name], panel, false);
        }

        [Fact]
        public void CodesMustDifferAndHaveTheAccessCodeLength()
        {
            Assert.False(Edit("Simon3V5.RegularCodes(2).UserCodeCode", "1111"));
            Assert.False(Edit("Simon3V5.SpecificCodes.PanicCode", "1234"));
            Assert.True(Edit("Simon3V5.RegularCodes(2).UserCodeCode", "3333"));
            // Three digits is expected to fail the access code length check that 3333 passed.
            Assert.False(Edit("Simon3V5.RegularCodes(2).UserCodeCode", "333"));
        }

        [Fact]
        public void DealerAndInstallerMayShare4321Only()
        {
            Assert.True(Edit("Simon3V5.InstallerCode", "4321"));
            Assert.False(Edit("Simon3V5.InstallerCode", "1111"));
            panel["Simon3V5.DealerCode"].Value = "5555";
            // DealerCode was set directly to 5555 above, so the installer may not share it;
            // sharing is allowed for 4321.
            Assert.False(Edit("Simon3V5.InstallerCode", "5555"));
        }

        [Fact]
        public void DuplicateSensorIDIsRejected()
        {
            Assert.False(Edit("Simon3V5.Sensors(2).SensorID", "0a1b2c"));
            Assert.True(Edit("Simon3V5.Sensors(2).SensorID", "0A1B2E"));
        }

        [Fact]
        public void RangesAreCorrectedInPlace()
        {
            // Turning SIALimits on is accepted, and the other delays are rewritten in place rather
            // than the edit being rejected.
            Assert.True(Edit("Simon3V5.SIALimits", true));
            Assert.Equal((byte)30, panel["Simon3V5.EntryDelay"].Value);
            Assert.Equal((byte)45, panel["Simon3V5.ExitDelay"].Value);
            Assert.Equal((byte)45, panel["Simon3V5.DialerDelay"].Value);
            // With limits on, a dialer delay of 5 is still accepted but raised to 15.
            Assert.True(Edit("Simon3V5.DialerDelay", (byte)5));
            Assert.Equal((byte)15, panel["Simon3V5.DialerDelay"].Value);

            // EuropeanCompliance takes a byte on this panel, unlike the boolean used by the other
            // models here.
            Assert.True(Edit("Simon3V5.EuropeanCompliance", (byte)1));
            Assert.Equal((byte)4, panel["Simon3V5.SirenTimeout"].Value);
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            Simon3v5Validation.ValidateAccount(new PanelAccount(panel, 2, false));
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3V5.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["91.110"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3V5.PhoneLock"].Security.Editable);

            var other = Panels.Load("simon3v5");
            // With the NOMATCH result and a contacted panel, 91.110 stays visible but read-only
            // and PhoneLock stays editable, unlike the hiding seen for result 2 above.
            Simon3v5Validation.ValidateAccount(new PanelAccount(other, OpenEarly.OPEN_EARLY_RESULT.NOMATCH, true));
            Assert.Equal(COMPONENT_SCOPE.NONE, other["91.110"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, other["91.110"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, other["Simon3V5.PhoneLock"].Security.Editable);
        }

        [Fact]
        public void Right71HidesTheCodes()
        {
            Simon3v5Validation.LimitPropertyAccess(panel, new UserRights { new UserRight(5) });
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["Simon3V5.DealerCode"].Security.Viewable);
            // Right 5 left DealerCode visible; right 71 on the same panel hides it and makes
            // TouchpadID read-only.
            Simon3v5Validation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3V5.DealerCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3V5.TouchpadID"].Security.Editable);
        }
    }
}
