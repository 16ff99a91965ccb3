/*
 * Checks through the IDE that loading the add-in registers its command, a Tools control captioned
 * "Code Store" and a toolbox tab, and that loading it again adds neither command nor control. A
 * second test checks that the uninstall program's Main removes both. Both tests belong to the
 * "IDE" collection, so xUnit runs them one after another with the other classes that share the
 * options file.
 */
using System.Reflection;
using Microsoft.Office.Core;
using VisualStudio;
using Xunit;

namespace CodeStore.Tests
{
	/// <summary>The add-in as the Visual Studio stand-in loads it, and the uninstaller after it.</summary>
	[Collection("IDE")]
	public class HostTests
	{
		/// <summary>
		/// Counts the Tools controls with exactly this caption; 0 when there are none.
		/// </summary>
		private static int Controls(Ide ide, string caption)
		{
			int count = 0;
			foreach (CommandBarControl control in ((CommandBars)ide.CommandBars)["Tools"].Controls)
				count += control.Caption == caption ? 1 : 0;
			return count;
		}

		[Fact]
		public void LoadingAddsTheCommandTheToolboxTabAndTheToolsControl()
		{
			using (Harness ide = new Harness(null))
			{
				Assert.NotNull(ide.Window.Ide.FindCommand(Harness.CommandName));
				CommandBar tools = ((CommandBars)ide.Window.Ide.CommandBars)["Tools"];
				Assert.Equal(new[] { "Code Store", Harness.CommandName }, new[] { tools.Controls[1].Caption, tools.Controls[1].Parameter });
				Assert.Equal(new[] { "Toolbox tab added: Code Store" }, ide.Printed("Toolbox tab"));

				// a second start reuses the command and leaves one control
				MainWindow again = new MainWindow(new string[0]);
				again.Connect(typeof(Telrivio.Addins.CodeStore.Connect).Assembly.Location);
				Assert.Equal(1, Controls(again.Ide, "Code Store"));
				// The second connect found the existing command instead of adding one.
				Assert.Single(again.Ide.commands);
			}
		}

		[Fact]
		public void UninstallDeletesTheCommandAndItsControl()
		{
			using (new Harness(null))
			{
				// Runs the uninstaller's static Main by reflection, then a fresh Ide shows what it
				// left behind.
				Assembly.Load("Uninstall").GetType("Telrivio.Addins.CodeStore.Uninstall").GetMethod("Main").Invoke(null, null);
				Ide ide = new Ide(new string[0]);
				Assert.Null(ide.FindCommand(Harness.CommandName));
				Assert.Equal(0, Controls(ide, "Code Store"));
			}
		}
	}
}
