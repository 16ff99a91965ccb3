/*
 * Drives the Options page as a user would. Tests fill its private boxes and check boxes by
 * reflection, call the private validation handlers and click Apply, then read the saved options
 * back from the file. Other tests check the About version label, how GetOptions treats a port that
 * is not a number, and how Engine.ApplyOptions sets the proxy's credentials.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Telrivio.Addins.CodeStore.Engine;
using Telrivio.Addins.CodeStore.UserInterface;
using Xunit;

namespace CodeStore.Tests
{
	/// <summary>The Options and About pages, and the rules under them.</summary>
	[Collection("IDE")]
	public class OptionsTests
	{
		private static TextBox Box(UserControlOptions page, string name)
		{
			return (TextBox)Harness.Field(page, name);
		}

		/// <summary>Leaves the text box as the user would, and gives the error it shows.</summary>
		private static string Validate(UserControlOptions page, string name)
		{
			// Calls the private handler named after the box plus "_Validating" with a fresh
			// CancelEventArgs, as leaving the box would, then reads that box's error text from the
			// error provider, which is empty when there is none.
			typeof(UserControlOptions).GetMethod(name + "_Validating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { Box(page, name), new CancelEventArgs() });
			return ((ErrorProvider)Harness.Field(page, "errorProvider")).GetError(Box(page, name));
		}

		[Fact]
		public void ApplySavesTheOptionsAndTheNextCatalogueLandsInTheNewPath()
		{
			// The served folder is kept apart from the harness folder, so the download path chosen
			// below is the only place the catalogue can land.
			string served = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"));
			using (Harness ide = new Harness(DownloadTests.Serve(served, "Bars,office.dll,office.dll,0,0")))
			{
				ide.Form.ShowOptions();
				UserControlOptions page = ide.Form.userControlOptions;
				string path = Path.Combine(ide.Folder, "Elsewhere") + "\\";
				Box(page, "textBoxLocalPath").Text = path;
				((CheckBox)Harness.Field(page, "checkBoxProxyBypassLocal")).Checked = true;
				Box(page, "textBoxProxyPort").Text = "8080";
				page.buttonApply.PerformClick();

				Options saved = new Options();
				saved.LoadOptions();
				// Expected in order: the server URL unchanged, the new path, proxy off, bypass on,
				// and the port parsed as 8080.
				Assert.Equal(new object[] { ide.Server.Url, path, false, true, 8080 }, new object[] { saved.ServerUrl, saved.LocalPath, saved.UseProxy, saved.BypassProxyOnLocal, saved.ProxyPort });
				// Running the command after Apply fetches the catalogue into the new path without
				// restarting the add-in.
				ide.Window.Execute(Harness.CommandName);
				Harness.Pump(() => ide.Form.userControlDownload.Visible);
				Assert.True(File.Exists(Path.Combine(ide.Folder, "Elsewhere/codestore.xml")));
				ide.Form.ShowOptions();

				// with an error showing, Apply says so and changes nothing
				Box(page, "textBoxLocalPath").Text = "";
				// Validating the empty path sets its error before Apply is clicked.
				Validate(page, "textBoxLocalPath");
				// The message box is modal, so PerformClick would not return unless the timer
				// closed it.
				using (Harness.Answer("MessageBoxForm", delegate(Form box) { box.Close(); }))
					page.buttonApply.PerformClick();
				Assert.Equal("Please correct all errors before proceeding.", Harness.Messages[0]);
				saved.LoadOptions();
				// The saved path is still the one applied before.
				Assert.Equal(path, saved.LocalPath);
			}
		}

		[Fact]
		public void AboutShowsTheAssemblyVersion()
		{
			UserControlAbout about = new UserControlAbout();
			Assert.Equal(typeof(UserControlAbout).Assembly.GetName().Version.ToString(), ((Label)Harness.Field(about, "labelVersion")).Text);
		}

		[Fact]
		public void EachValidationShowsItsMessageAndHasErrorsSeesNestedOnes()
		{
			UserControlOptions page = new UserControlOptions();
			Assert.Equal("You must specify a Local Path", Validate(page, "textBoxLocalPath"));
			// The add-in folder in upper case with a trailing backslash is still rejected, so the
			// comparison ignores case.
			Box(page, "textBoxLocalPath").Text = Harness.AddInFolder.ToUpper() + "\\";
			Assert.Equal("You may not specify the installation path as your Download Path", Validate(page, "textBoxLocalPath"));
			Box(page, "textBoxLocalPath").Text = Path.GetTempPath();
			Assert.Equal("", Validate(page, "textBoxLocalPath"));
			Assert.False(page.HasErrors());

			// the proxy fields are required only while the proxy is used, the user name only with authorisation
			Assert.Equal(new[] { "", "", "" }, new[] { Validate(page, "textBoxProxyAddress"), Validate(page, "textBoxProxyPort"), Validate(page, "textBoxProxyUser") });
			((CheckBox)Harness.Field(page, "checkBoxUseProxy")).Checked = true;
			Assert.Equal("You must specify the Address for the Proxy Server", Validate(page, "textBoxProxyAddress"));
			Assert.Equal("You must specify the Port for the Proxy Server", Validate(page, "textBoxProxyPort"));
			Assert.Equal("", Validate(page, "textBoxProxyUser"));
			((CheckBox)Harness.Field(page, "checkBoxProxyAuth")).Checked = true;
			// Ticking authorisation enables the panel that holds the user fields.
			Assert.True(((Panel)Harness.Field(page, "panelProxyAuth")).Enabled);
			Assert.Equal("You must specify the User Name for the Proxy Server", Validate(page, "textBoxProxyUser"));

			Box(page, "textBoxProxyAddress").Text = "proxy";
			Box(page, "textBoxProxyPort").Text = "3128";
			Validate(page, "textBoxProxyAddress");
			Validate(page, "textBoxProxyPort");
			// The user box inside the panel still has its error, which HasErrors finds.
			Assert.True(page.HasErrors());
			Box(page, "textBoxProxyUser").Text = "user";
			Validate(page, "textBoxProxyUser");
			Assert.False(page.HasErrors());

			// errors of the proxy's fields go when the proxy is no longer used
			Box(page, "textBoxProxyAddress").Text = "";
			Validate(page, "textBoxProxyAddress");
			Assert.True(page.HasErrors());
			((CheckBox)Harness.Field(page, "checkBoxUseProxy")).Checked = false;
			// Unticking the proxy clears its fields' errors without validating them again.
			Assert.False(page.HasErrors());
		}

		[Fact]
		public void APortThatIsNotANumberKeepsThePortAndTheOtherOptionsAreTaken()
		{
			UserControlOptions page = new UserControlOptions();
			Options options = new Options();
			Box(page, "textBoxLocalPath").Text = "here\\";
			Box(page, "textBoxProxyPort").Text = "port";
			((CheckBox)Harness.Field(page, "checkBoxProxyBypassLocal")).Checked = true;
			Box(page, "textBoxProxyUser").Text = "user";
			// "port" is not a number, so ProxyPort keeps its value of 0 while the other fields are
			// still copied.
			page.GetOptions(ref options);
			Assert.Equal(new object[] { "here\\", 0, true, "user" }, new object[] { options.LocalPath, options.ProxyPort, options.BypassProxyOnLocal, options.ProxyUser });
		}

		[Fact]
		public void TheProxyCarriesCredentialsOnlyWithAuthorisation()
		{
			// The engine is built on a new Connect, not loaded in the IDE.
			Engine engine = new Engine(new Telrivio.Addins.CodeStore.Connect());
			engine.options.UseProxy = true;
			engine.options.ProxyAddress = "127.0.0.1";
			engine.options.ProxyPort = 3128;
			engine.options.ProxyUser = "user";
			engine.options.ProxyPassword = "secret";
			engine.ApplyOptions();
			Assert.Equal(new Uri("http://127.0.0.1:3128/"), engine.webProxy.Address);
			// Without authorisation the proxy gets the default credentials, even with a user and
			// password set.
			Assert.Same(CredentialCache.DefaultCredentials, engine.webProxy.Credentials);

			engine.options.ProxyAuthorisation = true;
			engine.ApplyOptions();
			NetworkCredential credential = (NetworkCredential)engine.webProxy.Credentials;
			// With authorisation it carries a NetworkCredential made from the saved user and
			// password.
			Assert.Equal(new[] { "user", "secret" }, new[] { credential.UserName, credential.Password });
		}
	}
}
