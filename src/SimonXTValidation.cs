/*
 * Checks and adjusts settings of one panel type, identified by PanelTypeID "50", as its fields are
 * edited. Validate is the entry point: it reads the panel's version into the shared static
 * Revision, then picks a check by the edited field's full name. Some checks reject the value,
 * optionally with a message box. Others quietly rewrite related fields in place, or, for a new
 * access-code length, trim or reset every stored code. ValidateAccount and LimitPropertyAccess
 * work separately: they hide fields or make them read-only by account state, panel revision and
 * user rights.
 */
using System;
using System.Windows.Forms;
using EDUIRes;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace Validation
{
    /// <summary>
    /// Static-only helper: the private constructor stops instances, and all state lives in the
    /// static Revision field.
    /// </summary>
    internal class SimonXTValidation
    {
        private SimonXTValidation()
        {
        }

        public static string PanelTypeID
        {
            get
            {
                return "50";
            }
        }

        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Revision must be set before any check below, because ValidateSensorText reads it
            // too. It is overwritten on every call, so it always reflects the panel passed to the
            // latest Validate call.
            SimonXTValidation.Revision = CommonValidation.VersionTryParse(panel["SimonXT.PanelVersion"].Value.ToString());
            string fullObjectName;
            // A null name skips the exact-name checks, but control still reaches the pattern
            // checks further down.
            if ((fullObjectName = obj.FullObjectName) != null)
            {
                if (fullObjectName == "SimonXT.SpecificCodes.AccessCodeLength")
                {
                    return SimonXTValidation.ProcessCodeLengthChange(obj, panel);
                }
                // The eight user codes plus the panic, master and manager codes all go through
                // IsCodeValid. It rejects a value equal to any other code, or one whose length
                // does not match AccessCodeLength.
                if (fullObjectName == "SimonXT.RegularCodes(0).UserCodeCode" || fullObjectName == "SimonXT.RegularCodes(1).UserCodeCode" || fullObjectName == "SimonXT.RegularCodes(2).UserCodeCode" || fullObjectName == "SimonXT.RegularCodes(3).UserCodeCode" || fullObjectName == "SimonXT.RegularCodes(4).UserCodeCode" || fullObjectName == "SimonXT.RegularCodes(5).UserCodeCode" || fullObjectName == "SimonXT.RegularCodes(6).UserCodeCode" || fullObjectName == "SimonXT.RegularCodes(7).UserCodeCode" || fullObjectName == "SimonXT.SpecificCodes.PanicCode" || fullObjectName == "SimonXT.SpecificCodes.SystemMasterCode" || fullObjectName == "SimonXT.SpecificCodes.ManagerCode")
                {
                    return SimonXTValidation.IsCodeValid(obj, panel, showErrors);
                }
                // Dealer and installer codes use a looser duplicate rule, because they may share a
                // default value with each other.
                if (fullObjectName == "SimonXT.SpecificCodes.DealerCode" || fullObjectName == "SimonXT.SpecificCodes.InstallerCode")
                {
                    return SimonXTValidation.AreSpecialCodesValid(obj, panel, showErrors);
                }
                if (fullObjectName == "SimonXT.SIALimits" || fullObjectName == "SimonXT.ExitDelay" || fullObjectName == "SimonXT.EntryDelay" || fullObjectName == "SimonXT.DialerDelay" || fullObjectName == "SimonXT.EuropeanCompliance" || fullObjectName == "SimonXT.SirenTimeout")
                {
                    // VerifyRanges rewrites this field or related ones in place instead of
                    // rejecting. None of these names match the pattern checks below, so Validate
                    // then returns true.
                    SimonXTValidation.VerifyRanges(obj, panel, true);
                }
                else if (fullObjectName == "SimonXT.HWIN1Output")
                {
                    // Below revision 1.4 the value 6 is refused for this output. At 1.4 or later
                    // any byte value is accepted here.
                    if (SimonXTValidation.Revision.CompareTo(new Version(1, 4)) < 0)
                    {
                        if (Convert.ToByte(obj.Value) == 6)
                        {
                            if (showErrors)
                            {
                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            return false;
                        }
                    }
                }
                else if (fullObjectName == "SimonXT.SpeakerLevel")
                {
                    // Below revision 1.5 a speaker level of 0 is refused. For example, revision
                    // 1.4 with value 0 returns false.
                    if (SimonXTValidation.Revision.CompareTo(new Version(1, 5)) < 0)
                    {
                        if (Convert.ToByte(obj.Value) == 0)
                        {
                            if (showErrors)
                            {
                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            return false;
                        }
                    }
                }
            }
            // Duplicate sensor IDs are checked for every sensor index, whatever the revision.
            if (obj != null && obj.FullObjectName.StartsWith("SimonXT.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
            {
                return SimonXTValidation.IsSensorValid(obj, panel, showErrors);
            }
            // The checks in this block apply only below revision 1.4. From 1.4 on, sensor text and
            // sensor groups are not limited here.
            if (SimonXTValidation.Revision.CompareTo(new Version(1, 4)) < 0 && obj != null)
            {
                if (obj.FullObjectName.StartsWith("SimonXT.SensorText("))
                {
                    // The token check needs ").SensorTextToken(" after the start of the name; an
                    // index of 0 cannot occur once the prefix has matched.
                    if (obj.FullObjectName.IndexOf(").SensorTextToken(") > 0)
                    {
                        return SimonXTValidation.ValidateSensorText(panel, obj, showErrors);
                    }
                }
                else if (obj.FullObjectName.StartsWith("SimonXT.Sensors(") && obj.FullObjectName.EndsWith(").SensorGroup") && (byte)obj.Value > 42 && (byte)obj.Value != byte.MaxValue)
                {
                    // Reached for a SensorGroup above 42 that is not 255, so 42 and 255 pass while
                    // 43 fails. The unboxing casts assume Value holds a boxed byte.
                    if (showErrors)
                    {
                        MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Enforces coupled limits between delay, SIA and siren settings by clamping values rather
        /// than rejecting them. The field that changed decides which side gets adjusted.
        /// </summary>
        private static void VerifyRanges(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance objectInstance;
            switch (obj.FullObjectName)
            {
                // Turning the SIA limit on raises entry delay to at least 30 and exit delay to at
                // least 45, and clamps dialer delay into 15..45. For example, dialer 60 becomes
                // 45. Turning it off changes nothing.
                case "SimonXT.SIALimits":
                    if (Convert.ToBoolean(obj.Value) == true)
                    {
                        objectInstance = panel["SimonXT.EntryDelay"];
                        if (Convert.ToByte(objectInstance.Value) < 30)
                        {
                            objectInstance.Value = Convert.ToByte(30);
                        }
                        objectInstance = panel["SimonXT.ExitDelay"];
                        if (Convert.ToByte(objectInstance.Value) < 45)
                        {
                            objectInstance.Value = Convert.ToByte(45);
                        }
                        objectInstance = panel["SimonXT.DialerDelay"];
                        if (Convert.ToByte(objectInstance.Value) < 15)
                        {
                            objectInstance.Value = Convert.ToByte(15);
                        }
                        else if (Convert.ToByte(objectInstance.Value) > 45)
                        {
                            objectInstance.Value = Convert.ToByte(45);
                        }
                    }
                    break;
                // The delay cases clamp only the edited value, and only while SIALimits is on. For
                // example, an exit delay of 20 is raised to 45.
                case "SimonXT.ExitDelay":
                    objectInstance = panel["SimonXT.SIALimits"];
                    if (Convert.ToBoolean(objectInstance.Value) == true && Convert.ToByte(obj.Value) < 45)
                    {
                        obj.Value = Convert.ToByte(45);
                    }
                    break;
                case "SimonXT.EntryDelay":
                    objectInstance = panel["SimonXT.SIALimits"];
                    if (Convert.ToBoolean(objectInstance.Value) == true && Convert.ToByte(obj.Value) < 30)
                    {
                        obj.Value = Convert.ToByte(30);
                    }
                    break;
                case "SimonXT.DialerDelay":
                    objectInstance = panel["SimonXT.SIALimits"];
                    if (Convert.ToBoolean(objectInstance.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) < 15)
                        {
                            obj.Value = Convert.ToByte(15);
                        }
                        else if (Convert.ToByte(obj.Value) > 45)
                        {
                            obj.Value = Convert.ToByte(45);
                        }
                    }
                    break;
                // With European compliance on, a siren timeout above 15 is reset to 4, not clamped
                // to 15. For example, 20 becomes 4, while 15 stays 15.
                case "SimonXT.EuropeanCompliance":
                    objectInstance = panel["SimonXT.SirenTimeout"];
                    if (Convert.ToBoolean(obj.Value) == true && Convert.ToByte(objectInstance.Value) > 15)
                    {
                        objectInstance.Value = Convert.ToByte(4);
                    }
                    break;
                // This mirrors the case above, starting from the timeout side, so the rule holds
                // whichever of the two fields is edited last.
                case "SimonXT.SirenTimeout":
                    objectInstance = panel["SimonXT.EuropeanCompliance"];
                    if (Convert.ToBoolean(objectInstance.Value) == true && Convert.ToByte(obj.Value) > 15)
                    {
                        obj.Value = Convert.ToByte(4);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets view, edit and upload scopes on an account's panel fields. It uses the result of
        /// the earlier OEM match, whether the panel was contacted, and the panel type's revision
        /// string, not the static Revision.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance field = null;
            field = panelAccount.Panel.PanelDetails["SimonXT.PanelVersion"];
            // The panel version field is never uploaded, whatever the account state.
            field.Security.Uploadable = COMPONENT_SCOPE.NONE;
            // Any OEM result other than SUCCESS or NOMATCH hides and locks the three numbered IDs
            // plus the downloader, central station and phone-lock fields. Entries missing from
            // PanelDetails are skipped.
            if (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS && panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH)
            {
                string[] hiddenFields = new string[]
                {
                    "50.110",
                    "50.20049.111",
                    "50.113",
                    "SimonXT.Phones.DownloaderPhone",
                    "SimonXT.CSPhones(0).CSPhoneNumber",
                    "SimonXT.CSPhones(1).CSPhoneNumber",
                    "SimonXT.CSPhones(2).CSPhoneNumber",
                    "SimonXT.CSPhones(3).CSPhoneNumber",
                    "SimonXT.ReportingChannels.PhoneMod1",
                    "SimonXT.ReportingChannels.PhoneMod2",
                    "SimonXT.ReportingChannels.PhoneMod3",
                    "SimonXT.ReportingChannels.PhoneMod4",
                    "SimonXT.PhoneLock"
                };
                for (int i = 0; i < hiddenFields.Length; i++)
                {
                    field = panelAccount.Panel.PanelDetails[hiddenFields[i]];
                    if (field != null)
                    {
                        field.Security.Viewable = COMPONENT_SCOPE.NONE;
                        field.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else if (panelAccount.PanelContacted)
            {
                // When the OEM check passed and the panel was contacted, only the three numbered
                // IDs become read-only. They stay visible.
                string[] readOnlyFields = new string[]
                {
                    "50.110",
                    "50.20049.111",
                    "50.113"
                };
                for (int j = 0; j < readOnlyFields.Length; j++)
                {
                    field = panelAccount.Panel.PanelDetails[readOnlyFields[j]];
                    if (field != null)
                    {
                        field.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            // Each revision rule below is applied on its own, so one revision can trigger several
            // blocks.
            Version revision = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);
            if (revision.CompareTo(new Version(1, 4)) < 0)
            {
                string[] pre14Fields = new string[]
                {
                    "50.17"
                };
                for (int k = 0; k < pre14Fields.Length; k++)
                {
                    field = panelAccount.Panel.PanelDetails[pre14Fields[k]];
                    if (field != null)
                    {
                        field.Security.Editable = COMPONENT_SCOPE.NONE;
                        field.Security.Viewable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            // QuickSupervision is hidden below 1.4.5 and again for 1.5 up to but not including
            // 1.7. For example, 1.4 and 1.6 hide it, while 1.4.5 and 1.7 show it. The loop covers
            // sensors 0 to 39.
            if (revision.CompareTo(new Version(1, 4, 5)) < 0 || (revision.CompareTo(new Version(1, 5)) >= 0 && revision.CompareTo(new Version(1, 7)) < 0))
            {
                System.Collections.Generic.List<string> quickSupervisionFields = new System.Collections.Generic.List<string>();
                for (int m = 0; m < 40; m++)
                {
                    quickSupervisionFields.Add("SimonXT.Sensors(" + m + ").QuickSupervision");
                }
                foreach (string fieldName in quickSupervisionFields)
                {
                    field = panelAccount.Panel.PanelDetails[fieldName];
                    field.Security.Editable = COMPONENT_SCOPE.NONE;
                    field.Security.Viewable = COMPONENT_SCOPE.NONE;
                }
            }
            // From revision 1.5 on, the latch-key, arming-LED, light-control, supervisory fields
            // and the 40 per-sensor X10Unit fields are hidden and locked.
            if (revision.CompareTo(new Version(1, 5)) >= 0)
            {
                System.Collections.Generic.List<string> revision15Fields = new System.Collections.Generic.List<string>();
                revision15Fields.Add("SimonXT.ArmingLEDsShutdown");
                revision15Fields.Add("SimonXT.LatchkeyTime");
                revision15Fields.Add("SimonXT.LightControls");
                revision15Fields.Add("SimonXT.LightControlUnits()");
                revision15Fields.Add("SimonXT.SupervisoryProtest");
                string x10UnitName = "";
                for (int n = 0; n < 40; n++)
                {
                    x10UnitName = "SimonXT.Sensors(" + n + ").X10Unit";
                    revision15Fields.Add(x10UnitName);
                }
                foreach (string fieldName in revision15Fields)
                {
                    field = panelAccount.Panel.PanelDetails[fieldName];
                    field.Security.Editable = COMPONENT_SCOPE.NONE;
                    field.Security.Viewable = COMPONENT_SCOPE.NONE;
                }
            }
        }

        /// <summary>
        /// Hides the downloader, dealer and installer codes from users who hold the right with ID
        /// 71. A null panel returns at once and changes nothing.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance panelAccessCode = null;
            if (panelDetails == null)
            {
                return;
            }
            System.Collections.Generic.List<string> codeNames = new System.Collections.Generic.List<string>();
            foreach (IUserRight userRight in oUserRights)
            {
                if (userRight.ID == 71)
                {
                    // The list is cleared and rebuilt for each matching right, so repeated rights
                    // set the same three fields again instead of growing the list.
                    codeNames.Clear();
                    codeNames.Add("SimonXT.DownloaderCode");
                    codeNames.Add("SimonXT.SpecificCodes.DealerCode");
                    codeNames.Add("SimonXT.SpecificCodes.InstallerCode");
                    for (int j = 0; j < codeNames.Count; j++)
                    {
                        panelAccessCode = panelDetails[codeNames[j]];
                        if (panelAccessCode != null)
                        {
                            panelAccessCode.Security.Viewable = COMPONENT_SCOPE.NONE;
                            panelAccessCode.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a blocking error box with the shared invalid-value caption.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Compares the edited code with all 13 code fields, skipping itself by FullObjectID. The
        /// first equal value stops the check with a message that names both fields. The length
        /// check runs only after no duplicate is found.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string[] codeNames = new string[]
            {
                "SimonXT.SpecificCodes.InstallerCode",
                "SimonXT.SpecificCodes.DealerCode",
                "SimonXT.RegularCodes(0).UserCodeCode",
                "SimonXT.RegularCodes(1).UserCodeCode",
                "SimonXT.RegularCodes(2).UserCodeCode",
                "SimonXT.RegularCodes(3).UserCodeCode",
                "SimonXT.RegularCodes(4).UserCodeCode",
                "SimonXT.RegularCodes(5).UserCodeCode",
                "SimonXT.RegularCodes(6).UserCodeCode",
                "SimonXT.RegularCodes(7).UserCodeCode",
                "SimonXT.SpecificCodes.PanicCode",
                "SimonXT.SpecificCodes.SystemMasterCode",
                "SimonXT.SpecificCodes.ManagerCode"
            };
            for (int i = 0; i < codeNames.Length; i++)
            {
                IObjectInstance objectInstance = panel[codeNames[i]];
                // Because FullObjectID identifies the edited field itself, a code never counts as
                // duplicating its own entry.
                if (obj.FullObjectID != objectInstance.FullObjectID && CommonValidation.StringValuesEqual(obj, objectInstance))
                {
                    if (showErrors)
                    {
                        SimonXTValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, objectInstance.FullName));
                    }
                    return false;
                }
            }
            // Length is checked only after the duplicate scan; a duplicate message therefore takes
            // priority over a length message.
            if (!SimonXTValidation.IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    SimonXTValidation.ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works like IsCodeValid, but the dealer and installer codes may match each other while
        /// the counterpart still holds "4321" or is empty. That is the default
        /// ProcessCodeLengthChange gives both at length 4.
        /// </summary>
        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string[] codeNames = new string[]
            {
                "SimonXT.SpecificCodes.InstallerCode",
                "SimonXT.SpecificCodes.DealerCode",
                "SimonXT.RegularCodes(0).UserCodeCode",
                "SimonXT.RegularCodes(1).UserCodeCode",
                "SimonXT.RegularCodes(2).UserCodeCode",
                "SimonXT.RegularCodes(3).UserCodeCode",
                "SimonXT.RegularCodes(4).UserCodeCode",
                "SimonXT.RegularCodes(5).UserCodeCode",
                "SimonXT.RegularCodes(6).UserCodeCode",
                "SimonXT.RegularCodes(7).UserCodeCode",
                "SimonXT.SpecificCodes.PanicCode",
                "SimonXT.SpecificCodes.SystemMasterCode",
                "SimonXT.SpecificCodes.ManagerCode"
            };
            for (int i = 0; i < codeNames.Length; i++)
            {
                IObjectInstance objectInstance = panel[codeNames[i]];
                // This branch catches only the counterpart special code. For example, editing
                // DealerCode to "4321" while InstallerCode is "4321" passes, but "9999" on both
                // fails. The else branch compares with every other code and skips the edited field
                // by FullObjectID.
                if (obj.FullObjectName != objectInstance.FullObjectName && (objectInstance.FullObjectName == "SimonXT.SpecificCodes.DealerCode" || objectInstance.FullObjectName == "SimonXT.SpecificCodes.InstallerCode"))
                {
                    if (CommonValidation.StringValuesEqual(obj, objectInstance) && Convert.ToString(objectInstance.Value) != "4321" && Convert.ToString(objectInstance.Value) != "")
                    {
                        if (showErrors)
                        {
                            SimonXTValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, objectInstance.FullName));
                        }
                        return false;
                    }
                }
                else if (obj.FullObjectID != objectInstance.FullObjectID && CommonValidation.StringValuesEqual(obj, objectInstance))
                {
                    if (showErrors)
                    {
                        SimonXTValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, objectInstance.FullName));
                    }
                    return false;
                }
            }
            if (!SimonXTValidation.IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    SimonXTValidation.ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when the code is non-empty, AccessCodeLength is numeric, and the
        /// code's length differs from it.
        /// </summary>
        private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            IObjectInstance objectInstance = paneldetails["SimonXT.SpecificCodes.AccessCodeLength"];
            // A null code, as left by ProcessCodeLengthChange, counts as valid. So does an empty
            // string, through the Length > 0 test.
            if (obj.Value == null)
            {
                return true;
            }
            string code = obj.Value.ToString();
            // A non-numeric length setting disables the check. With length 4, "1234" and "" pass,
            // while "12345" fails.
            if (CommonValidation.IsNumeric(objectInstance.Value))
            {
                int requiredLength = Convert.ToInt32(objectInstance.Value);
                if (code.Length != requiredLength && code.Length > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Asks the user to confirm every time, even when Validate was called without showErrors.
        /// Declining returns false, which rejects the new length. Accepting rewrites the codes
        /// whose length no longer matches and returns true.
        /// </summary>
        private static bool ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
        {
            int length = 0;
            // The Substring calls below need a length from 0 to 6; any other value makes them
            // throw.
            if (MessageBox.Show(ResourceStrings.LoadString("EXISTING_ACCESSCODE_DELETE"), ResourceStrings.LoadString("CODELEN_WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                length = Convert.ToInt32(obj.Value);
                // Installer and dealer codes are reset to the last length characters of "654321".
                // For example, length 4 gives "4321" and length 6 gives "654321".
                SimonXTValidation.ValidateLength(panel["SimonXT.SpecificCodes.InstallerCode"], length, "654321".Substring(6 - length));
                SimonXTValidation.ValidateLength(panel["SimonXT.SpecificCodes.DealerCode"], length, "654321".Substring(6 - length));
                // The master code is reset to the first length characters of "123456". For
                // example, length 4 gives "1234".
                SimonXTValidation.ValidateLength(panel["SimonXT.SpecificCodes.SystemMasterCode"], length, "123456".Substring(0, length));
                // User, panic and manager codes that no longer fit are cleared to null, which
                // IsCodeLengthValid later accepts.
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(0).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(1).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(2).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(3).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(4).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(5).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(6).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.RegularCodes(7).UserCodeCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.SpecificCodes.PanicCode"], length, null);
                SimonXTValidation.ValidateLength(panel["SimonXT.SpecificCodes.ManagerCode"], length, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces a stored value only when it is non-null and its text length differs from
        /// length. A null value stays null, and a value of the right length is kept as is.
        /// </summary>
        private static void ValidateLength(IObjectInstance obj, int length, object newValueIfInvalid)
        {
            if (obj.Value != null)
            {
                string text = obj.Value.ToString();
                if (text.Length != length)
                {
                    obj.Value = newValueIfInvalid;
                }
            }
        }

        /// <summary>
        /// Rejects a sensor ID equal to that of any other sensor in the panel's sensor array. The
        /// error message names the two sensors' parent entries, not the ID fields.
        /// </summary>
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int sensorCount = 0;
            IObjectInstance sensorArray = panel["SimonXT.Sensors()"];
            // Without a sensor array, sensorCount stays 0 and the loop is skipped, so the ID is
            // accepted.
            if (sensorArray != null && sensorArray.IsArray)
            {
                sensorCount = sensorArray.ObjectCount;
            }
            for (int i = 0; i < sensorCount; i++)
            {
                string sensorIDPath = "SimonXT.Sensors().SensorID";
                // Builds each indexed path from the template. For example, i = 3 gives
                // "SimonXT.Sensors(3).SensorID".
                IObjectInstance otherSensorID = panel[sensorIDPath.Replace("()", "(" + i + ")")];
                // The edited ID is skipped by FullObjectID, so a sensor never conflicts with
                // itself.
                if (obj.FullObjectID != otherSensorID.FullObjectID && CommonValidation.StringValuesEqual(obj, otherSensorID, true))
                {
                    if (showErrors)
                    {
                        SimonXTValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, otherSensorID.Parent.Name));
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks a sensor text value recursively. Simple values are range-checked, arrays are
        /// checked element by element, and complex values through all their descendants. The first
        /// failure stops the walk.
        /// </summary>
        private static bool ValidateSensorText(IPanelInstance panel, IObjectInstance obj, bool showErrors)
        {
            if (obj.IsSimple)
            {
                // Revision must equal 1.0 exactly, so a parsed 1.0.0 does not match, because
                // undefined Version parts compare as -1. At 1.0 the codes 129..143 are refused.
                // Other revisions below 1.4 refuse values above 143 except 255.
                if (SimonXTValidation.Revision.CompareTo(new Version(1, 0)) == 0)
                {
                    if ((byte)obj.Value >= 129 && (byte)obj.Value <= 143)
                    {
                        if (showErrors)
                        {
                            MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        return false;
                    }
                }
                else if (SimonXTValidation.Revision.CompareTo(new Version(1, 4)) < 0 && (byte)obj.Value > 143 && (byte)obj.Value != 255)
                {
                    if (showErrors)
                    {
                        MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    return false;
                }
                return true;
            }
            // Arrays are walked by index first; the IsComplex block below may visit nested values
            // again.
            if (obj as IObjectInstanceArray != null)
            {
                for (int i = 0; i < (obj as IObjectInstanceArray).Count; i++)
                {
                    if (!SimonXTValidation.ValidateSensorText(panel, (obj as IObjectInstanceArray)[i], showErrors))
                    {
                        return false;
                    }
                }
            }
            // A failing descendant returns false at once, so at most one message is shown per
            // call.
            if (obj.IsComplex)
            {
                foreach (IObjectInstance child in obj.Descendents)
                {
                    if (!SimonXTValidation.ValidateSensorText(panel, child, showErrors))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Starts as version 0.0 and is set by each Validate call. ValidateSensorText depends on
        /// it, so it must only run after Validate has stored the current panel's version.
        /// </summary>
        protected static Version Revision = new Version();
    }
}
