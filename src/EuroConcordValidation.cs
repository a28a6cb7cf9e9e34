#pragma warning disable CS0618 // Type or member is obsolete
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition;
namespace Validation
{
    /// <summary>
    /// EuroConcord specific validation algorithms.
    /// </summary>
    class EuroConcordValidation
    {
        #region Constructor
        /// <summary>
        /// The class has only static members, and this private constructor stops it from being
        /// created.
        /// </summary>
        private EuroConcordValidation()
        {
            return;
        }
        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Panel type ID.
        /// </summary>
        public static string PanelTypeID
        {
            get { return "83"; }
        }


        /// <summary>
        /// Validates given object.
        /// </summary>
        /// <param name="obj">Object whose value is to be validated.</param>
        /// <param name="panel">Panel details which the object belongs to.</param>
        /// <param name="showErrors">If true show possible error messages to user.</param>
        /// <returns>True if object value is valid.</returns>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {

            // The eight special codes are listed by exact name and are checked against each other
            // and against all user codes.
            switch (obj.FullObjectName)
            {
                case "EuroConcord.GlobalSecurity.InstallerCode":
                case "EuroConcord.GlobalSecurity.DealerCode":
                case "EuroConcord.PartitionSecurity(0).DuressCode":
                case "EuroConcord.PartitionSecurity(1).DuressCode":
                case "EuroConcord.SystemMasterCode.SecurityCodeMaster":
                case "EuroConcord.PartitionMasterCodes(0).SecurityCodeCode":
                case "EuroConcord.PartitionMasterCodes(1).SecurityCodeCode":
                case "EuroConcord.PartitionAV.PartitionAVAccessCode":
                    return IsCodeValid(obj, panel, showErrors);

                default:
                    // Check partition and duress user codes
                    if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith("83.20209("))
                    {
                        // Only the code entry ".20003" under a "83.20209(" parent goes straight to
                        // the user code check.
                        if (obj.FullObjectID.StartsWith("83.20209(") && obj.FullObjectID.EndsWith(").20003"))
                        {
                            return IsRegularUserCodeValid(obj, panel, showErrors);
                        }
                        else if (obj.FullObjectName.StartsWith("EuroConcord.RegularCodes(") && obj.FullObjectName.IndexOf("UserCodePartition") > 0)
                        {
                            // A change to a user's partition setting re-checks that user's code,
                            // because the partition is part of the comparison. The name is cut
                            // before "UserCodePartition" and "UserCodeCode" is added, e.g.
                            // "EuroConcord.RegularCodes(4).UserCodePartition" becomes
                            // "EuroConcord.RegularCodes(4).UserCodeCode".
                            int index = obj.FullObjectName.IndexOf("UserCodePartition");
                            string name = obj.FullObjectName.Substring(0, index) + "UserCodeCode";
                            return IsRegularUserCodeValid(panel[name], panel, showErrors);
                        }
                    }

                    // Check that bus devices are defined uniquely
                    if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith("83.20158("))
                    {
                        if (obj.FullObjectName.StartsWith("EuroConcord.BusDevices(") && obj.FullObjectName.EndsWith(").BusDevID"))
                            return IsBusDeviceValid(obj, panel, showErrors);
                    }

                    // Check that sensors are defined uniquely
                    if (obj != null)
                    {
                        if (obj.FullObjectName.StartsWith("EuroConcord.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
                            return IsSensorValid(obj, panel, showErrors);
                    }

                    // Check partition schedule and partition assignments so that only one schedule is set
                    if (obj != null)
                    {
                        if (obj.FullObjectName.StartsWith("EuroConcord.PartitionScheduleAssignments(") && obj.FullObjectName.IndexOf(").SchedAssignUsesSchedule(") >= 0)
                            return IsScheduleAssignmentValid(obj, panel, showErrors);
                    }
                    break;
            }

            // Objects with no matching rule are always valid.
            return true;
        }


        /// <summary>
        /// Limit the unit object access (view, edit and persist) based on account.
        /// </summary>
        /// <param name="panelAccount">Panel account to apply.</param>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance node = null;

            // Disable uploading of panel version
            node = panelAccount.Panel.PanelDetails["EuroConcord.PanelVersion"];
            // The panel version field is never uploaded, whatever the account's access.
            node.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // Get Revision (Firmware version)
            Revision = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);

            // Limit the access of unit properties according to OEM if not online
            if (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS &&
                panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH)
            {
                // Entries that do not resolve to a node are skipped by the null check below.
                string[] offlinePropertyNames =
                    {
                    "83.20302.20061",
                    "83.20200.20035", // Installer Code
                    "83.20200.20037", // Allow Local Uploader Downloader
                    "83.20039(0).20040", // Installer Area 1 name
                    "83.", // Partition Stay Name
                    "83.20039(1).20040", // Installer Area 2 name
                    "83.", // Partition Away Name
                    "83.20048(0).20049", // Output A
                    "83.20048(0).20050", // Output B-4
                    "83.20048(0).20051", // Output C-1-1
                    "83.20048(0).20052", // Output C-2-1
                    "83.20048(0).20053", // Output C-3
                    "83.20048(0).20054", // Output C-4
                    "83.20048(0).20055", // Temporal Siren Output
                    "83.20048(1).20049", // Output A
                    "83.20048(1).20050", // Output B-4
                    "83.20048(1).20051", // Output C-1-1
                    "83.20048(1).20052", // Output C-2-1
                    "83.20048(1).20053", // Output C-3
                    "83.20048(1).20054", // Output C-4
                    "83.20048(1).20055", // Temporal Siren Output
                    "83.20048(2).20049", // Output A
                    "83.20048(2).20050", // Output B-4
                    "83.20048(2).20051", // Output C-1-1
                    "83.20048(2).20052", // Output C-2-1
                    "83.20048(2).20053", // Output C-3
                    "83.20048(2).20054", // Output C-4
                    "83.20048(2).20055", // Temporal Siren Output
                    };

                for (int i = 0; i < offlinePropertyNames.Length; i++)
                {
                    node = panelAccount.Panel.PanelDetails[offlinePropertyNames[i]];
                    if (node != null)
                    {
                        node.Security.Viewable = COMPONENT_SCOPE.NONE;
                        node.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            // Restrict Installer Code write access if panel contacted
            else if (panelAccount.PanelContacted)
            {
                string[] onlinePropertyNames = { "83.20200.20035", "83.20200.20037", "83.20039(0).20040" };

                for (int i = 0; i < onlinePropertyNames.Length; i++)
                {
                    node = panelAccount.Panel.PanelDetails[onlinePropertyNames[i]];
                    if (node != null)
                    {
                        node.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }

            // Firmware at 1.5 or lower hides these extra settings. Version 1.1 or lower hides
            // further phone and reporting options as well.
            if (Revision.CompareTo(new Version(1, 5)) <= 0)
            {

                int property = 100;

                // Only the first slot, 100, is probed. If it exists, slots 100 to 249 are assumed
                // to exist with all nine fields. A missing entry would make the indexer fail.
                if (panelAccount.Panel.PanelDetails.Properties.Contains("83.20240(" + property + ").20210"))
                {
                    for (property = 100; property < 250; property++)
                    {
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20210"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20211"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20212"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20213"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20214"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20215"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20216"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20217"].Security.Viewable = COMPONENT_SCOPE.NONE;
                        panelAccount.Panel.PanelDetails.Properties["83.20240(" + property + ").20241"].Security.Viewable = COMPONENT_SCOPE.NONE;
                    }
                }


                List<string> propertiesInverted = new List<string>
                {
                    // Auto Force Arm Device
                    "EuroConcord.GlobalSecurity.AutoForceArm",

                    // Report Exit Fault Alarm
                    "EuroConcord.GlobalReporting.ExitFaultAlarm",

                    // Touchpad options field hidden
                    "EuroConcord.GlobalTouchpadOptions",
                };

                if (Revision.CompareTo(new Version(1, 1)) <= 0)
                {
                    propertiesInverted.Add("EuroConcord.OtherPhones.DomesticPhone");
                    propertiesInverted.Add("EuroConcord.GlobalReporting.ProgramReport");
                    propertiesInverted.Add("EuroConcord.GlobalPhoneOptions.Option02010");
                    propertiesInverted.Add("EuroConcord.GlobalPhoneOptions.HiGain");
                    propertiesInverted.Add("EuroConcord.PartitionReporting(0).ReportConfirm");
                    propertiesInverted.Add("EuroConcord.PartitionReporting(1).ReportConfirm");
                }


                // Hidden properties for older versions
                for (int i = 0; i < propertiesInverted.Count; i++)
                {
                    node = panelAccount.Panel.PanelDetails[propertiesInverted[i]];
                    if (node != null)
                    {
                        node.Security.Viewable = COMPONENT_SCOPE.NONE;
                    }
                }
            }

            // Allow empty value.
            node = panelAccount.Panel.PanelDetails["83.20039(1).20040"];
            if (node != null)
            {
                // The restrictions are cloned before nillable is set, so the shared restriction
                // definition used by other nodes is not changed. The cast assumes the restriction
                // is a string pattern.
                if (node.Restrictions != null)
                {
                    node.Restrictions = (IValueRestrictions)node.Restrictions.Clone();
                    ((IStringPattern)node.Restrictions.Restriction).nillable = true;
                }
            }
        }

        /// <summary>
        /// Limit the properties based on user rights.
        /// </summary>
        /// <param name="panelDetails">PanelDetails object.</param>
        /// <param name="oUserRights">User rights to apply.</param>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance node = null;

            if (panelDetails == null)
            {
                return;
            }

            System.Collections.ArrayList propertiesList = new System.Collections.ArrayList();

            // "83.20208(2).2020" Test phone line 2. For @Alarm only
            propertiesList.Add("EuroConcord.PartitionPhoneOptions(1).PartitionPhoneOptionsPhoneLineTest");

            // Snapcard module parameters
            node = panelDetails["EuroConcord.SnapCard.SnapCardType"];
            // The cast assumes the value is boxed as a byte. A value of another type would throw.
            // Type 8 hides output options 2 and 3.
            if (node != null && (byte)node.Value == 8)
            {
                propertiesList.Add("EuroConcord.SnapCard.SnapcardOutputOptions(2)");
                propertiesList.Add("EuroConcord.SnapCard.SnapcardOutputOptions(3)");
            }

            // Hide the properties from ODT
            foreach (string item in propertiesList)
            {
                node = panelDetails[item];
                if (node != null)
                {
                    node.Security.Viewable = COMPONENT_SCOPE.NONE;
                    node.Security.Editable = COMPONENT_SCOPE.NONE;
                    node.Security.Persistable = COMPONENT_SCOPE.NONE;
                }
            }

            // Right 71 hides the downloader, installer and dealer codes but leaves them
            // persistable. The settings hidden above are also cleared from persisting.
            foreach (IUserRight oRight in oUserRights)
            {
                switch (oRight.ID)
                {
                    case 71:
                        // Hide Downloader, Installer and Dealer codes for restricted access
                        propertiesList.Clear();
                        propertiesList.Add("EuroConcord.GlobalSecurity.DownloaderCode");
                        propertiesList.Add("EuroConcord.GlobalSecurity.InstallerCode");
                        propertiesList.Add("EuroConcord.GlobalSecurity.DealerCode");

                        // Hide the properties from ODT
                        for (int i = 0; i < propertiesList.Count; i++)
                        {
                            node = panelDetails[(string)propertiesList[i]];
                            if (node != null)
                            {
                                node.Security.Viewable = COMPONENT_SCOPE.NONE;
                                node.Security.Editable = COMPONENT_SCOPE.NONE;
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Display error message box.
        /// </summary>
        /// <param name="text">Text to display.</param>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Check that given code is uniquely defined from all user codes.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <param name="panel">Panel details which the object belongs to.</param>
        /// <param name="showErrors">If true show possible error messages to user.</param>
        /// <returns>True if code is valid.</returns>
        static private bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Searches every "EuroConcord.RegularCodes(n).UserCodeCode" for the same value as this
            // code.
            IObjectInstance oObjectConflict = CommonValidation.FindEqualObjectInstance(obj, "EuroConcord.RegularCodes()", "EuroConcord.RegularCodes().UserCodeCode", panel);

            if (oObjectConflict != null)
            {
                string name = obj.Name;
                // Partition and duress codes are named "Code", so the parent's name is shown to
                // tell them apart.
                if (obj.Name == "Code")     // Duplicate partition and duress code
                    name = obj.Parent.Name;

                if (showErrors)
                {
                    ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME"), name, oObjectConflict.Parent.Name));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check that code is uniquely defined.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <param name="panel">Panel details which the object belongs to.</param>
        /// <param name="showErrors">If true show possible error messages to user.</param>
        /// <returns>True if code is valid.</returns>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Find code with equal name in master/duress user and partition control
            // and user code area.
            string[] propertyNames = {"EuroConcord.GlobalSecurity.InstallerCode",
                                         "EuroConcord.GlobalSecurity.DealerCode",
                                         "EuroConcord.PartitionSecurity(0).DuressCode",
                                         "EuroConcord.PartitionSecurity(1).DuressCode",
                                         "EuroConcord.SystemMasterCode.SecurityCodeMaster",
                                         "EuroConcord.PartitionMasterCodes(0).SecurityCodeCode",
                                         "EuroConcord.PartitionMasterCodes(1).SecurityCodeCode",
                                         "EuroConcord.PartitionAV.PartitionAVAccessCode"};

            IObjectInstance oObjectConflict = CommonValidation.FindEqualObjectInstance(obj, propertyNames, panel);

            if (oObjectConflict != null)
            {
                string objectName = string.Empty;
                string name = obj.Name;
                if (obj.Name == "Code")     // Duplicate partition and duress code
                    name = obj.Parent.Name;

                if (oObjectConflict.Name == "Code")     // Duplicate partition and duress code
                    objectName = oObjectConflict.Parent.Name;
                else
                    objectName = oObjectConflict.Name;

                // The equal-value error is skipped when both codes are partition master codes, or
                // when both are partition duress codes. Those pairs may share a value here. Either
                // kind still has to be unique against the other kinds and against the user codes.
                if ((obj.FullObjectName.IndexOf("PartitionMasterCodes") < 0) || (oObjectConflict.FullObjectName.IndexOf("PartitionMasterCodes") < 0))
                {
                    // Partition Master and Duress code have same names on panel but the values are checked in ODT only
                    if ((obj.FullObjectName.IndexOf("PartitionSecurity(") < 0) || (oObjectConflict.FullObjectName.IndexOf("PartitionSecurity(") < 0))
                    {
                        // The search result may be the object itself, so the IDs are compared, and
                        // the values are compared again before the conflict is reported.
                        if (obj.FullObjectID != oObjectConflict.FullObjectID &&
                            CommonValidation.StringValuesEqual(obj, oObjectConflict))
                        {
                            if (showErrors)
                            {
                                ShowErrorMessage(
                                    String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), name, objectName));
                            }
                            return false;
                        }
                    }
                }
            }

            // A code that passes the checks against the other special codes must also differ from
            // every regular user code.
            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }

        /// <summary>
        /// Check that user code is valid.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <param name="panel">Panel details which the object belongs to.</param>
        /// <param name="showErrors">If true show possible error messages to user.</param>
        /// <returns>True if code is valid.</returns>
        private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Find code with equal name in master/duress user and partition control
            // and user code area.
            string[] propertyNames = {"83.20200.20036",
                                         "83.20200.20035",
                                         "83.20039(0).20047",
                                         "83.20039(1).20047",
                                         "83.20210.20251",
                                         "83.20211(0).20251",
                                         "83.20211(1).20251",
                                         "83.20150.20157"};

            // A user code must not equal any of the special codes listed above. These are given as
            // full IDs here, where IsCodeValid uses names.
            IObjectInstance oObjectConflict = CommonValidation.FindEqualObjectInstance(obj, propertyNames, panel);

            if (oObjectConflict != null)
            {
                string objectName2 = string.Empty;
                string objectName1 = obj.Parent.Name;
                if (oObjectConflict.Name == "Code")     // Duplicate partition and duress code
                    objectName2 = oObjectConflict.Parent.Name;
                else
                    objectName2 = oObjectConflict.Name;

                if (showErrors)
                {
                    ShowErrorMessage(
                        String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), objectName1, objectName2));
                }
                return false;
            }

            // Finds this user's partition setting by swapping the last segment of the name. This
            // second search checks the code against the other regular codes, and the partition
            // setting is passed in with it.
            IObjectInstance oObjectPartition = panel[obj.FullObjectName.Replace(").UserCodeCode", ").UserCodePartition")];

            // Test against master and partition control code user codes.
            oObjectConflict = CommonValidation.FindEqualObjectInstance(obj, oObjectPartition, "EuroConcord.RegularCodes()", "EuroConcord.RegularCodes().UserCodeCode", "EuroConcord.RegularCodes().UserCodePartition", panel);

            if (oObjectConflict != null)
            {
                if (showErrors)
                {
                    ShowErrorMessage(
                        String.Format(ResourceStrings.LoadString("SAME_PARTITION"),
                                      obj.Parent.Name, oObjectConflict.Parent.Name));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check that BusDevice is unique.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <param name="panel">Panel details which the object belongs to.</param>
        /// <param name="showErrors">If true show possible error messages to user.</param>
        /// <returns>True if code is valid.</returns>
        private static bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance oObjectConflict = CommonValidation.FindEqualObjectInstance(obj, "EuroConcord.BusDevices()", "EuroConcord.BusDevices().BusDevID", panel, true);
            if (oObjectConflict != null)
            {
                if (showErrors)
                {
                    ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oObjectConflict.Parent.Name));
                }
                return false;
            }
            return true;

        }

        /// <summary>
        /// Check that Sensor ID is unique.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <param name="panel">Panel details which the object belongs to.</param>
        /// <param name="showErrors">If true show possible error messages to user.</param>
        /// <returns>True if code is valid.</returns>
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int objectCount = 0;
            int encryptedCount = 0;

            IObjectInstance oObjectParent = panel["EuroConcord.Sensors()"];
            if (oObjectParent != null)
            {
                if (oObjectParent.IsArray)
                {
                    objectCount = oObjectParent.ObjectCount;
                }
            }

            // The loop runs zero times when "EuroConcord.Sensors()" is missing or is not an array,
            // and then every ID is accepted.
            for (int i = 0; i < objectCount; i++)
            {
                string checkObjName = "EuroConcord.Sensors().SensorID";
                IObjectInstance checkObj = panel[checkObjName.Replace("()", "(" + i + ")")];

                // The object is compared only with the other sensor slots. The extra true argument
                // is passed the same way as in the bus device check.
                if (obj.FullObjectID != checkObj.FullObjectID &&
                    CommonValidation.StringValuesEqual(obj, checkObj, true))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(
                            String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, checkObj.Parent.Name));
                    }
                    return false;
                }

                // A sensor ID longer than 11 characters sets child "20196" of that sensor to true,
                // and any other ID sets it to false. This check writes to the panel as well as
                // reading it.
                if (checkObj.Value != null && Convert.ToString(checkObj.Value).Length > 11)
                {
                    checkObj.Parent.Children["20196"].Value = true;
                    encryptedCount++;

                    // At most 16 sensors may have a long ID. The 17th one fails the check. The
                    // scan stops at the first duplicate or at the limit, so sensors after that
                    // point keep their old "20196" value.
                    if (encryptedCount > 16)
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(ResourceStrings.LoadString("ENCRYPTED_SENSORS"));
                        }
                        return false;
                    }
                }
                else
                {
                    checkObj.Parent.Children["20196"].Value = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only one partition can be scheduled on the schedule.
        /// Checks Partition schedule assignments and whether a partition is tied to many schedules.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <param name="panel">Panel details which the object belongs to.</param>
        /// <param name="showErrors">If true show possible error messages to user.</param>
        /// <returns>True if code is valid.</returns>
        private static bool IsScheduleAssignmentValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int objectCount = 0;

            string tempName = obj.FullObjectName;
            int startIndex = obj.FullObjectName.IndexOf("(");
            tempName = obj.FullObjectName.Substring(0, startIndex) + "()";
            IObjectInstance oObjectParent = panel[tempName];

            if (oObjectParent != null)
            {
                if (oObjectParent.IsArray)
                {
                    objectCount = oObjectParent.ObjectCount;
                }
            }

            int endIndex = obj.FullObjectName.IndexOf(")");
            // The first index in the name is taken as the current entry, e.g.
            // "PartitionScheduleAssignments(1)..." gives 1. Convert.ToInt32 throws if that text is
            // not a number.
            int partition_current = Convert.ToInt32(obj.FullObjectName.Substring(startIndex + 1, endIndex - startIndex - 1));

            // Check other partitions
            for (int partition = 0; partition < objectCount; partition++)
            {
                // The entry being edited is skipped, so only the other entries are searched for
                // the same schedule set to true.
                if (partition != partition_current)
                {
                    int startPos2 = obj.FullObjectName.Substring(endIndex + 1).IndexOf("(");
                    int endPos2 = obj.FullObjectName.Substring(endIndex + 1).IndexOf(")");
                    int schedule_own = Convert.ToInt32(obj.FullObjectName.Substring(endIndex + 2 + startPos2, endPos2 - startPos2 - 1));

                    // Builds the name of the partition's schedule array by copying the first
                    // segment with the other partition's index and keeping the second "(" with an
                    // empty index, e.g. "X(0).Y(3).Z" for partition 2 gives "X(2).Y()". This
                    // relies on the name having exactly two indexed segments.
                    tempName = obj.FullObjectName.Substring(0, startIndex + 1) + partition + obj.FullObjectName.Substring(endIndex, startPos2 + 1 + 1) + ")";

                    int schedule_count = 0;
                    oObjectParent = panel[tempName];

                    if (oObjectParent != null)
                    {
                        if (oObjectParent.IsArray)
                        {
                            schedule_count = oObjectParent.ObjectCount;
                        }
                    }

                    for (int schedule = 0; schedule < schedule_count; schedule++)
                    {
                        // Rebuilds the same prefix without the closing ")" so the schedule index
                        // can be appended, then adds the tail after the original second ")",
                        // giving "X(2).Y(5).Z" for schedule 5.
                        tempName = obj.FullObjectName.Substring(0, startIndex + 1) + partition + obj.FullObjectName.Substring(endIndex, startPos2 + 1 + 1);
                        tempName = tempName + schedule + obj.FullObjectName.Substring(endIndex + 1 + endPos2);

                        IObjectInstance oObjectConflict = panel[tempName];

                        // A conflict only counts when both flags are true on the same schedule of
                        // another partition.
                        // Entries missing from the panel are passed over.
                        if (oObjectConflict != null && obj.FullObjectID != oObjectConflict.FullObjectID && schedule == schedule_own && CommonValidation.BoolValuesTrue(obj, oObjectConflict))
                        {

                            if (showErrors)
                            {
                                ShowErrorMessage(
                                    string.Format(
                                        ResourceStrings.LoadString("PARTITION_ASSIGNMENT"),
                                            obj.Name.Trim(), oObjectConflict.Parent.Parent.Name));
                            }

                            return false;

                        }

                    }
                }
            }

            return true;

        }


        #endregion

        #region Data Members
        /// <summary>
        /// Panel Firmware Version.
        /// </summary>
        protected static Version Revision = new Version();
        #endregion
    }
}
