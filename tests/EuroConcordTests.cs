/*
 * Drives EuroConcordValidation against the euroconcord panel. It covers code uniqueness, including
 * the partition AV access code, as well as bus device and sensor IDs and schedule sharing. It also
 * covers ValidateAccount hiding for the OEM result, the contact state and revisions 1.5 and 1.1.
 * Each test starts from its own freshly loaded panel.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Xunit;

namespace Validation.Tests
{
    public class EuroConcordTests
    {
        readonly PanelInstance panel = Panels.Load("euroconcord");

        /// <summary>
        /// Stores the value first so Validate reads it in place. A rejected value stays stored.
        /// </summary>
        bool Edit(string name, object value)
        {
            panel[name].Value = value;
            return EuroConcordValidation.Validate(panel[name], panel, false);
        }

        /// <summary>
        /// Loads a separate copy and passes the revision through the object initializer.
        /// </summary>
        static PanelInstance Opened(int oemResult, bool contacted, string revision)
        {
            PanelInstance opened = Panels.Load("euroconcord");
            EuroConcordValidation.ValidateAccount(new PanelAccount(opened, oemResult, contacted) { Revision = revision });
            return opened;
        }

        [Fact]
        public void FixedCodesDifferButDuressAndPartitionMastersMayRepeat()
        {
            Assert.False(Edit("EuroConcord.GlobalSecurity.InstallerCode", "8888"));
            // The AV access code is checked against the stored codes in the same way as the fixed
            // codes.
            Assert.False(Edit("EuroConcord.PartitionAV.PartitionAVAccessCode", "7777"));
            Assert.True(Edit("EuroConcord.PartitionSecurity(1).DuressCode", "3333"));
            Assert.True(Edit("EuroConcord.PartitionMasterCodes(1).SecurityCodeCode", "5555"));
        }

        [Fact]
        public void UserCodesDifferFromFixedCodesAndWithinTheirPartition()
        {
            // Three values are refused in turn before 7777 passes. Each rejected value is simply
            // overwritten by the next edit.
            Assert.False(Edit("EuroConcord.RegularCodes(2).UserCodeCode", "8888"));
            Assert.False(Edit("EuroConcord.RegularCodes(2).UserCodeCode", "1111"));
            Assert.False(Edit("EuroConcord.RegularCodes(2).UserCodeCode", "6666"));
            Assert.True(Edit("EuroConcord.RegularCodes(2).UserCodeCode", "7777"));
            // Moving the entry that holds 7777 into partition 1 is itself validated, and it fails.
            Assert.False(Edit("EuroConcord.RegularCodes(2).UserCodePartition", (byte)1));
        }

        [Fact]
        public void DuplicateBusDeviceIDIsRejected()
        {
            Assert.False(Edit("EuroConcord.BusDevices(1).BusDevID", "0a1b"));
            Assert.True(Edit("EuroConcord.BusDevices(1).BusDevID", "0A1D"));
        }

        [Fact]
        public void SensorIDsAreUniqueAndLongOnesAreEncryptedUpTo16()
        {
            Assert.False(Edit("EuroConcord.Sensors(16).SensorID", "0a1b2c3d4e0a"));
            Assert.False(Edit("EuroConcord.Sensors(16).SensorID", "0A1B2C3D4EFF"));
            Assert.True(Edit("EuroConcord.Sensors(16).SensorID", "0A1C"));
            // After the short ID is accepted, entry 7 is expected to read true and entry 16 to
            // read false.
            Assert.Equal(true, panel["83.20142(7).20196"].Value);
            Assert.Equal(false, panel["83.20142(16).20196"].Value);
        }

        [Fact]
        public void ScheduleUsedByTwoPartitionsIsRejected()
        {
            Assert.True(Edit("EuroConcord.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(0)", true));
            Assert.False(Edit("EuroConcord.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
            // Frees schedule 1 from partition 0 without running Validate.
            panel["EuroConcord.PartitionScheduleAssignments(0).SchedAssignUsesSchedule(1)"].Value = false;
            Assert.True(Edit("EuroConcord.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(1)", true));
        }

        [Fact]
        public void ValidateAccountHidesForOtherOemResultsAndLocksWhenContacted()
        {
            PanelInstance hidden = Opened(2, true, "1.6");
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["EuroConcord.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["83.20302.20061"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, hidden["83.20048(2).20050"].Security.Editable);
            // OEM result 2 makes the partition 1 account number restriction nillable. The bare
            // copy checks that a null restriction survives ValidateAccount.
            Assert.True(((IStringPattern)hidden["83.20039(1).20040"].Restrictions.Restriction).nillable);
            PanelInstance bare = Panels.Load("euroconcord");
            bare["83.20039(1).20040"].Restrictions = null;
            EuroConcordValidation.ValidateAccount(new PanelAccount(bare, 0, false));
            Assert.Null(bare["83.20039(1).20040"].Restrictions);

            // OEM result 1 with a contacted account locks one field for editing but keeps it
            // visible.
            PanelInstance locked = Opened(1, true, "1.6");
            Assert.Equal(COMPONENT_SCOPE.NONE, locked["83.20200.20037"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["83.20200.20037"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, locked["83.20302.20061"].Security.Editable);
        }

        [Fact]
        public void ValidateAccountHidesWhatRevisions15And11Lack()
        {
            // Revision 1.6 keeps AutoForceArm visible. Revision 1.5 hides it and ExitFaultAlarm
            // but not DomesticPhone, which only 1.1 hides, so each revision step hides its own
            // set.
            PanelInstance current = Opened(0, false, "1.6");
            Assert.Equal(COMPONENT_SCOPE.FULL, current["EuroConcord.GlobalSecurity.AutoForceArm"].Security.Viewable);

            PanelInstance rev15 = Opened(0, false, "1.5");
            Assert.Equal(COMPONENT_SCOPE.NONE, rev15["EuroConcord.GlobalSecurity.AutoForceArm"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, rev15["EuroConcord.GlobalReporting.ExitFaultAlarm"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.FULL, rev15["EuroConcord.OtherPhones.DomesticPhone"].Security.Viewable);

            PanelInstance rev11 = Opened(0, false, "1.1");
            Assert.Equal(COMPONENT_SCOPE.NONE, rev11["EuroConcord.OtherPhones.DomesticPhone"].Security.Viewable);
        }

        [Fact]
        public void LimitPropertyAccessHidesLineTestSnapOutputsAndToolboxCodes()
        {
            EuroConcordValidation.LimitPropertyAccess(panel, new UserRights { new UserRight(71) });
            // The phone line test is kept from persistence for partition 1 but stays viewable for
            // partition 0.
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["EuroConcord.PartitionPhoneOptions(1).PartitionPhoneOptionsPhoneLineTest"].Security.Persistable);
            Assert.Equal(COMPONENT_SCOPE.FULL, panel["EuroConcord.PartitionPhoneOptions(0).PartitionPhoneOptionsPhoneLineTest"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["EuroConcord.SnapCard.SnapcardOutputOptions(2)"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.NONE, panel["EuroConcord.GlobalSecurity.DealerCode"].Security.Editable);
        }
    }
}
