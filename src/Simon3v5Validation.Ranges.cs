/*
 * Enforces linked limits between panel settings each time one of them changes. When the SIALimits
 * flag is true, the entry, exit and dialer delays are held to fixed bounds, and when
 * EuropeanCompliance is anything but 255, a SirenTimeout above 15 is reset to 4. Each pair is
 * checked from both sides, so setting the controlling value corrects the stored settings, and a
 * later edit is checked against the current controlling value.
 */
using System;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace Validation
{
    partial class Simon3v5Validation
    {
        /// <summary>
        /// The changed object's full name picks the case, and the panel indexer supplies the
        /// related setting. Other names leave everything unchanged, and corrections are written
        /// straight into Value as bytes.
        /// </summary>
        static void VerifyRanges(IObjectInstance obj, IPanelInstance panel)
        {
            IObjectInstance o;
            switch (obj.FullObjectName)
            {
                case "Simon3V5.SIALimits":
                    // Turning the flag on corrects all three delays at once; for example,
                    // EntryDelay 20 becomes 30, while ExitDelay 60 stays 60.
                    if (Convert.ToBoolean(obj.Value) == true)
                    {
                        o = panel["Simon3V5.EntryDelay"];
                        if (Convert.ToByte(o.Value) < 30)
                        {
                            o.Value = Convert.ToByte(30);
                        }
                        o = panel["Simon3V5.ExitDelay"];
                        if (Convert.ToByte(o.Value) < 45)
                        {
                            o.Value = Convert.ToByte(45);
                        }
                        o = panel["Simon3V5.DialerDelay"];
                        if (Convert.ToByte(o.Value) < 15)
                        {
                            o.Value = Convert.ToByte(15);
                            // Leaving the switch here skips the upper-bound check, which the new
                            // value of 15 cannot exceed.
                            break;
                        }
                        // The dialer delay is held between 15 and 45 inclusive, so 50 becomes 45.
                        if (Convert.ToByte(o.Value) > 45)
                        {
                            o.Value = Convert.ToByte(45);
                        }
                    }
                    break;
                case "Simon3V5.EntryDelay":
                    o = panel["Simon3V5.SIALimits"];
                    // Each delay case repeats its bound from the SIALimits case, so edits made
                    // after the flag is set stay in range.
                    if (Convert.ToBoolean(o.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) < 30)
                        {
                            obj.Value = Convert.ToByte(30);
                        }
                    }
                    break;
                case "Simon3V5.ExitDelay":
                    o = panel["Simon3V5.SIALimits"];
                    if (Convert.ToBoolean(o.Value) == true)
                    {
                        if (Convert.ToByte(obj.Value) < 45)
                        {
                            obj.Value = Convert.ToByte(45);
                        }
                    }
                    break;
                case "Simon3V5.DialerDelay":
                    o = panel["Simon3V5.SIALimits"];
                    if (Convert.ToBoolean(o.Value) == true)
                    {
                        // This uses the same 15 to 45 window: 10 becomes 15, 60 becomes 45, and 30
                        // is kept.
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
                case "Simon3V5.EuropeanCompliance":
                    o = panel["Simon3V5.SirenTimeout"];
                    // For example, a siren timeout of 20 becomes 4, while 15 or less is kept.
                    if (Convert.ToByte(obj.Value) != 255)
                    {
                        if (Convert.ToByte(o.Value) > 15)
                        {
                            o.Value = Convert.ToByte(4);
                        }
                    }
                    break;
                case "Simon3V5.SirenTimeout":
                    o = panel["Simon3V5.EuropeanCompliance"];
                    // This mirrors the compliance case and is applied when the timeout itself is
                    // edited.
                    if (Convert.ToByte(o.Value) != 255)
                    {
                        if (Convert.ToByte(obj.Value) > 15)
                        {
                            obj.Value = Convert.ToByte(4);
                        }
                    }
                    break;
            }
        }
    }
}
