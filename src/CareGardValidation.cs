/*
 * Checks and adjusts settings for a panel type whose property names all start with "CareGard.",
 * and limits which of its properties can be seen or edited. Validate is the entry point: it routes
 * a changed property by its full name to a code-duplicate check, a code-length rewrite, a
 * sensor-ID uniqueness check, or the pair of routines that keep each sensor's type and device
 * group consistent. Only the code and sensor-ID checks return false; the sensor type and group
 * routines correct values in place and always leave Validate returning true. ValidateAccount and
 * LimitPropertyAccess are separate entry points that change the Security scopes of panel
 * properties based on connection result, firmware revision and user rights.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using EDUIRes;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace Validation
{
    /// <summary>
    /// Static-only rule set for one panel type; every member works on the IObjectInstance and
    /// IPanelInstance it is given and keeps no state of its own.
    /// </summary>
    class CareGardValidation
    {
        /// <summary>
        /// Values stored in a sensor's SensorType property; the gaps in the numbering are types
        /// this class does not map.
        /// </summary>
        protected const byte SENSOR_NONE_TYPE = 0;
        protected const byte SENSOR_SMOKE_TYPE = 2;
        protected const byte SENSOR_EMERGENCYPANIC_TYPE = 3;
        protected const byte SENSOR_ACTIVITYMOTION_TYPE = 4;
        protected const byte SENSOR_REPEATER_TYPE = 7;
        protected const byte SENSOR_KEYFOB_TYPE = 15;
        protected const byte SENSOR_ACTIVITYOTHER_TYPE = 20;
        protected const byte SENSOR_CARBON_TYPE = 21;
        protected const byte SENSOR_EMERGENCYOTHER_TYPE = 22;
        protected const byte SENSOR_FREEZE_TYPE = 23;
        protected const byte SENSOR_WATER_TYPE = 24;
        protected const byte SENSOR_CHIME_TYPE = 25;

        /// <summary>
        /// Values stored in a sensor's DeviceGroup property; 255 marks a sensor slot with no
        /// device, and SUP/UNSUP pairs separate supervised from unsupervised variants of the same
        /// group.
        /// </summary>
        protected const byte SENSOR_NONE_GROUP = 255;
        protected const byte SENSOR_SUPACTIVITY_GROUP = 0;
        protected const byte SENSOR_UNSUPACTIVITY_GROUP = 1;
        protected const byte SENSOR_SUPEMERGENCY_GROUP = 2;
        protected const byte SENSOR_UNSUPEMERGENCY_GROUP = 3;
        protected const byte SENSOR_SUPWATER_GROUP = 4;
        protected const byte SENSOR_SUPCARBON_GROUP = 5;
        protected const byte SENSOR_SUPFREEZE_GROUP = 6;
        protected const byte SENSOR_SUPCHIME_GROUP = 7;
        protected const byte SENSOR_SUPREPEATER_GROUP = 8;
        protected const byte SENSOR_SUPSMOKE_GROUP = 9;


        /// <summary>
        /// Private so the class cannot be instantiated; all access goes through the static members.
        /// </summary>
        private CareGardValidation() { }

        /// <summary>
        /// Identifies which panel type these rules apply to; the same "65" prefix appears on the
        /// raw property IDs that ValidateAccount hides.
        /// </summary>
        static public string PanelTypeID
        {
            get
            {
                return "65";
            }
        }

        /// <summary>
        /// Returns false only when a code or sensor ID is rejected; every other property, including
        /// unknown ones, is accepted with true.
        /// </summary>
        static public bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            switch (obj.FullObjectName)
            {
                // Breaks rather than returns, so control falls to the sensor-name checks below,
                // which do not match this name, and the method returns true.
                case "CareGard.AccessCodeLength":

                    //  if the code length changes rework the other codes to the new length.
                    ProcessCodeLengthChange(obj, panel);
                    break;

                case "CareGard.UserCode1":
                case "CareGard.UserCode2":
                case "CareGard.UserCode3":
                case "CareGard.UserCode4":
                case "CareGard.UserCode5":
                case "CareGard.SystemMasterCode":
                    // The five user codes and the master code share one rule: no value may repeat
                    // another code, and the length must match AccessCodeLength.
                    return IsCodeValid(obj, panel, showErrors);

                case "CareGard.UtilityCode1":
                case "CareGard.UtilityCode2":
                    // The two utility codes use a looser duplicate rule that lets them share
                    // certain values with each other.
                    return AreSpecialCodesValid(obj, panel, showErrors);
            }

            // Sensor properties are array elements named like "CareGard.Sensors(3).SensorType", so
            // they are matched by prefix and suffix rather than by case labels.
            if (obj != null && obj.FullObjectName.StartsWith("CareGard.Sensors("))
            {
                if (obj.FullObjectName.EndsWith(").SensorType"))
                {
                    // Changing the type rewrites that sensor's DeviceGroup; the result is not
                    // returned, so this path ends at return true.
                    ValidateSensorType(obj, panel, showErrors);
                }
                if (obj.FullObjectName.EndsWith(").DeviceGroup"))
                {
                    // Forces the group chosen by the user back into the range allowed for the
                    // sensor's type.
                    ValidateSensorFunction(obj, panel, showErrors);
                }
                if (obj.FullObjectName.EndsWith(").SensorID"))
                {
                    return IsSensorValid(obj, panel, showErrors);
                }
            }

            return true;
        }

        static public void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance oObj;
            // PanelVersion is made non-uploadable on every account, regardless of the branches
            // below.
            oObj = panelAccount.Panel.PanelDetails["CareGard.PanelVersion"];
            oObj.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // When the early-open check did not return SUCCESS or NOMATCH, access and phone
            // settings are both hidden and locked.
            if (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS && panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH)
            {
                string[] s = {	"CareGard.DLCode", "CareGard.UtilityCode1", "CareGard.Account",
								 "CareGard.CSPhone1", "CareGard.CSPhone2", "CareGard.20011.PhoneFormat1", "CareGard.20011.PhoneFormat2", "CareGard.PhoneLock" };
                for (int i = 0; i < s.Length; i++)
                {
                    oObj = panelAccount.Panel.PanelDetails[s[i]];
                    if (oObj != null)
                    {
                        oObj.Security.Viewable = COMPONENT_SCOPE.NONE;
                        oObj.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else if (panelAccount.PanelContacted)
            {
                string[] s = { "CareGard.DLCode", "CareGard.UtilityCode1", "CareGard.Account" };
                for (int i = 0; i < s.Length; i++)
                {
                    oObj = panelAccount.Panel.PanelDetails[s[i]];
                    if (oObj != null)
                    {
                        oObj.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }


            // The last two entries stay "0" unless the revision is below 1.3. Example: revision
            // 1.2 hides "65.20010.110", "65.66" and "65.20010.113". Revision 1.5 hides only
            // "65.20010.110", and the "0" entries are looked up too. Revision 2.0 or later hides
            // none.
            string[] sProps = { "65.20010.110", "0", "0" };
            // The revision string is turned into a System.Version so it can be compared by major
            // and minor number.
            System.Version vRev = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);
            if (vRev.CompareTo(new System.Version(2, 0)) < 0)
            {
                if (vRev.CompareTo(new System.Version(1, 3)) < 0)
                {
                    sProps[1] = "65.66";
                    sProps[2] = "65.20010.113";
                }
                // Every hit is only made non-viewable; editability is left as it was.
                for (int i = 0; i < sProps.Length; i++)
                {
                    oObj = panelAccount.Panel.PanelDetails[sProps[i]];
                    if (oObj != null)
                    {
                        oObj.Security.Viewable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
        }

        /// <summary>
        /// Hides and locks the protected codes and panel ID for any user who holds right 71; other
        /// rights leave the panel untouched.
        /// </summary>
        static public void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {

            IObjectInstance oObj = null;

            // A null panel has nothing to restrict, so the rights are not even enumerated.
            if (panelDetails == null)
            {
                return;
            }

            ArrayList objectList = new ArrayList();
            foreach (IUserRight oUserRight in oUserRights)
            {
                switch (oUserRight.ID)
                {
                    case 71:
                        // Cleared on each match, so a repeated right 71 rebuilds the same four
                        // names instead of appending duplicates.
                        objectList.Clear();
                        objectList.Add("CareGard.DLCode");
                        objectList.Add("CareGard.UtilityCode1");
                        objectList.Add("CareGard.UtilityCode2");
                        objectList.Add("CareGard.PanelID");

                        for (int i = 0; i < objectList.Count; i++)
                        {
                            oObj = panelDetails[(string)objectList[i]];

                            if (oObj != null)
                            {
                                oObj.Security.Viewable = COMPONENT_SCOPE.NONE;
                                oObj.Security.Editable = COMPONENT_SCOPE.NONE;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shows a modal OK box with a hand icon and the localized "invalid value" title; callers
        /// decide whether to show it based on their showErrors flag.
        /// </summary>
        static private void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Compares the edited code with all eight codes, skipping itself by FullObjectID. It
        /// rejects the first one with an equal string value before it checks length, so a duplicate
        /// is reported ahead of a length error.
        /// </summary>
        static private bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string s = "";
            IObjectInstance oObj;
            string[] s1 = { "CareGard.UtilityCode2", "CareGard.UtilityCode1", "CareGard.UserCode1", "CareGard.UserCode2", "CareGard.UserCode3", "CareGard.UserCode4", "CareGard.UserCode5", "CareGard.SystemMasterCode" };
            for (int i = 0; i < s1.Length; i++)
            {
                oObj = panel[s1[i]];
                // The message names both the edited code and the one it clashes with; it is built
                // on every pass but only shown on a match.
                s = String.Format(ResourceStrings.LoadString("CAREGARD_CODEVALID"), obj.FullName, oObj.FullName);

                if (obj.FullObjectID != oObj.FullObjectID && CommonValidation.StringValuesEqual(obj, oObj))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(s);
                    }
                    return false;
                }
            }

            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    s = ResourceStrings.LoadString("CAREGARD_CODELENGTH");
                    ShowErrorMessage(s);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same scan as IsCodeValid, except for how utility codes compare with each other: a
        /// utility code may equal the other utility code when that other code's value is "4321" or
        /// empty. Any user or master code still may not repeat it.
        /// </summary>
        static private bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string s = "";
            IObjectInstance oObj;
            string[] s1 = { "CareGard.UtilityCode2", "CareGard.UtilityCode1", "CareGard.UserCode1", "CareGard.UserCode2", "CareGard.UserCode3", "CareGard.UserCode4", "CareGard.UserCode5", "CareGard.SystemMasterCode" };
            for (int i = 0; i < s1.Length; i++)
            {
                oObj = panel[s1[i]];
                s = String.Format(ResourceStrings.LoadString("CAREGARD_CODEVALID"), obj.FullName, oObj.FullName);

                // Because | binds tighter than &&, this reads "a different code and that code is
                // UtilityCode1 or UtilityCode2"; for the edited utility code itself the else
                // branch's ID test skips it.
                if (obj.FullObjectName != oObj.FullObjectName
                    && oObj.FullObjectName == "CareGard.UtilityCode1" | oObj.FullObjectName == "CareGard.UtilityCode2")
                {
                    // "4321" is what ProcessCodeLengthChange writes to both utility codes at
                    // length four, so those rewritten defaults do not block each other.
                    if (CommonValidation.StringValuesEqual(obj, oObj) && Convert.ToString(oObj.Value) != "4321" && Convert.ToString(oObj.Value) != "")
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(s);
                        }
                        return false;
                    }
                }
                else if (obj.FullObjectID != oObj.FullObjectID && CommonValidation.StringValuesEqual(obj, oObj))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(s);
                    }
                    return false;
                }
            }

            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    s = ResourceStrings.LoadString("CAREGARD_CODELENGTH");
                    ShowErrorMessage(s);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null or empty code passes, and so does any code when AccessCodeLength is not numeric.
        /// Example: a length setting of 4 with value "123" gives 4 != 3 and fails, while "1234"
        /// passes.
        /// </summary>
        static private bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            IObjectInstance oObj = paneldetails["CareGard.AccessCodeLength"];

            if (obj.Value == null)
            {
                return true;
            }

            string s = obj.Value.ToString();

            if (CommonValidation.IsNumeric(oObj.Value))
            {
                if ((Convert.ToInt32(oObj.Value)) != s.Length && s.Length > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the user to confirm the new length. On Yes, every code whose length no longer fits
        /// is replaced: user codes are cleared, utility codes get a service default, and the master
        /// code gets a master default. On No, the length setting is reverted to its saved value.
        /// </summary>
        static private void ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
        {
            if (MessageBox.Show(ResourceStrings.LoadString("CAREGARD_PROCESSCODE"), ResourceStrings.LoadString("CODELEN_WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                string codeMaster = "123456";
                string codeService = "654321";
                // codeLength must be between 0 and 6 for both Substring calls to succeed. Example:
                // 4 gives master "1234" (first four characters) and service "4321" (last four).
                int codeLength = Convert.ToInt32(obj.Value);
                codeMaster = codeMaster.Substring(0, codeLength);
                codeService = codeService.Substring(codeService.Length - codeLength);

                IObjectInstance oObj = null;

                oObj = panel["CareGard.UtilityCode2"];
                // Null codes are skipped and codes already of the new length are kept, so only
                // codes that would fail IsCodeLengthValid are touched.
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    oObj.Value = codeService;
                }

                oObj = panel["CareGard.UtilityCode1"];
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    oObj.Value = codeService;
                }

                oObj = panel["CareGard.UserCode1"];
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    // User codes have no default, so a wrong-length user code is cleared rather
                    // than truncated.
                    oObj.Value = null;
                }

                oObj = panel["CareGard.UserCode2"];
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    oObj.Value = null;
                }

                oObj = panel["CareGard.UserCode3"];
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    oObj.Value = null;
                }

                oObj = panel["CareGard.UserCode4"];
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    oObj.Value = null;
                }
                oObj = panel["CareGard.UserCode5"];
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    oObj.Value = null;
                }
                oObj = panel["CareGard.SystemMasterCode"];
                if (oObj.Value != null && oObj.Value.ToString().Length != codeLength)
                {
                    oObj.Value = codeMaster;
                }
            }
            else
            {
                // Undoes the edit so the length setting stays in line with the existing codes.
                obj.Value = obj.SavedValue;
            }
        }

        /// <summary>
        /// Rejects the edited SensorID when any other sensor in the array has the same ID. With no
        /// "CareGard.Sensors()" array, or one that is not an array, the loop runs zero times and
        /// the ID is accepted.
        /// </summary>
        static private bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int arrayEnd = 0;
            string s = "";
            IObjectInstance oObj;
            IObjectInstance parentObj;
            parentObj = panel["CareGard.Sensors()"];
            if ((parentObj != null))
            {
                if (parentObj.IsArray)
                {
                    arrayEnd = parentObj.ObjectCount;
                }
            }
            for (int i = 0; i < arrayEnd; i++)
            {
                s = "CareGard.Sensors().SensorID";
                // Builds the element path for sensor i, e.g. i = 2 gives
                // "CareGard.Sensors(2).SensorID".
                s = s.Replace("()", "(" + i + ")");
                oObj = panel[s];
                if (obj.FullObjectID != oObj.FullObjectID && CommonValidation.StringValuesEqual(obj, oObj, true))
                {
                    if (showErrors)
                    {
                        // The message uses the parent sensor names, not the property names, so the
                        // user sees which two sensors clash.
                        s = String.Format(ResourceStrings.LoadString("CAREGARD_CODEVALID"), obj.Parent.Name, oObj.Parent.Name);
                        ShowErrorMessage(s);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the sibling DeviceGroup to a default group for the new type. It runs only after a
        /// type change, so choices the user makes later in the group are checked by
        /// ValidateSensorFunction instead. A type value not listed leaves the group unchanged.
        /// </summary>
        static private void ValidateSensorType(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string index = obj.FullObjectName;
            int objIndex = 0;
            // Pulls out the array index. For "CareGard.Sensors(3).SensorType" the text up to the
            // last ")" is "CareGard.Sensors(3", and the part after its last "(" is "3".
            objIndex = index.LastIndexOf(")");
            if (objIndex > 0)
            {
                index = index.Substring(0, objIndex);
                objIndex = index.LastIndexOf("(");
                index = index.Substring(objIndex + 1, index.Length - objIndex - 1);
            }
            string s = "";
            s = "CareGard.Sensors(" + index + ").DeviceGroup";
            IObjectInstance oObj = panel[s];
            // Convert.ToByte is needed because Value is an object and the case labels are byte
            // constants.
            switch (Convert.ToByte(obj.Value))
            {
                case SENSOR_NONE_TYPE:
                    oObj.Value = SENSOR_NONE_GROUP;
                    break;
                case SENSOR_SMOKE_TYPE:
                    oObj.Value = SENSOR_SUPSMOKE_GROUP;
                    break;
                case SENSOR_EMERGENCYPANIC_TYPE:
                    // Panic and key-fob types default to the unsupervised emergency group, and
                    // motion and other-activity types default to the unsupervised activity group;
                    // ValidateSensorFunction also allows their supervised variants.
                    oObj.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    break;
                case SENSOR_ACTIVITYMOTION_TYPE:
                    oObj.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    break;
                case SENSOR_REPEATER_TYPE:
                    oObj.Value = SENSOR_SUPREPEATER_GROUP;
                    break;
                case SENSOR_KEYFOB_TYPE:
                    oObj.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    break;
                case SENSOR_ACTIVITYOTHER_TYPE:
                    oObj.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    break;
                case SENSOR_CARBON_TYPE:
                    oObj.Value = SENSOR_SUPCARBON_GROUP;
                    break;
                case SENSOR_EMERGENCYOTHER_TYPE:
                    oObj.Value = SENSOR_SUPEMERGENCY_GROUP;
                    break;
                case SENSOR_FREEZE_TYPE:
                    oObj.Value = SENSOR_SUPFREEZE_GROUP;
                    break;
                case SENSOR_WATER_TYPE:
                    oObj.Value = SENSOR_SUPWATER_GROUP;
                    break;
                case SENSOR_CHIME_TYPE:
                    oObj.Value = SENSOR_SUPCHIME_GROUP;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks a user-chosen DeviceGroup against the sensor's current SensorType. Types with a
        /// single allowed group are overwritten silently. Types with a supervised/unsupervised
        /// choice keep a valid choice and replace any other value with a default, after an optional
        /// message.
        /// </summary>
        static private void ValidateSensorFunction(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Same index extraction as in ValidateSensorType, here used to find the sibling
            // SensorType.
            string index = obj.FullObjectName;
            int objIndex = 0;
            objIndex = index.LastIndexOf(")");
            if (objIndex > 0)
            {
                index = index.Substring(0, objIndex);
                objIndex = index.LastIndexOf("(");
                index = index.Substring(objIndex + 1, index.Length - objIndex - 1);
            }
            string s = "";
            s = "CareGard.Sensors(" + index + ").SensorType";
            IObjectInstance oObjtype = panel[s];
            switch (Convert.ToByte(oObjtype.Value))
            {
                case SENSOR_NONE_TYPE:
                    // A sensor with no type must stay in the "no group" value 255; the group is
                    // reset to it whether or not the message is shown.
                    if (Convert.ToByte(obj.Value) != SENSOR_NONE_GROUP)
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(ResourceStrings.LoadString("CAREGARD_ENTERSENSORFIRST"));
                        }
                    }
                    obj.Value = SENSOR_NONE_GROUP;
                    break;
                case SENSOR_SMOKE_TYPE:
                    obj.Value = SENSOR_SUPSMOKE_GROUP;
                    break;
                case SENSOR_EMERGENCYPANIC_TYPE:
                    if (Convert.ToByte(obj.Value) != SENSOR_UNSUPEMERGENCY_GROUP && Convert.ToByte(obj.Value) != SENSOR_SUPEMERGENCY_GROUP)
                    {
                        if (showErrors)
                        {
                            s = String.Format(ResourceStrings.LoadString("CAREGARD_EMERGENECY"), obj.Parent.Name);
                            ShowErrorMessage(s);
                        }
                        obj.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    }
                    else
                    {
                        // A valid choice is written back as a byte, so Value holds the same type
                        // as in the branches that assign a constant.
                        obj.Value = Convert.ToByte(obj.Value);
                    }
                    break;
                case SENSOR_ACTIVITYMOTION_TYPE:
                    if (Convert.ToByte(obj.Value) != SENSOR_UNSUPACTIVITY_GROUP && Convert.ToByte(obj.Value) != SENSOR_SUPACTIVITY_GROUP)
                    {
                        if (showErrors)
                        {
                            s = String.Format(ResourceStrings.LoadString("CAREGARD_ACTIVITY"), obj.Parent.Name);
                            ShowErrorMessage(s);
                        }
                        obj.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    }
                    else
                    {
                        obj.Value = Convert.ToByte(obj.Value);
                    }
                    break;
                case SENSOR_REPEATER_TYPE:
                    obj.Value = SENSOR_SUPREPEATER_GROUP;
                    break;
                case SENSOR_KEYFOB_TYPE:
                    // Key fobs are pinned to the unsupervised emergency group, unlike the panic
                    // type, which also allows the supervised variant.
                    obj.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    break;
                case SENSOR_ACTIVITYOTHER_TYPE:
                    if (Convert.ToByte(obj.Value) != SENSOR_UNSUPACTIVITY_GROUP && Convert.ToByte(obj.Value) != SENSOR_SUPACTIVITY_GROUP)
                    {
                        if (showErrors)
                        {
                            s = String.Format(ResourceStrings.LoadString("CAREGARD_ACTIVITY"), obj.Parent.Name);
                            ShowErrorMessage(s);
                        }
                        obj.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    }
                    else
                    {
                        obj.Value = Convert.ToByte(obj.Value);
                    }
                    break;
                case SENSOR_CARBON_TYPE:
                    obj.Value = SENSOR_SUPCARBON_GROUP;
                    break;
                case SENSOR_EMERGENCYOTHER_TYPE:
                    if (Convert.ToByte(obj.Value) != SENSOR_UNSUPEMERGENCY_GROUP && Convert.ToByte(obj.Value) != SENSOR_SUPEMERGENCY_GROUP)
                    {
                        if (showErrors)
                        {
                            s = String.Format(ResourceStrings.LoadString("CAREGARD_EMERGENECY"), obj.Parent.Name);
                            ShowErrorMessage(s);
                        }
                        // Unlike the panic type, an invalid group here falls back to the
                        // supervised emergency group, matching the default that ValidateSensorType
                        // assigns to this type.
                        obj.Value = SENSOR_SUPEMERGENCY_GROUP;
                    }
                    else
                    {
                        obj.Value = Convert.ToByte(obj.Value);
                    }
                    break;
                case SENSOR_FREEZE_TYPE:
                    obj.Value = SENSOR_SUPFREEZE_GROUP;
                    break;
                case SENSOR_WATER_TYPE:
                    obj.Value = SENSOR_SUPWATER_GROUP;
                    break;
                case SENSOR_CHIME_TYPE:
                    {
                        obj.Value = SENSOR_SUPCHIME_GROUP;
                        break;
                    }
                // Unknown sensor types leave the chosen group as entered.
                default:
                    break;
            }
        }
    }
}
