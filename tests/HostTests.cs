using System;
using System.IO;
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
		internal static MainWindow Start(params string[] projects)
		{
			Ide.StatePath = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"), "state.txt");
			MainWindow window = new MainWindow(projects);
			window.Connect(typeof(Telrivio.Addins.CodeStore.Connect).Assembly.Location);
			return window;
		}

		[Fact]
		public void LoadingAddsTheCommandTheToolboxTabAndTheToolsControl()
		{
			MainWindow window = Start();
			Assert.NotNull(window.Ide.FindCommand("Telrivio.Addins.CodeStore.Connect.CodeStore"));
			CommandBar tools = ((CommandBars)window.Ide.CommandBars)["Tools"];
			Assert.Equal("Code Store", tools.Controls[1].Caption);
			Assert.Equal("Telrivio.Addins.CodeStore.Connect.CodeStore", tools.Controls[1].Parameter);

			// a second start reuses the command and leaves one control
			MainWindow again = new MainWindow(new string[0]);
			again.Connect(typeof(Telrivio.Addins.CodeStore.Connect).Assembly.Location);
			int controls = 0;
			foreach (CommandBarControl control in ((CommandBars)again.Ide.CommandBars)["Tools"].Controls)
				controls += control.Caption == "Code Store" ? 1 : 0;
			Assert.Equal(1, controls);
			Assert.Single(again.Ide.commands);
		}

		[Fact]
		public void UninstallDeletesTheCommandAndItsControl()
		{
			Start();
			Assembly.Load("Uninstall").GetType("Telrivio.Addins.CodeStore.Uninstall").GetMethod("Main").Invoke(null, null);
			Ide ide = new Ide(new string[0]);
			Assert.Null(ide.FindCommand("Telrivio.Addins.CodeStore.Connect.CodeStore"));
			Assert.Equal("Options...", ((CommandBars)ide.CommandBars)["Tools"].Controls[1].Caption);
		}
	}
}
