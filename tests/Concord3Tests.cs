/*
 * Drives Concord3Validation against the concord3 panel in three ways: single-field Validate calls
 * after an edit, ValidateAccount on separately loaded copies, and LimitPropertyAccess on the
 * test's own panel. xUnit builds a new class instance for each test, so every test starts from a
 * freshly loaded panel and only its own edits accumulate. The expected results rest on values
 * already stored in the loaded definition, because the tests set none of the conflicting codes or
 * IDs themselves.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class Concord3Tests
    {
        readonly PanelInstance panel = Panels.Load("concord3");

        /// <summary>
        /// Stores the value before validating, so Validate reads it in place beside every other
        /// field. The old value is not restored here, so a rejected value stays in the panel until
        /// the next edit overwrites it.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return Concord3Validation.Validate(panel[name], panel, false);
        }

        /// <summary>
        /// Works on its own copy, so the scopes that ValidateAccount changes never reach the
        /// per-test panel.
        /// </summary>
        static PanelInstance Opened(int oemResult, bool contacted)
        {
            PanelInstance opened = Panels.Load("concord3");
            Concord3Validation.ValidateAccount(new PanelAccount(opened, oemResult, contacted));
            return opened;
        }

        [Fact]
        public void FixedCodesDifferButDuressAndPartitionMastersMayRepeat()
        {
            Assert.False(Edit("Concord3.GlobalSecurity.DealerCode", "1111"));
            Assert.False(Edit("Concord3.SystemMasterCode.SecurityCodeMaster", "6666"));
            Assert.False(Edit("Concord3.PartitionSecurity(1).DuressCode", "5555"));
            // Overwrites the rejected 5555 with an accepted value. The next edit shows that a
            // partition master may take the same 5555 that the duress code could not.
            Assert.True(Edit("Concord3.PartitionSecurity(1).DuressCode", "3333"));
            Assert.True(Edit("Concord3.PartitionMasterCodes(1).SecurityCodeCode", "5555"));
        }

        [Fact]
        public void UserCodesDifferFromFixedCodesAndWithinTheirPartition()
        {
            Assert.False(Edit("Concord3.RegularCodes(2).UserCodeCode", "4444"));
            Assert.False(Edit("Concord3.RegularCodes(2).UserCodeCode", "6666"));
            Assert.True(Edit("Concord3.RegularCodes(2).UserCodeCode", "7777"));
            // The entry now holds the accepted 7777, and moving it into partition 1 fails, so a
            // partition change is validated as well as a code change.
            Assert.False(Edit("Concord3.RegularCodes(2).UserCodePartition", (byte)1));
        }

        [Fact]
        public void DuplicateBusDeviceIDIsRejected()
        {
            Assert.False(Edit("Concord3.BusDevices(1).BusDevID", "0a1b"));
            Assert.True(Edit("Concord3.BusDevices(1).BusDevID", "0A1D"));
        }

        [Fact]
        public void SensorIDsAreUniqueAndLongOnesAreEncryptedUpTo16()
        {
            Assert.False(Edit("Concord3.Sensors(16).SensorID", "0a1b2c3d4e00"));
            Assert.False(Edit("Concord3.Sensors(16).SensorID", "0A1B2C3D4EFF"));
            Assert.True(Edit("Concord3.Sensors(16).SensorID", "0A1C"));
            // After the short ID is accepted, sensor entry 15 is expected to read true in this
            // field and entry 16 to read false.
            Assert.Equal(true, panel["6.20142(15).20196"].Value);
            Assert.Equal(false, panel["6.20142(16).20196"].Value);
        }

        [Fact]
        public void ScheduleUsedByTwoPartitionsIsRejected()
        {
            Assert.True(Edit("Concord3.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(0)", true));
            Assert.False(Edit("Concord3.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
            // Cleared by direct assignment, without Validate, so partition 0 gives up schedule 1
            // and the retried edit for partition 1 can pass.
            panel["Concord3.PartitionScheduleAssignments(0).SchedAssignUsesSchedule(1)"].Value = false;
            Assert.True(Edit("Concord3.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            PanelInstance hidden = Opened(2, true);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["Concord3.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["6.20066"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["6.20048(2).20050"].Security.Editable);

            // With OEM result 0 the account number is locked for editing only and stays visible.
            // The item that result 2 hid stays editable.
            PanelInstance locked = Opened(0, true);
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["6.20039(0).20040"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["6.20039(0).20040"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["6.20066"].Security.Editable);
        }

        [Fact]
        public void SecondAccountNumberBecomesNillable()
        {
            PanelInstance opened = Opened(0, false);
            Assert.True(((IStringPattern)opened["6.20039(1).20040"].Restrictions.Restriction).nillable);
            // ValidateAccount must pass over a field whose restriction was removed without
            // throwing and must leave it null, so the nillable change touches only a restriction
            // that exists.
            PanelInstance bare = Panels.Load("concord3");
            bare["6.20039(1).20040"].Restrictions = null;
            Concord3Validation.ValidateAccount(new PanelAccount(bare, 0, false));
            Assert.Null(bare["6.20039(1).20040"].Restrictions);
        }

        [Fact]
        public void LimitPropertyAccessHidesLineDelaySnapOutputsAndToolboxCodes()
        {
            // An empty rights set already limits some fields. The second call runs on this already
            // limited panel, so after it only the fields newly hidden by right 71 are checked.
            Concord3Validation.LimitPropertyAccess(panel, new UserRights());
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord3.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay"].Security.Persistable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord3.SnapCard.SnapcardOutputOptions(3)"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["Concord3.SnapCard.SnapcardOutputOptions(1)"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["Concord3.GlobalSecurity.DealerCode"].Security.Viewable);

            Concord3Validation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord3.GlobalSecurity.DealerCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord3.GlobalSecurity.DownloaderCode"].Security.Editable);
        }
    }
}
