/*
 * Checks the Simon2 rules against the simon2 panel file. Edit writes a component and returns
 * Simon2Validation.Validate's verdict, while the account and rights facts call ValidateAccount or
 * LimitPropertyAccess and read the security scopes these leave. Expected outcomes depend on the
 * codes and sensor IDs already stored in that file.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class Simon2Tests
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so every test gets its own freshly
        /// loaded panel and no edits carry over between tests.
        /// </summary>
        readonly PanelInstance panel = Panels.Load("simon2");

        /// <summary>
        /// Writes the value first, then validates that one component against the whole panel.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return Simon2Validation.Validate(panel[name], panel, false);
        }

        [Fact]
        public void CodesMustDifferFromEveryOtherCode()
        {
            Assert.False(Edit("Simon2x.Codes(2)", "2222"));
            Assert.False(Edit("Simon2x.SpecificCodes.PanicCode", "4321"));
            Assert.True(Edit("Simon2x.Codes(2)", "3333"));
        }

        [Fact]
        public void UtilityCodesMayShare4321Only()
        {
            Assert.True(Edit("Simon2x.UtilityCode2", "4321"));
            Assert.False(Edit("Simon2x.UtilityCode2", "1234"));
            // Set directly, without validation, so UtilityCode1 holds 5555 and the next edit tests
            // sharing a value other than 4321.
            panel["Simon2x.UtilityCode1"].Value = "5555";
            Assert.False(Edit("Simon2x.UtilityCode2", "5555"));
        }

        [Fact]
        public void DuplicateSensorIDIsRejected()
        {
            Assert.False(Edit("Simon2x.Sensors(1).SensorID", "0a1b2c"));
            Assert.True(Edit("Simon2x.Sensors(1).SensorID", "0A1B2E"));
        }

        [Fact]
        public void ValidateAccountNeverUploadsTheVersionAndLocksWhenContacted()
        {
            Simon2Validation.ValidateAccount(new PanelAccount(panel, 0, false));
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon2x.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["1.67"].Security.Editable);

            // The same panel is reused, so this contacted call adds its locks on top of the scopes
            // left by the first call.
            Simon2Validation.ValidateAccount(new PanelAccount(panel, 0, true));
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["1.67"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["1.68"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["1.40"].Security.Editable);
        }

        [Fact]
        public void Right71HidesTheDownloadAndUtilityCodes()
        {
            Simon2Validation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon2x.DLCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon2x.UtilityCode1"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon2x.UtilityCode2"].Security.Viewable);
        }
    }
}
