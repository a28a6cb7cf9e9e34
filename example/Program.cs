// Does the host's part for one panel file: loads it through the stand-in, finds the hook class
// whose PanelTypeID is the panel's type ID, opens the account, then makes each NAME=VALUE edit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using PanelDefinition;

static class Program
{
    /// <summary>
    /// Returns 2 when no panel file is given and 1 when no class in the Validation assembly claims
    /// the panel's type. Otherwise it returns 0, even if some edits were rejected or unknown.
    /// </summary>
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: Example.exe PANELFILE [--oem N] [--contacted] [--right ID]... [NAME=VALUE]...");
            return 2;
        }
        PanelInstance panel = PanelInstance.Load(args[0]);
        int oemResult = 0;
        bool contacted = false;
        UserRights rights = new UserRights();
        List<string> edits = new List<string>();
        // Options with a value read the next argument and advance i past it. Any argument that is
        // not one of the three options is kept as an edit.
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--oem")
                oemResult = int.Parse(args[++i]);
            else if (args[i] == "--contacted")
                contacted = true;
            else if (args[i] == "--right")
                rights.Add(new UserRight(int.Parse(args[++i])));
            else
                edits.Add(args[i]);
        }

        // The first type with a public static PanelTypeID equal to the panel's FullObjectID is
        // used, in the order GetTypes returns them.
        Type hooks = Assembly.Load("Validation").GetTypes().FirstOrDefault(type =>
        {
            PropertyInfo id = type.GetProperty("PanelTypeID", BindingFlags.Public | BindingFlags.Static);
            return id != null && (string)id.GetValue(null) == panel.FullObjectID;
        });
        if (hooks == null)
        {
            Console.Error.WriteLine("No validation class claims panel type " + panel.FullObjectID + ".");
            return 1;
        }
        Console.WriteLine("Panel " + panel.Name + ", type " + panel.FullObjectID + ", revision " + panel.Revision + ": " + hooks.Name);

        // The snapshot is taken before both account hooks run, and null is passed as the edited
        // object. That way PrintChanges reports every object either hook altered.
        Dictionary<IObjectInstance, string[]> before = Snapshot(panel);
        Call(hooks, "ValidateAccount", new PanelAccount(panel, oemResult, contacted));
        Call(hooks, "LimitPropertyAccess", panel, rights);
        Console.WriteLine("Account opened (OEM result " + oemResult + (contacted ? ", contacted" : "") + ", rights " + string.Join(" ", rights.Select(r => r.ID)) + "):");
        PrintChanges(panel, before, null);

        // The timer must be running before any edit, because Validate may show a modal message
        // box.
        AnswerMessageBoxesFromConsole();
        foreach (string edit in edits)
        {
            // An edit with no '=' or a leading '=' (for example "Foo" or "=5") gives equals of at
            // most 0. It is reported as unknown without a lookup.
            int equals = edit.IndexOf('=');
            ObjectInstance obj = equals > 0 ? (ObjectInstance)panel[edit.Substring(0, equals)] : null;
            if (obj == null)
            {
                Console.WriteLine("Unknown object: " + edit);
                continue;
            }
            // Only the first '=' splits the edit, so "A=B=C" sets A to "B=C".
            string text = edit.Substring(equals + 1);
            object oldValue = obj.Value;
            before = Snapshot(panel);
            // Empty text clears the value to null. Otherwise the text is converted to the object's
            // ValueType: "30" becomes the byte 30 when ValueType is byte. Text that does not
            // convert throws and ends the run.
            obj.Value = text.Length == 0 ? null : Convert.ChangeType(text, obj.ValueType);
            if ((bool)Call(hooks, "Validate", obj, panel, true))
            {
                Console.WriteLine("Accepted: " + obj.FullObjectName + " = " + obj.Value);
                PrintChanges(panel, before, obj);
            }
            else
            {
                // Only the edited value is put back. Changes Validate made to other objects stay,
                // and they are not printed.
                obj.Value = oldValue;
                Console.WriteLine("Rejected: " + edit);
            }
        }
        return 0;
    }

    /// <summary>
    /// Methods are found by name alone. Invoke returns null for the void hooks, which Main ignores.
    /// </summary>
    static object Call(Type hooks, string name, params object[] arguments)
    {
        return hooks.GetMethod(name, BindingFlags.Public | BindingFlags.Static).Invoke(null, arguments);
    }

    /// <summary>
    /// The order must match the array built in Snapshot, because PrintChanges compares the two by
    /// position.
    /// </summary>
    static readonly string[] StateNames = { "Viewable", "Editable", "Uploadable", "Downloadable", "Persistable", "nillable", "value" };

    static Dictionary<IObjectInstance, string[]> Snapshot(PanelInstance panel)
    {
        // Each property's restriction is cast to IStringPattern, so a property with any other
        // restriction type throws InvalidCastException.
        return panel.Properties.ToDictionary(o => o, o => new[]
        {
            o.Security.Viewable.ToString(), o.Security.Editable.ToString(), o.Security.Uploadable.ToString(),
            o.Security.Downloadable.ToString(), o.Security.Persistable.ToString(),
            ((IStringPattern)o.Restrictions.Restriction).nillable.ToString(), Convert.ToString(o.Value)
        });
    }

    /// <summary>Prints each object, other than the edited one, whose state or value changed.</summary>
    static void PrintChanges(PanelInstance panel, Dictionary<IObjectInstance, string[]> before, IObjectInstance edited)
    {
        foreach (KeyValuePair<IObjectInstance, string[]> now in Snapshot(panel).Where(o => o.Key != edited))
        {
            // If only Editable changed to NONE, the line ends with "Editable=NONE".
            string[] changed = Enumerable.Range(0, StateNames.Length)
                .Where(i => now.Value[i] != before[now.Key][i])
                .Select(i => StateNames[i] + "=" + now.Value[i]).ToArray();
            if (changed.Length > 0)
                Console.WriteLine("  " + now.Key.FullObjectName + " (" + now.Key.FullObjectID + "): " + string.Join(" ", changed));
        }
    }

    /// <summary>
    /// Under Xvfb nobody sees the message boxes: each one is printed, and a key typed in the console
    /// answers it (the first letter of a button, or another key for the first button). With input
    /// redirected, each box takes a line of it, and the first button at its end.
    /// </summary>
    static void AnswerMessageBoxesFromConsole()
    {
        // Holds the last box announced, so each box is printed once although the timer checks
        // every 100 ms.
        Form printed = null;
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (box == null)
                return;
            // Sorting by Left makes buttons[0] the leftmost button, which is the fallback answer.
            Button[] buttons = box.Controls.OfType<Button>().OrderBy(b => b.Left).ToArray();
            if (box != printed)
            {
                // Mono draws the message itself and keeps it in this field.
                FieldInfo message = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Console.WriteLine("  [" + box.Text + "] " + (message == null ? "" : message.GetValue(box)) + " (" + string.Join("/", buttons.Select(b => b.Text.Replace("&", ""))) + "; press a key)");
                printed = box;
            }
            // On a live console the tick returns until a key is waiting, so ReadKey never blocks
            // it.
            if (!Console.IsInputRedirected && !Console.KeyAvailable)
                return;
            // At the end of redirected input ReadLine returns null, so key is "" and the first
            // button is clicked.
            string key = Console.IsInputRedirected ? Console.ReadLine() ?? "" : Console.ReadKey(true).KeyChar.ToString();
            // A case-insensitive match on the first letter, ignoring '&': "y" clicks "&Yes". When
            // two buttons share a letter, the leftmost wins.
            Button answer = buttons.FirstOrDefault(b => key.Length > 0 && char.ToUpperInvariant(b.Text.Replace("&", "")[0]) == char.ToUpperInvariant(key[0]));
            (answer ?? buttons[0]).PerformClick();
        };
        // The timer is never stopped, so it answers boxes for the rest of the run.
        timer.Start();
    }
}
