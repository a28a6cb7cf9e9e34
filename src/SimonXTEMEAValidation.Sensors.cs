/*
 * Checks a sensor's ID against every other entry in the panel's sensor array and rejects
 * duplicates, optionally showing an error naming both parents.
 */
using System;
using System.Windows.Forms;

using PanelDefinition;

using EDUIRes;

namespace Validation
{
    internal partial class SimonXTEMEAValidation
    {
        #region MXP R2 Functions
        
        #region Utilities

        #region Sensors

        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int sensorCount = 0;

            // If the list is missing or not an array, the count stays zero, the loop never runs
            // and the sensor passes.
            IObjectInstance fullObjList = panel["SimonXTEMEA.Sensors()"];
            if (fullObjList != null && fullObjList.IsArray)
            {
                sensorCount = fullObjList.ObjectCount;
            }

            for (int i = 0; i < sensorCount; i++)
            {
                IObjectInstance currentObj;
                string arrayElementString = @"SimonXTEMEA.Sensors().SensorID";
                // Inserts the index into the path, so for i = 2 it reads
                // SimonXTEMEA.Sensors(2).SensorID.
                currentObj = panel[arrayElementString.Replace("()", "(" + i + ")")];       //Get the i th object
                // Matching FullObjectID skips the sensor itself; a duplicate only fails when panel
                // value "51.38.295" reads "False".
                if (obj.FullObjectID != currentObj.FullObjectID && CommonValidation.StringValuesEqual(obj, currentObj, true) && panel["51.38.295"].StringValue == "False")
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS_MULTIZONE"), obj.Parent.Name, currentObj.Parent.Name));
                    }
                    // The first duplicate found ends the check.
                    return false;
                }
            }

            return true;
        }
       #endregion Sensors

        #endregion Utilities

        #endregion
    }
}
