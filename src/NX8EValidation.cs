using System.Windows.Forms;

using EDUIRes;
using PanelDefinition;
using EDUIWorkflowInterfaces;


namespace Validation
{
    /// <summary>
    /// Holds only static members; the private constructor blocks instances, so callers reach these
    /// hooks through the class itself, which hand on to NXCommonValidation.
    /// </summary>
    public class NX8EValidation
    {
        // Just the constructor so nothing can use this class.
        private NX8EValidation() { }
        /// <summary>
        /// public static string PanelTypeID
        /// 
        /// This is the type ID of the panel this validation applies to.
        /// </summary>
        public static string PanelTypeID
        {
            // The panel type ID is returned as a string, not a number, so it is matched against
            // the other hooks by its exact text.
            get
            {
                // This must stay different from the IDs returned by the other validation classes,
                // or two hooks would claim the same panel type.
                return "103";
            }
        }

         /// <summary>
        /// public static bool Validate( PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors )
        /// 
        /// Validation function for calling this DLL
        ///</summary>
        /// <param name="obj">obj ( PanelDefinition.IObjectInstance obj ) - This parameter is the object being changed</param>
        /// <param name="panel">panel( PanelDefinition.IPanelInstance panel ) - This parameter is the object's panel</param>
        ///
        /// <returns>false when NXCommonValidation rejects the change</returns>
        /// 
        public static bool Validate(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            return NXCommonValidation.Validate(obj, panel, showErrors);
        }
        /// <summary>
        /// public static void ValidateAccount( IPanelAccount panelAccount )
        /// 
        /// This is the typical validation entry point for account profile panels.
        /// </summary>
        /// <param name="panelAccount">panelAccount ( EDUIWorkflowInterfaces.IPanelAccount panelAccount ) - This is the calling account profile interface.</param>
        public static void ValidateAccount(EDUIWorkflowInterfaces.IPanelAccount panelAccount)
        {
            NXCommonValidation.ValidateAccount(panelAccount);
        }

        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            NXCommonValidation.LimitPropertyAccess(panelDetails, oUserRights);
        }
        /// <summary>
        /// private static void ShowErrorMessage( string text )
        /// 
        /// This is a typical Error Message box
        /// </summary>
        /// <param name="text">Error Message Text</param>
        static void ShowErrorMessage(string text)
        {
            // The box title is loaded from resources on every call, so a missing
            // VALIDATION_INVALIDVALUE string affects only the title, not the message text.
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

    }
}
