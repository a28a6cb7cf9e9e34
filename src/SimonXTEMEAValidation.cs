/*
 * Validates edits to one panel type's settings and sets which of those settings a user may see,
 * edit or upload. Validate routes each edited setting by its full name. Access codes are checked
 * for clashes with every other code and for the required code length, sensor IDs go to
 * IsSensorValid, and anything else goes to VerifyRanges. ValidateAccount and LimitPropertyAccess
 * look up panel entries by name or ID string and set their Security scopes to NONE. Errors appear
 * as modal message boxes only when the caller passes showErrors as true.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using EDUIRes;

namespace Validation
{
	static partial class SimonXTEMEAValidation
	{
		/// <summary>
		/// The identifier is a constant string, so every call returns the same value.
		/// </summary>
		public static string PanelTypeID
		{
			get { return "51"; }
		}

		/// <summary>
		/// Codes and sensor IDs are checked for clashes; every other setting goes to VerifyRanges,
		/// which corrects the related settings in place, and is accepted.
		/// </summary>
		public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			// Names are matched exactly, so only regular code slots 0 to 7 and the listed specific
			// codes reach the code checks; a regular code with any other index falls through to
			// the later tests.
			switch (obj.FullObjectName)
			{
				case "SimonXTEMEA.RegularCodes(0).UserCodeCode":
				case "SimonXTEMEA.RegularCodes(1).UserCodeCode":
				case "SimonXTEMEA.RegularCodes(2).UserCodeCode":
				case "SimonXTEMEA.RegularCodes(3).UserCodeCode":
				case "SimonXTEMEA.RegularCodes(4).UserCodeCode":
				case "SimonXTEMEA.RegularCodes(5).UserCodeCode":
				case "SimonXTEMEA.RegularCodes(6).UserCodeCode":
				case "SimonXTEMEA.RegularCodes(7).UserCodeCode":
				case "SimonXTEMEA.SpecificCodes.PanicCode":
				case "SimonXTEMEA.SpecificCodes.SystemMasterCode":
					return IsCodeValid(obj, panel, showErrors);
				case "SimonXTEMEA.SpecificCodes.DealerCode":
				case "SimonXTEMEA.SpecificCodes.InstallerCode":
					return AreSpecialCodesValid(obj, panel, showErrors);
			}
			// Sensor IDs are matched by prefix and suffix, so any index works, for example
			// "SimonXTEMEA.Sensors(12).SensorID". This test runs only when the switch found no
			// match.
			if (obj.FullObjectName.StartsWith("SimonXTEMEA.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
				return IsSensorValid(obj, panel, showErrors);
			// This line runs only for settings that are neither codes nor sensor IDs. Nothing from
			// VerifyRanges feeds the result, so such settings are never rejected here.
			VerifyRanges(obj, panel);
			return true;
		}

		public static void ValidateAccount(IPanelAccount panelAccount)
		{
            IObjectInstance objInstance = null;

            // The PanelVersion entry is used without a null check, so it must exist in the panel.
            // It is made non-uploadable on every call, whichever branch follows.
            objInstance = panelAccount.Panel.PanelDetails["SimonXTEMEA.PanelVersion"];
            objInstance.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // Any open-early result other than SUCCESS or NOMATCH hides the listed entries
            // completely, so they are neither viewable nor editable. Entries the panel does not
            // contain are skipped.
            if (panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.SUCCESS && panelAccount.OemResult != OpenEarly.OPEN_EARLY_RESULT.NOMATCH)
            {
                String[] items =
                {
                    "51.110",
                    "51.20049.111",
                    "51.113",
                    "SimonXTEMEA.Phones.DownloaderPhone",
                    "SimonXTEMEA.CSPhones(0).CSPhoneNumber",
                    "SimonXTEMEA.CSPhones(1).CSPhoneNumber",
                    "SimonXTEMEA.CSPhones(2).CSPhoneNumber",
                    "SimonXTEMEA.CSPhones(3).CSPhoneNumber",
                    "SimonXTEMEA.ReportingChannels.PhoneMod1",
                    "SimonXTEMEA.ReportingChannels.PhoneMod2",
                    "SimonXTEMEA.ReportingChannels.PhoneMod3",
                    "SimonXTEMEA.ReportingChannels.PhoneMod4",
                    "SimonXTEMEA.PhoneLock"
                };

                foreach (String s in items)
                {
                    objInstance = panelAccount.Panel.PanelDetails[s];
                    if (objInstance != null)
                    {
                        objInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                        objInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else if (panelAccount.PanelContacted) // User has authority over the panel, but still connecting on, therefore mark as read-only.
            {
                // In this branch only the three ID-keyed entries are locked, and they stay
                // viewable. The phone entries from the first branch are left as they are. When the
                // panel has not been contacted, nothing here changes.
                String[] items =
                {
                    "51.110",
                    "51.20049.111",
                    "51.113"
                };

                foreach (String s in items)
                {
                    objInstance = panelAccount.Panel.PanelDetails[s];
                    if (objInstance != null)
                    {
                        objInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
        }

        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance objInstance = null;
            // Only a null panel is guarded; oUserRights is enumerated as given.
            if (panelDetails == null)
            {
                return;
            }

            ArrayList oSecureItems = new ArrayList();

            foreach (IUserRight userRight in oUserRights)
            {
                // Each right with ID 71 hides the downloader, dealer and installer codes. The list
                // is cleared before it is refilled, so several matching rights reapply the same
                // three settings instead of growing the list.
                if (userRight.ID == 71)
                {
                    oSecureItems.Clear();
                    oSecureItems.Add("SimonXTEMEA.DownloaderCode");
                    oSecureItems.Add("SimonXTEMEA.SpecificCodes.DealerCode");
                    oSecureItems.Add("SimonXTEMEA.SpecificCodes.InstallerCode");

                    foreach (string items in oSecureItems)
                    {
                        objInstance = panelDetails[items];
                        if (objInstance != null)
                        {
                            objInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
                            objInstance.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }

        private static void ShowErrorMessage(String text)
        {
            // The box is modal, with an OK button and the Hand icon. Its caption comes from the
            // VALIDATION_INVALIDVALUE resource and its body from the caller.
            System.Windows.Forms.MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance codeObject;

            // The list holds every code in the panel, including obj itself; the ID comparison
            // below excludes obj.
            var lstCodes = new List<String>
            {
                { "SimonXTEMEA.SpecificCodes.InstallerCode" },
                { "SimonXTEMEA.SpecificCodes.DealerCode" },
                { "SimonXTEMEA.RegularCodes(0).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(1).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(2).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(3).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(4).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(5).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(6).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(7).UserCodeCode" },
                { "SimonXTEMEA.SpecificCodes.PanicCode" },
                { "SimonXTEMEA.SpecificCodes.SystemMasterCode" }
            };

            foreach (var item in lstCodes)
            {
                codeObject = panel[item];
                // The entry whose FullObjectID equals obj's is skipped, so a code is never
                // reported as clashing with itself. Every entry in the list must resolve in the
                // panel, because codeObject is dereferenced without a null check.
                if ((obj.FullObjectID != codeObject.FullObjectID) && CommonValidation.StringValuesEqual(obj, codeObject))
                {
                    if (showErrors)
                    {
                        // The message names both clashing settings. Validation stops at the first
                        // clash, so codes later in the list are not checked.
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, codeObject.FullName));
                    }
                    return false;
                }
            }
            // Ensure Access Code Length is valid
            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                }
                return false;
            }

            return true;
        }

        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance codeObject;

            // The list matches IsCodeValid's, but the dealer and installer codes are compared with
            // each other under a looser rule.
            var lstCodes = new List<string>
            {
                { "SimonXTEMEA.SpecificCodes.InstallerCode" },
                { "SimonXTEMEA.SpecificCodes.DealerCode" },
                { "SimonXTEMEA.RegularCodes(0).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(1).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(2).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(3).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(4).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(5).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(6).UserCodeCode" },
                { "SimonXTEMEA.RegularCodes(7).UserCodeCode" },
                { "SimonXTEMEA.SpecificCodes.PanicCode" },
                { "SimonXTEMEA.SpecificCodes.SystemMasterCode" }
            };

            foreach (var item in lstCodes)
            {
                codeObject = panel[item];
                // When codeObject is the other special code, equal values count as a clash only if
                // that code holds something other than "4321" or an empty string. For example,
                // dealer and installer both set to "4321" pass, while both set to "9876" fail.
                if ((obj.FullObjectName != codeObject.FullObjectName) && ((codeObject.FullObjectName == "SimonXTEMEA.SpecificCodes.DealerCode") | (codeObject.FullObjectName == "SimonXTEMEA.SpecificCodes.InstallerCode")))
                {
                    if (CommonValidation.StringValuesEqual(obj, codeObject) && (Convert.ToString(codeObject.Value) != "4321" && Convert.ToString(codeObject.Value) != ""))
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, codeObject.FullName));
                        }
                        return false;
                    }
                }
                else if ((obj.FullObjectID != codeObject.FullObjectID) && CommonValidation.StringValuesEqual(obj, codeObject))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, codeObject.FullName));
                    }
                    return false;
                }
            }
            // Ensure Access Code Length is valid
            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                }
                return false;
            }

            return true;
        }

        private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            // The AccessCodeLength entry is used without a null check, so it must exist in the
            // panel.
            IObjectInstance codeLength = paneldetails["SimonXTEMEA.SpecificCodes.AccessCodeLength"];
            string code;

            // A null code value is accepted before the length setting's value is examined.
            if (obj.Value == null)
            {
                return true;
            }
            else
            {
                code = obj.Value.ToString();
            }

            // If the length setting is not numeric, the check is skipped and a code of any length
            // passes.
            if (CommonValidation.IsNumeric(codeLength.Value))
            {
                int requiredLength = Convert.ToInt32(codeLength.Value);

                // Empty codes pass, so a code slot can be cleared. With AccessCodeLength 4, "1234"
                // and "" pass, while "123" and "12345" fail.
                if (code.Length != requiredLength && code.Length > 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
