/*
 * Checks edited values on a panel for duplicates against related code or sensor ID properties, and
 * narrows property access through Security scopes. Validate dispatches on the object's full name
 * to one of three private checks. Each check looks up sibling properties through the panel indexer
 * and compares string values with CommonValidation. On the first clash it can show a message box,
 * then returns false. ValidateAccount and LimitPropertyAccess change Viewable, Editable or
 * Uploadable scopes instead of checking values, and the class keeps no state between calls.
 */
using System;
using System.Collections;
using EDUIRes;
using PanelDefinition;
using EDUIWorkflowInterfaces;
using System.Windows.Forms;

namespace Validation
{
    class Simon2Validation
    {
        /// <summary>
        /// The private constructor stops instances being made; every member is static.
        /// </summary>
        private Simon2Validation() { }

        /// <summary>
        /// Constant identifier of the panel type that these rules apply to.
        /// </summary>
        public static string PanelTypeID
        {
            get { return "1"; }
        }

        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // The five indexed codes plus the panic and master codes go to IsCodeValid. Any name
            // not matched here, or by the two tests below, passes with true.
            switch (obj.FullObjectName)
            {
                case "Simon2x.Codes(0)":
                case "Simon2x.Codes(1)":
                case "Simon2x.Codes(2)":
                case "Simon2x.Codes(3)":
                case "Simon2x.Codes(4)":
                case "Simon2x.SpecificCodes.PanicCode":
                case "Simon2x.SpecificCodes.SystemMasterCode":
                    return IsCodeValid(obj, panel, showErrors);
            }
            if ((obj.FullObjectName == "Simon2x.UtilityCode1") || (obj.FullObjectName == "Simon2x.UtilityCode2"))
                return AreSpecialCodesValid(obj, panel, showErrors);
            else if ((obj != null) && obj.FullObjectName.StartsWith("Simon2x.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
                return IsSensorValid(obj, panel, showErrors);
            return true;
        }

        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance property = null;

            // PanelVersion is made not uploadable on every call, whether or not the panel has been
            // contacted.
            property = panelAccount.Panel.PanelDetails["Simon2x.PanelVersion"];
            property.Security.Uploadable = COMPONENT_SCOPE.NONE;
            if (panelAccount.PanelContacted)
            {
                // Only a contacted panel gets these three detail keys made non-editable; keys that
                // PanelDetails does not return are skipped.
                string[] properties = { "1.67", "1.68", "1.40" };
                for (int propertyIndex = 0; propertyIndex < properties.Length; propertyIndex++)
                {
                    property = panelAccount.Panel.PanelDetails[properties[propertyIndex]];
                    if (property != null)
                    {
                        property.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
        }


        public static void LimitPropertyAccess(IPanelInstance panelDetails, EDUIWorkflowInterfaces.IUserRights oUserRights)
        {
            IObjectInstance property = null;

            //If we don't have panel Details don't do anything
            if (panelDetails == null)
            {
                return;
            }

            ArrayList PropertiesToLimit = new ArrayList();

            foreach (IUserRight userRight in oUserRights)
            {
                // A right with this ID rebuilds the list from empty, so several matching rights
                // only reapply the same scopes and never grow the list.
                if (userRight.ID == 71)
                {
                    PropertiesToLimit.Clear();
                    PropertiesToLimit.Add("Simon2x.DLCode");
                    PropertiesToLimit.Add("Simon2x.UtilityCode1");
                    PropertiesToLimit.Add("Simon2x.UtilityCode2");

                    for (int i = 0; i < PropertiesToLimit.Count; i++)
                    {
                        // Each listed property found on the panel is both hidden and locked; names
                        // that return null are ignored.
                        property = panelDetails[PropertiesToLimit[i] as string];
                        if (property != null)
                        {
                            property.Security.Viewable = COMPONENT_SCOPE.NONE;
                            property.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal error box with a localized title and waits for OK before validation
        /// returns.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(
                text,
                ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

        }

        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // The list also holds the two utility codes, so an ordinary code may not equal either
            // of them.
            string[] strCode = { "Simon2x.UtilityCode2", "Simon2x.UtilityCode1", "Simon2x.Codes(0)", "Simon2x.Codes(1)",
                                      "Simon2x.Codes(2)", "Simon2x.Codes(3)", "Simon2x.Codes(4)", "Simon2x.SpecificCodes.PanicCode", 
                                      "Simon2x.SpecificCodes.SystemMasterCode" };
            IObjectInstance tmpObj;

            for (int i = 0; i < strCode.Length; i++)
            {
                tmpObj = panel[strCode[i]];
                // The object's own entry is skipped by comparing FullObjectID. The first other
                // entry with an equal string value fails the check, and later entries are not
                // examined.
                if ((obj.FullObjectID != tmpObj.FullObjectID) && CommonValidation.StringValuesEqual(obj, tmpObj))
                {
                    if (showErrors)
                    {
                        string message = string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Name, tmpObj.Name);
                        ShowErrorMessage(message);
                    }
                    return false;
                }
            }

            return true;
        }

        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string[] strCode = { "Simon2x.UtilityCode2", "Simon2x.UtilityCode1", "Simon2x.Codes(0)", "Simon2x.Codes(1)",
                                      "Simon2x.Codes(2)", "Simon2x.Codes(3)", "Simon2x.Codes(4)", "Simon2x.SpecificCodes.PanicCode", 
                                      "Simon2x.SpecificCodes.SystemMasterCode" };
            IObjectInstance tmpObj;
            // Used below as one of the two values that utility codes may share.
            const string SPECIAL_VALUE = "";

            for (int i = 0; i < strCode.Length; i++)
            {
                tmpObj = panel[strCode[i]];
                // A clash with the other utility code counts only when that code's value is
                // neither "4321" nor SPECIAL_VALUE. For example, UtilityCode1 and UtilityCode2
                // both set to 4321 pass, but both set to 1111 fail.
                if ((obj.FullObjectName != tmpObj.FullObjectName) && (tmpObj.FullObjectName == "Simon2x.UtilityCode1" | tmpObj.FullObjectName == "Simon2x.UtilityCode2"))
                {
                    if (CommonValidation.StringValuesEqual(obj, tmpObj) && (Convert.ToString(tmpObj.Value) != "4321" && Convert.ToString(tmpObj.Value) != SPECIAL_VALUE))
                    {
                        if (showErrors)
                        {
                            string message = string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Name, tmpObj.Name);
                            ShowErrorMessage(message);
                        }
                        return false;
                    }
                }
                else
                    if ((obj.FullObjectID != tmpObj.FullObjectID) && CommonValidation.StringValuesEqual(obj, tmpObj))
                {
                    if (showErrors)
                    {
                        string message = string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Name, tmpObj.Name);
                        ShowErrorMessage(message);
                    }
                    return false;
                }
            }

            return true;
        }

        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // The count stays 0 when the sensor array is missing or is not an array. The loop then
            // runs zero times and the sensor is accepted.
            int sensorCount = 0;
            IObjectInstance tmpObj;
            string sensorArray = "Simon2x.Sensors()";

            tmpObj = panel[sensorArray];
            if (tmpObj != null)
            {
                if (tmpObj.IsArray)
                {
                    sensorCount = tmpObj.ObjectCount;
                }
            }

            for (int i = 0; i < sensorCount; i++)
            {
                string sensorProperty = "Simon2x.Sensors().SensorID";

                // Builds each indexed name, so i = 2 gives "Simon2x.Sensors(2).SensorID".
                tmpObj = panel[sensorProperty.Replace("()", "(" + i + ")")];

                // Uses the three-argument overload of StringValuesEqual. The message names the
                // parent sensors rather than their SensorID properties.
                if ((obj.FullObjectID != tmpObj.FullObjectID) && CommonValidation.StringValuesEqual(obj, tmpObj, true))
                {
                    if (showErrors)
                    {
                        string message = string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, tmpObj.Parent.Name);
                        ShowErrorMessage(message);
                    }
                    return false;
                }
            }

            return true;
        }
    }
}
