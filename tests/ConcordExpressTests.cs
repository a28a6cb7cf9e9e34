/*
 * Drives ConcordExpressValidation against the concordexpress panel, whose partition security and
 * account number fields are addressed without an index. It checks code and ID uniqueness and the
 * sensor ID boundary. It also checks ValidateAccount for the OEM result and the contact state, and
 * LimitPropertyAccess with right 71.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class ConcordExpressTests
    {
        readonly PanelInstance panel = Panels.Load("concordexpress");

        /// <summary>
        /// Stores the value first so Validate reads it in place. A rejected value stays stored.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return ConcordExpressValidation.Validate(panel[name], panel, false);
        }

        static PanelInstance Opened(int oemResult, bool contacted)
        {
            PanelInstance opened = Panels.Load("concordexpress");
            ConcordExpressValidation.ValidateAccount(new PanelAccount(opened, oemResult, contacted));
            return opened;
        }

        [Fact]
        public void FixedCodesDifferFromEachOtherAndFromUserCodes()
        {
            Assert.False(Edit("ConcordExpress.GlobalSecurity.DealerCode", "3333"));
            Assert.False(Edit("ConcordExpress.PartitionSecurity.DuressCode", "5555"));
            Assert.True(Edit("ConcordExpress.PartitionSecurity.DuressCode", "9999"));
        }

        [Fact]
        public void UserCodeMustDifferFromOtherUserCodesAndFixedCodes()
        {
            Assert.False(Edit("ConcordExpress.RegularCodes(2).UserCode", "6666"));
            Assert.False(Edit("ConcordExpress.RegularCodes(2).UserCode", "4444"));
            Assert.True(Edit("ConcordExpress.RegularCodes(2).UserCode", "7777"));
        }

        [Fact]
        public void DuplicateBusDeviceIDIsRejected()
        {
            // The mixed-case ID is expected to clash, while the upper-case 0A1D passes.
            Assert.False(Edit("ConcordExpress.BusDevices(0).BusDevID", "0A1c"));
            Assert.True(Edit("ConcordExpress.BusDevices(0).BusDevID", "0A1D"));
        }

        [Fact]
        public void SensorIDsAreUniqueAndLongOnesAreEncryptedUpTo16()
        {
            // Both twelve-character IDs are rejected before the short 0A1C is accepted.
            Assert.False(Edit("ConcordExpress.Sensors(16).SensorID", "0A1B2C3D4E0f"));
            Assert.False(Edit("ConcordExpress.Sensors(16).SensorID", "0A1B2C3D4EFF"));
            Assert.True(Edit("ConcordExpress.Sensors(16).SensorID", "0A1C"));
            // The boundary is checked from entry 0, expected to read true, to entry 16, expected
            // to read false.
            Assert.Equal(true, panel["2.20142(0).20196"].Value);
            Assert.Equal(false, panel["2.20142(16).20196"].Value);
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            PanelInstance hidden = Opened(2, false);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["ConcordExpress.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["ConcordExpress.DownloaderPhone"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["ConcordExpress.PagerPhones(0).PagerPhoneNumber"].Security.Editable);

            // OEM result 1 with a contacted account locks the account number for editing only. The
            // downloader phone stays editable.
            PanelInstance locked = Opened(1, true);
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["2.20039.20040"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["2.20039.20040"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["ConcordExpress.DownloaderPhone"].Security.Editable);
        }

        [Fact]
        public void LimitPropertyAccessHidesSnapOutputsAndToolboxCodes()
        {
            ConcordExpressValidation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            // Snap output 2 is kept from persistence while output 1 stays viewable.
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["ConcordExpress.SnapCard.SnapcardOutputOptions(2)"].Security.Persistable);
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["ConcordExpress.SnapCard.SnapcardOutputOptions(1)"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["ConcordExpress.GlobalSecurity.InstallerCode"].Security.Viewable);
        }
    }
}
