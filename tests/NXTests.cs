/*
 * Drives NX8Validation against the nx8 panel. It covers user code uniqueness and length and the
 * timer, download code, phone and starting zone checks. It also covers the digit setting that
 * rewrites codes after a Yes or No answer, and the account and rights limits.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class NXTests
    {
        readonly PanelInstance panel = Panels.Load("nx8");

        /// <summary>
        /// Stores the value first so Validate reads it in place.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return NX8Validation.Validate(panel[name], panel, false);
        }

        [Fact]
        public void UserCodesMustDifferAndHaveTheDigitLength()
        {
            Assert.False(Edit("NX8.C_UserCodes(2).Usercode", "5678"));
            // 5678 matches the value that entry 1 holds, as the No-answer test shows, and 123456
            // fails on its length.
            Assert.False(Edit("NX8.C_UserCodes(2).Usercode", "9999"));
            Assert.False(Edit("NX8.C_UserCodes(2).Usercode", "123456"));
            Assert.True(Edit("NX8.C_UserCodes(2).Usercode", "4321"));
        }

        [Fact]
        public void DelaysDownloadCodePhoneAndStartingZoneAreChecked()
        {
            Assert.False(Edit("NX8.C_Partition1Features.Partition1_Timers.Partition_Timers_EntryTime1", (byte)0));
            Assert.True(Edit("NX8.C_Partition1Features.Partition1_Timers.Partition_Timers_ExitTime1", (byte)1));
            Assert.False(Edit("NX8.C_DownloadControl.Download_AccesscodedownloadAccessCode", "1234567"));
            Assert.False(Edit("NX8.C_CentralStation_PhoneNumber1.Phone", "123456789012345678901"));
            Assert.True(Edit("NX8.Keypads(0).KeypadSettings.KeypadOptions.StartingZone", (byte)0));
            Assert.False(Edit("NX8.Keypads(0).KeypadSettings.KeypadOptions.StartingZone", (byte)1));
        }

        [Fact]
        public void DigitSettingChangeReworksTheCodesWhenAnsweredYes()
        {
            // Runs the edit with Yes as the prompt answer. At setting 1, code 0 becomes 123456,
            // code 1 is cleared and the program code becomes 999900. Going back to setting 0
            // brings code 0 back to 1234.
            Prompt.Answer("Yes", () => Assert.True(Edit("NX8.C_UserCodeRequirements.Usercodereq_Numberdigits", (byte)1)));
            Assert.Equal("123456", panel["NX8.C_UserCodes(0).Usercode"].Value);
            Assert.Null(panel["NX8.C_UserCodes(1).Usercode"].Value);
            Assert.Equal("999900", panel["NX8.C_ProgramCodeRequirements.Programcode_"].Value);

            Prompt.Answer("Yes", () => Edit("NX8.C_UserCodeRequirements.Usercodereq_Numberdigits", (byte)0));
            Assert.Equal("1234", panel["NX8.C_UserCodes(0).Usercode"].Value);
            Assert.Equal("8888", panel["NX8.C_DuressCodeRequirements.DuressCode"].Value);
        }

        [Fact]
        public void DigitSettingReturnsToItsSavedValueWhenAnsweredNo()
        {
            // With No, the setting returns to 0, its saved value, and entry 1 keeps 5678.
            Prompt.Answer("No", () => Edit("NX8.C_UserCodeRequirements.Usercodereq_Numberdigits", (byte)1));
            Assert.Equal((byte)0, panel["NX8.C_UserCodeRequirements.Usercodereq_Numberdigits"].Value);
            Assert.Equal("5678", panel["NX8.C_UserCodes(1).Usercode"].Value);
        }

        [Fact]
        public void ContactedAccountLocksTheAccountAndLockoutFields()
        {
            // Both calls use the same panel. An uncontacted account leaves the field editable, and
            // the contacted call then locks it along with a second field.
            NX8Validation.ValidateAccount(new PanelAccount(panel, 0, false));
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["125.1000.1020"].Security.Editable);
            NX8Validation.ValidateAccount(new PanelAccount(panel, 0, true));
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["125.1000.1020"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["125.2120.2130"].Security.Editable);
        }

        [Fact]
        public void Right71HidesTheProgramAndDownloadCodes()
        {
            NX8Validation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["NX8.C_ProgramCodeRequirements.Programcode_"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["NX8.C_DownloadControl.Download_AccesscodedownloadAccessCode"].Security.Editable);
        }
    }
}
