/*
 * Exercises Simon3xValidation on the simon3x panel file through Edit, which sets a component and
 * returns Validate's verdict, and through OpenAccount, which runs ValidateAccount with a given
 * revision. The facts then read values or security scopes that these calls left behind.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class Simon3xTests
    {
        readonly PanelInstance panel = Panels.Load("simon3x");

        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return Simon3xValidation.Validate(panel[name], panel, false);
        }

        /// <summary>
        /// Revision is set through an object initializer after construction, so ValidateAccount
        /// sees it. The panel passed in is the one that receives the scope changes.
        /// </summary>
        void OpenAccount(PanelInstance details, int oemResult, bool contacted, string revision)
        {
            Simon3xValidation.ValidateAccount(new PanelAccount(details, oemResult, contacted) { Revision = revision });
        }

        [Fact]
        public void CodesMustDifferAndHaveTheAccessCodeLength()
        {
            Assert.False(Edit("Simon3x.SpecificCodes.SystemMasterCode", "2222"));
            Assert.True(Edit("Simon3x.RegularCodes(4).UserCodeCode", "4444"));
            // Five digits is rejected by the same access code length check that 4444 passed.
            Assert.False(Edit("Simon3x.RegularCodes(4).UserCodeCode", "44444"));
        }

        [Fact]
        public void DealerAndInstallerMayShare4321Only()
        {
            Assert.True(Edit("Simon3x.DealerCode", "4321"));
            panel["Simon3x.InstallerCode"].Value = "5555";
            Assert.False(Edit("Simon3x.DealerCode", "5555"));
        }

        [Fact]
        public void RangesAreCorrectedInPlace()
        {
            Assert.True(Edit("Simon3x.SIALimits", true));
            Assert.Equal((byte)30, panel["Simon3x.EntryDelay"].Value);
            Assert.Equal((byte)45, panel["Simon3x.ExitDelay"].Value);
            Assert.Equal((byte)45, panel["Simon3x.DialerDelay"].Value);
            // An entry delay of 0 is accepted and raised back to 30 while SIALimits is on.
            Assert.True(Edit("Simon3x.EntryDelay", (byte)0));
            Assert.Equal((byte)30, panel["Simon3x.EntryDelay"].Value);

            Assert.True(Edit("Simon3x.EuropeanCompliance", true));
            Assert.Equal((byte)4, panel["Simon3x.SirenTimeout"].Value);
        }

        [Fact]
        public void RevisionLimitsFollowTheAccountRevision()
        {
            // Revision 3.5 hides EuropeanCompliance and rejects phone mode 4. It also caps
            // RFTxTimeout: 30 is accepted but stored as 24.
            OpenAccount(panel, 0, false, "3.5");
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3x.EuropeanCompliance"].Security.Viewable);
            Assert.False(Edit("Simon3x.ReportingChannels.PhoneMod1", (byte)4));
            Assert.True(Edit("Simon3x.RFTxTimeout", (byte)30));
            Assert.Equal((byte)24, panel["Simon3x.RFTxTimeout"].Value);

            // The freshly loaded panel only carries the account; the edit below still goes to the
            // field panel. So the test expects the revision from the latest ValidateAccount call,
            // 3.6, to allow mode 4 there.
            OpenAccount(Panels.Load("simon3x"), 0, false, "3.6");
            Assert.True(Edit("Simon3x.ReportingChannels.PhoneMod1", (byte)4));
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            // OEM result 3 on an uncontacted panel hides 90.111 and locks
            // CSPhones(1).CSPhoneNumber, besides stopping the version upload.
            OpenAccount(panel, 3, false, "4.0");
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3x.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["90.111"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3x.CSPhones(1).CSPhoneNumber"].Security.Editable);

            var other = Panels.Load("simon3x");
            // Result 0 with contact made locks 90.111 but leaves it visible, and leaves the phone
            // number editable.
            OpenAccount(other, 0, true, "4.0");
            Assert.Equal(COMPONENT_SCOPE.NONE, other["90.111"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, other["90.111"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, other["Simon3x.CSPhones(1).CSPhoneNumber"].Security.Editable);
        }

        [Fact]
        public void Right71HidesTheCodes()
        {
            Simon3xValidation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3x.DownloaderCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Simon3x.InstallerCode"].Security.Editable);
            // A regular user code is expected to stay visible under right 71.
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["Simon3x.RegularCodes(0).UserCodeCode"].Security.Viewable);
        }
    }
}
