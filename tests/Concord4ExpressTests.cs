/*
 * Drives Concord4ExpressValidation against the concord4express panel. It covers code and ID
 * uniqueness, schedule sharing, the SIA false alarm reduction switch and the lock on partition 2.
 * It also covers what ValidateAccount does for the OEM result, the contact state and the panel
 * revision. Each test gets a fresh panel from its own class instance, and Opened loads further
 * copies so the account checks never disturb that panel.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class Concord4ExpressTests
    {
        readonly PanelInstance panel = Panels.Load("concord4express");

        /// <summary>
        /// Stores the value first so the validator sees it in place. The old value is not put back
        /// here when the result is false.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return Concord4ExpressValidation.Validate(panel[name], panel, false);
        }

        /// <summary>
        /// Sets Revision through the object initializer, so the revision-dependent hiding in
        /// ValidateAccount follows the string passed in.
        /// </summary>
        static PanelInstance Opened(int oemResult, bool contacted, string revision)
        {
            PanelInstance opened = Panels.Load("concord4express");
            Concord4ExpressValidation.ValidateAccount(new PanelAccount(opened, oemResult, contacted) { Revision = revision });
            return opened;
        }

        [Fact]
        public void FixedCodesDifferButDuressAndPartitionMastersMayRepeat()
        {
            Assert.False(Edit("Concord4Express.GlobalSecurity.InstallerCode", "2222"));
            Assert.False(Edit("Concord4Express.SystemMasterCode.SecurityCodeCode", "6666"));
            Assert.False(Edit("Concord4Express.PartitionSecurity(1).DuressCode", "5555"));
            Assert.True(Edit("Concord4Express.PartitionSecurity(1).DuressCode", "3333"));
            Assert.True(Edit("Concord4Express.PartitionMasterCodes(1).PartitionCodeCode", "5555"));
        }

        [Fact]
        public void UserCodesDifferFromFixedAndUserCodesAlsoWhenTheirPartitionChanges()
        {
            Assert.False(Edit("Concord4Express.RegularCodes(2).UserCodeCode", "5555"));
            Assert.False(Edit("Concord4Express.RegularCodes(2).UserCodeCode", "7777"));
            Assert.True(Edit("Concord4Express.RegularCodes(2).UserCodeCode", "8888"));
            // Set directly, skipping validation, so the next edit fails on the partition
            // assignment check against 6666 and not on a code edit.
            panel["Concord4Express.RegularCodes(2).UserCodeCode"].Value = "6666";
            Assert.False(Edit("Concord4Express.RegularCodes(2).UserCodePartition.PartitionAssign(1)", true));
        }

        [Fact]
        public void DuplicateBusDeviceAndSensorIDsAreRejected()
        {
            Assert.False(Edit("Concord4Express.BusDevices(0).BusDevID", "0a1c"));
            Assert.True(Edit("Concord4Express.BusDevices(0).BusDevID", "0A1D"));
            Assert.False(Edit("Concord4Express.Sensors(1).SensorID", "0a1b2c"));
            Assert.True(Edit("Concord4Express.Sensors(1).SensorID", "0A1B2E"));
        }

        [Fact]
        public void ScheduleUsedByTwoPartitionsIsRejected()
        {
            Assert.True(Edit("Concord4Express.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(0)", true));
            Assert.False(Edit("Concord4Express.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
            // Direct assignment, without Validate, frees schedule 1 from partition 0 before the
            // retry.
            panel["Concord4Express.PartitionScheduleAssignments(0).SchedAssignUsesSchedule(1)"].Value = false;
            Assert.True(Edit("Concord4Express.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
        }

        [Fact]
        public void SIAFalseAlarmReductionForcesAndLocksItsSettings()
        {
            // Turning the switch on is expected to write forced values into several fields and to
            // remove edit access from one of them.
            Assert.True(Edit("Concord4Express.GlobalSecurity.SIAFalseAlarmReduction", true));
            Assert.Equal(true, panel["80.20124(1).20127"].Value);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["80.20201.20504"].Security.Editable);
            Assert.Equal(true, panel["80.20039(1).20044"].Value);
            Assert.Equal((byte)1, panel["80.20204.20122"].Value);

            // This edit is accepted, yet the numeric field forced by the switch still reads true
            // afterwards, so the forced value outlasts a later accepted edit.
            Assert.True(Edit("Concord4Express.PartitionSecurity(1).ExitErrorReport", false));
            Assert.Equal(true, panel["80.20039(1).20044"].Value);

            // Turning the switch off gives edit access back. Values written while it was on are
            // left as they are, as the field that still reads true shows.
            Assert.True(Edit("Concord4Express.GlobalSecurity.SIAFalseAlarmReduction", false));
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["80.20039(1).20044"].Security.Editable);
            Assert.Equal(true, panel["80.20124(1).20127"].Value);
        }

        [Fact]
        public void PartitionTwoIsLimitedWhileItIsLocked()
        {
            Assert.True(Edit("Concord4Express.Sensors(0).SensorPartition", (byte)2));
            // Locking this field directly is enough to make the same partition 2 assignment fail,
            // so the check reads the field's edit scope. An assignment to partition 1 still
            // passes.
            panel["80.20027(1).20028"].Security.Editable = COMPONENT_SCOPE.NONE;
            Assert.False(Edit("Concord4Express.Sensors(0).SensorPartition", (byte)2));
            Assert.True(Edit("Concord4Express.Sensors(0).SensorPartition", (byte)1));
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            // OEM result 2 hides fields and makes the partition 1 account number restriction
            // nillable. The bare copy checks that a missing restriction is left null without an
            // exception.
            PanelInstance hidden = Opened(2, true, "4.8");
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["Concord4Express.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["Concord4Express.DownloaderPhone"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["Concord4Express.GlobalSecurity.DealerCode"].Security.Editable);
            Assert.True(((IStringPattern)hidden["80.20039(1).20040"].Restrictions.Restriction).nillable);
            PanelInstance bare = Panels.Load("concord4express");
            bare["80.20039(1).20040"].Restrictions = null;
            Concord4ExpressValidation.ValidateAccount(new PanelAccount(bare, 0, false));
            Assert.Null(bare["80.20039(1).20040"].Restrictions);

            // With OEM result 0 and a contacted account, the account number is locked but stays
            // visible, and the downloader phone stays editable.
            PanelInstance locked = Opened(0, true, "4.8");
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["Concord4Express.PartitionSecurity(0).AccountNumber"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["Concord4Express.PartitionSecurity(0).AccountNumber"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["Concord4Express.DownloaderPhone"].Security.Editable);
        }

        [Fact]
        public void Revision40HidesThePartitionTwoSettings()
        {
            // Revision 4.0.2 removes access to the partition 2 entries in several scopes, while
            // the partition 0 entry of the same field stays viewable.
            PanelInstance rev40 = Opened(0, false, "4.0.2");
            Assert.Equal(COMPONENT_SCOPE.NONE, rev40["80.20027(1).20028"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.NONE, rev40["80.20039(1).20047"].Security.Downloadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, rev40["80.20124(1).20127"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.FULL, rev40["80.20039(0).20047"].Security.Viewable);
        }

        [Fact]
        public void LimitPropertyAccessHidesLineDelaysSnapOutputsAndToolboxCodes()
        {
            // Runs with right 71 only, so one call covers the line-fail delay, the snap output and
            // the installer code limits.
            Concord4ExpressValidation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord4Express.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay"].Security.Persistable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord4Express.SnapCard.SnapcardOutputOptions(3)"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord4Express.GlobalSecurity.InstallerCode"].Security.Editable);
        }
    }
}
