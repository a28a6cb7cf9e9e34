/*
 * Validates one panel type's settings and limits which of them a user can see or change. Validate
 * sends each edited setting, by its full name, to one of three checks. User, panic and master
 * codes must not equal any other code. Dealer and installer codes get a looser clash rule, and
 * every other setting goes to VerifyRanges. ValidateAccount stores the parsed panel revision in
 * Revision, hides or locks settings by connection result and revision, then range-checks a few
 * settings. LimitPropertyAccess hides code settings from users holding one right, and error boxes
 * appear only when the caller passes showErrors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EDUIWorkflowInterfaces;
using System.Windows.Forms;
using PanelDefinition;

namespace Validation
{
    partial class Simon3xValidation
    {
        /// <summary>
        /// Fixed type identifier string for this class, the same on every call.
        /// </summary>
        public static string PanelTypeID
        {
            get { return "90"; }
        }

        /// <summary>
        /// Codes are checked for clashes and length; every other setting goes to VerifyRanges,
        /// which rejects a value the panel revision cannot take.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Matching is by exact full name, so any other name, including a regular code with an
            // index above 4, falls through to VerifyRanges.
            switch (obj.FullObjectName)
            {
                case "Simon3x.RegularCodes(0).UserCodeCode":
                case "Simon3x.RegularCodes(1).UserCodeCode":
                case "Simon3x.RegularCodes(2).UserCodeCode":
                case "Simon3x.RegularCodes(3).UserCodeCode":
                case "Simon3x.RegularCodes(4).UserCodeCode":
                case "Simon3x.SpecificCodes.PanicCode":
                case "Simon3x.SpecificCodes.SystemMasterCode":
                    return IsCodeValid(obj, panel, showErrors);
                case "Simon3x.DealerCode":
                case "Simon3x.InstallerCode":
                    return AreSpecialCodesValid(obj, panel, showErrors);
            }
            return VerifyRanges(obj, panel);
        }

        /// <summary>
        /// Works in three passes: hiding by connection result, hiding by revision, then range
        /// checks.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance obj = null;

            // The version setting is marked not uploadable before any branch, whatever the
            // connection result.
            obj = panelAccount.Panel.PanelDetails["Simon3x.PanelVersion"];
            obj.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // Revision is class-wide state, assigned before the revision gates below and before
            // the VerifyRanges calls at the end of this method.
            Revision = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);

            // Any early-connection result other than SUCCESS or NOMATCH counts as no contact, and
            // the listed settings become both invisible and read-only. With SUCCESS or NOMATCH the
            // second branch runs only if PanelContacted is true, and otherwise neither branch
            // changes anything.
            if (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS && panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH)
            {
                // The panel wasn't contacted so we want to remove some
                // properties that can't be uploaded
                string[] toHide =
                {
                    "90.110",
                    "90.111",
                    "90.66",
                    "Simon3x.Phones.DownloaderPhone",
                    "Simon3x.CSPhones(0).CSPhoneNumber",
                    "Simon3x.CSPhones(1).CSPhoneNumber",
                    "Simon3x.ReportingChannels.PhoneMod1",
                    "Simon3x.ReportingChannels.PhoneMod2",
                    "Simon3x.PhoneLock",
                    "Simon3x.CustomDefault"
                };
                // A lookup that yields null is skipped, so the list may name settings this panel
                // does not have.
                foreach (string st in toHide)
                {
                    obj = panelAccount.Panel.PanelDetails[st];
                    if (obj != null)
                    {
                        obj.Security.Viewable = COMPONENT_SCOPE.NONE;
                        obj.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else if (panelAccount.PanelContacted)
            {
                // The panel was contacted so remove properties
                // that can't be modified
                string[] toHide =
                {
                    "90.110",
                    "90.111",
                    "90.66"
                };
                // Only editing is removed here, so these three settings stay visible but
                // read-only.
                foreach (string st in toHide)
                {
                    obj = panelAccount.Panel.PanelDetails[st];
                    if (obj != null)
                    {
                        obj.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }

            // The gates nest, so each older tier adds to the list built by the newer ones.
            // Example: revision 3.4 is below 4.0 and 3.6 but not 3.3, so 11 + 4 = 15 settings are
            // hidden, and revision 3.1 passes every gate and hides all 19. Version.CompareTo
            // compares major, then minor, then build, with an unset build ranking lower, so 3.6.0
            // is not below new Version(3, 6).
            if (Revision.CompareTo(new Version(4, 0)) < 0)
            {
                List<string> toHide = new List<string>();
                toHide.Add("Simon3x.Siren2WayRFTPVoice");
                toHide.Add("Simon3x.CustomDefault");
                toHide.Add("Simon3x.SerialProtocol");
                toHide.Add("Simon3x.ReportingChannels.CommChannel1Reports");
                toHide.Add("Simon3x.ReportingChannels.CommChannel2Reports");
                toHide.Add("Simon3x.ReportingChannels.CommChannel3Reports");
                toHide.Add("Simon3x.ReportingChannels.DTIM1Reports");
                toHide.Add("Simon3x.ReportingChannels.DTIM2Reports");
                toHide.Add("Simon3x.RearmTimer");
                toHide.Add("Simon3x.HWIN1Output");
                toHide.Add("Simon3x.HWIN2Output");
                if (Revision.CompareTo(new Version(3, 6)) < 0)
                {
                    toHide.Add("Simon3x.X10RFLightControl");
                    toHide.Add("Simon3x.EuropeanCompliance");
                    toHide.Add("Simon3x.Timer4HourSmokeSupervision");
                    toHide.Add("Simon3x.ReportingOptions.FireAlarmVerify");
                    if (Revision.CompareTo(new Version(3, 3)) < 0)
                    {
                        toHide.Add("Simon3x.HeatingSetpoint");
                        toHide.Add("Simon3x.CoolingSetpoint");
                        if (Revision.CompareTo(new Version(3, 2)) < 0)
                        {
                            toHide.Add("Simon3x.PanelTamperAlarm");
                            toHide.Add("Simon3x.AlarmReportVerification");
                        }
                    }
                }
                // Only visibility is changed here; any Editable scope set by the earlier branches
                // is left as it was.
                foreach (string st in toHide)
                {
                    obj = panelAccount.Panel.PanelDetails[st];
                    if (obj != null)
                    {
                        obj.Security.Viewable = COMPONENT_SCOPE.NONE;
                    }
                }
            }

            // These are new and don't have defaults.... check their range on the initial
            // add...
            string[] InitialRangeCheck =
            {
                    "Simon3x.RFTxTimeout",
                    "Simon3x.ReportingChannels.PhoneMod1",
                    "Simon3x.ReportingChannels.PhoneMod2",
                    "Simon3x.ReportingChannels.PhoneMod3",
                    "Simon3x.AlarmCancel",
                    "Simon3x.RingHangRing"
            };
            // Each setting goes to VerifyRanges with a null panel, and the returned bool is not
            // used, so any effect comes from VerifyRanges itself.
            foreach (string st in InitialRangeCheck)
            {
                obj = panelAccount.Panel.PanelDetails[st];
                if (obj != null)
                {
                    VerifyRanges(obj, null);
                }
            }
        }

        /// <summary>
        /// Hides four code-related settings from both view and edit when the user holds a right
        /// whose ID is 71, and returns at once when panelDetails is null.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance obj = null;

            if (panelDetails == null)
            {
                return;
            }

            // Limit security access to properties if Installer rights exist
            ArrayList arrObjects = new ArrayList();

            // A null oUserRights throws here, because only panelDetails is checked for null.
            foreach (IUserRight userRight in oUserRights)
            {
                // The list is cleared and rebuilt for each matching right, so a duplicate right
                // just repeats the same hiding.
                if (userRight.ID == 71)
                {
                    arrObjects.Clear();
                    arrObjects.Add("Simon3x.DownloaderCode");
                    arrObjects.Add("Simon3x.DealerCode");
                    arrObjects.Add("Simon3x.InstallerCode");
                    arrObjects.Add("Simon3x.TouchpadID");
                    for (int i = 0; i < arrObjects.Count; i++)
                    {
                        obj = panelDetails[(string)arrObjects[i]];
                        if (obj != null)
                        {
                            obj.Security.Viewable = COMPONENT_SCOPE.NONE;
                            obj.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal box with one OK button and an error icon, titled by the
        /// VALIDATION_INVALIDVALUE resource string.
        /// </summary>
        static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Verifies that a code is not same as other codes and code length is 
        /// valid.
        /// </summary>
        /// <returns>
        /// True if code is valid, 
        /// false if code is not valid.
        /// </returns>
        static Boolean IsCodeValid(IObjectInstance obj, IPanelInstance panel, Boolean showErrors)
        {
            IObjectInstance compObj = null;

            string[] codes =
                {
                    "Simon3x.InstallerCode",
                    "Simon3x.DealerCode",
                    "Simon3x.RegularCodes(0).UserCodeCode",
                    "Simon3x.RegularCodes(1).UserCodeCode",
                    "Simon3x.RegularCodes(2).UserCodeCode",
                    "Simon3x.RegularCodes(3).UserCodeCode",
                    "Simon3x.RegularCodes(4).UserCodeCode",
                    "Simon3x.SpecificCodes.PanicCode",
                    "Simon3x.SpecificCodes.SystemMasterCode"
                };

            // All nine codes are looked up, obj's own entry included, which the FullObjectID test
            // skips. The first match that StringValuesEqual reports ends the check with false.
            // Example: if a regular code and the panic code hold the same value, editing either
            // one fails, and the message names both settings.
            for (int i = 0; i < codes.Length; i++)
            {
                compObj = panel[codes[i]];
                if ((obj.FullObjectID != compObj.FullObjectID) &&
                    CommonValidation.StringValuesEqual(obj, compObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, compObj.FullName));
                    return false;
                }
            }

            // The length test runs only when no clash was found, so a code that both clashes and
            // has the wrong length reports just the clash.
            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                    ShowErrorMessage(EDUIRes.ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Verifies that a code is not same as other codes and code length is 
        /// valid.
        /// </summary>
        /// <returns>
        /// True if code is valid, 
        /// false if code is not valid.
        /// </returns>
        static Boolean AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, Boolean showErrors)
        {
            IObjectInstance compObj = null;

            string[] codes =
                {
                    "Simon3x.InstallerCode",
                    "Simon3x.DealerCode",
                    "Simon3x.RegularCodes(0).UserCodeCode",
                    "Simon3x.RegularCodes(1).UserCodeCode",
                    "Simon3x.RegularCodes(2).UserCodeCode",
                    "Simon3x.RegularCodes(3).UserCodeCode",
                    "Simon3x.RegularCodes(4).UserCodeCode",
                    "Simon3x.SpecificCodes.PanicCode",
                    "Simon3x.SpecificCodes.SystemMasterCode"
                };

            // When the other entry is the dealer or installer code and not obj itself by name, a
            // match counts only if that entry's value is neither "4321" nor empty. Any other entry
            // clashes on any equal value. Example: setting DealerCode to the installer's value
            // fails unless the installer value is "4321" or "", while setting it equal to the
            // panic code always fails.
            for (int i = 0; i < codes.Length; i++)
            {
                compObj = panel[codes[i]];
                if (obj.FullObjectName != compObj.FullObjectName &&
                    ((compObj.FullObjectName == "Simon3x.DealerCode") || (compObj.FullObjectName == "Simon3x.InstallerCode")))
                {
                    if (CommonValidation.StringValuesEqual(obj, compObj) &&
                        (Convert.ToString(compObj.Value) != "4321") &&
                        (Convert.ToString(compObj.Value) != ""))
                    {
                        if (showErrors)
                            ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, compObj.FullName));
                        return false;
                    }
                }
                else if (obj.FullObjectID != compObj.FullObjectID &&
                    CommonValidation.StringValuesEqual(obj, compObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, compObj.FullName));
                    return false;
                }
            }

            // Same length rule as the other codes, so dealer and installer codes must also match
            // the access-code length.
            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                    ShowErrorMessage(EDUIRes.ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                return false;
            }
            return true;
        }


        /// <summary>
        /// Verifies that code length is a valid one according to a user defined
        /// setting.
        /// </summary>
        /// <returns>
        /// True if length is valid, false if not.
        /// </returns>
        private static Boolean IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            // The required length comes from the AccessCodeLength setting. A null value passes, as
            // does any value when that setting is not numeric, and an empty string passes too.
            // Only a non-empty value of the wrong length fails. Example: with length 4, "123" and
            // "12345" fail while "1234" and "" pass.
            IObjectInstance compObj = paneldetails["Simon3x.SpecificCodes.AccessCodeLength"];

            if (obj.Value == null)
            {
                return true;
            }
            string objString = obj.Value.ToString();
            if (CommonValidation.IsNumeric(compObj.Value))
            {
                Int32 num = Convert.ToInt32(compObj.Value);
                if (objString.Length != num)
                {
                    if (objString.Length > 0)
                        return false;
                }
                return true;
            }
            return true;

        }
    }
}
