/*
 * Adjusts the security of Simon3V5 panel fields from the account's open-early result, its contact
 * state and the user's rights. It also checks access codes for two things: that they differ from a
 * fixed set of other code fields, and that their length matches the configured access code length.
 * ValidateAccount and LimitPropertyAccess only change Viewable, Editable or Uploadable scopes on
 * fields. The two code validators stop at the first failing comparison and return false. When
 * asked, they report the failure in a message box through ShowErrorMessage, and both end with
 * IsCodeLengthValid.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using EDUIRes;

namespace Validation
{
    partial class Simon3v5Validation
    {
        /// <summary>
        /// Hides and locks the listed fields unless the open-early result is SUCCESS or NOMATCH. In
        /// those two cases it makes three fields read-only instead, and only once the panel has
        /// been contacted.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance devCodeObj = null;
            devCodeObj = panelAccount.Panel.PanelDetails["Simon3V5.PanelVersion"];
            // This runs before any branch, so the panel version field is made non-uploadable in
            // every case.
            devCodeObj.Security.Uploadable = COMPONENT_SCOPE.NONE;

            if ((panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS) 
                && (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH))
            {
                string[] l_DisabledFields = { "91.110",
                                              "91.111",
                                              "91.66",
                                              "Simon3V5.Phones.DownloaderPhone",
                                              "Simon3V5.CSPhones(0).CSPhoneNumber",
                                              "Simon3V5.CSPhones(1).CSPhoneNumber",
                                              "Simon3V5.ReportingChannels.PhoneMod1",
                                              "Simon3V5.ReportingChannels.PhoneMod2",
                                              "Simon3V5.PhoneLock",
                                              "Simon3V5.CustomDefault"};
                for (int i = 0; i < l_DisabledFields.Length; ++i)
                {
                    devCodeObj = panelAccount.Panel.PanelDetails[l_DisabledFields[i]];
                    // Keys that return null are skipped, so the remaining fields are still
                    // processed.
                    if (devCodeObj != null)
                    {
                        devCodeObj.Security.Viewable = COMPONENT_SCOPE.NONE;
                        devCodeObj.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }

                // Returning here skips the PanelContacted check, which would only change Editable
                // on fields that are already hidden.
                return;
            }

            if (panelAccount.PanelContacted)
            {
                // Only Editable is cleared here, so these values stay visible but cannot be
                // changed.
                string[] l_ReadonlyFields = { "91.110",
                                              "91.111",
                                              "91.66"};
                for (int i = 0; i < l_ReadonlyFields.Length; ++i)
                {
                    devCodeObj = panelAccount.Panel.PanelDetails[l_ReadonlyFields[i]];
                    if (devCodeObj != null)
                        devCodeObj.Security.Editable = COMPONENT_SCOPE.NONE;
                }

            }

            
        }

        /// <summary>
        /// Hides and locks the downloader, dealer and installer code fields and the touchpad ID
        /// field when any right has ID 71. It does nothing for a null panel or when no right
        /// matches.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance devCodeObj = null;

            if (panelDetails is null)
                return;
            ArrayList codeList = new ArrayList();
            foreach (IUserRight oUserRight in oUserRights)
            {
                if (oUserRight.ID == 71)
                {
                    // The list is cleared before it is refilled, so a second right with ID 71
                    // reapplies the same four fields instead of growing the list.
                    codeList.Clear();
                    codeList.Add("Simon3V5.DownloaderCode");
                    codeList.Add("Simon3V5.DealerCode");
                    codeList.Add("Simon3V5.InstallerCode");
                    codeList.Add("Simon3V5.TouchpadID");

                    for (int i = 0; i < codeList.Count; i++)
                    {
                        devCodeObj = panelDetails[(string)codeList[i]];
                        if (devCodeObj != null)
                        {
                            devCodeObj.Security.Viewable = COMPONENT_SCOPE.NONE;
                            devCodeObj.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }



        #region Validation Functions
        /// <summary>
        /// Shows a modal OK dialog with a hand icon, titled with the VALIDATION_INVALIDVALUE
        /// resource string.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Fails when obj's string value equals any other code in the list, checked in list order,
        /// or when its length is wrong. For example, if obj is the dealer code and both it and the
        /// installer code hold "1234", the message names the installer code. With showErrors false,
        /// only the result is returned.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance tempObj = null;
            string[] codeName = { "Simon3V5.InstallerCode", "Simon3V5.DealerCode",
                                  "Simon3V5.RegularCodes(0).UserCodeCode", "Simon3V5.RegularCodes(1).UserCodeCode", "Simon3V5.RegularCodes(2).UserCodeCode",
                                  "Simon3V5.RegularCodes(3).UserCodeCode", "Simon3V5.RegularCodes(4).UserCodeCode", "Simon3V5.SpecificCodes.PanicCode", "Simon3V5.SpecificCodes.SystemMasterCode" };

            for (int index = 0; index < codeName.Length; index++)
            {
                tempObj = panel[codeName[index]];

                // Comparing IDs skips obj itself, so a code is never reported as clashing with
                // itself.
                if (obj.FullObjectID != tempObj.FullObjectID) 
                { 
                    if (CommonValidation.StringValuesEqual(obj, tempObj))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, tempObj.FullName));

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
        /// Works like IsCodeValid except for the dealer and installer codes. A match against either
        /// of them is ignored when that field holds "4321" or is empty. For example, if obj is
        /// "4321" and the installer code is "4321", the installer comparison passes, but the
        /// regular and specific codes are still compared.
        /// </summary>
        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance tempObj = null;
            string[] codeName = { "Simon3V5.InstallerCode", "Simon3V5.DealerCode",
                                  "Simon3V5.RegularCodes(0).UserCodeCode", "Simon3V5.RegularCodes(1).UserCodeCode", "Simon3V5.RegularCodes(2).UserCodeCode",
                                  "Simon3V5.RegularCodes(3).UserCodeCode", "Simon3V5.RegularCodes(4).UserCodeCode", "Simon3V5.SpecificCodes.PanicCode", "Simon3V5.SpecificCodes.SystemMasterCode" };

            for (int index = 0; index < codeName.Length; index++)
            {
                tempObj = panel[codeName[index]];
                // The special rule is chosen by name. When obj is itself the dealer or installer
                // code, comparing it with itself falls to the ID check below and is skipped there.
                if (obj.FullObjectName != tempObj.FullObjectName
                    && (tempObj.FullObjectName == "Simon3V5.DealerCode" | tempObj.FullObjectName == "Simon3V5.InstallerCode"))
                {
                    // 4321 is OK for master code
                    if (CommonValidation.StringValuesEqual(obj, tempObj)
                        && Convert.ToString(tempObj.Value) != "4321" && Convert.ToString(tempObj.Value) != "")
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, tempObj.FullName));

                        return false;
                    }
                }
                else if (obj.FullObjectID != tempObj.FullObjectID)
                {
                    // Every other pair uses the plain equality rule.
                    if (CommonValidation.StringValuesEqual(obj, tempObj))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, tempObj.FullName));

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
        /// Returns false only for a non-empty value whose length differs from a numeric
        /// AccessCodeLength. With a setting of 4, "123" fails, while "1234" and "" pass. A null
        /// value or a non-numeric setting also passes.
        /// </summary>
        private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            // Check the code's length against the access code length.
            IObjectInstance codeLengthobj = paneldetails["Simon3V5.SpecificCodes.AccessCodeLength"];

            if (obj.Value == null)
            {
                return true;
            }
            else
            {
                string codeValue = obj.Value.ToString();
                if (CommonValidation.IsNumeric(codeLengthobj.Value) && Convert.ToInt32(codeLengthobj.Value) != codeValue.Length)
                {
                    // An empty code is not a length error, so a cleared code field passes.
                    if (codeValue.Length > 0)
                        return false;
                }
                return true;
            }
        }
        #endregion

    }
}
