/*
 * Exercises SimonXTValidation on the simonxt panel file. Edit sets a component and returns
 * Validate's verdict, and Opened runs ValidateAccount with a given result, contact flag and
 * revision on its own panel. Some rules follow the PanelVersion value held in the panel itself,
 * and the access code length facts answer a message box through Prompt.Answer.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class SimonXTTests
    {
        /// <summary>
        /// xUnit creates a new instance for each fact, so each test edits its own freshly loaded
        /// panel.
        /// </summary>
        readonly PanelInstance panel = Panels.Load("simonxt");

        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return SimonXTValidation.Validate(panel[name], panel, false);
        }

        /// <summary>
        /// Loads its own panel rather than using the field, so each account opened in a test starts
        /// from the file and no call's scope changes reach another. The caller reads the scopes
        /// from the returned instance.
        /// </summary>
        static PanelInstance Opened(int oemResult, bool contacted, string revision)
        {
            PanelInstance opened = Panels.Load("simonxt");
            SimonXTValidation.ValidateAccount(new PanelAccount(opened, oemResult, contacted) { Revision = revision });
            return opened;
        }

        [Fact]
        public void CodesMustDifferAndHaveTheAccessCodeLength()
        {
            Assert.False(Edit("SimonXT.RegularCodes(5).UserCodeCode", "9999"));
            Assert.True(Edit("SimonXT.RegularCodes(5).UserCodeCode", "5555"));
            // Five digits fails the access code length that 5555 satisfied.
            Assert.False(Edit("SimonXT.SpecificCodes.ManagerCode", "55555"));
            Assert.True(Edit("SimonXT.SpecificCodes.ManagerCode", "6666"));
            // The manager code now holds 6666 from the accepted edit above, so the panic code may
            // not reuse it.
            Assert.False(Edit("SimonXT.SpecificCodes.PanicCode", "6666"));
            // The installer code is also expected to differ from the manager code's 6666.
            Assert.False(Edit("SimonXT.SpecificCodes.InstallerCode", "6666"));
        }

        [Fact]
        public void DealerAndInstallerMayShare4321Only()
        {
            Assert.True(Edit("SimonXT.SpecificCodes.InstallerCode", "4321"));
            panel["SimonXT.SpecificCodes.DealerCode"].Value = "5555";
            Assert.False(Edit("SimonXT.SpecificCodes.InstallerCode", "5555"));
        }

        [Fact]
        public void DuplicateSensorIDIsRejected()
        {
            // 0a1b2d is expected to match an ID already on another sensor, while 0A1B2E is free.
            Assert.False(Edit("SimonXT.Sensors(39).SensorID", "0a1b2d"));
            Assert.True(Edit("SimonXT.Sensors(39).SensorID", "0A1B2E"));
        }

        [Fact]
        public void SIALimitsSwitchedOnCorrectTheDelays()
        {
            Assert.True(Edit("SimonXT.SIALimits", true));
            Assert.Equal((byte)30, panel["SimonXT.EntryDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXT.ExitDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXT.DialerDelay"].Value);
        }

        [Fact]
        public void EuropeanComplianceCapsTheSirenTimeout()
        {
            Assert.True(Edit("SimonXT.EuropeanCompliance", true));
            Assert.Equal((byte)4, panel["SimonXT.SirenTimeout"].Value);
            // With compliance on, 16 is accepted but stored as 4, while 15 below is kept as
            // entered.
            Assert.True(Edit("SimonXT.SirenTimeout", (byte)16));
            Assert.Equal((byte)4, panel["SimonXT.SirenTimeout"].Value);
            Assert.True(Edit("SimonXT.SirenTimeout", (byte)15));
            Assert.Equal((byte)15, panel["SimonXT.SirenTimeout"].Value);
        }

        [Fact]
        public void OutputAndSpeakerValuesFollowThePanelVersion()
        {
            // PanelVersion is written straight to the component, so Validate reads the version
            // from the panel, not from an account revision. Output value 6 needs 1.4 and speaker
            // level 0 needs 1.5.
            panel["SimonXT.PanelVersion"].Value = "1.3";
            Assert.False(Edit("SimonXT.HWIN1Output", (byte)6));
            Assert.False(Edit("SimonXT.SpeakerLevel", (byte)0));
            panel["SimonXT.PanelVersion"].Value = "1.4";
            Assert.True(Edit("SimonXT.HWIN1Output", (byte)6));
            Assert.False(Edit("SimonXT.SpeakerLevel", (byte)0));
            panel["SimonXT.PanelVersion"].Value = "1.5";
            Assert.True(Edit("SimonXT.SpeakerLevel", (byte)0));
        }

        [Fact]
        public void BeforeRevision14SensorGroupsAndTextTokensAreLimited()
        {
            // At 1.0 token 129 is refused. From 1.3 it passes but 144 does not, and sensor group
            // 43 is refused while 255 passes, until 1.4.
            panel["SimonXT.PanelVersion"].Value = "1.0";
            Assert.False(Edit("SimonXT.SensorText(0).SensorTextToken(0)", (byte)129));
            panel["SimonXT.PanelVersion"].Value = "1.3";
            Assert.True(Edit("SimonXT.SensorText(0).SensorTextToken(0)", (byte)129));
            Assert.False(Edit("SimonXT.SensorText(0).SensorTextToken(1)", (byte)144));
            Assert.True(Edit("SimonXT.Sensors(0).SensorGroup", (byte)255));
            Assert.False(Edit("SimonXT.Sensors(0).SensorGroup", (byte)43));
            panel["SimonXT.PanelVersion"].Value = "1.4";
            Assert.True(Edit("SimonXT.Sensors(0).SensorGroup", (byte)43));
        }

        [Fact]
        public void AccessCodeLengthChangeReworksTheCodesWhenAnsweredYes()
        {
            // Set directly so that the test can show the length change clears a manager code that
            // the change did not assign.
            panel["SimonXT.SpecificCodes.ManagerCode"].Value = "6666";
            // Prompt.Answer clicks Yes on the message box raised while Validate runs; without the
            // timer the modal box would block the test.
            Prompt.Answer("Yes", () => Assert.True(Edit("SimonXT.SpecificCodes.AccessCodeLength", (byte)6)));
            Assert.Equal("654321", panel["SimonXT.SpecificCodes.InstallerCode"].Value);
            Assert.Equal("654321", panel["SimonXT.SpecificCodes.DealerCode"].Value);
            Assert.Equal("123456", panel["SimonXT.SpecificCodes.SystemMasterCode"].Value);
            Assert.Null(panel["SimonXT.RegularCodes(0).UserCodeCode"].Value);
            Assert.Null(panel["SimonXT.SpecificCodes.PanicCode"].Value);
            Assert.Null(panel["SimonXT.SpecificCodes.ManagerCode"].Value);
        }

        [Fact]
        public void AccessCodeLengthChangeIsRejectedWhenAnsweredNo()
        {
            // Answering No makes Validate reject the edit and leaves the existing four-digit user
            // code untouched.
            Prompt.Answer("No", () => Assert.False(Edit("SimonXT.SpecificCodes.AccessCodeLength", (byte)6)));
            Assert.Equal("1111", panel["SimonXT.RegularCodes(0).UserCodeCode"].Value);
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            // Result 2 on a contacted panel hides 50.110 and locks the phone number. Result 0
            // below locks 50.20049.111 but keeps it visible and leaves the number editable.
            PanelInstance hidden = Opened(2, true, "1.4.5");
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["SimonXT.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["50.110"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["SimonXT.CSPhones(0).CSPhoneNumber"].Security.Editable);

            PanelInstance locked = Opened(0, true, "1.4.5");
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["50.20049.111"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["50.20049.111"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["SimonXT.CSPhones(0).CSPhoneNumber"].Security.Editable);
        }

        [Fact]
        public void ValidateAccountHidesWhatTheRevisionLacks()
        {
            // Revision 1.3 hides 50.17 and QuickSupervision but keeps X10Unit visible. 1.6 shows
            // 50.17, makes QuickSupervision read-only, and hides X10Unit and LightControlUnits().
            // 1.7 shows QuickSupervision.
            PanelInstance old = Opened(0, false, "1.3");
            Assert.Equal(COMPONENT_SCOPE.NONE, old["50.17"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, old["SimonXT.Sensors(39).QuickSupervision"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, old["SimonXT.Sensors(39).X10Unit"].Security.Viewable);

            PanelInstance middle = Opened(0, false, "1.6");
            Assert.Equal(COMPONENT_SCOPE.FULL, middle["50.17"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, middle["SimonXT.Sensors(0).QuickSupervision"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.NONE, middle["SimonXT.Sensors(0).X10Unit"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, middle["SimonXT.LightControlUnits()"].Security.Viewable);

            PanelInstance current = Opened(0, false, "1.7");
            Assert.Equal(COMPONENT_SCOPE.FULL, current["SimonXT.Sensors(0).QuickSupervision"].Security.Viewable);
        }

        [Fact]
        public void Right71HidesTheCodes()
        {
            // Right 71 is expected to hide DownloaderCode and make the installer code read-only.
            SimonXTValidation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXT.DownloaderCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["SimonXT.SpecificCodes.InstallerCode"].Security.Editable);
        }
    }
}
