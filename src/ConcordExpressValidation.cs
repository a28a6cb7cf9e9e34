/*
 * Checks edited panel values for uniqueness against related entries, and narrows which panel
 * entries a user may view, edit, upload or persist. Validate routes an object by its full name to
 * one check. The four fixed security codes and the regular user codes are compared against each
 * other. Bus device IDs are compared with other bus device IDs, and sensor IDs with other sensor
 * IDs. A clash shows a message box when showErrors is true. ValidateAccount and
 * LimitPropertyAccess only change Security scopes of entries looked up by name. The class holds no
 * fields, so calls share no state.
 */
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using System;
using System.Collections;
using System.Windows.Forms;

namespace Validation
{
    internal class ConcordExpressValidation
    {
        /// <summary>
        /// The private constructor stops callers creating instances; every member is reached
        /// statically.
        /// </summary>
        private ConcordExpressValidation()
        {
        }

        /// <summary>
        /// The panel type these rules belong to, returned as a fixed string.
        /// </summary>
        public static string PanelTypeID
        {
            get { return "2"; }
        }

        /// <summary>
        /// Returns false on the first clash a check finds, and true when the value passes or no
        /// rule matches obj. The prefix and suffix tests accept any array index, so
        /// "ConcordExpress.BusDevices(3).BusDevID" with a parent under BusDevices goes to
        /// IsBusDeviceValid. The four fixed code names are tested first, by exact match.
        /// </summary>
        public static bool Validate(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            string objectFullName = obj.FullObjectName;

            if (objectFullName == "ConcordExpress.GlobalSecurity.InstallerCode" ||
                objectFullName == "ConcordExpress.GlobalSecurity.DealerCode" ||
                objectFullName == "ConcordExpress.PartitionSecurity.DuressCode" ||
                objectFullName == "ConcordExpress.SystemMasterCode.SystemMasterCodeCode")
            {
                // A fixed code must differ from the other fixed codes and from every regular user
                // code.
                return IsCodeValid(obj, panel, showErrors);
            }
            else if (obj.Parent != null &&
                obj.Parent.FullObjectName.StartsWith("ConcordExpress.RegularCodes(") &&
                obj.FullObjectName.StartsWith("ConcordExpress.RegularCodes(") &&
                obj.FullObjectName.EndsWith(").UserCode"))
            {
                // The parent must also lie inside the RegularCodes array, so a name ending in
                // UserCode is not enough on its own.
                return IsRegularUserCodeValid(obj, panel, showErrors);
            }
            else if (obj.Parent != null &&
                obj.Parent.FullObjectName.StartsWith("ConcordExpress.BusDevices(") &&
                obj.FullObjectName.StartsWith("ConcordExpress.BusDevices(") &&
                obj.FullObjectName.EndsWith(").BusDevID"))
            {
                return IsBusDeviceValid(obj, panel, showErrors);
            }
            else if (obj != null &&
                obj.FullObjectName.StartsWith("ConcordExpress.Sensors(") &&
                obj.FullObjectName.EndsWith(").SensorID"))
            {
                return IsSensorValid(obj, panel, showErrors);
            }

            // Objects that match no rule pass without any check.
            return true;
        }

        /// <summary>
        /// Always removes PanelVersion from upload scope; what follows depends on OemResult. A
        /// result other than SUCCESS or NOMATCH hides and locks a list of dialer, code, account and
        /// reporting entries. With SUCCESS or NOMATCH, and only once the panel has been contacted,
        /// three entries become read-only.
        /// </summary>
        public static void ValidateAccount(EDUIWorkflowInterfaces.IPanelAccount panelAccount)
        {
            PanelDefinition.IObjectInstance oInstance = null;

            // this should never be seen by the Service and should not be uploadable via a panel Download.
            oInstance = panelAccount.Panel.PanelDetails["ConcordExpress.PanelVersion"];
            oInstance.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // Both SUCCESS and NOMATCH lead to the lighter branch below; every other result takes
            // this stricter one.
            if ((panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS) && (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH))
            {
                // Each name is looked up on its own and null results are skipped, so the list may
                // name entries that a given panel does not have.
                string[] arrComponentIDs = new string[] {
                    "ConcordExpress.DownloaderPhone",
                    "ConcordExpress.GlobalSecurity.DownloaderCode",
                    "ConcordExpress.GlobalSecurity.DealerCode",
                    "ConcordExpress.PartitionSecurity.AccountNumber",
                    "2.",
                    "ConcordExpress.CSPhones(0).CSPhoneNumber",
                    "ConcordExpress.CSPhones(0).CSPhoneHighLevelReports",
                    "ConcordExpress.CSPhones(0).CSPhoneLowLevelReports",
                    "ConcordExpress.CSPhones(0).CSPhoneOpenCloseReports",
                    "ConcordExpress.CSPhones(0).CSPhoneBackup",
                    "ConcordExpress.CSPhones(0).CSPhoneReportingFormat",
                    "ConcordExpress.CSPhones(1).CSPhoneNumber",
                    "ConcordExpress.CSPhones(1).CSPhoneHighLevelReports",
                    "ConcordExpress.CSPhones(1).CSPhoneLowLevelReports",
                    "ConcordExpress.CSPhones(1).CSPhoneOpenCloseReports",
                    "ConcordExpress.CSPhones(1).CSPhoneBackup",
                    "ConcordExpress.CSPhones(1).CSPhoneReportingFormat",
                    "ConcordExpress.PagerPhones(0).PagerPhoneNumber",
                    "ConcordExpress.PagerPhones(0).PagerPhoneHighLevelReports",
                    "ConcordExpress.PagerPhones(0).PagerPhoneLowLevelReports",
                    "ConcordExpress.PagerPhones(0).PagerPhoneOpenCloseReports",
                    "ConcordExpress.PagerPhones(0).PagerPhoneLatchkeyReports",
                    "ConcordExpress.PagerPhones(0).PagerPhoneStreamlining",
                    "ConcordExpress.PagerPhones(1).PagerPhoneNumber",
                    "ConcordExpress.PagerPhones(1).PagerPhoneHighLevelReports",
                    "ConcordExpress.PagerPhones(1).PagerPhoneLowLevelReports",
                    "ConcordExpress.PagerPhones(1).PagerPhoneOpenCloseReports",
                    "ConcordExpress.PagerPhones(1).PagerPhoneLatchkeyReports",
                    "ConcordExpress.PagerPhones(1).PagerPhoneStreamlining",
                    "ConcordExpress.PagerPhones(2).PagerPhoneNumber",
                    "ConcordExpress.PagerPhones(2).PagerPhoneHighLevelReports",
                    "ConcordExpress.PagerPhones(2).PagerPhoneLowLevelReports",
                    "ConcordExpress.PagerPhones(2).PagerPhoneOpenCloseReports",
                    "ConcordExpress.PagerPhones(2).PagerPhoneLatchkeyReports",
                    "ConcordExpress.PagerPhones(2).PagerPhoneStreamlining"
                };

                for (int iCounter = 0; iCounter < arrComponentIDs.Length; iCounter++)
                {
                    oInstance = panelAccount.Panel.PanelDetails[arrComponentIDs[iCounter]];

                    if (oInstance != null)
                    {
                        // Clearing both scopes means the entry is neither shown nor changeable.
                        // Uploadable is left as it was.
                        oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                        oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else
            {
                // When the panel has not been contacted, this branch changes nothing.
                if (panelAccount.PanelContacted)
                {
                    // These entries stay viewable; only editing is removed.
                    string[] arrComponentIDs = new string[] {
                        "2.20200.20035",
                        "2.20200.20037",
                        "2.20039.20040"
                    };

                    for (int iCounter = 0; iCounter < arrComponentIDs.Length; iCounter++)
                    {
                        oInstance = panelAccount.Panel.PanelDetails[arrComponentIDs[iCounter]];

                        if (oInstance != null)
                        {
                            oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies two separate rules: a snap card setting that hides output options, and a user
        /// right that hides installer-level codes. A null panel returns with no change. oUserRights
        /// is enumerated directly, so it must not be null.
        /// </summary>
        public static void LimitPropertyAccess(PanelDefinition.IPanelInstance panelDetails, IUserRights oUserRights)
        {
            PanelDefinition.IObjectInstance oInstance = null;

            if (panelDetails == null)
            {
                return;
            }

            // The list is reused. It first holds the snap card entries, then is cleared and
            // refilled for the code entries.
            ArrayList arrComponentList = new ArrayList();

            // When the Snap Card Type is 8, the Output Options are hidden.
            oInstance = panelDetails["ConcordExpress.SnapCard.SnapCardType"];

            if (oInstance != null)
            {
                // The cast unboxes, so Value must hold a byte; any other boxed type throws
                // InvalidCastException.
                if ((byte)oInstance.Value == 8)
                {
                    arrComponentList.Add("ConcordExpress.SnapCard.SnapcardOutputOptions(2)");
                    arrComponentList.Add("ConcordExpress.SnapCard.SnapcardOutputOptions(3)");
                }
            }

            // When the snap card type is not 8 the list is empty and this loop does nothing. Snap
            // card entries also lose Persistable, which the code entries below keep.
            foreach (string strComponentID in arrComponentList)
            {
                oInstance = panelDetails[strComponentID];

                if (oInstance != null)
                {
                    oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                    oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    oInstance.Security.Persistable = COMPONENT_SCOPE.NONE;
                }
            }

            // Every right with ID 71 repeats the same work. The list is cleared each time and the
            // scopes are set to the same values, so duplicate rights give the same result.
            foreach (EDUIWorkflowInterfaces.IUserRight iUserRight in oUserRights)
            {
                if (iUserRight.ID == 71)  // Lock Install Codes.
                {
                    // Clearing drops the snap card names already handled above, so they are not
                    // processed again.
                    arrComponentList.Clear();
                    arrComponentList.Add("ConcordExpress.GlobalSecurity.DownloaderCode");
                    arrComponentList.Add("ConcordExpress.GlobalSecurity.InstallerCode");
                    arrComponentList.Add("ConcordExpress.GlobalSecurity.DealerCode");

                    for (int iCounter = 0; iCounter < arrComponentList.Count; iCounter++)
                    {
                        oInstance = panelDetails[(string)arrComponentList[iCounter]];

                        if (oInstance != null)
                        {
                            oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                            oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }

        // Called when this value cannot be validated
        private static void ShowErrorMessage(string text)
        {
            // The dialog title comes from a resource string. MessageBox.Show is modal, so
            // validation waits until the user presses OK.
            MessageBox.Show(text, EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Compares obj with every regular user code and returns false at the first equal value.
        /// The count comes from the array object; if that is missing or not an array, the count is
        /// 0 and the method returns true. Index i builds the name by replacing "()", so i = 2 gives
        /// "ConcordExpress.RegularCodes(2).UserCode".
        /// </summary>
        private static bool IsUniqueFromUserCodes(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            int iUserCodesObjCount = 0;
            PanelDefinition.IObjectInstance oUserCodeInstance = panel["ConcordExpress.RegularCodes()"];

            if (oUserCodeInstance != null)
            {
                if (oUserCodeInstance.IsArray)
                {
                    iUserCodesObjCount = oUserCodeInstance.ObjectCount;
                }
            }

            for (int iCounter = 0; iCounter < iUserCodesObjCount; iCounter++)
            {
                // For an object named "Code" the message uses the parent's name so it names the
                // owning entry; this gives the same result on every pass.
                string strFriendlyName = obj.Name;

                if (obj.Name == "Code")
                {
                    strFriendlyName = obj.Parent.Name;
                }

                string strCodeID = "ConcordExpress.RegularCodes().UserCode";
                oUserCodeInstance = panel[strCodeID.Replace("()", "(" + iCounter + ")")];

                // Comparing FullObjectID skips obj itself, so a user code never clashes with its
                // own value.
                if ((obj.FullObjectID != oUserCodeInstance.FullObjectID) && (CommonValidation.StringValuesEqual(obj, oUserCodeInstance)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), strFriendlyName, oUserCodeInstance.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Compares obj with the four fixed codes, skipping itself by FullObjectID, and then hands
        /// over to IsUniqueFromUserCodes. A fixed code passes only if it differs from the other
        /// three fixed codes and from every user code.
        /// </summary>
        private static bool IsCodeValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            PanelDefinition.IObjectInstance oCode;

            string[] arrComponentIDs = new string[] {
                "ConcordExpress.GlobalSecurity.InstallerCode",
                "ConcordExpress.GlobalSecurity.DealerCode",
                "ConcordExpress.PartitionSecurity.DuressCode",
                "ConcordExpress.SystemMasterCode.SystemMasterCodeCode"
            };

            for (int iCounter = 0; iCounter < arrComponentIDs.Length; iCounter++)
            {
                string compName = string.Empty;

                string strFriendlyName = string.Empty;

                if (obj.Name == "Code")
                {
                    strFriendlyName = obj.Parent.Name;
                }
                else
                {
                    strFriendlyName = obj.Name;
                }

                // The result is dereferenced without a null test, so all four fixed code entries
                // must exist in the panel.
                oCode = panel[arrComponentIDs[iCounter]];

                if (oCode.Name == "Code")
                {
                    compName = oCode.Parent.Name;
                }
                else
                {
                    compName = oCode.Name;
                }

                if (obj.FullObjectID != oCode.FullObjectID && CommonValidation.StringValuesEqual(obj, oCode))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), strFriendlyName, compName));
                    }
                    return false;
                }
            }

            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }

        /// <summary>
        /// First compares obj with the other user codes. It then calls IsCodeValid, which checks
        /// the four fixed codes and, through IsUniqueFromUserCodes, walks the user codes once more.
        /// </summary>
        private static bool IsRegularUserCodeValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            PanelDefinition.IObjectInstance oUserCode;

            int iUserCodesObjCount = 0;

            oUserCode = panel["ConcordExpress.RegularCodes()"];

            if (oUserCode != null)
            {
                if (oUserCode.IsArray)
                {
                    iUserCodesObjCount = oUserCode.ObjectCount;
                }
            }

            for (int iCounter = 0; iCounter < iUserCodesObjCount; iCounter++)
            {
                string strCodeID = "ConcordExpress.RegularCodes().UserCode";

                oUserCode = panel[strCodeID.Replace("()", "(" + iCounter + ")")];

                if (obj.FullObjectID != oUserCode.FullObjectID && CommonValidation.StringValuesEqual(obj, oUserCode))
                {
                    if (showErrors)
                    {
                        // Parent names are used because UserCode sits inside a RegularCodes
                        // element, and the parent is what the user recognises.
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oUserCode.Parent.Name));
                    }
                    return false;
                }
            }

            return IsCodeValid(obj, panel, showErrors);
        }

        /// <summary>
        /// Same walk as the user-code check, over BusDevices(i).BusDevID. It passes true as the
        /// third argument to StringValuesEqual, which the code checks do not. An absent or
        /// non-array BusDevices entry gives a count of 0, so the method returns true.
        /// </summary>
        private static bool IsBusDeviceValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            int iBusDevicesObjCount = 0;
            PanelDefinition.IObjectInstance oBusDeviceID = panel["ConcordExpress.BusDevices()"];

            if (oBusDeviceID != null)
            {
                if (oBusDeviceID.IsArray)
                {
                    iBusDevicesObjCount = oBusDeviceID.ObjectCount;
                }
            }

            for (int iCounter = 0; iCounter < iBusDevicesObjCount; iCounter++)
            {
                string strID = "ConcordExpress.BusDevices().BusDevID";
                oBusDeviceID = panel[strID.Replace("()", "(" + iCounter + ")")];

                // Verify that this object isn't itself.
                if (obj.FullObjectID != oBusDeviceID.FullObjectID && CommonValidation.StringValuesEqual(obj, oBusDeviceID, true))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oBusDeviceID.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Besides the uniqueness test, this marks each sensor it visits through its child "20196":
        /// true when the ID text is longer than 11 characters, false otherwise. It also counts the
        /// long IDs. The loop stops at the first clash or overflow, so later sensors keep the flags
        /// they had before.
        /// </summary>
        private static bool IsSensorValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            int iSensorsObjCount = 0;
            int iEncryptedSensorCount = 0;
            PanelDefinition.IObjectInstance oSensorID = panel["ConcordExpress.Sensors()"];

            if (oSensorID != null)
            {
                if (oSensorID.IsArray)
                {
                    iSensorsObjCount = oSensorID.ObjectCount;
                }
            }

            for (int iCounter = 0; iCounter < iSensorsObjCount; iCounter++)
            {
                string strID = "ConcordExpress.Sensors().SensorID";
                oSensorID = panel[strID.Replace("()", "(" + iCounter + ")")];

                if (obj.FullObjectID != oSensorID.FullObjectID && CommonValidation.StringValuesEqual(obj, oSensorID, true))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oSensorID.Parent.Name));
                    }
                    return false;
                }

                // A 12-character ID counts and sets the flag, while an 11-character one does not.
                // A null Value takes the else branch, which clears the flag.
                if (oSensorID.Value != null && Convert.ToString(oSensorID.Value).Length > 11)
                {
                    // As this sensor can be sent encrypted, it's counted to the total.
                    oSensorID.Parent.Children["20196"].Value = true;
                    iEncryptedSensorCount += 1;

                    // Up to 16 long IDs are allowed; the 17th makes validation fail.
                    if (iEncryptedSensorCount > 16)
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("ENCRYPTED_SENSORS")));
                        }
                        return false;
                    }
                }
                else
                {
                    oSensorID.Parent.Children["20196"].Value = false;
                }
            }

            // Reached only when no sensor clashed and no more than 16 had long IDs.
            return true;
        }
    }

}
