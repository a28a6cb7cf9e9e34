using System;
using System.Windows.Forms;
using Xunit;

// The prompts are message boxes found through Application.OpenForms: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Validation.Tests
{
    static class Prompt
    {
        /// <summary>
        /// Runs action while a timer clicks the button with this text on the message box it shows.
        /// </summary>
        public static void Answer(string button, Action action)
        {
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        foreach (Control control in form.Controls)
                        {
                            if (control is Button && control.Text.Replace("&", "") == button)
                            {
                                timer.Stop();
                                ((Button)control).PerformClick();
                                return;
                            }
                        }
                    }
                };
                timer.Start();
                action();
            }
        }
    }
}
