/*
 * Removes the add-in's UI from a Visual Studio automation object: it creates a DTE instance
 * through COM, deletes the command bar named "Code Store", then deletes the add-in's command. Each
 * step has its own try block, so a failure is written to the console and the next step still runs.
 * If no DTE instance can be created, nothing is removed.
 */
using System;
using EnvDTE;
using Microsoft.Office.Core;
using Microsoft.VisualBasic;

namespace Telrivio.Addins.CodeStore
{
    internal static class Uninstall
    {
        private static DTE applicationObject;

        [STAThread]
        public static void Main()
        {
            try
            {
                applicationObject = (DTE)Interaction.CreateObject("VisualStudio.DTE.7.1", "");
            }
            catch (Exception)
            {
                try
                {
                    // Fallback ProgID, tried only when the first one throws.
                    applicationObject = (DTE)Interaction.CreateObject("VisualStudio.DTE.7.0", "");
                }
                catch (Exception)
                {
                    Console.WriteLine();
                }
            }

            // Both creations failed, so the field is still null.
            if (applicationObject == null)
            {
                return;
            }

            try
            {
                CommandBars commandBars = (CommandBars)applicationObject.CommandBars;
                int count = commandBars.Count;
                // Office command bar collections are 1-based, so the loop runs from 1 to Count
                // inclusive.
                for (int index = 1; index <= count; index++)
                {
                    CommandBar commandBar = commandBars[index];
                    if (commandBar == null)
                    {
                        continue;
                    }

                    Console.WriteLine(commandBar.Name);
                    if (string.Equals(commandBar.Name ?? string.Empty, "Code Store", StringComparison.Ordinal))
                    {
                        // Protection is cleared first so the later property changes and the delete
                        // are allowed.
                        commandBar.Protection = MsoBarProtection.msoBarNoProtection;
                        commandBar.Visible = false;
                        commandBar.Enabled = false;
                        commandBar.Delete();
                        // Stops after the first match, so indices shifted by the delete are never
                        // read.
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            try
            {
                // Runs even if the bar removal failed; a missing command only produces a logged
                // exception.
                applicationObject.Commands.Item("Telrivio.Addins.CodeStore.Connect.CodeStore", -1).Delete();
            }
            catch (Exception exception)
            {
                Console.WriteLine("Commands.Item().Delete: " + exception.ToString());
            }
        }
    }
}
