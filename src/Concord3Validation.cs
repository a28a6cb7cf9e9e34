/*
 * Checks individual Concord 3 panel property values for conflicts and sets which panel properties
 * may be viewed, edited, uploaded or persisted. Validate picks a private checker from the object's
 * full name or full ID. Each checker looks for a clashing value elsewhere in the panel through
 * CommonValidation, shows a modal error box if showErrors is set, and returns false at the first
 * conflict. ValidateAccount and LimitPropertyAccess change the Security scopes of selected objects
 * based on the account's open-early result, whether the panel was contacted, the snap card type
 * and the user's rights.
 */
using System;
using System.Collections;
using PanelDefinition;
using EDUIWorkflowInterfaces;
using System.Windows.Forms;
using EDUIRes;

namespace Validation
{
    /// <summary>
    /// Provides validation for the Concord 3 panel.
    /// </summary>
    internal class Concord3Validation
    {
        /// <summary>
        /// The private constructor blocks instances from outside the class, so callers reach it
        /// only through its static members.
        /// </summary>
        private Concord3Validation()
        {
        }

        /// <summary>
        /// The same "6" also begins the numeric full object IDs this class matches, such as
        /// "6.20209(" and "6.20158(".
        /// </summary>
        public static string PanelTypeID
        {
            get { return "6"; }
        }


        /// <summary>
        /// Performs validation for Concord 3.
        /// </summary>
        /// <returns>true if the object is valid; otherwise, false</returns>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string name = obj.FullObjectName;
            // These seven toolbox, master, partition master and duress codes are matched by exact
            // name. Each is checked against the others, and then against the regular user codes,
            // by IsCodeValid.
            switch (name)
            {
                case "Concord3.GlobalSecurity.DealerCode":
                case "Concord3.GlobalSecurity.InstallerCode":
                case "Concord3.SystemMasterCode.SecurityCodeMaster":
                case "Concord3.PartitionMasterCodes(0).SecurityCodeCode":
                case "Concord3.PartitionMasterCodes(1).SecurityCodeCode":
                case "Concord3.PartitionSecurity(0).DuressCode":
                case "Concord3.PartitionSecurity(1).DuressCode":
                    return IsCodeValid(obj, panel, showErrors);
            }
            // For children of an element of array 6.20209, the field whose ID ends in ").20003" is
            // validated directly. When the UserCodePartition field changes instead, its sibling
            // code is validated, because moving an entry to another partition can create a
            // duplicate inside that partition.
            if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith("6.20209("))
            {
                if (obj.FullObjectID.StartsWith("6.20209(") && obj.FullObjectID.EndsWith(").20003"))
                    return IsRegularUserCodeValid(obj, panel, showErrors);
                else if (obj.FullObjectName.StartsWith("Concord3.RegularCodes(") && (obj.FullObjectName.IndexOf("UserCodePartition") > 0))
                {
                    //Get the Code
                    int index = obj.FullObjectName.IndexOf("UserCodePartition");
                    // The name is cut just before "UserCodePartition" and "UserCodeCode" is
                    // appended, so "Concord3.RegularCodes(4).UserCodePartition" becomes
                    // "Concord3.RegularCodes(4).UserCodeCode".
                    string codePath = obj.FullObjectName.Substring(0, index) + "UserCodeCode";
                    return IsRegularUserCodeValid(panel[codePath], panel, showErrors);
                }
            }

            //Bus Device ID at 6.20158 needs to be unique
            if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith("6.20158("))
            {
                // Only the BusDevID child of a bus device element is checked here. Other children
                // of 6.20158 elements fall through to the later tests.
                if (obj.FullObjectName.StartsWith("Concord3.BusDevices(") && obj.FullObjectName.EndsWith(").BusDevID"))
                    return IsBusDeviceValid(obj, panel, showErrors);
            }

            //Sensor ID needs to be unique
            if (obj != null)
            {
                // Any object named Concord3.Sensors(n).SensorID triggers a pass over the whole
                // sensor array, not just a single comparison.
                if (obj.FullObjectName.StartsWith("Concord3.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
                    return IsSensorValid(obj, panel, showErrors);
            }

            //Check schedule assignment for the schedule for conflicts
            if (obj != null)
            {
                // Names here carry two indexes, for example
                // "Concord3.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(3)".
                // IsScheduleAssignmentValid parses both of them.
                if (obj.FullObjectName.StartsWith("Concord3.PartitionScheduleAssignments(") && obj.FullObjectName.IndexOf(").SchedAssignUsesSchedule(") >= 0)
                    return IsScheduleAssignmentValid(obj, panel, showErrors);
            }

            // Objects that match none of the patterns above are accepted without any check.
            return true;
        }

        /// <summary>
        /// Runs after an account is opened and locks account-sensitive properties. It makes
        /// PanelVersion non-uploadable, hides and locks a list of IDs when the open-early result is
        /// a failure, and makes three of them read-only when the result was accepted and the panel
        /// was contacted. It then makes the second partition's account ID nillable.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance byoFind = null;
            byoFind = panelAccount.Panel.PanelDetails["Concord3.PanelVersion"];
            // This lookup has no null check, unlike the ones below, so Concord3.PanelVersion is
            // expected to be present in the panel details.
            byoFind.Security.Uploadable = COMPONENT_SCOPE.NONE;

            // SUCCESS and NOMATCH leave the properties as they are. Any other result, including
            // values added to the enum later, hides the list below.
            switch (panelAccount.OemResult)
            {
                case OpenEarly.OPEN_EARLY_RESULT.SUCCESS:
                case OpenEarly.OPEN_EARLY_RESULT.NOMATCH:
                    break;
                default:
                    // Entries are numeric full object IDs rather than names. The 6.20048 entries
                    // cover elements 0 to 2, each with children 20049 to 20056.
                    string[] attributes = new string[] {
                        /*Concord3_System_Security_Label_ANotation  - EncryptionCodeLabel*/
                        "6.20066",
                        /*Concord3_System_Security_PhoneAccessCodeLabel - UploadDownloadPassword*/
                        "6.20200.20035",
                        /*Concord3_System_Security_PhoneAccessCodeLabel - MasterPhonePassword*/
                        "6.20200.20037",
                        /*Concord3_System_Security_Label_J - Account ID*/
                        "6.20039(0).20040",
                        /*Concord3_System_Security_Label_BPartitionialAccountNumber  - PartitionialAccountNumber*/
                        "6.",
                        /*Concord3_System_Security_Label_J - Account ID*/
                        "6.20039(1).20040",
                        /*Concord3_System_Security_DslAddressLabel - Remote IP Address*/
                        "6.",

                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20049*/
                        "6.20048(0).20049",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20050*/
                        "6.20048(0).20050",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20051*/
                        "6.20048(0).20051",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20052*/
                        "6.20048(0).20052",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20053*/
                        "6.20048(0).20053",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20054*/
                        "6.20048(0).20054",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20055*/
                        "6.20048(0).20055",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(0).20056*/
                        "6.20048(0).20056",

                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20049*/
                        "6.20048(1).20049",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20050*/
                        "6.20048(1).20050",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20051*/
                        "6.20048(1).20051",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20052*/
                        "6.20048(1).20052",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20053*/
                        "6.20048(1).20053",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20054*/
                        "6.20048(1).20054",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20055*/
                        "6.20048(1).20055",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(1).20056*/
                        "6.20048(1).20056",

                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20049*/
                        "6.20048(2).20049",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20050*/
                        "6.20048(2).20050",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20051*/
                        "6.20048(2).20051",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20052*/
                        "6.20048(2).20052",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20053*/
                        "6.20048(2).20053",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20054*/
                        "6.20048(2).20054",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20055*/
                        "6.20048(2).20055",
                        /*Concord3_System_Security_Settings_MainAccountReportingOptions.6.20048(2).20056*/
                        "6.20048(2).20056",
                    };

                    // An ID that does not resolve to an object is skipped. For each one that does,
                    // only Viewable and Editable are cleared, and the other scopes are left
                    // unchanged.
                    for (int i = 0; i < attributes.Length; i++)
                    {
                        byoFind = panelAccount.Panel.PanelDetails[attributes[i]];
                        if (byoFind != null)
                        {
                            byoFind.Security.Viewable = COMPONENT_SCOPE.NONE;
                            byoFind.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                    break;
            }

            // This uses the same two results as the pass-through branch above. The properties are
            // already visible, so here they only become read-only, and only once the panel has
            // been contacted.
            if ((panelAccount.OemResult == OpenEarly.OPEN_EARLY_RESULT.SUCCESS || panelAccount.OemResult == OpenEarly.OPEN_EARLY_RESULT.NOMATCH) && panelAccount.PanelContacted)
            {
                // All three IDs also appear in the hidden list above. In this branch they stay
                // visible.
                string[] attributes = new string[] {
				    /*Concord3_System_Security_PhoneAccessCodeLabel - UploadDownloadPassword*/
				    "6.20200.20035",
				    /*Concord3_System_Security_PhoneAccessCodeLabel - MasterPhonePassword*/
				    "6.20200.20037",
				    /*Concord3_System_Security_Label_J - Account ID*/
				    "6.20039(0).20040",
			    };

                for (int i = 0; i < attributes.Length; i++)
                {
                    byoFind = panelAccount.Panel.PanelDetails[attributes[i]];
                    if (byoFind != null)
                        byoFind.Security.Editable = COMPONENT_SCOPE.NONE;
                }
            }

            //Indicate that account for partition 2 is nillable
            byoFind = panelAccount.Panel.PanelDetails["6.20039(1).20040"];
            if (byoFind != null)
            {
                if (byoFind.Restrictions != null)
                {
                    // The restrictions are cloned and the copy is assigned before nillable is set,
                    // so the change lands on a new object and the original restrictions object is
                    // left as it was. The cast throws InvalidCastException if Restriction is not
                    // an IStringPattern.
                    byoFind.Restrictions = (IValueRestrictions)byoFind.Restrictions.Clone();
                    ((IStringPattern)byoFind.Restrictions.Restriction).nillable = true;
                }
            }
        }

        /// <summary>
        /// Returns at once when panelDetails is null. It always hides partition 1's line fail
        /// delay, and also snap card output options 2 and 3 when the snap card type is 8; these
        /// also lose Persistable. Each right with ID 71 in oUserRights hides the three toolbox
        /// codes.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance byoFind = null;

            if (panelDetails == null)
                return;

            ArrayList attributes = new ArrayList();
            attributes.Add("Concord3.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay");


            byoFind = panelDetails["Concord3.SnapCard.SnapCardType"];

            if (byoFind != null)
            {
                // The unboxing cast works only when Value holds a boxed byte. Any other boxed type
                // throws InvalidCastException.
                if ((byte)byoFind.Value == 8)
                {
                    attributes.Add("Concord3.SnapCard.SnapcardOutputOptions(2)");
                    attributes.Add("Concord3.SnapCard.SnapcardOutputOptions(3)");
                }
            }

            // Persistable is cleared here as well as Viewable and Editable. The toolbox codes
            // below keep their Persistable scope.
            foreach (string attribute in attributes)
            {
                byoFind = panelDetails[attribute];
                if (byoFind != null)
                {
                    byoFind.Security.Viewable = COMPONENT_SCOPE.NONE;
                    byoFind.Security.Editable = COMPONENT_SCOPE.NONE;
                    byoFind.Security.Persistable = COMPONENT_SCOPE.NONE;
                }
            }

            //Hide the toolbox codes for users holding the security right
            foreach (IUserRight right in oUserRights)
            {
                // The same list is cleared and refilled for reuse. If ID 71 appears more than
                // once, the same three objects are hidden again, which has no further effect.
                if (right.ID == 71)
                {
                    attributes.Clear();
                    attributes.Add("Concord3.GlobalSecurity.DownloaderCode"); // Downloader Toolbox Code
                    attributes.Add("Concord3.GlobalSecurity.InstallerCode"); // Installer Toolbox Code
                    attributes.Add("Concord3.GlobalSecurity.DealerCode"); // Dealer Toolbox Code
                    for (int i = 0; i < attributes.Count; i++)
                    {

                        byoFind = panelDetails[(string)attributes[i]];
                        if (byoFind != null)
                        {
                            byoFind.Security.Viewable = COMPONENT_SCOPE.NONE;
                            byoFind.Security.Editable = COMPONENT_SCOPE.NONE;
                        }
                    }
                }

   
            }
 
        }

        /// <summary>
        /// Shows a modal OK box with a stop icon and the VALIDATION_INVALIDVALUE caption. Checkers
        /// call it only when showErrors is true, so validation can also run silently.
        /// </summary>
        static private void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
            MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>
        /// The search over the UserCodeCode fields of the RegularCodes array is done in
        /// CommonValidation. When a match is found, the message names obj, or obj's parent when obj
        /// is named "Code", together with the parent of the matching entry.
        /// </summary>
        static private bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance equalObject = CommonValidation.FindEqualObjectInstance(obj,
                "Concord3.RegularCodes()", "Concord3.RegularCodes().UserCodeCode", panel);

            if (equalObject != null)
            {
                string error = string.Format(ResourceStrings.LoadString("CANNOT_SAME"),
                    obj.Name, equalObject.Parent.Name);

                //First level code user code
                if (obj.Name == "Code")
                    error = string.Format(ResourceStrings.LoadString("CANNOT_SAME"),
                        obj.Parent.Name, equalObject.Parent.Name);

                if (showErrors)
                    ShowErrorMessage(error);

                return false;
            }

            return true;
        }

        static private bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance equalObject = null;
            string[] codePath = {
                "Concord3.GlobalSecurity.InstallerCode", //Installer Toolbox Code
                "Concord3.GlobalSecurity.DealerCode",	//Dealer Toolbox Code
                "Concord3.PartitionSecurity(0).DuressCode",
                "Concord3.PartitionSecurity(1).DuressCode",
                "Concord3.SystemMasterCode.SecurityCodeMaster",
                "Concord3.PartitionMasterCodes(0).SecurityCodeCode",
                "Concord3.PartitionMasterCodes(1).SecurityCodeCode"
            };

            // Searches the seven named code paths above for an object whose value equals obj's.
            // The checks that follow decide whether that match counts as a conflict.
            equalObject = CommonValidation.FindEqualObjectInstance(obj, codePath, panel);

            if (equalObject != null)
            {
                string error = string.Empty;
                // Objects named "Code" are reported by their parent's name, because the parent
                // carries the readable label.
                string objName = obj.Name;
                string equalObjName = string.Empty;

                //First level code user code
                if (obj.Name == "Code")
                    objName = obj.Parent.Name;

                if (equalObject.Name == "Code")
                    equalObjName = equalObject.Parent.Name;
                else
                    equalObjName = equalObject.Name;

                error = string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
                    objName, equalObjName);

                //The security masters can have the same security code
                if ((obj.FullObjectName.IndexOf("PartitionMasterCodes") < 0) ||
                    (equalObject.FullObjectName.IndexOf("PartitionMasterCodes") < 0))
                {
                    // With the outer test, this skips the error when both objects are partition
                    // master codes or both are partition duress codes. For example,
                    // PartitionMasterCodes(0) and (1) may share a value. DealerCode and
                    // PartitionMasterCodes(0) may not, because DealerCode contains neither
                    // fragment.
                    if ((obj.FullObjectName.IndexOf("PartitionSecurity(") < 0) ||
                        (equalObject.FullObjectName.IndexOf("PartitionSecurity(") < 0))
                    {
                        // Comparing FullObjectID stops obj from clashing with itself if the search
                        // returns obj.
                        if ((obj.FullObjectID != equalObject.FullObjectID) &&
                            CommonValidation.StringValuesEqual(obj, equalObject))
                        {
                            if (showErrors)
                                ShowErrorMessage(error);

                            return false;
                        }
                    }

                }
            }

            // This is reached both when nothing matched and when the match was an allowed pair. So
            // every one of the seven codes is also compared against the regular user codes.
            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }

        /// <summary>
        /// Runs in two stages. First the user code must differ from every toolbox and master code
        /// listed. Then no other regular code entry may hold the same code in the same partition.
        /// Each failure returns false after an optional message.
        /// </summary>
        static private bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance equalObject = null;
            string[] codePath = {
                "6.20200.20036", //Downloader Toolbox Code
                "6.20200.20037", //Installer Toolbox Code
                "6.20039(0).20047",
                "6.20039(1).20047",
                "6.20206.20251",
                "6.20207(0).20251",
                "6.20207(1).20251"
            };

            //Check to see if the user code is equal to some master code
            equalObject = CommonValidation.FindEqualObjectInstance(obj, codePath, panel);
            if (equalObject != null)
            {
                // Starts from the user code entry's parent name, which becomes the first argument
                // of the CANNOT_SAME_AS message.
                string error = obj.Parent.Name;
                string equalObjName = string.Empty;

                if (equalObject.Name == "Code")
                    equalObjName = equalObject.Parent.Name;
                else
                    equalObjName = equalObject.Name;

                error = string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
                    error, equalObjName);

                if (showErrors)
                    ShowErrorMessage(error);

                return false;
            }

            //Check to make sure the same user code is not in the same partition
            IObjectInstance currentPartition = panel[obj.FullObjectName.Replace(").UserCodeCode", ").UserCodePartition")];
            equalObject = CommonValidation.FindEqualObjectInstance(obj, currentPartition,
                "Concord3.RegularCodes()", "Concord3.RegularCodes().UserCodeCode",
                "Concord3.RegularCodes().UserCodePartition", panel);
            // A match here gives the SAME_PARTITION message, which names both user code entries by
            // their parent elements.
            if (equalObject != null)
            {
                if (showErrors)
                    ShowErrorMessage(String.Format(ResourceStrings.LoadString("SAME_PARTITION"),
                        obj.Parent.Name, equalObject.Parent.Name));

                return false;
            }

            return true;
        }

        static private bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Compares BusDevID across the BusDevices array. The trailing true is passed on to
            // CommonValidation unchanged.
            IObjectInstance equalObject = CommonValidation.FindEqualObjectInstance(obj,
                "Concord3.BusDevices()", "Concord3.BusDevices().BusDevID", panel, true);

            if (equalObject != null)
            {
                if (showErrors)
                    ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
                        obj.Parent.Name, equalObject.Parent.Name));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks every sensor element. It fails on another sensor with an equal ID, and it counts
        /// IDs longer than 11 characters, setting each sensor's child "20196" to true for such IDs
        /// and false otherwise. More than 16 long IDs fails, so the 17th gives a count of 17 and
        /// returns false. An early return leaves later sensors' flags unchanged.
        /// </summary>
        static private bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int sensorCount = 0;
            int sensorEncryptedCount = 0;

            IObjectInstance loadSensors = panel["Concord3.Sensors()"];

            if (loadSensors != null)
            {
                // When the array is missing or is not an array, the count stays 0, the loop is
                // skipped and the result is true.
                if (loadSensors.IsArray)
                    sensorCount = loadSensors.ObjectCount;
            }


            for (int j = 0; j < sensorCount; j++)
            {
                IObjectInstance equalObject = null;
                string arrayName = "Concord3.Sensors()";
                // Replacing "()" gives the element's name, so j = 2 produces
                // "Concord3.Sensors(2)".
                arrayName = arrayName.Replace("()", "(" + j + ")");

                //Check to see if the sensor ID is used by another sensor
                equalObject = panel[arrayName + ".SensorID"];

                if (obj.FullObjectID != equalObject.FullObjectID && CommonValidation.StringValuesEqual(obj, equalObject, true))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, equalObject.Parent.Name));
                    }
                    return false;   
                }

                // Value is converted to a string for its length. A null Value counts as a short ID
                // and sets the flag to false.
                if (equalObject.Value != null && Convert.ToString(equalObject.Value).Length > 11)
                {                            
                    equalObject.Parent.Children["20196"].Value=true;
                    sensorEncryptedCount += 1;
                    if (sensorEncryptedCount > 16)
                    {
                        if (showErrors)
                            ShowErrorMessage(ResourceStrings.LoadString("ENCRYPTED_SENSORS"));

                        return false;
                    }
                }
                else
                {
                    equalObject.Parent.Children["20196"].Value=false;
                }
            }

            return true;
        }


        /// <summary>
        /// Parses the partition index and the schedule index from obj's name. For every other
        /// partition it looks up the same schedule slot and fails if both slots hold true values.
        /// The trace below uses
        /// "Concord3.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(3)".
        /// </summary>
        static private bool IsScheduleAssignmentValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance assignmentArray = null;
            string arrayNameFound = obj.FullObjectName;
            int brackIndex = obj.FullObjectName.IndexOf("(");
            // Replacing everything after the first "(" with "()" gives the array path, for example
            // "Concord3.PartitionScheduleAssignments()".
            arrayNameFound = obj.FullObjectName.Substring(0, brackIndex) + "()";

            int countArray = 0;
            assignmentArray = panel[arrayNameFound];

            if (assignmentArray != null)
            {
                if (assignmentArray.IsArray)
                    countArray = assignmentArray.ObjectCount;
            }

            int closeBrackIndex = obj.FullObjectName.IndexOf(")");
            // The text between the first "(" and ")" is the partition index, 1 in the example.
            // Convert.ToInt32 throws FormatException if that text is not a number.
            int partitionAssignmentIndex = Convert.ToInt32(obj.FullObjectName.Substring(brackIndex + 1, closeBrackIndex - brackIndex - 1));

            for (int j = 0; j < countArray; j++)
            {
                if (j != partitionAssignmentIndex)
                {

                    int indexbrecket = obj.FullObjectName.Substring(closeBrackIndex + 1).IndexOf("(");
                    int indexbrecketClose = obj.FullObjectName.Substring(closeBrackIndex + 1).IndexOf(")");
                    // Positions are relative to the tail ".SchedAssignUsesSchedule(3)", where "("
                    // is at 24 and ")" at 26. So the one character at closeBrackIndex + 26 is
                    // read, giving schedule index 3.
                    int scheduleIndex = Convert.ToInt32(obj.FullObjectName.Substring(closeBrackIndex + 2 + indexbrecket, indexbrecketClose - indexbrecket - 1));
                    // Takes 26 characters starting at the first ")", which ends with the second
                    // "(". For j = 0 this builds
                    // "Concord3.PartitionScheduleAssignments(0).SchedAssignUsesSchedule()", the
                    // inner array path.
                    arrayNameFound = obj.FullObjectName.Substring(0, brackIndex + 1) + j + obj.FullObjectName.Substring(closeBrackIndex, indexbrecket + 1 + 1) + ")";

                    int countArray2 = 0;

                    assignmentArray = panel[arrayNameFound];

                    if (assignmentArray != null)
                    {
                        if (assignmentArray.IsArray)
                            countArray2 = assignmentArray.ObjectCount;
                    }


                    for (int k = 0; k < countArray2; k++)
                    {
                        IObjectInstance equalObject = null;

                        arrayNameFound = obj.FullObjectName.Substring(0, brackIndex + 1) + j + obj.FullObjectName.Substring(closeBrackIndex, indexbrecket + 1 + 1);

                        // Appends k and everything from obj's second ")", so any text after that
                        // bracket is kept. For j = 0 and k = 3 the result is
                        // "...(0).SchedAssignUsesSchedule(3)".
                        arrayNameFound += k + obj.FullObjectName.Substring(closeBrackIndex + 1 + indexbrecketClose);


                        //Check to see if another partition assignment uses the same schedule
                        equalObject = panel[arrayNameFound];

                        // Only the slot whose index equals obj's schedule index matters, and a
                        // missing element is ignored.
                        if (equalObject != null && obj.FullObjectID != equalObject.FullObjectID && k == scheduleIndex)
                        {
                            // The PARTITION_ASSIGNMENT message uses obj's trimmed name and the
                            // other element's grandparent name, which is the other partition
                            // assignment.
                            if (CommonValidation.BoolValuesTrue(obj, equalObject))
                            {
                                if (showErrors)
                                {
                                    ShowErrorMessage(String.Format(ResourceStrings.LoadString("PARTITION_ASSIGNMENT"), obj.Name.Trim(), equalObject.Parent.Parent.Name));
                                }
                                return false;
                            }
                        }
                    }

                }
            }
            // Reached when no other partition assignment holds a true value in the same schedule
            // slot, or when the array is missing.
            return true;
        }
    }
}
