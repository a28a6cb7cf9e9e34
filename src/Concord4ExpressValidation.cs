/*
 * Checks and adjusts a Concord4Express panel configuration, whose settings are object instances
 * looked up on the panel by full name or by numeric ID. Validate takes one edited object and
 * routes it by name or ID pattern to a single rule: uniqueness of security codes, user codes, bus
 * device IDs and sensor IDs, a per-slot schedule clash between partitions, or a partition value
 * limit. Along the way it runs the SIA false alarm reduction rules, which write values and edit
 * scopes straight onto the panel. ValidateAccount and LimitPropertyAccess set viewable, editable,
 * persistable, download and upload scopes from the contact result, the panel revision, the snap
 * card type and the user's rights. Nothing is kept between calls; every effect lands on the panel
 * objects passed in, and message boxes appear only when showErrors is true.
 */
using System;
using System.Collections;
using EDUIWorkflowInterfaces;

namespace Validation
{
    /// <summary>
    /// Every method and property is static and the private constructor blocks instances, so callers
    /// use the class name directly.
    /// </summary>
    class Concord4ExpressValidation
    {
        private Concord4ExpressValidation()
        {
           //prevents the class from being instantiated
        }

        /// <summary>
        /// Fixed identifier "80"; the numeric property IDs looked up below, such as
        /// "80.20201.20504", begin with the same string.
        /// </summary>
        public static string PanelTypeID
        {
            get
            {
                return "80";
            }
        }

        #region General Validation Functions

        /// <summary>
        /// Returns false when obj breaks the first rule it matches and true otherwise, so at most
        /// one uniqueness or partition check decides each call. showErrors only controls whether a
        /// message box explains a failure; the returned value is the same either way.
        /// </summary>
        public static bool Validate(PanelDefinition.IObjectInstance obj, 
            PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            // These seven names are exactly the entries of the codeArray lists in IsCodeValid and
            // IsRegularUserCodeValid; a code added here is only compared with the others if it is
            // added to those lists too.
            switch (obj.FullObjectName)
            {
                case "Concord4Express.GlobalSecurity.InstallerCode":
                case "Concord4Express.GlobalSecurity.DealerCode":
                case "Concord4Express.PartitionSecurity(0).DuressCode":
                case "Concord4Express.PartitionSecurity(1).DuressCode":
                case "Concord4Express.SystemMasterCode.SecurityCodeCode":
                case "Concord4Express.PartitionMasterCodes(0).PartitionCodeCode":
                case "Concord4Express.PartitionMasterCodes(1).PartitionCodeCode":
                    return IsCodeValid(obj, panel, showErrors);
                default:
                    break;
            }

            // Both a regular user code and its partition assignment flags lead to the same user
            // code check, so changing a partition assignment re-checks that user's code.
            if ( (obj.Parent != null) &&
                 (obj.Parent.FullObjectName.StartsWith("Concord4Express.RegularCodes(")) )
            {
                if (obj.FullObjectName.StartsWith("Concord4Express.RegularCodes(") && obj.FullObjectName.EndsWith(").UserCodeCode"))
                {
                    return IsRegularUserCodeValid(obj, panel, showErrors);
                }
                else if (obj.FullObjectName.StartsWith("Concord4Express.RegularCodes(") &&  obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(") > 0)
                {
                    // Everything before the assignment part is kept and UserCodeCode appended;
                    // example:
                    // Concord4Express.RegularCodes(2).UserCodePartition.PartitionAssign(0) becomes
                    // Concord4Express.RegularCodes(2).UserCodeCode. IndexOf must be above 0, so
                    // the assignment text cannot start the name.
                    int location = obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(");
                    string name = obj.FullObjectName.Substring(0, location) + "UserCodeCode";
                    return IsRegularUserCodeValid(panel[name], panel, showErrors);
                }
            }

            // Bus device IDs are checked only when the parent object also sits under
            // BusDevices(...).
            if ( (obj.Parent != null) &&
                (obj.Parent.FullObjectName.StartsWith("Concord4Express.BusDevices(")) )
            {
                if ( obj.FullObjectName.StartsWith("Concord4Express.BusDevices(") && obj.FullObjectName.EndsWith(").BusDevID"))
                {
                    return IsBusDeviceValid(obj, panel, showErrors);
                }
            }

            if (obj != null)
            {
                // Sensor IDs are matched by name pattern alone, with no parent test.
                if ( obj.FullObjectName.StartsWith("Concord4Express.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
                {
                    return IsSensorValid(obj, panel, showErrors);
                }
            }

            if (obj != null)
            {
                // Any name under PartitionScheduleAssignments(...) that contains
                // ).SchedAssignUsesSchedule( is compared with the same schedule slot in the other
                // partitions.
                if (obj.FullObjectName.StartsWith("Concord4Express.PartitionScheduleAssignments(") && obj.FullObjectName.IndexOf(").SchedAssignUsesSchedule(") >= 0)
                {
                    return IsScheduleAssignmentValid(obj, panel, showErrors);
                }
            }

            // Runs for every non-null object that gets this far, before the ID checks, and may
            // change values and edit scopes on the panel; objects handled by an earlier return
            // never reach it.
            if (obj != null)
            {
                ValidateSIACompliance(obj, panel);
            }

            if (obj != null)
            {
                // IDs are matched as substrings, so ").20144" and ").20161" match that child under
                // any indexed parent, while ".20171" needs only a preceding dot. All three send
                // the object to the same partition check with type 1.
                if (obj.FullObjectID.IndexOf(").20144", 0, obj.FullObjectID.Length) > -1)
                {
                    return ValidatePartition2(obj, panel, 1);
                }
                else if (obj.FullObjectID.IndexOf(").20161", 0, obj.FullObjectID.Length) > -1)
                {
                    return ValidatePartition2(obj, panel, 1);
                }
                else if (obj.FullObjectID.IndexOf(".20171", 0, obj.FullObjectID.Length) > -1)
                {
                    return ValidatePartition2(obj, panel, 1);
                }
            }

            // Objects that match no rule are accepted.
            return true;
        }

        /// <summary>
        /// Rejects a byte value above 1, but only while the property "80.20027(1).20028" has
        /// Editable set to NONE; ValidateAccount sets that scope for revision 4.0 panels, since the
        /// ID contains "80.20027(1)". Example: a value of 2 fails then, while 0 or 1 pass; while
        /// that property is editable every value passes, and any other iValidationType always
        /// passes.
        /// </summary>
        static bool ValidatePartition2(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, int iValidationType)
        {
            PanelDefinition.IObjectInstance var = panel.Properties["80.20027(1).20028"];

            if (iValidationType == 1 && var.Security.Editable == PanelDefinition.COMPONENT_SCOPE.NONE)
            {
                // obj.Value is unboxed as byte, so it must hold a boxed byte or the cast throws
                // InvalidCastException.
                if ((byte)obj.Value > 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps the panel in line with the SIA false alarm reduction flag. When obj is the flag
        /// itself, the whole panel is updated in one pass. Afterwards, whenever the flag is on, the
        /// single object being validated is forced back to its required value, which catches a
        /// later edit to one entry.
        /// </summary>
        static void ValidateSIACompliance(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel)
        {
            PanelDefinition.IObjectInstance var;
            if (obj.FullObjectName == "Concord4Express.GlobalSecurity.SIAFalseAlarmReduction")
            {
                // Turning the flag on sets child 20127 of each 80.20124() entry, object
                // 80.20201.20504 and child 20044 of each 80.20039() entry to true and makes them
                // read-only.
                if ((bool)obj.Value == true)
                {
                    foreach (PanelDefinition.IObjectInstance sensor in (PanelDefinition.IObjectInstanceArray)panel["80.20124()"])
                    {
                        sensor.Children["20127"].Value = true;
                        sensor.Children["20127"].Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
                    }

                    var = panel["80.20201.20504"];
                    var.Value = true;
                    var.Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;

                    foreach (PanelDefinition.IObjectInstance zoneGroup in (PanelDefinition.IObjectInstanceArray)panel["80.20039()"])
                    {
                        zoneGroup.Children["20044"].Value = true;
                        zoneGroup.Children["20044"].Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
                    }

                    // A byte value of 0 is raised to 1; any other value is left as set.
                    var = panel["80.20204.20122"];
                    if ((byte)var.Value == 0)
                    {
                        var.Value = (byte)1;
                    }
                }
                else
                {
                    // Undo above
                    foreach (PanelDefinition.IObjectInstance sensor in (PanelDefinition.IObjectInstanceArray)panel["80.20124()"])
                    {
                        // Turning the flag off only restores FULL edit scope; values forced to
                        // true stay true until someone changes them.
                        sensor.Children["20127"].Security.Editable = PanelDefinition.COMPONENT_SCOPE.FULL;
                    }

                    var = panel["80.20201.20504"];
                    var.Security.Editable = PanelDefinition.COMPONENT_SCOPE.FULL;

                    foreach (PanelDefinition.IObjectInstance zoneGroup in (PanelDefinition.IObjectInstanceArray)panel["80.20039()"])
                    {
                        zoneGroup.Children["20044"].Security.Editable = PanelDefinition.COMPONENT_SCOPE.FULL;
                    }
                }
            }

            // The flag is read on every call, not only when obj is the flag, so the enforcement
            // below also covers an affected object that is edited on its own.
            var = panel["Concord4Express.GlobalSecurity.SIAFalseAlarmReduction"];
            if ((bool)var.Value == true)
            {
                // Example: setting SwingerLimit to 0 while the flag is on leaves it at 1. No
                // failure is reported, because this method returns nothing.
                if (obj.FullObjectName == "Concord4Express.GlobalReporting.SwingerLimit")
                {
                    if ((byte)obj.Value == 0)
                    {
                        obj.Value = (byte)1;
                    }
                }
                // Matching on the array prefix and the child suffix covers every entry of 80.20124
                // without naming its index; the zone group check below works the same way.
                if (obj.FullObjectID.StartsWith("80.20124") && obj.FullObjectID.EndsWith("20127"))
                {
                    obj.Value = true;
                }
                if (obj.FullObjectID == "80.20201.20504")
                {
                    obj.Value = true;
                }
                if (obj.FullObjectID.StartsWith("80.20039") && obj.FullObjectID.EndsWith("20044"))
                {
                    obj.Value = true;
                }
            }
        }

        /// <summary>
        /// Sets scopes once the account's panel details are loaded. PanelVersion is never uploaded.
        /// The contact outcome decides which sensitive fields are hidden or read-only, and revision
        /// 4.0 panels lose a set of indexed entries completely. The SIA rules are then reapplied
        /// and one pattern restriction is made nillable.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            PanelDefinition.IObjectInstance instance = null;
            instance = panelAccount.Panel.PanelDetails["Concord4Express.PanelVersion"];
            instance.Security.Uploadable = PanelDefinition.COMPONENT_SCOPE.NONE;

            // Any OemResult other than SUCCESS or NOMATCH hides and locks all 28 listed fields;
            // names the panel does not return are skipped.
            if ((panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS) &&
                (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH))
            {
                string[] toClear = new string[28]
                {
                    "Concord4Express.DownloaderPhone",
                    "Concord4Express.GlobalSecurity.DownloaderCode",
                    "Concord4Express.GlobalSecurity.DealerCode",
                    "Concord4Express.PartitionSecurity(0).AccountNumber",
                    "Concord4Express.CSPhones(0).CSPhoneNumber",
                    "Concord4Express.CSPhones(0).CSPhoneHighLevelReports",
                    "Concord4Express.CSPhones(0).CSPhoneLowLevelReports",
                    "Concord4Express.CSPhones(0).CSPhoneExceptionReports",
                    "Concord4Express.CSPhones(0).CSPhoneOpenCloseReports",
                    "Concord4Express.CSPhones(0).CSPhoneBackup",
                    "Concord4Express.CSPhones(0).CSPhoneReportingFormat",
                    "Concord4Express.CSPhones(0).CSPhoneCellularBackup",
                    "Concord4Express.CSPhones(1).CSPhoneNumber",
                    "Concord4Express.CSPhones(1).CSPhoneHighLevelReports",
                    "Concord4Express.CSPhones(1).CSPhoneLowLevelReports",
                    "Concord4Express.CSPhones(1).CSPhoneExceptionReports",
                    "Concord4Express.CSPhones(1).CSPhoneOpenCloseReports",
                    "Concord4Express.CSPhones(1).CSPhoneBackup",
                    "Concord4Express.CSPhones(1).CSPhoneReportingFormat",
                    "Concord4Express.CSPhones(1).CSPhoneCellularBackup",
                    "Concord4Express.CSPhones(2).CSPhoneNumber",
                    "Concord4Express.CSPhones(2).CSPhoneHighLevelReports",
                    "Concord4Express.CSPhones(2).CSPhoneLowLevelReports",
                    "Concord4Express.CSPhones(2).CSPhoneExceptionReports",
                    "Concord4Express.CSPhones(2).CSPhoneOpenCloseReports",
                    "Concord4Express.CSPhones(2).CSPhoneBackup",
                    "Concord4Express.CSPhones(2).CSPhoneReportingFormat",
                    "Concord4Express.CSPhones(2).CSPhoneCellularBackup"
                };
                for (int i = 0; i < toClear.Length; i++)
                {
                    instance = panelAccount.Panel.PanelDetails[toClear[i]];
                    if (instance != null)
                    {
                        instance.Security.Viewable = PanelDefinition.COMPONENT_SCOPE.NONE;
                        instance.Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else  //we have been successfully contacted
                if (panelAccount.PanelContacted)
            {
                // Reached only for SUCCESS or NOMATCH with PanelContacted set; these three fields
                // stay visible but become read-only. With PanelContacted false this branch changes
                // nothing.
                string[] toClear = new string[3]{
                "Concord4Express.GlobalSecurity.DownloaderCode", 
                "Concord4Express.GlobalSecurity.DealerCode", 
                "Concord4Express.PartitionSecurity(0).AccountNumber"
                };
                for (int i = 0; i < toClear.Length; i++)
                {
                    instance = panelAccount.Panel.PanelDetails[toClear[i]];
                    if (instance != null)
                    {
                        instance.Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
                    }
                }
            }

            // Applies only when the parsed revision, formatted by ToString(2), reads "4.0" and the
            // panel has at least one property.
            if (CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision).ToString(2) == "4.0" && panelAccount.Panel.PanelDetails.Properties.Count > 0)
            {
                foreach (PanelDefinition.IObjectInstance tempObj in panelAccount.Panel.PanelDetails.Properties)
                {
                    // Every pattern below is 11 characters long, so an ID of 10 or fewer
                    // characters could never contain one. Matching is by substring, so children
                    // such as 80.20012(1).x are hidden along with their entry; the first pattern
                    // found ends the chain.
                    if (tempObj.FullObjectID.Length > 10)
                    {
                        if (tempObj.FullObjectID.IndexOf("80.20012(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20027(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20030(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20039(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20078(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20092(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20098(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20102(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20124(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20190(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("02.20318(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20219(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("08.20313(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20013(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20014(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20207(0)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("80.20207(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("65.20314(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                        else if (tempObj.FullObjectID.IndexOf("02.20317(1)", 0, tempObj.FullObjectID.Length) > -1)
                        {
                            SetComponentScopeNone(tempObj);
                        }
                    }
                }
            }

            // The SIA rules run with the flag object itself, so the bulk branch reapplies the
            // flag's locks, or removes them, on the freshly loaded panel.
            instance = panelAccount.Panel.PanelDetails["Concord4Express.GlobalSecurity.SIAFalseAlarmReduction"];
            ValidateSIACompliance(instance, panelAccount.Panel.PanelDetails);

            // The Clone result is assigned back before nillable is changed, so the change is made
            // on the restriction object this instance now holds. The cast requires Restriction to
            // be an IStringPattern, or it throws InvalidCastException.
            instance = panelAccount.Panel.PanelDetails["80.20039(1).20040"];
            if (instance != null)
            {
                if (instance.Restrictions != null)
                {
                    instance.Restrictions = (PanelDefinition.IValueRestrictions)instance.Restrictions.Clone();
                    ((PanelDefinition.IStringPattern)instance.Restrictions.Restriction).nillable = true;
                }
            }
        } //ValidateAccount

        /// <summary>
        /// Hides the object completely: it cannot be edited or viewed, and it is neither downloaded
        /// nor uploaded.
        /// </summary>
        private static void SetComponentScopeNone(PanelDefinition.IObjectInstance tempObj)
        {
            tempObj.Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
            tempObj.Security.Viewable = PanelDefinition.COMPONENT_SCOPE.NONE;
            tempObj.Security.Downloadable = PanelDefinition.COMPONENT_SCOPE.NONE;
            tempObj.Security.Uploadable = PanelDefinition.COMPONENT_SCOPE.NONE;
        }

        /// <summary>
        /// Only narrows access by setting scopes to NONE and never restores them, so repeated calls
        /// keep earlier restrictions. A null panelDetails returns without changes.
        /// </summary>
        public static void LimitPropertyAccess(PanelDefinition.IPanelInstance panelDetails, IUserRights oUserRights)
        {
            PanelDefinition.IObjectInstance oObjInstance = null;

            if (panelDetails == null)
                return;

            ArrayList lockedObjects = new ArrayList();

            lockedObjects.Add("Concord4Express.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4Express.PartitionPhoneOptions(2).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4Express.PartitionPhoneOptions(3).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4Express.PartitionPhoneOptions(4).PartitionPhoneOptionsLineFailDelay");
            lockedObjects.Add("Concord4Express.PartitionPhoneOptions(5).PartitionPhoneOptionsLineFailDelay");
         
            // A snap card type byte of 8 adds two output options to the hidden set; any other
            // type, or a missing object, leaves them alone.
            oObjInstance = panelDetails["Concord4Express.SnapCard.SnapCardType"];
            if (oObjInstance != null)
            {
                if ((byte)oObjInstance.Value == 8)
                {
                    lockedObjects.Add("Concord4Express.SnapCard.SnapcardOutputOptions(2)");
                    lockedObjects.Add("Concord4Express.SnapCard.SnapcardOutputOptions(3)");
                }
            }

            foreach (string objectName in lockedObjects)
            {
                oObjInstance = panelDetails[objectName];
                if (oObjInstance != null)
                {
                    oObjInstance.Security.Viewable = PanelDefinition.COMPONENT_SCOPE.NONE;
                    oObjInstance.Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
                    // Persistable is cleared only for this first list, so these objects are also
                    // left out of what is saved.
                    oObjInstance.Security.Persistable = PanelDefinition.COMPONENT_SCOPE.NONE;
                }
            }

            // Each right with ID 71 clears the list and reuses it for the three global codes; the
            // first list has already been applied, so clearing it undoes nothing. These codes lose
            // view and edit scope but keep Persistable. oUserRights must not be null, since
            // foreach over null throws NullReferenceException.
            foreach (IUserRight userRight in oUserRights)
            {
                if (userRight.ID == 71)
                {
                   lockedObjects.Clear();
                   lockedObjects.Add("Concord4Express.GlobalSecurity.DownloaderCode");
                   lockedObjects.Add("Concord4Express.GlobalSecurity.InstallerCode");
                   lockedObjects.Add("Concord4Express.GlobalSecurity.DealerCode");

                    for (int index = 0; index < lockedObjects.Count; index++)
                    {
                        oObjInstance = panelDetails[(String)lockedObjects[index]];
                        if (oObjInstance != null)
                        {
                            oObjInstance.Security.Viewable = PanelDefinition.COMPONENT_SCOPE.NONE;
                            oObjInstance.Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
                        }
                    }
                }//if
            }//foreach
        }//method LimitPropertyAceess
        #endregion

        #region Utility Functions
        /// <summary>
        /// Blocks the caller until the box is dismissed; the caption comes from resource
        /// VALIDATION_INVALIDVALUE.
        /// </summary>
        static void ShowErrorMessage(string text)
        {
            System.Windows.Forms.MessageBox.Show(text, EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
        }
        /// <summary>
        /// Compares obj with the UserCodeCode of every RegularCodes entry, skipping obj itself by
        /// FullObjectID, and fails on the first match. count stays 0 when the array is missing or
        /// is not an array, and then the value is accepted.
        /// </summary>
        static bool IsUniqueFromUserCodes(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            int count = 0;

            PanelDefinition.IObjectInstance var = panel["Concord4Express.RegularCodes()"];
            if ((var != null) && (var.IsArray == true))
            {
                count = var.ObjectCount;
            }

            for (int i = 0; i < count; i++)
            {
                string objName = obj.Name;
                // For an object named Code, the message shows the parent's name so the user sees
                // which entry owns the code.
                if (obj.Name == "Code")
                {
                    objName = obj.Parent.Name;
                }

                string name = "Concord4Express.RegularCodes().UserCodeCode";
                // Example: i = 2 turns the template into
                // Concord4Express.RegularCodes(2).UserCodeCode.
                var = panel[name.Replace("()", "(" + i + ")")];
                if (obj.FullObjectID != var.FullObjectID && (CommonValidation.StringValuesEqual(obj, var)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME"), objName, var.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// First compares one of the seven global codes with the others, then with every user code
        /// through IsUniqueFromUserCodes.
        /// </summary>
        static bool IsCodeValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            PanelDefinition.IObjectInstance var;
            String[] codeArray = new string[7]
				{
					"Concord4Express.GlobalSecurity.InstallerCode",
					"Concord4Express.GlobalSecurity.DealerCode",
					"Concord4Express.PartitionSecurity(0).DuressCode",
					"Concord4Express.PartitionSecurity(1).DuressCode",
					"Concord4Express.SystemMasterCode.SecurityCodeCode",
					"Concord4Express.PartitionMasterCodes(0).PartitionCodeCode",
					"Concord4Express.PartitionMasterCodes(1).PartitionCodeCode"
				};
           
            for (int i = 0; i < codeArray.Length; i++)
            {
                string objName = obj.Name;
                string codeName = string.Empty;
                if (obj.Name == "Code")
                {
                    objName = obj.Parent.Name;
                }

                var = panel[codeArray[i]];
                if (var.Name == "Code")
                {
                    codeName = var.Parent.Name;
                }
                else
                {
                    codeName = var.Name;
                }

                // Pairs from the same group are skipped: two PartitionMasterCodes entries, or two
                // PartitionSecurity entries, are never compared. Example:
                // PartitionSecurity(0).DuressCode is compared with InstallerCode but not with
                // PartitionSecurity(1).DuressCode, so the two partitions may share a duress code
                // or a master code.
                if (obj.FullObjectName.IndexOf("PartitionMasterCodes") < 0 ||
                    var.FullObjectName.IndexOf("PartitionMasterCodes") < 0)
                {
                    if (obj.FullObjectName.IndexOf("PartitionSecurity(") < 0 ||
                        var.FullObjectName.IndexOf("PartitionSecurity(") < 0)
                    {
                        // The FullObjectID test stops a code from matching itself.
                        if (obj.FullObjectID != var.FullObjectID && (CommonValidation.StringValuesEqual(obj, var)))
                        {
                            if (showErrors)
                            {
                                ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), objName, codeName));
                            }
                            return false;
                        }
                    }
                }


            }

            // Reached only when no global code clashes.
            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }
        /// <summary>
        /// Two-stage test for a regular user code: it must differ from all seven global codes, then
        /// from every other user code.
        /// </summary>
        static bool IsRegularUserCodeValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            PanelDefinition.IObjectInstance var;

            String[] codeArray = new string[7]
				{
					"Concord4Express.GlobalSecurity.InstallerCode",
					"Concord4Express.GlobalSecurity.DealerCode",
					"Concord4Express.PartitionSecurity(0).DuressCode",
					"Concord4Express.PartitionSecurity(1).DuressCode",
					"Concord4Express.SystemMasterCode.SecurityCodeCode",
					"Concord4Express.PartitionMasterCodes(0).PartitionCodeCode",
					"Concord4Express.PartitionMasterCodes(1).PartitionCodeCode"
				};
            for (int i = 0; i < codeArray.Length; i++)
            {
                string objName = obj.Name;
                string codeName = string.Empty;
                if (obj.Name == "Code")
                {
                    objName = obj.Parent.Name;
                }
                

                var = panel[codeArray[i]];
                if (var.Name == "Code")
                {
                    codeName = var.Parent.Name;
                }
                else
                {
                    codeName = var.Name;
                }

               
                // No self-exclusion is needed here because no UserCodeCode is in codeArray, and
                // unlike IsCodeValid no group pairs are skipped.
                if ((CommonValidation.StringValuesEqual(obj, var)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), objName, codeName));
                    }
                    return false;
                }
            }

            int count = 0;

            var = panel["Concord4Express.RegularCodes()"];
            if ((var != null) && (var.IsArray == true))
            {
                count = var.ObjectCount;
            }

            // Same rule and CANNOT_SAME message as IsUniqueFromUserCodes, skipping obj by
            // FullObjectID.
            for (int i = 0; i < count; i++)
            {
                string objName = obj.Name;
                if (obj.Name == "Code")
                {
                    objName = obj.Parent.Name;
                }

                string name = "Concord4Express.RegularCodes().UserCodeCode";
                var = panel[name.Replace("()", "(" + i + ")")];
                if (obj.FullObjectID != var.FullObjectID && (CommonValidation.StringValuesEqual(obj, var)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME"), objName, var.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Rejects a BusDevID that StringValuesEqual, called with an extra true argument, pairs
        /// with another entry's BusDevID; the message names both parent entries. A missing array
        /// leaves count at 0 and accepts the value.
        /// </summary>
        static bool IsBusDeviceValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            int count = 0;

            PanelDefinition.IObjectInstance var = panel["Concord4Express.BusDevices()"];
            if ((var !=  null) && (var.IsArray == true))
            {
                count = var.ObjectCount;
            }

            for (int i = 0; i < count; i++)
            {
                string name = "Concord4Express.BusDevices().BusDevID";
                var = panel[name.Replace("()", "(" + i + ")")];
                if (obj.FullObjectID != var.FullObjectID && (CommonValidation.StringValuesEqual(obj, var, true)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, var.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Same duplicate test as IsBusDeviceValid, run over the SensorID of every
        /// Concord4Express.Sensors() entry.
        /// </summary>
        static bool IsSensorValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            int count = 0;

            PanelDefinition.IObjectInstance var = panel["Concord4Express.Sensors()"];
            if ((var != null) && (var.IsArray == true))
            {
                count = var.ObjectCount;
            }

            for (int i = 0; i < count; i++)
            {
                string name = "Concord4Express.Sensors().SensorID";
                var = panel[name.Replace("()", "(" + i + ")")];
                if (obj.FullObjectID != var.FullObjectID && (CommonValidation.StringValuesEqual(obj, var, true)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, var.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Fails when the same schedule slot is also set in another partition. Indexes are parsed
        /// from obj's name, for example
        /// Concord4Express.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(3).
        /// </summary>
        static bool IsScheduleAssignmentValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            PanelDefinition.IObjectInstance var;
            String name = obj.FullObjectName;
            int index = obj.FullObjectName.IndexOf("(");
            // Everything before the first "(" plus "()" gives the outer array path, here
            // Concord4Express.PartitionScheduleAssignments().
            name = obj.FullObjectName.Substring(0, index) + "()";

            int count = 0;

            var = panel[name];
            if ((var != null) && (var.IsArray == true))
            {
                count = var.ObjectCount;
            }

            int idx2 = obj.FullObjectName.IndexOf(")");
            // The first index is obj's own partition, which the loop skips; the example gives 1.
            int objectToExclude = Convert.ToInt32(obj.FullObjectName.Substring(index + 1, idx2 - index - 1));
            
            for (int i = 0; i < count; i++)
            {
                if (i != objectToExclude)
                {
                    	// idx3 and idx4 are offsets within the text after the first ")", so
                    	// objectSlot is the second index. For the example that tail is
                    	// .SchedAssignUsesSchedule(3), idx3 = 24, idx4 = 26 and objectSlot = 3;
                    	// these values do not depend on i.
                    	int idx3 = obj.FullObjectName.Substring(idx2+1).IndexOf("(");
	                    int idx4 = obj.FullObjectName.Substring(idx2+1).IndexOf(")");
	                    int objectSlot = Convert.ToInt32(obj.FullObjectName.Substring(idx2 + 2 + idx3, idx4 - idx3 - 1));

                        // Inner array path for partition i, e.g.
                        // Concord4Express.PartitionScheduleAssignments(0).SchedAssignUsesSchedule()
                        // for i = 0; a missing array leaves count2 at 0.
                        name = obj.FullObjectName.Substring(0, index+1) + i + obj.FullObjectName.Substring(idx2, idx3+1+1) + ")";

                        int count2 = 0;
                        var = panel[name];
                        if ((var != null) && (var.IsArray == true))
                        {
                            count2 = var.ObjectCount;
                        }

                        //more than 1 array index in this FullObjectName?  better go get every instance of it
                        for (int j = 0; j < count2; j++)
                        {
	                        // Rebuilds the full path with index j plus any text after the second
	                        // ")", so i = 0, j = 3 gives
	                        // ...Assignments(0).SchedAssignUsesSchedule(3).
	                        name = obj.FullObjectName.Substring(0, index+1) + i + obj.FullObjectName.Substring(idx2, idx3+1+1);
		                    name = name + j + obj.FullObjectName.Substring(idx2+1 + idx4);  //objectname instance
                            var = panel[name];
		                    // Only j equal to objectSlot can fail, so the same slot is compared
		                    // across partitions; the value fails when
		                    // CommonValidation.BoolValuesTrue returns true for obj and that entry.
		                    // The message names obj and the grandparent of the clashing entry.
		                    if ((var != null) && (obj.FullObjectID != var.FullObjectID) && (j == objectSlot) && (CommonValidation.BoolValuesTrue(obj, var)))
		                    {
                                if (showErrors)
                                {
                                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("PARTITION_ASSIGNMENT"), obj.Name.Trim(), var.Parent.Parent.Name));
                                }
				                return false;
		                    }
                        }
                }
            }
            // Reached when no other partition clashes, or when the outer array was missing and
            // count stayed 0.
            return true;
        }
        #endregion
    }
}
