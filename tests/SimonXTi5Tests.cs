/*
 * Runs the SimonXTi5Validation rules against the simonxti5 panel file. Edit writes a component and
 * returns Validate's verdict; Opened applies ValidateAccount with a result, contact flag and
 * revision to a separate panel. Version-dependent limits read PanelVersion from the edited panel,
 * and the access code length facts use Prompt.Answer to dismiss the confirmation box.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class SimonXTi5Tests
    {
        /// <summary>
        /// A fresh panel per fact, because xUnit constructs the class again for every test.
        /// </summary>
        readonly PanelInstance panel = Panels.Load("simonxti5");

        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return SimonXTi5Validation.Validate(panel[name], panel, false);
        }

        /// <summary>
        /// Each call loads a separate panel, so the scopes set by one account never reach another,
        /// and the assertions read them from the returned instance.
        /// </summary>
        static PanelInstance Opened(int oemResult, bool contacted, string revision)
        {
            PanelInstance opened = Panels.Load("simonxti5");
            SimonXTi5Validation.ValidateAccount(new PanelAccount(opened, oemResult, contacted) { Revision = revision });
            return opened;
        }

        [Fact]
        public void CodesMustDifferAndHaveTheAccessCodeLength()
        {
            Assert.False(Edit("SimonXTi5.RegularCodes(5).UserCodeCode", "9999"));
            Assert.True(Edit("SimonXTi5.RegularCodes(5).UserCodeCode", "5555"));
            Assert.False(Edit("SimonXTi5.SpecificCodes.ManagerCode", "55555"));
            Assert.True(Edit("SimonXTi5.SpecificCodes.ManagerCode", "6666"));
            // The manager code was just accepted as 6666, and the panic code may not take the same
            // value.
            Assert.False(Edit("SimonXTi5.SpecificCodes.PanicCode", "6666"));
            // The installer code must differ from it as well.
            Assert.False(Edit("SimonXTi5.SpecificCodes.InstallerCode", "6666"));
        }

        [Fact]
        public void DealerAndInstallerMayShare4321Only()
        {
            Assert.True(Edit("SimonXTi5.SpecificCodes.InstallerCode", "4321"));
            panel["SimonXTi5.SpecificCodes.DealerCode"].Value = "5555";
            Assert.False(Edit("SimonXTi5.SpecificCodes.InstallerCode", "5555"));
        }

        [Fact]
        public void DuplicateSensorIDIsRejected()
        {
            // 0a1b2d is expected to collide with an ID already on another sensor, and 0A1B2E is
            // free.
            Assert.False(Edit("SimonXTi5.Sensors(79).SensorID", "0a1b2d"));
            Assert.True(Edit("SimonXTi5.Sensors(79).SensorID", "0A1B2E"));
        }

        [Fact]
        public void EuropeanComplianceCapsTheSirenTimeout()
        {
            Assert.True(Edit("SimonXTi5.EuropeanCompliance", true));
            Assert.Equal((byte)4, panel["SimonXTi5.SirenTimeout"].Value);
            // Once compliance is on, a timeout of 16 is accepted but stored as 4, and 15 is kept.
            Assert.True(Edit("SimonXTi5.SirenTimeout", (byte)16));
            Assert.Equal((byte)4, panel["SimonXTi5.SirenTimeout"].Value);
            Assert.True(Edit("SimonXTi5.SirenTimeout", (byte)15));
            Assert.Equal((byte)15, panel["SimonXTi5.SirenTimeout"].Value);
        }

        [Fact]
        public void OutputAndSpeakerValuesFollowThePanelVersion()
        {
            // The version is set on the component itself, and Validate reads it from there. Output
            // value 6 is refused until 1.4, and speaker level 0 until 1.5.
            panel["SimonXTi5.PanelVersion"].Value = "1.3";
            Assert.False(Edit("SimonXTi5.HWIN1Output", (byte)6));
            Assert.False(Edit("SimonXTi5.SpeakerLevel", (byte)0));
            panel["SimonXTi5.PanelVersion"].Value = "1.4";
            Assert.True(Edit("SimonXTi5.HWIN1Output", (byte)6));
            Assert.False(Edit("SimonXTi5.SpeakerLevel", (byte)0));
            panel["SimonXTi5.PanelVersion"].Value = "1.5";
            Assert.True(Edit("SimonXTi5.SpeakerLevel", (byte)0));
        }

        [Fact]
        public void BeforeRevision14SensorGroupsAndTextTokensAreLimited()
        {
            // Token 129 fails at 1.0 and passes at 1.3, where token 144 still fails. Sensor group
            // 43 is refused before 1.4 while 255 is accepted.
            panel["SimonXTi5.PanelVersion"].Value = "1.0";
            Assert.False(Edit("SimonXTi5.SensorText(0).SensorTextToken(0)", (byte)129));
            panel["SimonXTi5.PanelVersion"].Value = "1.3";
            Assert.True(Edit("SimonXTi5.SensorText(0).SensorTextToken(0)", (byte)129));
            Assert.False(Edit("SimonXTi5.SensorText(0).SensorTextToken(1)", (byte)144));
            Assert.True(Edit("SimonXTi5.Sensors(0).SensorGroup", (byte)255));
            Assert.False(Edit("SimonXTi5.Sensors(0).SensorGroup", (byte)43));
            panel["SimonXTi5.PanelVersion"].Value = "1.4";
            Assert.True(Edit("SimonXTi5.Sensors(0).SensorGroup", (byte)43));
        }

        [Fact]
        public void AccessCodeLengthChangeReworksTheCodesWhenAnsweredYes()
        {
            // Assigned without validation so the test can show that the length change also clears
            // this code.
            panel["SimonXTi5.SpecificCodes.ManagerCode"].Value = "6666";
            // The timer in Prompt.Answer presses Yes on the box raised during validation;
            // otherwise the modal box would stop the test.
            Prompt.Answer("Yes", () => Assert.True(Edit("SimonXTi5.SpecificCodes.AccessCodeLength", (byte)6)));
            Assert.Equal("654321", panel["SimonXTi5.SpecificCodes.InstallerCode"].Value);
            Assert.Equal("654321", panel["SimonXTi5.SpecificCodes.DealerCode"].Value);
            Assert.Equal("123456", panel["SimonXTi5.SpecificCodes.SystemMasterCode"].Value);
            Assert.Null(panel["SimonXTi5.RegularCodes(0).UserCodeCode"].Value);
            Assert.Null(panel["SimonXTi5.SpecificCodes.PanicCode"].Value);
            Assert.Null(panel["SimonXTi5.SpecificCodes.ManagerCode"].Value);
        }

        [Fact]
        public void AccessCodeLengthChangeIsRejectedWhenAnsweredNo()
        {
            // Pressing No makes the edit fail and keeps the four-digit user code as it was.
            Prompt.Answer("No", () => Assert.False(Edit("SimonXTi5.SpecificCodes.AccessCodeLength", (byte)6)));
            Assert.Equal("1111", panel["SimonXTi5.RegularCodes(0).UserCodeCode"].Value);
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            // With result 2 and contact made, 52.110 is hidden and the phone number locked. With
            // result 0, 52.20049.111 is locked but visible and the number stays editable.
            PanelInstance hidden = Opened(2, true, "0.9");
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["SimonXTi5.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["52.110"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["SimonXTi5.CSPhones(0).CSPhoneNumber"].Security.Editable);

            PanelInstance locked = Opened(0, true, "0.9");
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["52.20049.111"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["52.20049.111"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["SimonXTi5.CSPhones(0).CSPhoneNumber"].Security.Editable);
        }

        [Fact]
        public void ValidateAccountHidesWhatTheRevisionLacks()
        {
            // At revision 0.9 X10Unit stays visible on sensor 79. From 1.0 X10Unit is hidden and
            // read-only, and LatchkeyTime is hidden.
            PanelInstance old = Opened(0, false, "0.9");
            Assert.Equal(COMPONENT_SCOPE.FULL, old["SimonXTi5.Sensors(79).X10Unit"].Security.Viewable);

            PanelInstance current = Opened(0, false, "1.0");
            Assert.Equal(COMPONENT_SCOPE.NONE, current["SimonXTi5.Sensors(79).X10Unit"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, current["SimonXTi5.Sensors(0).X10Unit"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.NONE, current["SimonXTi5.LatchkeyTime"].Security.Viewable);
        }

        [Fact]
        public void Right71HidesTheCodes()
        {
            // Under right 71, DownloaderCode is expected to be hidden and the installer code
            // read-only.
            SimonXTi5Validation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXTi5.DownloaderCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXTi5.SpecificCodes.InstallerCode"].Security.Editable);
        }
    }
}
