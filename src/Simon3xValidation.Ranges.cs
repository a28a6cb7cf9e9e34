/*
 * Checks one edited Simon3x setting against limits that depend on the panel revision or on another
 * setting, and either clamps the value in place or refuses it. The shared static Revision chooses
 * the revision rules. While Revision is still an empty Version, it compares below both 3.6 and
 * 3.2, so every older-revision limit applies. SIALimits and EuropeanCompliance are checked
 * together with the delays and siren timeout they govern, from both sides, so the same limits hold
 * whichever of the pair is edited last.
 */
using System;
using PanelDefinition;

namespace Validation
{
    partial class Simon3xValidation
    {
        /// <summary>
        /// Returns false only when a value must be refused as it stands. A clamp writes a corrected
        /// byte into obj, or into a related object found by full name, and still returns true.
        /// Names with no case pass untouched. A null value reads as 0 through Convert.ToByte and as
        /// false through Convert.ToBoolean.
        /// </summary>
        private static bool VerifyRanges(IObjectInstance obj, IPanelInstance panel)
        {
            switch (obj.FullObjectName)
            {
                case "Simon3x.AlarmCancel":
                    // From 3.6 on, a value of 5 is moved to 6. Revision 3.6.0 and later also
                    // match, because System.Version ranks 3.6.0 above 3.6.
                    if (Revision.CompareTo(new Version("3.6")) >= 0)
                    {
                        if (Convert.ToByte(obj.Value) == 5)
                            obj.Value = Convert.ToByte(6);
                    }

                    break;
                case "Simon3x.RFTxTimeout":
                    // Before 3.6 the timeout is capped, so 30 becomes 24, while 24 and below stay
                    // as they are.
                    if (Revision.CompareTo(new Version("3.6")) < 0)
                    {
                        if (Convert.ToByte(obj.Value) > 24)
                            obj.Value = Convert.ToByte(24);
                    }

                    break;
                case "Simon3x.ReportingChannels.PhoneMod1":
                    // Before 3.6 only 0 to 3 are accepted, so a value of 4 makes the method return
                    // false.
                    if (Revision.CompareTo(new Version("3.6")) < 0)
                    {
                        if (Convert.ToByte(obj.Value) > 3)
                            return false;
                    }

                    break;
                case "Simon3x.ReportingChannels.PhoneMod2":
                    // Before 3.6 a value of 255 is refused for this channel, and every other byte
                    // passes.
                    if (Revision.CompareTo(new Version("3.6")) < 0)
                    {
                        if (Convert.ToByte(obj.Value) == 255)
                            return false;
                    }

                    break;
                case "Simon3x.ReportingChannels.PhoneMod3":
                    // Follows the same rule as PhoneMod2.
                    if (Revision.CompareTo(new Version("3.6")) < 0)
                    {
                        if (Convert.ToByte(obj.Value) == 255)
                            return false;
                    }

                    break;
                case "Simon3x.RingHangRing":
                    // Up to 3.2, values 5 through 254 are refused, which leaves 0 to 4 and 255 as
                    // the accepted values.
                    if (Revision.CompareTo(new Version("3.2")) <= 0)
                    {
                        if ((Convert.ToByte(obj.Value) > 4) && (Convert.ToByte(obj.Value) < 255))
                            return false;
                    }

                    break;
                case "Simon3x.SIALimits":
                    // Turning SIALimits on pulls each delay into range at once. For example, an
                    // entry delay of 10 becomes 30, an exit delay of 20 becomes 45, and a dialer
                    // delay of 10 becomes 15 while 60 becomes 45. Turning it off changes nothing.
                    if (Convert.ToBoolean(obj.Value) == true)
                    {
                        IObjectInstance oEntry = panel["Simon3x.EntryDelay"];
                        if (Convert.ToByte(oEntry.Value) < 30)
                            oEntry.Value = Convert.ToByte(30);
                        IObjectInstance oExit = panel["Simon3x.ExitDelay"];
                        if (Convert.ToByte(oExit.Value) < 45)
                            oExit.Value = Convert.ToByte(45);
                        IObjectInstance oDialer = panel["Simon3x.DialerDelay"];
                        if (Convert.ToByte(oDialer.Value) < 15)
                            oDialer.Value = Convert.ToByte(15);

                        else if (Convert.ToByte(oDialer.Value) > 45)
                            oDialer.Value = Convert.ToByte(45);
                    }

                    break;
                case "Simon3x.ExitDelay":
                    {
                        // An exit delay edited while SIALimits is on gets the same floor of 45.
                        // With the flag off, any byte stands.
                        IObjectInstance oSIA = panel["Simon3x.SIALimits"];
                        if (Convert.ToBoolean(oSIA.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 45)
                                obj.Value = Convert.ToByte(45);
                        }

                    }

                    break;
                case "Simon3x.EntryDelay":
                    {
                        // An entry delay gets the floor of 30, but only while SIALimits is on.
                        IObjectInstance oSIA = panel["Simon3x.SIALimits"];
                        if (Convert.ToBoolean(oSIA.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 30)
                                obj.Value = Convert.ToByte(30);
                        }
                    }
                    break;
                case "Simon3x.DialerDelay":
                    {
                        // While SIALimits is on, the dialer delay is held between 15 and 45, so 50
                        // becomes 45 and 10 becomes 15.
                        IObjectInstance oSIA = panel["Simon3x.SIALimits"];
                        if (Convert.ToBoolean(oSIA.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 15)
                                obj.Value = Convert.ToByte(15);
                            else if (Convert.ToByte(obj.Value) > 45)
                                obj.Value = Convert.ToByte(45);
                        }
                    }
                    break;
                case "Simon3x.EuropeanCompliance":
                    {
                        IObjectInstance oSirenTimeout = panel["Simon3x.SirenTimeout"];
                        // With compliance on, a siren timeout above 15 is reset to 4 rather than
                        // capped at 15. So 20 becomes 4, and 15 stays.
                        if (Convert.ToBoolean(obj.Value) == true)
                        {
                            if (Convert.ToByte(oSirenTimeout.Value) > 15)
                                oSirenTimeout.Value = Convert.ToByte(4);
                        }

                    }
                    break;
                case "Simon3x.SirenTimeout":
                    {
                        // Mirrors the EuropeanCompliance case, so editing the timeout after
                        // setting the flag gives the same result.
                        IObjectInstance oEuroComp = panel["Simon3x.EuropeanCompliance"];
                        if (Convert.ToBoolean(oEuroComp.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) > 15)
                                obj.Value = Convert.ToByte(4);
                        }

                    }
                    break;
            }
            // Reached by every clamp and by every name that has no rule.
            return true;
        }

        /// <summary>
        /// The panel revision, set by ValidateAccount and read by VerifyRanges.
        /// </summary>
        protected static Version Revision = new Version();

    }
}
