/*
 * These tests drive CareGardValidation through edits on a panel loaded from the "caregard" file
 * and then check the returned result or the values and security scopes left on the panel. Each
 * edit writes the value before validating it, so a check sees the new value and may overwrite it.
 * Account and revision rules run on a separate panel built by Opened, so they never mix with the
 * field panel.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class CareGardTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so this initializer loads the
        /// panel again for every test and edits made in one test never reach another.
        /// </summary>
        readonly PanelInstance panel = Panels.Load("caregard");

        /// <summary>
        /// The bool that validation returns is what most tests assert; the write happens first, so
        /// on failure the rejected value may still be left in place.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return CareGardValidation.Validate(panel[name], panel, false);
        }

        /// <summary>
        /// The initializer replaces the revision that the PanelAccount constructor copied from the
        /// panel, so one panel file can be checked as any revision. For example, "1.2" is checked
        /// against the same file as "2.0".
        /// </summary>
        static PanelInstance Opened(int oemResult, bool contacted, string revision)
        {
            PanelInstance opened = Panels.Load("caregard");
            CareGardValidation.ValidateAccount(new PanelAccount(opened, oemResult, contacted) { Revision = revision });
            return opened;
        }

        [Fact]
        public void AccessCodeLengthChangeReworksTheCodesWhenAnsweredYes()
        {
            // The expected values show the move to length 2: codes come out as two-digit strings,
            // and UserCode1 is cleared to null rather than shortened.
            Prompt.Answer("Yes", () => Assert.True(Edit("CareGard.AccessCodeLength", (byte)2)));
            Assert.Equal("21", panel["CareGard.UtilityCode2"].Value);
            Assert.Equal("21", panel["CareGard.UtilityCode1"].Value);
            Assert.Null(panel["CareGard.UserCode1"].Value);
            Assert.Equal("22", panel["CareGard.UserCode2"].Value);
            Assert.Equal("12", panel["CareGard.SystemMasterCode"].Value);
        }

        [Fact]
        public void AccessCodeLengthReturnsToItsSavedValueWhenAnsweredNo()
        {
            // The Edit result is ignored here, and only the state afterwards is checked. The
            // length goes back to 4 and UserCode1 keeps its four-digit value.
            Prompt.Answer("No", () => Edit("CareGard.AccessCodeLength", (byte)6));
            Assert.Equal((byte)4, panel["CareGard.AccessCodeLength"].Value);
            Assert.Equal("1111", panel["CareGard.UserCode1"].Value);
        }

        [Fact]
        public void UserAndMasterCodesMustDifferAndHaveTheAccessCodeLength()
        {
            // The saved AccessCodeLength is 4, as the previous test shows. So "333" fails on its
            // length, while "3333" passes.
            Assert.False(Edit("CareGard.UserCode3", "1234"));
            Assert.False(Edit("CareGard.SystemMasterCode", "4321"));
            Assert.False(Edit("CareGard.UserCode3", "333"));
            Assert.True(Edit("CareGard.UserCode3", "3333"));
        }

        [Fact]
        public void UtilityCodesMayShare4321Only()
        {
            Assert.True(Edit("CareGard.UtilityCode2", "4321"));
            Assert.False(Edit("CareGard.UtilityCode2", "1111"));
            // This write skips Edit, so UtilityCode1 is never validated. It only sets up the clash
            // that the next edit must reject.
            panel["CareGard.UtilityCode1"].Value = "5555";
            Assert.False(Edit("CareGard.UtilityCode2", "5555"));
        }

        [Fact]
        public void SensorTypeSetsTheGroupAndGroupsAreKeptToTheType()
        {
            // Validation can correct a value and still return true. Group 5 comes back as 1 for
            // type 4, while group 0 is kept as entered.
            Assert.True(Edit("CareGard.Sensors(1).SensorType", (byte)4));
            Assert.Equal((byte)1, panel["CareGard.Sensors(1).DeviceGroup"].Value);
            Assert.True(Edit("CareGard.Sensors(1).DeviceGroup", (byte)0));
            Assert.Equal((byte)0, panel["CareGard.Sensors(1).DeviceGroup"].Value);
            Assert.True(Edit("CareGard.Sensors(1).DeviceGroup", (byte)5));
            Assert.Equal((byte)1, panel["CareGard.Sensors(1).DeviceGroup"].Value);

            // Sensors(0) keeps its own loaded type, which is why group 3 becomes 9 there and not
            // 1.
            Assert.True(Edit("CareGard.Sensors(0).DeviceGroup", (byte)3));
            Assert.Equal((byte)9, panel["CareGard.Sensors(0).DeviceGroup"].Value);
        }

        [Fact]
        public void DuplicateSensorIDIsRejected()
        {
            // The two IDs tried differ in their last character. The first is rejected and the
            // second accepted.
            Assert.False(Edit("CareGard.Sensors(1).SensorID", "0a1b2c"));
            Assert.True(Edit("CareGard.Sensors(1).SensorID", "0A1B2D"));
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            // OEM result 2 matches neither OpenEarly.OPEN_EARLY_RESULT.SUCCESS (0) nor NOMATCH
            // (1). Objects then lose upload, view or edit rights.
            PanelInstance hidden = Opened(2, false, "2.0");
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["CareGard.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["CareGard.Account"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["CareGard.20011.PhoneFormat1"].Security.Editable);

            // With result 1 and a contacted panel, DLCode becomes read-only but stays visible,
            // while CSPhone1 remains editable.
            PanelInstance locked = Opened(1, true, "2.0");
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["CareGard.DLCode"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["CareGard.DLCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["CareGard.CSPhone1"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["65.20010.110"].Security.Viewable);
        }

        [Fact]
        public void ValidateAccountHidesWhatTheRevisionLacks()
        {
            // Each revision is checked on a fresh panel. At 1.5 only the first ID is hidden, while
            // at 1.2 "65.66" is hidden as well.
            PanelInstance rev15 = Opened(0, false, "1.5");
            Assert.Equal(COMPONENT_SCOPE.NONE, rev15["65.20010.110"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, rev15["65.66"].Security.Viewable);

            PanelInstance rev12 = Opened(0, false, "1.2");
            Assert.Equal(COMPONENT_SCOPE.NONE, rev12["65.66"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, rev12["65.20010.113"].Security.Viewable);
        }

        [Fact]
        public void Right71HidesTheCodesAndPanelID()
        {
            // This runs on the field panel with a rights list that holds only ID 71, and it needs
            // no account.
            CareGardValidation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["CareGard.UtilityCode2"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["CareGard.PanelID"].Security.Editable);
        }
    }
}
