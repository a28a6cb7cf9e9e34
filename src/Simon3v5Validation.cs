/*
 * Checks one edited panel setting, chosen by its full object name: user, panic and master codes go
 * to IsCodeValid, dealer and installer codes to AreSpecialCodesValid, and sensor IDs to
 * IsSensorValid. Every other setting is passed to VerifyRanges and accepted. IsSensorValid rejects
 * a sensor ID that matches another sensor's ID.
 */
using System;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using EDUIRes;

namespace Validation
{
	/// <summary>
	/// This class holdes all of the validation functions for this workflow.
	/// </summary>
	internal partial class Simon3v5Validation
	{

        public static string PanelTypeID
        {
            get { return "91"; }
        }

        /// <summary>
        /// Codes and sensor IDs are checked for clashes; every other setting goes to VerifyRanges,
        /// which corrects the related settings in place, and is accepted.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Names must match exactly, so only regular code indices 0 to 4 reach IsCodeValid.
            switch (obj.FullObjectName)
            {
                case "Simon3V5.RegularCodes(0).UserCodeCode":
                case "Simon3V5.RegularCodes(1).UserCodeCode":
                case "Simon3V5.RegularCodes(2).UserCodeCode":
                case "Simon3V5.RegularCodes(3).UserCodeCode":
                case "Simon3V5.RegularCodes(4).UserCodeCode":
                case "Simon3V5.SpecificCodes.PanicCode":
                case "Simon3V5.SpecificCodes.SystemMasterCode":
                    return IsCodeValid(obj, panel, showErrors);
                case "Simon3V5.DealerCode":
                case "Simon3V5.InstallerCode":
                    return AreSpecialCodesValid(obj, panel, showErrors);
            }
            // Prefix and suffix matching accepts any sensor index, such as
            // "Simon3V5.Sensors(7).SensorID".
            if (obj.FullObjectName.StartsWith("Simon3V5.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
                return IsSensorValid(obj, panel, showErrors);
            // The result is true whatever VerifyRanges does.
            VerifyRanges(obj, panel);
            return true;
        }

        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int sensorCount = 0;
            // If the sensor array is missing or is not an array, the count stays 0, the loop is
            // skipped and the ID is accepted.
            IObjectInstance tmpObj = panel["Simon3V5.Sensors()"];
            if (tmpObj != null && tmpObj.IsArray)
            {
                sensorCount = tmpObj.ObjectCount;
            }
            for (int i = 0; i < sensorCount; i++)
            {
                string objID = "Simon3V5.Sensors().SensorID";
                // For i = 2 this reads "Simon3V5.Sensors(2).SensorID".
                IObjectInstance tObj = panel[objID.Replace("()", "(" + i + ")")];
                // Comparing FullObjectID stops a sensor from clashing with itself.
                if ((obj.FullObjectID != tObj.FullObjectID) && (CommonValidation.StringValuesEqual(obj, tObj, true)))
                {
                    if (showErrors)
                    {
                        // The message names the parents of both clashing sensors.
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, tObj.Parent.Name));
                    }
                    // The scan stops at the first clash.
                    return false;
                }
            }
            return true;
        }
	}

}
