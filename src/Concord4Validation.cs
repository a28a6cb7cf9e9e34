/*
 * Validation and access rules for Concord4 panel objects, addressed either by dotted names
 * ("Concord4.…") or by numeric IDs that begin with "70.". Validate sends each changed object to a
 * check chosen from its full name. These checks cover clashes among security codes and user codes,
 * duplicate bus device and sensor IDs, the sensor group range, and schedule assignments shared
 * between partitions. Any other object goes through the SIA compliance step. ValidateAccount and
 * LimitPropertyAccess only change Security flags (Viewable, Editable, Uploadable, Persistable),
 * based on the OEM result, panel contact, revision, snap card type and user rights.
 * ValidateSIACompliance is shared by Validate and ValidateAccount, and message boxes appear only
 * when showErrors is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using EDUIRes;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace Validation
{
    // Contains validation methods for Concord4 panels
    internal class Concord4Validation
    {
        /// <summary>
        /// LimitPropertyAccess compares each user right's ID with this value. A match hides and
        /// locks three global security codes, on top of the locks applied to every user.
        /// </summary>
        private const int TS_ACCESS_LEVEL_ID = 71;

        /// <summary>
        /// The private constructor keeps the class from being instantiated; every member is static.
        /// </summary>
        private Concord4Validation()
        {
        }
        /// <summary>
        /// The value matches the leading "70." segment of the numeric object IDs used in this
        /// class.
        /// </summary>
        public static string PanelTypeID
        {
            get
            {
                return "70";
            }
        }
        /// <summary>
        /// Returns false to reject the object's current value and true to accept it. With
        /// showErrors false, the checks still run but no message box is shown.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            switch (obj.FullObjectName)
            {
                // These fifteen names are the same list that IsCodeValid and
                // IsRegularUserCodeValid compare against, so changes to one list should be made in
                // all three places.
                case "Concord4.GlobalSecurity.InstallerCode":
                case "Concord4.GlobalSecurity.DealerCode":
                case "Concord4.PartitionSecurity(0).DuressCode":
                case "Concord4.PartitionSecurity(1).DuressCode":
                case "Concord4.PartitionSecurity(2).DuressCode":
                case "Concord4.PartitionSecurity(3).DuressCode":
                case "Concord4.PartitionSecurity(4).DuressCode":
                case "Concord4.PartitionSecurity(5).DuressCode":
                case "Concord4.SystemMasterCode.SecurityCodeMaster":
                case "Concord4.PartitionMasterCodes(0).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(1).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(2).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(3).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(4).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(5).SecurityCodeCode":
                    return IsCodeValid(obj, panel, showErrors);
                default:
                    // Inside a regular code, a change to either the code itself or one of its
                    // partition assignments triggers a recheck of the user code. Any other child
                    // falls through to the SIA step and is accepted.
                    if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith("Concord4.RegularCodes("))
                    {
                        if (obj.FullObjectName.StartsWith("Concord4.RegularCodes(") && obj.FullObjectName.EndsWith(").UserCodeCode"))
                            return IsRegularUserCodeValid(obj, panel, showErrors);
                        else if (obj.FullObjectName.StartsWith("Concord4.RegularCodes(") && obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(") > 0)
                        {
                            // Find the parent UserCode object instance
                            int nFindPos = obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(");

                            // Example:
                            // "Concord4.RegularCodes(3).UserCodePartition.PartitionAssign(1)" is
                            // cut just before "UserCodePartition" and becomes
                            // "Concord4.RegularCodes(3).UserCodeCode".
                            string fullObjectName = obj.FullObjectName.Substring(0, nFindPos) + "UserCodeCode";
                            // The user code is validated instead of the assignment, so error
                            // messages name the user code.
                            return IsRegularUserCodeValid(panel[fullObjectName], panel, showErrors);
                        }
                    }
                    else if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith("Concord4.BusDevices(") && obj.FullObjectName.StartsWith("Concord4.BusDevices(") && obj.FullObjectName.EndsWith(").BusDevID"))
                        return IsBusDeviceValid(obj, panel, showErrors);
                    else if (obj != null && obj.FullObjectName.StartsWith("Concord4.Sensors("))
                    {
                        // SensorID changes are checked for duplicates and return at once. Every
                        // other sensor field only gets the sensor group range check.
                        if (obj.FullObjectName.EndsWith(").SensorID"))
                            return IsSensorValid(obj, panel, showErrors);
                        else
                        {
                            // The version value is parsed with a fixed culture and "." as the
                            // decimal separator, so a value such as "4.7" parses the same on any
                            // machine locale.
                            System.Globalization.CultureInfo culture = new CultureInfo("en-US");
                            culture.NumberFormat.NumberDecimalSeparator = ".";
                            // Below version 4.7 no sensor group value is rejected here.
                            if (Convert.ToDouble(panel["Concord4.PanelVersion"].Value, culture) >= 4.7)
                            {
                                // Validate the panel revision supports the sensor groups
                                if (obj.FullObjectName.EndsWith(").SensorGroup"))
                                {
                                    // The cast assumes SensorGroup holds a byte value.
                                    byte curValue = (byte)obj.Value;

                                    // Validate only if the value is greater than 42
                                    if (curValue > 42)
                                    {
                                        // So 0 to 42 and 255 are accepted; for example, 43 or 200
                                        // is rejected.
                                        if (curValue != 255)
                                        {
                                            if (showErrors)
                                            {
                                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
                                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            }
                                            // A rejected sensor group returns before the SIA
                                            // compliance step runs.
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (obj != null && obj.FullObjectName.StartsWith("Concord4.PartitionScheduleAssignments(") && obj.FullObjectName.IndexOf(").SchedAssignUsesSchedule(")>=0)
                        return IsScheduleAssignmentValid(obj, panel, showErrors);


                    // Every object that reaches this point, including accepted sensor fields and
                    // unmatched regular code children, goes through SIA enforcement before being
                    // accepted.
                    if (obj != null)
                        ValidateSIACompliance(obj, panel);

                    // The SIA step may overwrite obj.Value but never rejects it.
                    return true;
            }
        }

        /// <summary>
        /// Works in two steps. If obj is the SIAFalseAlarmReduction option itself, the first step
        /// sets the dependent objects and locks them when the option is on, or only unlocks them
        /// when it is off. The second step runs for any obj: while the option is on, it forces
        /// obj's own value if obj is one of the dependent settings.
        /// </summary>
        private static void ValidateSIACompliance(IObjectInstance obj, IPanelInstance panel)
        {
            if (obj.FullObjectName == "Concord4.GlobalSecurity.SIAFalseAlarmReduction")
            {
                // Turning the option on sets every dependent flag to true and makes it
                // non-editable, so the user cannot clear it while SIA is on.
                if ((bool)obj.Value == true)
                {
                    // Enforce SIA Protocol settings
                    foreach (IObjectInstance otherObj in (IObjectInstanceArray)panel["70.20124()"])
                    {
                        // Applied to the child with ID 20127 of every element of the 70.20124
                        // array.
                        otherObj.Children["20127"].Value = true;
                        otherObj.Children["20127"].Security.Editable = COMPONENT_SCOPE.NONE;
                    }

                    IObjectInstance otherInstance = panel["70.20201.20504"];
                    otherInstance.Value = true;
                    otherInstance.Security.Editable = COMPONENT_SCOPE.NONE;

                    foreach (IObjectInstance otherObj in (IObjectInstanceArray)panel["70.20039()"])
                    {
                        otherObj.Children["20044"].Value = true;
                        otherObj.Children["20044"].Security.Editable = COMPONENT_SCOPE.NONE;
                    }

                    // This byte is raised from 0 to 1 but otherwise left unchanged.
                    otherInstance = panel["70.20204.20122"];
                    if ((byte)otherInstance.Value == 0)
                        otherInstance.Value = (byte)1;
                }
                else
                {
                    // Do not enforce SIA Protocol settings
                    foreach (IObjectInstance otherObj in (IObjectInstanceArray)panel["70.20124()"])
                    {
                        // Turning the option off makes the flags editable again but leaves their
                        // values as they are, so they stay true until the user changes them.
                        otherObj.Children["20127"].Security.Editable = COMPONENT_SCOPE.FULL;
                    }

                    IObjectInstance otherInstance = panel["70.20201.20504"];
                    otherInstance.Security.Editable = COMPONENT_SCOPE.FULL;

                    foreach (IObjectInstance otherObj in (IObjectInstanceArray)panel["70.20039()"])
                    {
                        otherObj.Children["20044"].Security.Editable = COMPONENT_SCOPE.FULL;
                    }
                }
            }

            // Validate
            IObjectInstance siaEditOption = panel["Concord4.GlobalSecurity.SIAFalseAlarmReduction"];
            // The option is read from the panel on each call, so this enforcement applies to edits
            // of any object while SIA is on, not only to edits of the option itself.
            if ((bool)siaEditOption.Value == true)
            {
                // Example: with SIA on, a swinger limit entered as 0 is stored as 1; any other
                // value is kept.
                if (obj.FullObjectName == "Concord4.GlobalReporting.SwingerLimit")
                {
                    // A swinger limit of zero is not allowed
                    if ((byte)obj.Value == 0)
                        obj.Value = (byte)1;
                }

                // This and the next two checks use the same ID patterns as the first step, so an
                // edit that sets one of those flags to false is silently reset to true.
                if (obj.FullObjectID.StartsWith("70.20124") && obj.FullObjectID.EndsWith("20127"))
                    obj.Value = true;

                if (obj.FullObjectID == "70.20201.20504")
                    obj.Value = true;

                if (obj.FullObjectID.StartsWith("70.20039") && obj.FullObjectID.EndsWith("20044"))
                    obj.Value = true;
            }
        }
        /// <summary>
        /// Runs on a panel account and sets security flags. The OEM result or panel contact state,
        /// the SIA option and the panel revision each decide which objects are hidden, locked or
        /// made nillable.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance oInstance = null;

            // get the current panel revision
            Version revision = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);

            oInstance = panelAccount.Panel.PanelDetails["Concord4.PanelVersion"];
            // The panel version is kept out of uploads.
            oInstance.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // Any OEM result other than SUCCESS or NOMATCH hides and locks the whole list. A
            // contacted panel with SUCCESS or NOMATCH only locks editing for a shorter list.
            // Otherwise no OEM flags are changed.
            if (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS && panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH)
            {
                string[] oemPrivatenames = { "Concord4.DownloaderPhone", "Concord4.GlobalSecurity.DownloaderCode", "Concord4.GlobalSecurity.DealerCode",
                                                "Concord4.PartitionSecurity(0).AccountNumber", "70.",
                                                "Concord4.CSPhones(0).CSPhoneNumber", "Concord4.CSPhones(0).CSPhoneHighLevelReports",
                                                "Concord4.CSPhones(0).CSPhoneLowLevelReports", "Concord4.CSPhones(0).CSPhoneExceptionReports",
                                                "Concord4.CSPhones(0).CSPhoneOpenCloseReports", "Concord4.CSPhones(0).CSPhoneBackup",
                                                "Concord4.CSPhones(0).CSPhoneReportingFormat", "Concord4.CSPhones(0).CSPhoneCellularBackup",
                                                "Concord4.CSPhones(1).CSPhoneNumber", "Concord4.CSPhones(1).CSPhoneHighLevelReports",
                                                "Concord4.CSPhones(1).CSPhoneLowLevelReports", "Concord4.CSPhones(1).CSPhoneExceptionReports",
                                                "Concord4.CSPhones(1).CSPhoneOpenCloseReports", "Concord4.CSPhones(1).CSPhoneBackup",
                                                "Concord4.CSPhones(1).CSPhoneReportingFormat", "Concord4.CSPhones(1).CSPhoneCellularBackup",
                                                "Concord4.CSPhones(2).CSPhoneNumber", "Concord4.CSPhones(2).CSPhoneHighLevelReports",
                                                "Concord4.CSPhones(2).CSPhoneLowLevelReports", "Concord4.CSPhones(2).CSPhoneExceptionReports",
                                                "Concord4.CSPhones(2).CSPhoneOpenCloseReports", "Concord4.CSPhones(2).CSPhoneBackup",
                                                "Concord4.CSPhones(2).CSPhoneReportingFormat", "Concord4.CSPhones(2).CSPhoneCellularBackup"};

                // Names that do not resolve to an object are skipped by the null check.
                for (int nCtr = 0; nCtr < oemPrivatenames.Length; nCtr++)
                {
                    // make all these private OEM values invisible and noneditable
                    oInstance = panelAccount.Panel.PanelDetails[oemPrivatenames[nCtr]];
                    if (null != oInstance)
                    {
                        oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                        oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else if (panelAccount.PanelContacted)
            {
                // Unlike the first branch, these objects stay viewable.
                string[] oemNames = { "Concord4.GlobalSecurity.DownloaderCode", "Concord4.GlobalSecurity.DealerCode",
                                    "Concord4.PartitionSecurity(0).AccountNumber", "70."};

                for (int nCtr = 0; nCtr < oemNames.Length; nCtr++)
                {
                    // make these private OEM values noneditable
                    oInstance = panelAccount.Panel.PanelDetails[oemNames[nCtr]];
                    if (null != oInstance)
                    {
                        oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }

            // Force SIA Settings if SIA  is ON
            oInstance = panelAccount.Panel.PanelDetails["Concord4.GlobalSecurity.SIAFalseAlarmReduction"];
            // Passing the SIA option itself runs both the lock/unlock step and the enforcement
            // step of ValidateSIACompliance for the current option value.
            ValidateSIACompliance(oInstance, panelAccount.Panel.PanelDetails);

            // These report telephone numbers must be nillable
            string[] holdUpReportNumbers = {"70.20039(1).20040","70.20039(2).20040","70.20039(3).20040","70.20039(4).20040","70.20039(5).20040"};

            for (int nCtr = 0; nCtr < holdUpReportNumbers.Length; nCtr++)
            {
                oInstance = panelAccount.Panel.PanelDetails[holdUpReportNumbers[nCtr]];
                if (null != oInstance)
                {
                    if (null != oInstance.Restrictions)
                    {
                        // The cloned restrictions are assigned to the instance before nillable is
                        // set, so the change is made on that clone. The cast assumes each
                        // restriction is an IStringPattern.
                        oInstance.Restrictions = (IValueRestrictions)oInstance.Restrictions.Clone();
                        ((IStringPattern)oInstance.Restrictions.Restriction).nillable = true;
                    }
                }
            }

            // for revisions before 4.8, these sensor settings can be neither viewed nor edited
            if (revision.CompareTo(new System.Version(4, 8)) < 0)
            {
                // The sensor count comes from the Sensors() array, so the list gets one ID per
                // sensor. For example, 3 sensors give indices 0, 1 and 2 plus the fixed entry, for
                // 4 objects in total.
                int nSensorCount = panelAccount.Panel.PanelDetails["Concord4.Sensors()"].ObjectCount;

                List<string> disableViewEdit = new List<string>();
                disableViewEdit.Add("70.20202.20092");
                // Index values run from 0 to nSensorCount - 1 and are formatted into the array
                // position of the 70.20142 ID.
                for (int nCtr = 0; nCtr < nSensorCount; nCtr++)
                {
                    disableViewEdit.Add(string.Format("70.20142({0}).20149", nCtr));
                }

                foreach (string objectName in disableViewEdit)
                {
                    oInstance = panelAccount.Panel.PanelDetails[objectName];
                    oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                }
            }
        }

        /// <summary>
        /// Returns at once when panelDetails is null. Otherwise it fully locks a fixed set of
        /// objects for all users, then applies an extra lock to three codes for users with the TS
        /// access right.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance oInstance = null;
            if (null == panelDetails)
                return;

            ArrayList lockedObjects = new ArrayList();
            // Partitions 1 to 5 are locked; index 0 is not in the list.
            lockedObjects.Add("Concord4.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4.PartitionPhoneOptions(2).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4.PartitionPhoneOptions(3).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4.PartitionPhoneOptions(4).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4.PartitionPhoneOptions(5).PartitionPhoneOptionsLineFailDelay");

            oInstance = panelDetails["Concord4.SnapCard.SnapCardType"];
            if (null != oInstance)
            {
                // The two extra snap card outputs are locked only when SnapCardType equals 8.
                if ((byte)oInstance.Value == 8)
                {
                    lockedObjects.Add("Concord4.SnapCard.SnapcardOutputOptions(2)");
                    lockedObjects.Add("Concord4.SnapCard.SnapcardOutputOptions(3)");
                }
            }

            //Set locked objects to nonviewable, noneditable, nonpersistable
            foreach (string objectName in lockedObjects)
            {
                // Missing objects are skipped. Found objects lose view, edit and persist rights.
                oInstance = panelDetails[objectName];
                if (null != oInstance)
                {
                    oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                    oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    oInstance.Security.Persistable = COMPONENT_SCOPE.NONE;
                }
            }

            //Set locked objects for the Tech Support Access level
            foreach (IUserRight usrright in oUserRights)
            {
                // The same list is cleared and reused. These three codes lose view and edit
                // rights, but their Persistable flag is not touched.
                if (usrright.ID == TS_ACCESS_LEVEL_ID)
                {
                    //Set specific objects to nonviewable and noneditable for the Tech Support access level
                    lockedObjects.Clear();
                    // If more than one right matches the ID, the same three locks are applied
                    // again with no further effect.
                    lockedObjects.Add("Concord4.GlobalSecurity.DownloaderCode");
                    lockedObjects.Add("Concord4.GlobalSecurity.InstallerCode");
                    lockedObjects.Add("Concord4.GlobalSecurity.DealerCode");
                    for (int nCtr = 0; nCtr < lockedObjects.Count; nCtr++)
                    {
                        oInstance = panelDetails[(string)lockedObjects[nCtr]];
                        if (null != oInstance)
                        {
                            oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                            oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }
    
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns false when another object under RegularCodes has a UserCodeCode equal to obj's
        /// value. The clash is reported using the found code's parent name.
        /// </summary>
        private static bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Find a user code with the same value
            IObjectInstance foundCode = CommonValidation.FindEqualObjectInstance(obj, "Concord4.RegularCodes()", "Concord4.RegularCodes().UserCodeCode", panel);
            if (null != foundCode)
            {
                // An object named "Code" is shown by its parent's name, the same naming rule used
                // in IsCodeValid and IsRegularUserCodeValid.
                string text = string.Format(ResourceStrings.LoadString("CANNOT_SAME"), obj.Name, foundCode.Parent.Name);
                if (obj.Name == "Code")
                    text = string.Format(ResourceStrings.LoadString("CANNOT_SAME"), obj.Parent.Name, foundCode.Parent.Name);
                if (showErrors)
                    ShowErrorMessage(text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares a system or partition security code with the other fourteen and then with every
        /// user code. It returns false at the first clash.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string[] codeNames = {"Concord4.GlobalSecurity.InstallerCode", "Concord4.GlobalSecurity.DealerCode",
                "Concord4.PartitionSecurity(0).DuressCode", "Concord4.PartitionSecurity(1).DuressCode",
                "Concord4.PartitionSecurity(2).DuressCode", "Concord4.PartitionSecurity(3).DuressCode",
                "Concord4.PartitionSecurity(4).DuressCode", "Concord4.PartitionSecurity(5).DuressCode",
                "Concord4.SystemMasterCode.SecurityCodeMaster",
                "Concord4.PartitionMasterCodes(0).SecurityCodeCode", "Concord4.PartitionMasterCodes(1).SecurityCodeCode",
                "Concord4.PartitionMasterCodes(2).SecurityCodeCode", "Concord4.PartitionMasterCodes(3).SecurityCodeCode",
                "Concord4.PartitionMasterCodes(4).SecurityCodeCode", "Concord4.PartitionMasterCodes(5).SecurityCodeCode"};

            for (int i = 0; i < codeNames.Length; ++i)
            {
                string otherObjectName = "";
                string objectName = obj.Name;
            
                // A field named "Code" is labelled by its parent's name in the message.
                if (obj.Name == "Code")
                    objectName =  obj.Parent.Name;
                
                IObjectInstance otherObjInstance = panel[codeNames[i]];
                if (otherObjInstance.Name == "Code")
                    otherObjectName = otherObjInstance.Parent.Name;
                else
                    otherObjectName = otherObjInstance.Name;

                // Pairs of partition master codes, and pairs of duress codes, are never compared
                // with each other. For example, PartitionSecurity(0).DuressCode may equal
                // PartitionSecurity(3).DuressCode, but not
                // PartitionMasterCodes(3).SecurityCodeCode.
                if ((obj.FullObjectName.IndexOf("PartitionMasterCodes") >= 0 && otherObjInstance.FullObjectName.IndexOf("PartitionMasterCodes") >= 0 ) 
                    || (obj.FullObjectName.IndexOf("PartitionSecurity(") >= 0 &&  otherObjInstance.FullObjectName.IndexOf("PartitionSecurity(") >= 0 ))                
                    continue; // no validation for other partition codes
               
                // The FullObjectID test stops an object from clashing with itself when its own
                // name is in the list.
                if (obj.FullObjectID != otherObjInstance.FullObjectID && CommonValidation.StringValuesEqual(obj, otherObjInstance))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), objectName, otherObjectName));
                    return false;
                }
            }
            // This is reached only when no special code clashes.
            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }

        /// <summary>
        /// Rejects a regular user code that equals any of the fifteen special codes or another user
        /// code. Empty or missing RegularCodes arrays skip the second check.
        /// </summary>
        private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string[] codeNames = {"Concord4.GlobalSecurity.InstallerCode", "Concord4.GlobalSecurity.DealerCode",
                "Concord4.PartitionSecurity(0).DuressCode", "Concord4.PartitionSecurity(1).DuressCode",
                "Concord4.PartitionSecurity(2).DuressCode", "Concord4.PartitionSecurity(3).DuressCode",
                "Concord4.PartitionSecurity(4).DuressCode", "Concord4.PartitionSecurity(5).DuressCode",
                "Concord4.SystemMasterCode.SecurityCodeMaster",
                "Concord4.PartitionMasterCodes(0).SecurityCodeCode", "Concord4.PartitionMasterCodes(1).SecurityCodeCode",
                "Concord4.PartitionMasterCodes(2).SecurityCodeCode", "Concord4.PartitionMasterCodes(3).SecurityCodeCode",
                "Concord4.PartitionMasterCodes(4).SecurityCodeCode", "Concord4.PartitionMasterCodes(5).SecurityCodeCode"};

            for (int i = 0; i < codeNames.Length; ++i)
            {
                string otherObjectName = "";
                string objectName = obj.Name;
                if (obj.Name == "Code")
                    objectName =  obj.Parent.Name;
                IObjectInstance otherObjInstance = panel[codeNames[i]];
                if (otherObjInstance.Name == "Code")
                    otherObjectName = otherObjInstance.Parent.Name;
                else
                    otherObjectName = otherObjInstance.Name;

                // No self check is made here, because a regular user code is not one of these
                // fifteen names.
                if (CommonValidation.StringValuesEqual(obj, otherObjInstance))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), objectName, otherObjectName));
                    return false;
                }
            }

            // get user codes
            int userCount = 0;
            IObjectInstance instance = panel["Concord4.RegularCodes()"];
            if (null != instance && instance.IsArray)
            {
                userCount = instance.ObjectCount;
            }

            // User code names are built by index, for example i = 2 gives
            // "Concord4.RegularCodes(2).UserCodeCode".
            for (int i = 0; i < userCount; ++i)
            {
                string origName = obj.Name;
                if (obj.Name == "Code")
                    origName =  obj.Parent.Name;
                string name = "Concord4.RegularCodes().UserCodeCode";
                // The loop runs only up to the array's ObjectCount, so each built name stays
                // within that range.
                IObjectInstance obInstance = panel[name.Replace("()", "(" + i + ")")];

                if (obj.FullObjectID != obInstance.FullObjectID)
                {
                    if (CommonValidation.StringValuesEqual(obj, obInstance))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME"), origName, obInstance.Parent.Name));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects a bus device ID equal to any other device's ID, indexing the BusDevices array by
        /// position. A missing or non-array BusDevices gives a count of 0 and the ID is accepted.
        /// </summary>
        private static bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int busCount = 0;
            IObjectInstance oInstance = panel["Concord4.BusDevices()"];
            if (null != oInstance && oInstance.IsArray)
            {
                busCount = oInstance.ObjectCount;
            }

            // Each pass builds "Concord4.BusDevices(i).BusDevID" and skips obj itself by
            // FullObjectID.
            for (int i = 0; i < busCount; ++i)
            {
                string objname = "Concord4.BusDevices().BusDevID";
                oInstance = panel[objname.Replace("()", "(" + i + ")")];

                if (obj.FullObjectID != oInstance.FullObjectID)
                {
                    // The message names both devices by their parent objects.
                    if (CommonValidation.StringValuesEqual(obj, oInstance, true))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oInstance.Parent.Name));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same approach as IsBusDeviceValid, applied to "Concord4.Sensors(i).SensorID".
        /// </summary>
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int sensorCount = 0;
            IObjectInstance oInstance = panel["Concord4.Sensors()"];
            if (null != oInstance && oInstance.IsArray)
            {
                sensorCount = oInstance.ObjectCount;
            }

            // With no sensor array, sensorCount stays 0 and the ID is accepted.
            for (int i = 0; i < sensorCount; ++i)
            {
                string objname = "Concord4.Sensors().SensorID";
                oInstance = panel[objname.Replace("()", "(" + i + ")")];

                if (obj.FullObjectID != oInstance.FullObjectID)
                {
                    if (CommonValidation.StringValuesEqual(obj, oInstance, true))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oInstance.Parent.Name));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A schedule may be enabled in only one partition. The changed flag is checked against the
        /// flag at the same schedule index in every other partition. The flag is rejected if both
        /// are true. The name parsing assumes the first two "(...)" pairs hold the partition and
        /// schedule indexes.
        /// </summary>
        private static bool IsScheduleAssignmentValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Prepare to compare all YY in the string "Concord4.PartitionScheduleAssignments(XX).SchedAssignUsesSchedule(YY)"
            string strToCheck = obj.FullObjectName;

            // Find the start of XX in the partition assignment string
            int nFindPosStart = strToCheck.IndexOf("(");

            // strip out the left part
            strToCheck = obj.FullObjectName.Substring(0, nFindPosStart) + "()";

            // Get the total assignments in the partition 
            int scheduleAssignCount = 0;
            // Example: for "Concord4.PartitionScheduleAssignments(2).SchedAssignUsesSchedule(5)"
            // this looks up "Concord4.PartitionScheduleAssignments()", whose ObjectCount is the
            // number of partitions.
            IObjectInstance oCurrentInstance = panel[strToCheck];
            if (null != oCurrentInstance && oCurrentInstance.IsArray)
            {
                scheduleAssignCount = oCurrentInstance.ObjectCount;
            }

            // Find the end of XX in the partition assignment string
            int nFindPosEnd = obj.FullObjectName.IndexOf(")");

            // Find the partition assignment
            int currAssignmentIdx = Convert.ToInt32(obj.FullObjectName.Substring(nFindPosStart + 1, nFindPosEnd - nFindPosStart - 1));

            // Each partition other than obj's own (index 2 in the example) is checked in turn.
            for (int partitionIdx = 0; partitionIdx < scheduleAssignCount; partitionIdx++)
            {
                // Do not validate against yourself
                if (partitionIdx != currAssignmentIdx)
                {
                    // Build the FullObjectName
                    int nFindPosEndIdx = (obj.FullObjectName.Substring(nFindPosEnd+1)).IndexOf("(");
                    int nPartitionFindPos = (obj.FullObjectName.Substring(nFindPosEnd+1)).IndexOf(")");
                    // In the example, the text after the first ")" is
                    // ".SchedAssignUsesSchedule(5)". Here "(" is at 24 and ")" at 26, so one
                    // character, "5", is read as the schedule index. Multi-digit indexes work the
                    // same way.
                    int currScheduleIdx = Convert.ToInt32(obj.FullObjectName.Substring(nFindPosEnd + 2 + nFindPosEndIdx, nPartitionFindPos - nFindPosEndIdx - 1));

                    // This builds the other partition's schedule array name. In the example with
                    // partitionIdx 0, the result is
                    // "Concord4.PartitionScheduleAssignments(0).SchedAssignUsesSchedule()".
                    strToCheck = obj.FullObjectName.Substring(0, nFindPosStart + 1) + partitionIdx +
                                          obj.FullObjectName.Substring(nFindPosEnd, nFindPosEndIdx+1+1) + ")";

                    int scheduleCount = 0;
                    oCurrentInstance = panel[strToCheck];
                    if (null != oCurrentInstance && oCurrentInstance.IsArray)
                    {
                        scheduleCount = oCurrentInstance.ObjectCount;
                    }

                    for (int scheduleIdx = 0; scheduleIdx < scheduleCount; scheduleIdx++)
                    {
                        // The name is rebuilt with the index inserted, for example
                        // "…(0).SchedAssignUsesSchedule(3)". The trailing ")" is copied from obj's
                        // own name.
                        strToCheck = obj.FullObjectName.Substring(0, nFindPosStart + 1) + partitionIdx +
                                          obj.FullObjectName.Substring(nFindPosEnd, nFindPosEndIdx+1+1) + scheduleIdx + obj.FullObjectName.Substring(nFindPosEnd + 1 + nPartitionFindPos);


                        oCurrentInstance = panel[strToCheck];

                        if (null != oCurrentInstance)
                        {
                            // Only the element at obj's schedule index is compared, even though
                            // every index in the other partition is visited.
                            if (obj.FullObjectID != oCurrentInstance.FullObjectID && scheduleIdx == currScheduleIdx)
                            {
                                // These values must only be enabled in one partition: if they are enabled in another
                                // partition, invalidate the changed value
                                if (CommonValidation.BoolValuesTrue(obj, oCurrentInstance))
                                {
                                    // The message uses the grandparent's name, which is the other
                                    // partition's assignment object.
                                    if (showErrors)
                                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("PARTITION_ASSIGNMENT"), obj.Name.Trim(), oCurrentInstance.Parent.Parent.Name));
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            // This is also reached when the partition array is missing, since its count is then 0.
            return true;
        }


    }

}
