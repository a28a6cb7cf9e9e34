/*
 * Drives Concord4Validation against the concord4 panel, whose partitions are addressed up to index
 * 5. Besides code, ID and schedule uniqueness, it covers the sensor group limit tied to
 * PanelVersion and the SIA false alarm reduction switch. It also covers the revision-dependent
 * hiding in ValidateAccount. Each test starts from a fresh panel because xUnit creates a class
 * instance per test.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class Concord4Tests
    {
        readonly PanelInstance panel = Panels.Load("concord4");

        /// <summary>
        /// Stores the value first so Validate reads it in place. A rejected value is left stored.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return Concord4Validation.Validate(panel[name], panel, false);
        }

        static PanelInstance Opened(int oemResult, bool contacted, string revision)
        {
            PanelInstance opened = Panels.Load("concord4");
            Concord4Validation.ValidateAccount(new PanelAccount(opened, oemResult, contacted) { Revision = revision });
            return opened;
        }

        [Fact]
        public void FixedCodesDifferButDuressAndPartitionMastersMayRepeat()
        {
            Assert.False(Edit("Concord4.GlobalSecurity.DealerCode", "1111"));
            Assert.False(Edit("Concord4.SystemMasterCode.SecurityCodeMaster", "7777"));
            Assert.False(Edit("Concord4.PartitionSecurity(5).DuressCode", "5555"));
            Assert.True(Edit("Concord4.PartitionSecurity(5).DuressCode", "3333"));
            Assert.True(Edit("Concord4.PartitionMasterCodes(5).SecurityCodeCode", "5555"));
        }

        [Fact]
        public void UserCodesDifferFromFixedAndUserCodesAlsoWhenTheirPartitionChanges()
        {
            Assert.False(Edit("Concord4.RegularCodes(2).UserCodeCode", "3333"));
            Assert.False(Edit("Concord4.RegularCodes(2).UserCodeCode", "6666"));
            Assert.True(Edit("Concord4.RegularCodes(2).UserCodeCode", "8888"));
            // The accepted 8888 can join partition 1. After the code is replaced directly with
            // 7777, without validation, taking the entry out of that partition fails.
            Assert.True(Edit("Concord4.RegularCodes(2).UserCodePartition.PartitionAssign(1)", true));
            panel["Concord4.RegularCodes(2).UserCodeCode"].Value = "7777";
            Assert.False(Edit("Concord4.RegularCodes(2).UserCodePartition.PartitionAssign(1)", false));
        }

        [Fact]
        public void DuplicateBusDeviceAndSensorIDsAreRejected()
        {
            Assert.False(Edit("Concord4.BusDevices(1).BusDevID", "0a1b"));
            Assert.True(Edit("Concord4.BusDevices(1).BusDevID", "0A1D"));
            Assert.False(Edit("Concord4.Sensors(2).SensorID", "0a1b2c"));
            Assert.True(Edit("Concord4.Sensors(2).SensorID", "0A1B2E"));
        }

        [Fact]
        public void SensorGroupsAbove42AreRefusedFromVersion47()
        {
            // PanelVersion is written directly and read by the group check. At 4.7, group 43 is
            // refused yet 255 is accepted, so the limit does not cover every value above 42. At
            // 4.6, group 43 passes.
            panel["Concord4.PanelVersion"].Value = "4.7";
            Assert.False(Edit("Concord4.Sensors(0).SensorGroup", (byte)43));
            Assert.True(Edit("Concord4.Sensors(0).SensorGroup", (byte)255));
            panel["Concord4.PanelVersion"].Value = "4.6";
            Assert.True(Edit("Concord4.Sensors(0).SensorGroup", (byte)43));
        }

        [Fact]
        public void ScheduleUsedByTwoPartitionsIsRejected()
        {
            Assert.True(Edit("Concord4.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(0)", true));
            Assert.False(Edit("Concord4.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
            // Direct assignment frees schedule 1 from partition 0 without running Validate.
            panel["Concord4.PartitionScheduleAssignments(0).SchedAssignUsesSchedule(1)"].Value = false;
            Assert.True(Edit("Concord4.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
        }

        [Fact]
        public void SIAFalseAlarmReductionForcesAndLocksItsSettings()
        {
            // Turning the switch on writes forced values and removes edit access from the affected
            // fields.
            Assert.True(Edit("Concord4.GlobalSecurity.SIAFalseAlarmReduction", true));
            Assert.Equal(true, panel["70.20124(5).20127"].Value);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["70.20124(5).20127"].Security.Editable);
            Assert.Equal(true, panel["70.20201.20504"].Value);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["70.20039(0).20044"].Security.Editable);
            Assert.Equal((byte)1, panel["Concord4.GlobalReporting.SwingerLimit"].Value);

            // Both edits are accepted, but the forced field still reads true. The swinger limit
            // reads 1 again after 0 was written, so Validate rewrites the value while still
            // returning true.
            Assert.True(Edit("Concord4.GlobalOptions.CancelReport", false));
            Assert.Equal(true, panel["70.20201.20504"].Value);
            Assert.True(Edit("Concord4.GlobalReporting.SwingerLimit", (byte)0));
            Assert.Equal((byte)1, panel["Concord4.GlobalReporting.SwingerLimit"].Value);

            // Turning the switch off restores edit access. Values forced while it was on stay as
            // they were.
            Assert.True(Edit("Concord4.GlobalSecurity.SIAFalseAlarmReduction", false));
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["70.20124(5).20127"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["70.20201.20504"].Security.Editable);
            Assert.Equal(true, panel["70.20039(0).20044"].Value);
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            // OEM result 2 hides fields even for an account that was not contacted. It also makes
            // the partition 5 account number restriction nillable.
            PanelInstance hidden = Opened(2, false, "4.8");
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["Concord4.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["Concord4.DownloaderPhone"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["Concord4.PartitionSecurity(0).AccountNumber"].Security.Editable);
            Assert.True(((IStringPattern)hidden["70.20039(5).20040"].Restrictions.Restriction).nillable);
            PanelInstance bare = Panels.Load("concord4");
            bare["70.20039(5).20040"].Restrictions = null;
            // Without a restriction, the field must come through ValidateAccount unchanged and
            // without an exception.
            Concord4Validation.ValidateAccount(new PanelAccount(bare, 0, false));
            Assert.Null(bare["70.20039(5).20040"].Restrictions);

            // A contacted account at revision 4.8 locks the dealer code for editing but keeps it
            // visible, and the indexed sensor setting stays viewable.
            PanelInstance locked = Opened(0, true, "4.8");
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["Concord4.GlobalSecurity.DealerCode"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["Concord4.GlobalSecurity.DealerCode"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["Concord4.DownloaderPhone"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["70.20142(2).20149"].Security.Viewable);
        }

        [Fact]
        public void ValidateAccountHidesSensorSettingsBeforeRevision48()
        {
            // At revision 4.7 the same sensor setting loses edit access, and another setting is
            // hidden from view.
            PanelInstance old = Opened(0, false, "4.7");
            Assert.Equal(COMPONENT_SCOPE.NONE, old["70.20202.20092"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, old["70.20142(2).20149"].Security.Editable);
        }

        [Fact]
        public void LimitPropertyAccessHidesLineDelaysSnapOutputsAndToolboxCodes()
        {
            // The line-fail delay is hidden from persistence for partition 5 while partition 0
            // stays viewable, so the limit applies per partition.
            Concord4Validation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord4.PartitionPhoneOptions(5).PartitionPhoneOptionsLineFailDelay"].Security.Persistable);
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["Concord4.PartitionPhoneOptions(0).PartitionPhoneOptionsLineFailDelay"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord4.SnapCard.SnapcardOutputOptions(2)"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["Concord4.GlobalSecurity.DownloaderCode"].Security.Editable);
        }
    }
}
