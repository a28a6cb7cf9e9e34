/*
 * Checks edits to one panel model's settings and sets which settings are visible or editable for
 * an account and for user rights. Validate is the entry point. It stores the panel's version in
 * the shared static Revision field, then picks a check by the setting's full object name: code
 * checks, sensor checks, revision limits, or range rules that rewrite linked settings instead of
 * rejecting them. Code checks look for duplicates among all code slots and then test against the
 * access code length; changing that length rewrites or clears codes of the wrong length. The
 * revision-dependent helpers read Revision, so they rely on Validate having set it for the same
 * panel first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition;

namespace Validation
{
    /// <summary>
    /// Holds only static members; the private constructor stops callers from creating instances.
    /// </summary>
    internal class SimonXTi5Validation
    {
        private SimonXTi5Validation()
        {
            //*************************
            // VALIDATION
            //*************************
        }

        /// <summary>
        /// Fixed identifier returned as a string; the same prefix begins the numeric setting names
        /// that ValidateAccount hides.
        /// </summary>
        public static string PanelTypeID
        {
            get { return "52"; }
        }

        /// <summary>
        /// Shared by all calls and replaced on each Validate; ValidateSensorText and the revision
        /// branches read it. Until the first Validate it is 0.0, which compares below every version
        /// tested here.
        /// </summary>
        protected static Version Revision = new Version();

        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Read again on every call, so the revision checks follow the version currently stored
            // on the panel being edited.
            Revision = CommonValidation.VersionTryParse(panel["SimonXTi5.PanelVersion"].Value.ToString());

            // Cases that return decide the result here. Cases that break continue to the
            // name-pattern checks below, which match none of those names, so they end as accepted.
            switch (obj.FullObjectName)
            {
                case "SimonXTi5.SpecificCodes.AccessCodeLength":
                    // Asks for confirmation even when showErrors is false. Declining returns false
                    // and changes nothing.
                    return ProcessCodeLengthChange(obj, panel);
                case "SimonXTi5.RegularCodes(0).UserCodeCode":
                case "SimonXTi5.RegularCodes(1).UserCodeCode":
                case "SimonXTi5.RegularCodes(2).UserCodeCode":
                case "SimonXTi5.RegularCodes(3).UserCodeCode":
                case "SimonXTi5.RegularCodes(4).UserCodeCode":
                case "SimonXTi5.RegularCodes(5).UserCodeCode":
                case "SimonXTi5.RegularCodes(6).UserCodeCode":
                case "SimonXTi5.RegularCodes(7).UserCodeCode":
                case "SimonXTi5.SpecificCodes.PanicCode":
                case "SimonXTi5.SpecificCodes.SystemMasterCode":
                case "SimonXTi5.SpecificCodes.ManagerCode":
                    // Ordinary codes fail on any duplicate among the code slots, or on a length
                    // that differs from the access code length.
                    return IsCodeValid(obj, panel, showErrors);
                case "SimonXTi5.SpecificCodes.DealerCode":
                case "SimonXTi5.SpecificCodes.InstallerCode":
                    // Dealer and installer codes use a looser duplicate rule that accepts some
                    // matches between the two of them.
                    return AreSpecialCodesValid(obj, panel, showErrors);
                case "SimonXTi5.SIALimits":
                case "SimonXTi5.ExitDelay":
                case "SimonXTi5.EntryDelay":
                case "SimonXTi5.DialerDelay":
                case "SimonXTi5.EuropeanCompliance":
                case "SimonXTi5.SirenTimeout":
                {
                    // Ranges are adjusted in place rather than rejected, so these settings
                    // always pass validation.
                    VerifyRanges(obj, panel, true);
                    break;
                }
                case "SimonXTi5.HWIN1Output":
                {
                    // On revisions below 1.4 the value 6 is refused. For example, revision 1.3
                    // with value 6 returns false, while 1.4 or later accepts it.
                    if (Revision.CompareTo(new Version(1, 4)) < 0)
                    {
                        if (Convert.ToByte(obj.Value) == 6)
                        {
                            if (showErrors)
                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    break;
                }
                case "SimonXTi5.SpeakerLevel":
                    {
                        // The same pattern with threshold 1.5 and value 0. Revision 1.4 rejects a
                        // speaker level of 0; revision 1.5 accepts it.
                        if (Revision.CompareTo(new Version(1, 5)) < 0)
                        {
                            if (Convert.ToByte(obj.Value) == 0)
                            {
                                if (showErrors)
                                    MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                        break;
                    }
            }

            if (obj != null)
            {
                // Matches the ID of any sensor index, such as Sensors(12).SensorID. The direct
                // return means the revision checks below never apply to IDs.
                if ((obj.FullObjectName.StartsWith("SimonXTi5.Sensors(")) &&
                    (obj.FullObjectName.EndsWith(").SensorID")))
                    return IsSensorValid(obj, panel, showErrors);
            }

            // Sensor text tokens and sensor groups are limited only on revisions below 1.4. From
            // 1.4 on, these names fall through to acceptance.
            if (Revision.CompareTo(new Version(1, 4)) < 0 && obj != null)
            {
                if (obj.FullObjectName.StartsWith("SimonXTi5.SensorText("))
                {
                    // Because the name already starts with the text prefix, a token marker found
                    // at all lies past index 0, so the greater-than-zero test just means
                    // "present".
                    if (obj.FullObjectName.IndexOf(").SensorTextToken(") > 0)
                        return ValidateSensorText(panel, obj, showErrors);
                }
                else if (obj.FullObjectName.StartsWith("SimonXTi5.Sensors(") && obj.FullObjectName.EndsWith(").SensorGroup"))
                {
                    // The direct casts require Value to be boxed as a byte. Groups above 42 fail
                    // unless the value is exactly 255: 42 and 255 pass, 43 fails.
                    if ((byte)obj.Value > 42 && (byte)obj.Value != 255)
                    {
                        if (showErrors) MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }

            // Any setting not matched above is accepted as it stands.
            return true;
        }

        /// <summary>
        /// Keeps linked timing settings within bounds by writing corrected values back to the
        /// panel, whichever side of a pair was edited. Nothing is reported, so the caller's result
        /// stays true.
        /// </summary>
        private static void VerifyRanges(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance objectInstance;

            switch (obj.FullObjectName)
            {
                case "SimonXTi5.SIALimits":
                    {
                        // Switching SIA limits on clamps all three delays at once. For example,
                        // entry 20 becomes 30, exit 50 stays 50, and dialer 60 becomes 45.
                        // Switching it off leaves the delays as they are.
                        if (Convert.ToBoolean(obj.Value) == true)
                        {
                            objectInstance = panel["SimonXTi5.EntryDelay"];
                            if (Convert.ToByte(objectInstance.Value) < 30) objectInstance.Value = Convert.ToByte(30);

                            objectInstance = panel["SimonXTi5.ExitDelay"];
                            if (Convert.ToByte(objectInstance.Value) < 45) objectInstance.Value = Convert.ToByte(45);

                            objectInstance = panel["SimonXTi5.DialerDelay"];
                            if (Convert.ToByte(objectInstance.Value) < 15) objectInstance.Value = Convert.ToByte(15);
                            else if (Convert.ToByte(objectInstance.Value) > 45) objectInstance.Value = Convert.ToByte(45);
                        }
                        return;
                    }
                case "SimonXTi5.ExitDelay":
                    {
                        // Each delay edited on its own is clamped only while SIA limits is on.
                        // This holds the same bounds as the SIALimits case, from the other
                        // direction.
                        objectInstance = panel["SimonXTi5.SIALimits"];
                        if (Convert.ToBoolean(objectInstance.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 45) obj.Value = Convert.ToByte(45);
                        }
                        return;
                    }
                case "SimonXTi5.EntryDelay":
                    {
                        objectInstance = panel["SimonXTi5.SIALimits"];
                        if (Convert.ToBoolean(objectInstance.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 30) obj.Value = Convert.ToByte(30);
                        }
                        return;
                    }
                case "SimonXTi5.DialerDelay":
                    {
                        objectInstance = panel["SimonXTi5.SIALimits"];
                        if (Convert.ToBoolean(objectInstance.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 15) obj.Value = Convert.ToByte(15);
                            else if (Convert.ToByte(obj.Value) > 45) obj.Value = Convert.ToByte(45);
                        }
                        return;
                    }
                case "SimonXTi5.EuropeanCompliance":
                    {
                        objectInstance = panel["SimonXTi5.SirenTimeout"];
                        // When compliance is on, a siren timeout above 15 is reset to 4, not
                        // lowered to 15. So 20 becomes 4 while 15 stays 15.
                        if (Convert.ToBoolean(obj.Value) == true)
                        {
                            if (Convert.ToByte(objectInstance.Value) > 15)
                            {
                                objectInstance.Value = Convert.ToByte(4);
                            }
                        }
                        return;
                    }
                case "SimonXTi5.SirenTimeout":
                    {
                        objectInstance = panel["SimonXTi5.EuropeanCompliance"];
                        // The mirror rule: editing the timeout while compliance is on applies the
                        // same reset to 4.
                        if (Convert.ToBoolean(objectInstance.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) > 15)
                            {
                                obj.Value = Convert.ToByte(4);
                            }
                        }
                        return;
                    }
            }
        }

        /// <summary>
        /// Sets upload, view and edit scopes on panel settings from the account's open-early
        /// result, its contact state and the panel type's revision. Scopes are only lowered here,
        /// never restored.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance objRef = null;
            objRef = panelAccount.Panel.PanelDetails["SimonXTi5.PanelVersion"];
            // The version setting is kept from being uploaded whatever the result.
            objRef.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // For any OemResult other than SUCCESS or NOMATCH, all phone and reporting-channel
            // settings are both hidden and locked.
            if (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS && panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH)
            {
                // Names that the panel does not have come back null and are skipped. The same list
                // is used again below when the scopes are only partly lowered.
                string[] strPhonesToModify = { "52.110", "52.20049.111", "52.113", "SimonXTi5.Phones.DownloaderPhone", "SimonXTi5.CSPhones(0).CSPhoneNumber", "SimonXTi5.CSPhones(1).CSPhoneNumber", "SimonXTi5.CSPhones(2).CSPhoneNumber", "SimonXTi5.CSPhones(3).CSPhoneNumber", "SimonXTi5.ReportingChannels.PhoneMod1", "SimonXTi5.ReportingChannels.PhoneMod2", "SimonXTi5.ReportingChannels.PhoneMod3", "SimonXTi5.ReportingChannels.PhoneMod4", "SimonXTi5.PhoneLock" };

                for (int nIndex = 0; nIndex < strPhonesToModify.Length; nIndex++)
                {
                    objRef = panelAccount.Panel.PanelDetails[strPhonesToModify[nIndex]];
                    if (objRef != null)
                    {
                        objRef.Security.Viewable = COMPONENT_SCOPE.NONE;
                        objRef.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else
            {
                // For SUCCESS or NOMATCH, these three settings are only made read-only, and only
                // once the panel has been contacted.
                if (panelAccount.PanelContacted)
                {
                    // With SUCCESS or NOMATCH and a contacted panel, only these three settings
                    // lose edit rights; they stay viewable.
                    string[] strPhonesToModify = { "52.110", "52.20049.111", "52.113" };

                    for (int nIndex = 0; nIndex < strPhonesToModify.Length; nIndex++)
                    {
                        objRef = panelAccount.Panel.PanelDetails[strPhonesToModify[nIndex]];
                        if (objRef != null)
                            objRef.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }

            // Compares the panel type's revision, not the stored PanelVersion that Validate uses.
            // Any type revision of 1.0 or later hides and locks these features.
            if (CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision).CompareTo(new Version(1, 0)) >= 0)
            {
                List<string> objectNames = new List<string>();
                objectNames.Add("SimonXTi5.ArmingLEDsShutdown");
                objectNames.Add("SimonXTi5.LatchkeyTime");
                objectNames.Add("SimonXTi5.LightControls");
                // Empty parentheses name the array object itself, the same form IsSensorValid uses
                // for Sensors().
                objectNames.Add("SimonXTi5.LightControlUnits()");
                objectNames.Add("SimonXTi5.SupervisoryProtest");
                string objectName = "";
                // Adds the X10 unit setting for sensor indices 0 through 79, giving 80 names.
                for (int i = 0; i < 80; i++)
                {
                    objectName = "SimonXTi5.Sensors(" + i + ").X10Unit";
                    objectNames.Add(objectName);
                }
                foreach (string currentObjectName in objectNames)
                {
                    // Unlike the loops above, this one has no null check, so every listed name
                    // must exist in PanelDetails.
                    objRef = panelAccount.Panel.PanelDetails[currentObjectName];
                    objRef.Security.Editable = COMPONENT_SCOPE.NONE;
                    objRef.Security.Viewable = COMPONENT_SCOPE.NONE;
                }

            }
        }

        /// <summary>
        /// Hides and locks the downloader, dealer and installer codes when any user right has ID
        /// 71. Other IDs have no effect, and a repeated 71 just applies the same scopes again. A
        /// null panel returns with no changes.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance objRef = null;
            if (panelDetails == null)
                return;
            System.Collections.ArrayList plist = new System.Collections.ArrayList();
            foreach (IUserRight userRight in oUserRights)
            {
                switch (userRight.ID)
                {
                    case 71:
                        // The list is cleared and rebuilt for each matching right, so repeated IDs
                        // do not grow it.
                        plist.Clear();
                        plist.Add("SimonXTi5.DownloaderCode");
                        plist.Add("SimonXTi5.SpecificCodes.DealerCode");
                        plist.Add("SimonXTi5.SpecificCodes.InstallerCode");
                        for (int i = 0; i < plist.Count; i++)
                        {
                            objRef = panelDetails[(string)plist[i]];
                            if (objRef != null)
                            {
                                objRef.Security.Viewable = COMPONENT_SCOPE.NONE;
                                objRef.Security.Editable = COMPONENT_SCOPE.NONE;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shows an error box using the shared invalid-value caption.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Fails on the first slot that holds the same string value as the edited code, then on a
        /// wrong length. A duplicate is therefore reported before a length problem.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance objectInstance;
            // Rule check: duplicate codes
            string[] settingsToCheck = { "SimonXTi5.SpecificCodes.InstallerCode", "SimonXTi5.SpecificCodes.DealerCode", "SimonXTi5.RegularCodes(0).UserCodeCode", "SimonXTi5.RegularCodes(1).UserCodeCode", "SimonXTi5.RegularCodes(2).UserCodeCode", "SimonXTi5.RegularCodes(3).UserCodeCode", "SimonXTi5.RegularCodes(4).UserCodeCode", "SimonXTi5.RegularCodes(5).UserCodeCode", "SimonXTi5.RegularCodes(6).UserCodeCode", "SimonXTi5.RegularCodes(7).UserCodeCode", "SimonXTi5.SpecificCodes.PanicCode", "SimonXTi5.SpecificCodes.SystemMasterCode", "SimonXTi5.SpecificCodes.ManagerCode" };

            for (int index = 0; index < settingsToCheck.Length; index++)
            {
                objectInstance = panel[settingsToCheck[index]];
                // Comparing by FullObjectID skips the edited setting itself, so a code never
                // counts as a duplicate of itself.
                if (obj.FullObjectID != objectInstance.FullObjectID)
                {
                    if (CommonValidation.StringValuesEqual(obj, objectInstance))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName,
                                objectInstance.FullName));
                        return false;
                    }
                }
                else
                {
                    continue;
                }
            }

            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                    ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// For the dealer or installer code, a match with the other of those two is accepted when
        /// the other's value is "4321" or empty. A match with any other slot fails. For example,
        /// dealer "4321" with installer "4321" passes, but dealer "1111" with installer "1111"
        /// fails.
        /// </summary>
        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance objectInstance;
            string[] settingsToCheck = { "SimonXTi5.SpecificCodes.InstallerCode", "SimonXTi5.SpecificCodes.DealerCode", "SimonXTi5.RegularCodes(0).UserCodeCode", "SimonXTi5.RegularCodes(1).UserCodeCode", "SimonXTi5.RegularCodes(2).UserCodeCode", "SimonXTi5.RegularCodes(3).UserCodeCode", "SimonXTi5.RegularCodes(4).UserCodeCode", "SimonXTi5.RegularCodes(5).UserCodeCode", "SimonXTi5.RegularCodes(6).UserCodeCode", "SimonXTi5.RegularCodes(7).UserCodeCode", "SimonXTi5.SpecificCodes.PanicCode", "SimonXTi5.SpecificCodes.SystemMasterCode", "SimonXTi5.SpecificCodes.ManagerCode" };

            for (int index = 0; index < settingsToCheck.Length; index++)
            {
                objectInstance = panel[settingsToCheck[index]];

                // This branch compares names to single out the other special code. The branch
                // below compares IDs and so skips the edited setting.
                if (obj.FullObjectName != objectInstance.FullObjectName &&
                    (objectInstance.FullObjectName == "SimonXTi5.SpecificCodes.DealerCode" |
                     objectInstance.FullObjectName == "SimonXTi5.SpecificCodes.InstallerCode"))
                {
                    // "4321" is the four-digit default that ProcessCodeLengthChange gives both
                    // special codes, so two defaults do not block each other.
                    if (CommonValidation.StringValuesEqual(obj, objectInstance) &&
                        Convert.ToString(objectInstance.Value) != "4321" &&
                        Convert.ToString(objectInstance.Value) != "")
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName,
                                objectInstance.FullName));
                        return false;
                    }
                }
                else if (obj.FullObjectID != objectInstance.FullObjectID)
                {
                    if (CommonValidation.StringValuesEqual(obj, objectInstance))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName,
                                objectInstance.FullName));
                        return false;
                    }
                }
            }

            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                    ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes a null value, an empty string, or a length setting that is not numeric. Otherwise
        /// the code length must equal the setting: with length 4, "1234" passes and "12345" fails.
        /// </summary>
        private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            IObjectInstance objectInstance = paneldetails["SimonXTi5.SpecificCodes.AccessCodeLength"];
            if (obj.Value == null)
            {
                return true;
            }
            string objString = obj.Value.ToString();
            // Bug 11177 "Manager 4321 Allowed" when the min code length is set 6 digit
            if (CommonValidation.IsNumeric(objectInstance.Value) &&
                (objString.Length != Convert.ToInt32(objectInstance.Value) && objString.Length > 0))
                return false;
            return true;
        }

        /// <summary>
        /// After the user confirms, every code slot is checked against the new length. Dealer and
        /// installer codes of the wrong length take the trailing digits of "654321", and the master
        /// code takes the leading digits of "123456".
        /// </summary>
        private static bool ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
        {
            int nLength = 0;
            if (!(MessageBox.Show(ResourceStrings.LoadString("EXISTING_ACCESSCODE_DELETE"),
                ResourceStrings.LoadString("CODELEN_WARNING"), MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) == DialogResult.Yes))
                return false;
            // The length must be between 0 and 6. Outside that range the Substring calls below
            // throw ArgumentOutOfRangeException.
            nLength = Convert.ToInt32(obj.Value);

            // Substring(6 - nLength) keeps the last nLength characters: length 4 gives "4321", and
            // length 6 gives the whole string. The master code's Substring(0, nLength) gives
            // "1234" for length 4.
            ValidateLength(panel["SimonXTi5.SpecificCodes.InstallerCode"], nLength,
                "654321".Substring(6 - nLength));
            ValidateLength(panel["SimonXTi5.SpecificCodes.DealerCode"], nLength,
                "654321".Substring(6 - nLength));
            ValidateLength(panel["SimonXTi5.SpecificCodes.SystemMasterCode"], nLength,
                "123456".Substring(0, nLength));
            // The user, panic and manager codes have no default, so a wrong-length value is set to
            // null.
            ValidateLength(panel["SimonXTi5.RegularCodes(0).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.RegularCodes(1).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.RegularCodes(2).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.RegularCodes(3).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.RegularCodes(4).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.RegularCodes(5).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.RegularCodes(6).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.RegularCodes(7).UserCodeCode"], nLength);
            ValidateLength(panel["SimonXTi5.SpecificCodes.PanicCode"], nLength);
            ValidateLength(panel["SimonXTi5.SpecificCodes.ManagerCode"], nLength);

            return true;
        }

        /// <summary>
        /// A null value is left alone. Any other value whose text length differs, including an
        /// empty string, is replaced by the supplied default, or by null when none is given.
        /// </summary>
        private static void ValidateLength(IObjectInstance obj, int length, object newValueIfInvalid = null)
        {
            if (obj.Value != null && obj.Value.ToString().Length != length)
                obj.Value = newValueIfInvalid;
        }

        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Bug 10125
            int sensorCount = 0;
            // If the sensor array is missing or is not an array, the count stays 0 and every ID
            // passes.
            IObjectInstance objectInstance = panel["SimonXTi5.Sensors()"];
            if (objectInstance != null && objectInstance.IsArray)
            {
                sensorCount = objectInstance.ObjectCount;
            }

            for (int i = 0; i < sensorCount; i++)
            {
                string objectToCheck = "SimonXTi5.Sensors().SensorID";
                // Builds each sensor's ID name by filling in the index, for example
                // Sensors(3).SensorID.
                objectInstance = panel[objectToCheck.Replace("()", "(" + i + ")")];
                if (objectInstance.StringValue != null)
                {
                    // Removes spaces from every sensor's stored ID and writes the result back.
                    // Validation therefore also normalises all IDs before they are compared.
                    objectInstance.Value = objectInstance.StringValue.Replace(" ", "");
                }

                if (obj.FullObjectID != objectInstance.FullObjectID)
                {
                    if (CommonValidation.StringValuesEqual(obj, objectInstance, true))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name,
                                objectInstance.Parent.Name));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Walks the object recursively. Simple values get the revision limits, array elements and
        /// complex descendants are each checked, and the first failure stops the walk.
        /// </summary>
        private static bool ValidateSensorText(IPanelInstance panel, IObjectInstance obj, bool showErrors)
        {
            if (obj.IsSimple)
            {
                //Bug 9458 - Grid 1 is reserved and not allowed for 5.50LAT (Revision 1)
                if (Revision.CompareTo(new Version(1, 0)) == 0)
                {
                    if ((byte)obj.Value >= 129 && (byte)obj.Value <= 143)
                    {
                        if (showErrors)
                            MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"),
                                ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        return false;
                    }
                }
                else if (Revision.CompareTo(new Version(1, 4)) < 0)
                {
                    // Other revisions below 1.4 reject values above 143 except 255: 143 and 255
                    // pass, 144 fails. From 1.4 on, simple values always pass.
                    if ((byte)obj.Value > 143 && (byte)obj.Value != 255)
                    {
                        if (showErrors)
                            MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"),
                                ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        return false;
                    }
                }
                return true;
            }
            // The array and complex checks do not exclude each other, so an object that is both is
            // walked both ways.
            if (obj is IObjectInstanceArray)
            {
                for (int objectArrayIndex = 0;
                    objectArrayIndex < (obj as IObjectInstanceArray).Count;
                    objectArrayIndex++)
                {
                    var isValid = ValidateSensorText(panel, (obj as IObjectInstanceArray)[objectArrayIndex], showErrors);
                    if (!isValid) return false;
                }
            }

            // Descendents is walked here as well, so nested texts are reached whatever their
            // depth.
            if (obj.IsComplex)
            {
                foreach (IObjectInstance child in obj.Descendents)
                {
                    var isValid = ValidateSensorText(panel, child, showErrors);
                    if (!isValid) return false;
                }
            }

            return true;  
        }
    }
}
