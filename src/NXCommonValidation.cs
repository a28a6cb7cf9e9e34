/*
 * Validates and adjusts field values on a security panel's configuration tree, where each field is
 * addressed by a dotted path under the panel's FullObjectName or by a numeric FullObjectID.
 * Validate is the entry point: it picks a rule from the changed object's path and delegates code
 * fields to IsCodeValid, which in turn uses IsUserCodeValid and IsCodeLengthValid. A change to the
 * digit-count setting goes through ProcessCodeLengthChange, which can rewrite or clear every code
 * so they fit the new length. ValidateAccount and LimitPropertyAccess adjust field Security flags
 * instead of checking values, and errors surface through modal message boxes only when showErrors
 * is true.
 */
using System;
using System.Windows.Forms;

using EDUIRes;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace Validation
{
	public class NXCommonValidation {
		
		/// <summary>
		/// The private constructor leaves the class usable only through its static members.
		/// </summary>
		private NXCommonValidation() {
		}

		/// <summary>
		/// Returns false when the changed object breaks the rule for its path. Program, duress and
		/// user code paths return straight away, while the other branches fall through to the
		/// starting-zone check at the end.
		/// </summary>
		public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors) {
			// A change to the digit-count setting first reshapes existing codes, then rechecks
			// user code 0 with errors shown; this branch does not return, so the later checks
			// still run.
			if (obj.FullObjectName == panel.FullObjectName + ".C_UserCodeRequirements.Usercodereq_Numberdigits") {
				ProcessCodeLengthChange(obj, panel);

				IObjectInstance oInstance_UserCode = panel[panel.FullObjectName + ".C_UserCodes(0).Usercode"];
				if (!IsCodeValid(oInstance_UserCode, panel, true)) {
					// User code 0 is cleared rather than kept when it still fails after the length
					// change.
					oInstance_UserCode.Value = null;
				}
			}

			
			if (obj.FullObjectName == panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_" || obj.FullObjectName == panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode") {
					
				return IsCodeValid(obj, panel, showErrors);
			}
			else if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith(panel.FullObjectName + ".C_UserCodes(") && obj.FullObjectName.StartsWith(panel.FullObjectName + ".C_UserCodes(") && obj.FullObjectName.EndsWith(").Usercode")) {
				return IsCodeValid(obj, panel, showErrors);
			}
			else if (obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_EntryTime1"
				 ||  obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_EntryTime2"
				 ||  obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_ExitTime1"
				 ||  obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_ExitTime2") {
			
				// Entry and exit timers may not be zero; this fails silently, without a message,
				// and a null value converts to 0 and so also fails.
				if (Convert.ToByte(obj.Value) == 0)
				{
					return false;
				}
			}

			else if (obj.FullObjectName == panel.FullObjectName + ".C_DownloadControl.Download_AccesscodedownloadAccessCode")
			{
				// The download access code must be exactly 8 characters, so both 7 and 9
				// characters fail.
				if (obj.Value.ToString().Length != 8)
				{
					if (showErrors) {
						ShowErrorMessage(string.Format(ResourceStrings.LoadString("SHOULD_BE_DIGITS"), obj.Parent.Name, "8"));
					}
					return false;
				}
			}
			else if (obj.FullObjectName == panel.FullObjectName + ".C_CentralStation_PhoneNumber1.Phone") {
				// The phone number fails silently when longer than 20 characters.
				if (obj.Value.ToString().Length > 20) {
					return false;
				}
			}

			// Matched by FullObjectID rather than by name, so it applies to any object in an array
			// whose ID ends with this suffix.
			if (obj.FullObjectID.EndsWith(").222.1193.1314")) {
				return IsStartingZoneValid(obj, panel, showErrors);
			}

			return true;
		}

		public static void ValidateAccount(IPanelAccount panelAccount)
		{
			// Locking is applied only once the panel has been contacted.
			if (panelAccount.PanelContacted)
			{
				System.Collections.Generic.List<string> lst = new System.Collections.Generic.List<string>();
				// Object IDs are built from the panel type ID plus a fixed suffix; IDs not present
				// on this panel return null and are skipped.
				lst.Add(panelAccount.Panel.Type.ID + ".1000.1020");
				lst.Add(panelAccount.Panel.Type.ID + ".2120.2130");
				foreach (string sID in lst)
				{
					IObjectInstance o = panelAccount.Panel.PanelDetails[sID];
					if (o != null)
					{
						o.Security.Editable = COMPONENT_SCOPE.NONE;
					}
				}
			}
		}


		/// <summary>
		/// For every user right with ID 71, hides and locks the program code and the download
		/// access code; other rights change nothing.
		/// </summary>
		public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
		{
			IObjectInstance	oInstance = null;
	
			if (panelDetails == null)
				return;

			System.Collections.ArrayList propNamesToBeClosed = new System.Collections.ArrayList();

			foreach (IUserRight userRight in oUserRights)
			{
				if (userRight.ID == 71)
				{
					// The list is cleared and refilled on each match, so repeated rights with ID
					// 71 do not make it grow.
					propNamesToBeClosed.Clear();
					
					propNamesToBeClosed.Add( panelDetails.Root.ObjectName + ".C_ProgramCodeRequirements.Programcode_");
					propNamesToBeClosed.Add(panelDetails.Root.ObjectName + ".C_DownloadControl.Download_AccesscodedownloadAccessCode");

					for (int index=0; index<propNamesToBeClosed.Count; index++)
					{
						oInstance = panelDetails[(string)propNamesToBeClosed[index]];

						if (oInstance != null)
						{
							oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
							oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
						}
					}
				}
			}
		}

		public static void ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel) {
			// Returns early when the digit setting equals its saved value and every existing code
			// already has the matching length, so no prompt is shown.
			if (obj.Value != null && obj.SavedValue != null && (byte)obj.Value == (byte)obj.SavedValue && AllCodeLengthsValid((byte)obj.Value, panel)) {
				return;
			}

				// The user confirms before codes are rewritten; answering No restores the saved
				// digit setting.
				if (MessageBox.Show(Form.ActiveForm, ResourceStrings.LoadString("EXISTINGCODE_MODIFICATION"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					// Setting 0 means 4-digit codes: 6-digit numeric codes keep their first four
					// digits, so "123456" becomes "1234".
					if (obj.Value.ToString() == "0") {
						IObjectInstance oInstance_Usercode0 = panel[panel.FullObjectName + ".C_UserCodes(0).Usercode"];
						if (CommonValidation.IsNumeric(oInstance_Usercode0.Value)) {
							if (oInstance_Usercode0.Value.ToString().Length == 6) {
								oInstance_Usercode0.Value = oInstance_Usercode0.Value.ToString().Substring(0, 4);
							}
						}

						IObjectInstance oInstance_EntireUsercodes = panel[panel.FullObjectName + ".C_UserCodes()"];
						if (oInstance_EntireUsercodes != null) {

							// Starts at 1 because user code 0 was already adjusted above; every
							// later user code is cleared.
							for (int i = 1; i < oInstance_EntireUsercodes.ObjectCount; i++) {
								IObjectInstance oInstance_Usercode = panel[panel.FullObjectName + ".C_UserCodes(" + i + ").Usercode"];
								oInstance_Usercode.Value = null;
							}
						}

						IObjectInstance oInstance_ProgramCode = panel[panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_"];
						if (CommonValidation.IsNumeric(oInstance_ProgramCode.Value)) {
							if (oInstance_ProgramCode.Value.ToString().Length == 6) {
								oInstance_ProgramCode.Value = oInstance_ProgramCode.Value.ToString().Substring(0, 4);
							}
						}

						IObjectInstance oInstance_Duresscode = panel[panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"];
						if (CommonValidation.IsNumeric(oInstance_Duresscode.Value)) {
							if (oInstance_Duresscode.Value.ToString().Length == 6) {
								oInstance_Duresscode.Value = oInstance_Duresscode.Value.ToString().Substring(0, 4);
							}
						}
					}
					else if (obj.Value.ToString() == "1") {
						IObjectInstance oInstance_Usercode0 = panel[panel.FullObjectName + ".C_UserCodes(0).Usercode"];
						if (oInstance_Usercode0 != null) {
							oInstance_Usercode0.Value = "123456";
						}

						IObjectInstance oInstance_EntireUsercodes = panel[panel.FullObjectName + ".C_UserCodes()"];
						if (oInstance_EntireUsercodes != null) {
							for (int i = 1; i < oInstance_EntireUsercodes.ObjectCount; i++) {
								IObjectInstance oInstance_Usercode = panel[panel.FullObjectName + ".C_UserCodes(" + i + ").Usercode"];
								oInstance_Usercode.Value = null;
							}
						}

						IObjectInstance oInstance_ProgramCode = panel[panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_"];
						if (CommonValidation.IsNumeric(oInstance_ProgramCode.Value)) {
							if (oInstance_ProgramCode.Value.ToString().Length == 4) {
								oInstance_ProgramCode.Value = oInstance_ProgramCode.Value.ToString() + "00";
							}
						}

						IObjectInstance oInstance_Duresscode = panel[panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"];
						if (CommonValidation.IsNumeric(oInstance_Duresscode.Value)) {
							if (oInstance_Duresscode.Value.ToString().Length == 4) {
								oInstance_Duresscode.Value = oInstance_Duresscode.Value.ToString() + "00";
							}
						}
					}
				}
				else {
					obj.Value = obj.SavedValue;
				}
		}

		/// <summary>
		/// Checks every code against the length given by codeLength, where 0 means 4 digits and any
		/// other value means 6.
		/// </summary>
		private static bool AllCodeLengthsValid(int codeLength, IPanelInstance panel) {
			IObjectInstance oInstance = null;

			IObjectInstance oInstance_EntireUsercodes = panel[panel.FullObjectName + ".C_UserCodes()"];
			if (oInstance_EntireUsercodes != null) {
				for (int i = 0; i < oInstance_EntireUsercodes.ObjectCount; i++) {
				oInstance = panel[panel.FullObjectName + ".C_UserCodes(" + i +").Usercode"];

				// Empty or null user codes are skipped, so unused slots never fail the check.
				if (oInstance != null && oInstance.Value != null && oInstance.Value.ToString().Length != 0 && oInstance.Value.ToString().Length != (codeLength == 0 ? 4 : 6)) {
						return false;
					}
				}
			}

			
			oInstance = panel[panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_"];

			// Program and duress codes are checked only when numeric, so a non-numeric value
			// passes.
			if (CommonValidation.IsNumeric(oInstance.Value) && oInstance.Value.ToString().Length != (codeLength == 0 ? 4 : 6)) {
				return false;
			}

			oInstance = panel[panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"];
			if (CommonValidation.IsNumeric(oInstance.Value) && oInstance.Value.ToString().Length != (codeLength == 0 ? 4 : 6)) {
				return false;
			}

			return true;
		}
		
		public static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance panel) {
			IObjectInstance oInstance_NumberDigits = panel[panel.FullObjectName + ".C_UserCodeRequirements.Usercodereq_Numberdigits"];

			// An empty or null code always counts as valid, which lets slots be left unused.
			if (obj.Value == null || obj.Value.ToString().Length == 0) {
				return true;
			}

			// When the digit setting is not numeric, no length is enforced and any code passes.
			if (CommonValidation.IsNumeric(oInstance_NumberDigits.Value)) {
				int codeLength = Convert.ToInt32(oInstance_NumberDigits.Value);
				codeLength = (codeLength == 0 ? 4 : 6);
				if (obj.Value.ToString().Length != codeLength) {
					return false;
				}
			}

			return true;
		}

		private static bool IsUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors) {
			// Looks for another user code in the array with the same value; a match means the code
			// is a duplicate.
			IObjectInstance oInstance_EqualObjectInstance = CommonValidation.FindEqualObjectInstance(obj, panel.FullObjectName + ".C_UserCodes()", panel.FullObjectName + ".C_UserCodes().Usercode", panel);
			if (oInstance_EqualObjectInstance != null) {
				if (showErrors) {
					ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oInstance_EqualObjectInstance.Parent.Name));
				}
				return false;
			}

            return true;
		}

		/// <summary>
		/// Runs its checks in order (no duplicate user code, no match with program or duress code,
		/// correct length) and stops at the first failure, so at most one error message is shown.
		/// </summary>
		public static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors) {
			// Usercodes property restriction
			if (!IsUserCodeValid(obj, panel, showErrors))
			{
				return false;
			}

	
			IObjectInstance oInstance;
			string[] propertyNamesToBeValidated = new string[] {panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_", 
																panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"};

			for (int i = 0; i < propertyNamesToBeValidated.Length; i++ ) 
			{
				oInstance = panel[propertyNamesToBeValidated[i]];

				// Is the property different from the one which
				// has been changed?
				if (obj.FullObjectID != oInstance.FullObjectID) 
				{
					if (CommonValidation.StringValuesEqual(obj, oInstance)) 
					{
						if (showErrors) 
						{
							ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, oInstance.FullName));
						}
						return false;
					}
				}
			}

			if (!IsCodeLengthValid(obj, panel)) {
				if (showErrors) {
					ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
				}
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Each starting-zone step covers 8 zones: a value of 2 gives first zone 17, and the check
		/// fails unless the panel's zone array has at least 64 entries.
		/// </summary>
		public static bool IsStartingZoneValid(IObjectInstance obj, IPanelInstance panel, bool showErrors) {
			if (obj.FullObjectID.EndsWith(").222.1193.1314")) {
				int startingZone = Convert.ToInt32(obj.Value);

				startingZone = (startingZone * 8) + 1;

				IPanelInstance iPanel = panel.Root as IPanelInstance;
				IObjectInstance instanceZone;
				// The zone array is looked up from the root panel, not from the current sub-panel;
				// if it is missing or not an array the value passes.
				instanceZone = iPanel[iPanel.FullObjectID + ".20270()"];
				if ((instanceZone != null) &&  instanceZone.IsArray)
				{
					if (instanceZone.ObjectCount < (startingZone + 47))
					{
						if (showErrors)
						{
							ShowErrorMessage(string.Format("Invalid value for '{0}'.  {1} has only {2} zones.", obj.Name, iPanel.Name, instanceZone.ObjectCount));
						}
						return false;
					}
				}

			}

			return true;
		}


		/// <summary>
		/// Shows a modal error box with an OK button, titled by the invalid-value resource string.
		/// </summary>
		private static void ShowErrorMessage(string text) {
			MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
