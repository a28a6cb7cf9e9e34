/*
 * Builds the path to a named .panel file in the panels folder under the test assembly's base
 * directory and loads it as a fresh PanelInstance.
 */
using System;
using System.IO;
using PanelDefinition;

namespace Validation.Tests
{
    static class Panels
    {
        /// <summary>Loads tests/panels/NAME.panel, copied beside the test assembly.</summary>
        public static PanelInstance Load(string name)
        {
            return PanelInstance.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "panels", name + ".panel"));
        }
    }
}
