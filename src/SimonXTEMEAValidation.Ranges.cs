/*
 * Clamps SimonXTEMEA delay and siren settings that depend on the SystemOptions SIALimits and
 * EuropeanCompliance flags. It returns nothing and never refuses a value; it only rewrites
 * out-of-range bytes in place. Each flag and the settings it governs are handled from both sides.
 * Turning a flag on fixes the current values, and later edits to those values are held to the same
 * limits. No rule here depends on the panel revision.
 */
using System;
using System.Windows.Forms;
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition;

namespace Validation
{
    internal partial class SimonXTEMEAValidation
    {
        /// <summary>
        /// Only six full names have rules; any other name reaches default and leaves the panel as
        /// it was. The two flags and the siren timeout sit under SystemOptions, while the three
        /// delays sit directly under the panel name, and each lookup names them by those exact
        /// paths.
        /// </summary>
        private static void VerifyRanges(IObjectInstance obj, IPanelInstance panel)
        {
            // Holds whichever related object a case reads or writes, and no case uses it after its
            // break.
            IObjectInstance secondaryObject;
            switch (obj.FullObjectName)
            {
                case "SimonXTEMEA.SystemOptions.SIALimits":
                    // With SIALimits on, an entry delay below 30 becomes 30 and an exit delay
                    // below 45 becomes 45. The dialer delay is pulled into 15 to 45, so 5 becomes
                    // 15 and 90 becomes 45.
                    if (Convert.ToBoolean(obj.Value) == true)
                    {
                        secondaryObject = panel["SimonXTEMEA.EntryDelay"];
                        if (Convert.ToByte(secondaryObject.Value) < 30)
                        {
                            secondaryObject.Value = Convert.ToByte(30);
                        }
                        secondaryObject = panel["SimonXTEMEA.ExitDelay"];
                        if (Convert.ToByte(secondaryObject.Value) < 45)
                        {
                            secondaryObject.Value = Convert.ToByte(45);
                        }
                        secondaryObject = panel["SimonXTEMEA.DialerDelay"];
                        if (Convert.ToByte(secondaryObject.Value) < 15)
                        {
                            secondaryObject.Value = Convert.ToByte(15);
                        }
                        else
                        {
                            if (Convert.ToByte(secondaryObject.Value) > 45)
                            {
                                secondaryObject.Value = Convert.ToByte(45);
                            }
                        }
                    }
                    break;
                    case "SimonXTEMEA.EntryDelay":
                        // An entry delay edited while SIALimits is on gets the same floor of 30.
                        // With the flag off, any byte stands.
                        secondaryObject = panel["SimonXTEMEA.SystemOptions.SIALimits"];
                        if (Convert.ToBoolean(secondaryObject.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 30)
                            {
                                obj.Value = Convert.ToByte(30);
                            }
                        }
                        break;
                    case "SimonXTEMEA.ExitDelay":
                        // An exit delay gets the floor of 45, but only while SIALimits is on.
                        secondaryObject = panel["SimonXTEMEA.SystemOptions.SIALimits"];
                        if (Convert.ToBoolean(secondaryObject.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 45)
                            {
                                obj.Value = Convert.ToByte(45);
                            }
                        }
                        break;
                    case "SimonXTEMEA.DialerDelay":
                        // While SIALimits is on, the dialer delay is bounded to 15 through 45, the
                        // same as when the flag itself is set.
                        secondaryObject = panel["SimonXTEMEA.SystemOptions.SIALimits"];
                        if (Convert.ToBoolean(secondaryObject.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 15)
                            {
                                obj.Value = Convert.ToByte(15);
                            }
                            else
                            {
                                if (Convert.ToByte(obj.Value) > 45)
                                {
                                    obj.Value = Convert.ToByte(45);
                                }
                            }
                        }
                        break;
                    case "SimonXTEMEA.SystemOptions.SirenTimeout":
                        // With EuropeanCompliance on, a timeout over 15 drops to 4 rather than to
                        // 15. So 16 becomes 4, and 15 stays.
                        secondaryObject = panel["SimonXTEMEA.SystemOptions.EuropeanCompliance"];
                        if (Convert.ToBoolean(secondaryObject.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) > 15)
                            {
                                obj.Value = Convert.ToByte(4);
                            }
                        }
                        break;
                    case "SimonXTEMEA.SystemOptions.EuropeanCompliance":
                        secondaryObject = panel["SimonXTEMEA.SystemOptions.SirenTimeout"];
                        // Setting the flag applies the same reset to the current siren timeout.
                        // The timeout is looked up before the flag test, but its value is read
                        // only when the flag is on.
                        if (Convert.ToBoolean(obj.Value) == true)
                        {
                            if (Convert.ToByte(secondaryObject.Value) > 15)
                            {
                                secondaryObject.Value = Convert.ToByte(4);
                            }
                        }
                        break;
                    default:
                break;
            }
        }
    }
}
