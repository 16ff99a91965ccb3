/*
 * Shows the add-in's download path and proxy settings, copies them between the controls and an
 * Options instance, and tracks input errors. ApplyOptions fills the controls and sets which proxy
 * panels are enabled, and GetOptions writes the controls back. Validating handlers and the browse
 * button store error text in errorProvider, and HasErrors walks the control tree to collect it.
 * The download path is refused when it equals the add-in's own folder, with both sides
 * lower-cased. This class adds no Click handler to buttonApply.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telrivio.Windows.Forms;

namespace Telrivio.Addins.CodeStore.UserInterface
{
	/// <summary>
	/// UserControl to handle the option settings for the add-in.
	/// </summary>
	internal class UserControlOptions : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Internal and given no handler in this class, so reacting to Apply happens outside it.
		/// </summary>
		internal System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.GroupBox groupBoxPathsSettings;
		private System.Windows.Forms.Label labelServerUrl;
		private System.Windows.Forms.TextBox textBoxServerUrl;
		private System.Windows.Forms.Label labelLocalPath;
		private System.Windows.Forms.TextBox textBoxLocalPath;
		private System.Windows.Forms.Button buttonDownloadBrowse;
		private System.Windows.Forms.GroupBox groupBoxProxy;
		private System.Windows.Forms.CheckBox checkBoxUseProxy;
		private System.Windows.Forms.Panel panelProxy;
		private System.Windows.Forms.CheckBox checkBoxProxyAuth;
		private System.Windows.Forms.CheckBox checkBoxProxyBypassLocal;
		private System.Windows.Forms.TextBox textBoxProxyPort;
		private System.Windows.Forms.Label labelProxyPort;
		private System.Windows.Forms.TextBox textBoxProxyAddress;
		private System.Windows.Forms.Label labelProxyAddress;
		private System.Windows.Forms.Panel panelProxyAuth;
		private System.Windows.Forms.TextBox textBoxProxyPassword;
		private System.Windows.Forms.Label labelProxyPassword;
		private System.Windows.Forms.TextBox textBoxProxyUser;
		private System.Windows.Forms.Label labelProxyUser;

		private FolderBrowser folderBrowser;
		/// <summary>
		/// Holds the only validation state: each control's error text, where empty means no error.
		/// HasErrors reads it back.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProvider;
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <remarks>
		/// Internal because of visual inheritance issue
		/// </remarks>
		internal UserControlOptions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up custom resources
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Components are released only on an explicit dispose, not from a finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region windows-generated code

		/// <summary>
		/// Nests panelProxyAuth inside panelProxy inside groupBoxProxy, so disabling panelProxy
		/// also disables the credential fields. Validating handlers go on the local path, proxy
		/// address, port and user boxes only.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxPathsSettings = new System.Windows.Forms.GroupBox();
			this.buttonDownloadBrowse = new System.Windows.Forms.Button();
			this.textBoxLocalPath = new System.Windows.Forms.TextBox();
			this.labelLocalPath = new System.Windows.Forms.Label();
			this.textBoxServerUrl = new System.Windows.Forms.TextBox();
			this.labelServerUrl = new System.Windows.Forms.Label();
			this.groupBoxProxy = new System.Windows.Forms.GroupBox();
			this.panelProxy = new System.Windows.Forms.Panel();
			this.panelProxyAuth = new System.Windows.Forms.Panel();
			this.textBoxProxyPassword = new System.Windows.Forms.TextBox();
			this.labelProxyPassword = new System.Windows.Forms.Label();
			this.textBoxProxyUser = new System.Windows.Forms.TextBox();
			this.labelProxyUser = new System.Windows.Forms.Label();
			this.checkBoxProxyAuth = new System.Windows.Forms.CheckBox();
			this.checkBoxProxyBypassLocal = new System.Windows.Forms.CheckBox();
			this.textBoxProxyPort = new System.Windows.Forms.TextBox();
			this.labelProxyPort = new System.Windows.Forms.Label();
			this.textBoxProxyAddress = new System.Windows.Forms.TextBox();
			this.labelProxyAddress = new System.Windows.Forms.Label();
			this.checkBoxUseProxy = new System.Windows.Forms.CheckBox();
			this.buttonApply = new System.Windows.Forms.Button();
			this.folderBrowser = new Telrivio.Windows.Forms.FolderBrowser();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.groupBoxPathsSettings.SuspendLayout();
			this.groupBoxProxy.SuspendLayout();
			this.panelProxy.SuspendLayout();
			this.panelProxyAuth.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPathsSettings
			// 
			this.groupBoxPathsSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBoxPathsSettings.Controls.Add(this.buttonDownloadBrowse);
			this.groupBoxPathsSettings.Controls.Add(this.textBoxLocalPath);
			this.groupBoxPathsSettings.Controls.Add(this.labelLocalPath);
			this.groupBoxPathsSettings.Controls.Add(this.textBoxServerUrl);
			this.groupBoxPathsSettings.Controls.Add(this.labelServerUrl);
			this.groupBoxPathsSettings.Location = new System.Drawing.Point(8, 8);
			this.groupBoxPathsSettings.Name = "groupBoxPathsSettings";
			this.groupBoxPathsSettings.Size = new System.Drawing.Size(392, 80);
			this.groupBoxPathsSettings.TabIndex = 0;
			this.groupBoxPathsSettings.TabStop = false;
			this.groupBoxPathsSettings.Text = "Paths && Settings";
			// 
			// buttonDownloadBrowse
			// 
			this.buttonDownloadBrowse.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonDownloadBrowse.Location = new System.Drawing.Point(360, 48);
			this.buttonDownloadBrowse.Name = "buttonDownloadBrowse";
			this.buttonDownloadBrowse.Size = new System.Drawing.Size(24, 23);
			this.buttonDownloadBrowse.TabIndex = 5;
			this.buttonDownloadBrowse.Text = "...";
			this.buttonDownloadBrowse.Click += new System.EventHandler(this.buttonDownloadBrowse_Click);
			// 
			// textBoxLocalPath
			// 
			this.textBoxLocalPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.errorProvider.SetIconAlignment(this.textBoxLocalPath, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.textBoxLocalPath.Location = new System.Drawing.Point(120, 48);
			this.textBoxLocalPath.Name = "textBoxLocalPath";
			this.textBoxLocalPath.Size = new System.Drawing.Size(232, 20);
			this.textBoxLocalPath.TabIndex = 4;
			this.textBoxLocalPath.Text = "";
			this.textBoxLocalPath.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxLocalPath_Validating);
			// 
			// labelLocalPath
			// 
			this.labelLocalPath.Location = new System.Drawing.Point(8, 48);
			this.labelLocalPath.Name = "labelLocalPath";
			this.labelLocalPath.TabIndex = 3;
			this.labelLocalPath.Text = "&Download Path:";
			this.labelLocalPath.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxServerUrl
			// 
			this.textBoxServerUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.textBoxServerUrl.Enabled = false;
			this.textBoxServerUrl.Location = new System.Drawing.Point(120, 16);
			this.textBoxServerUrl.Name = "textBoxServerUrl";
			this.textBoxServerUrl.ReadOnly = true;
			this.textBoxServerUrl.Size = new System.Drawing.Size(232, 20);
			this.textBoxServerUrl.TabIndex = 1;
			this.textBoxServerUrl.Text = "";
			// 
			// labelServerUrl
			// 
			this.labelServerUrl.Location = new System.Drawing.Point(8, 16);
			this.labelServerUrl.Name = "labelServerUrl";
			this.labelServerUrl.Size = new System.Drawing.Size(100, 24);
			this.labelServerUrl.TabIndex = 0;
			this.labelServerUrl.Text = "&Server URL:";
			this.labelServerUrl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxProxy
			// 
			this.groupBoxProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBoxProxy.Controls.Add(this.panelProxy);
			this.groupBoxProxy.Controls.Add(this.checkBoxUseProxy);
			this.groupBoxProxy.Location = new System.Drawing.Point(8, 96);
			this.groupBoxProxy.Name = "groupBoxProxy";
			this.groupBoxProxy.Size = new System.Drawing.Size(392, 208);
			this.groupBoxProxy.TabIndex = 1;
			this.groupBoxProxy.TabStop = false;
			this.groupBoxProxy.Text = "Proxy Server";
			// 
			// panelProxy
			// 
			this.panelProxy.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom);
			this.panelProxy.Controls.Add(this.panelProxyAuth);
			this.panelProxy.Controls.Add(this.checkBoxProxyAuth);
			this.panelProxy.Controls.Add(this.checkBoxProxyBypassLocal);
			this.panelProxy.Controls.Add(this.textBoxProxyPort);
			this.panelProxy.Controls.Add(this.labelProxyPort);
			this.panelProxy.Controls.Add(this.textBoxProxyAddress);
			this.panelProxy.Controls.Add(this.labelProxyAddress);
			this.panelProxy.Location = new System.Drawing.Point(8, 40);
			this.panelProxy.Name = "panelProxy";
			this.panelProxy.Size = new System.Drawing.Size(376, 160);
			this.panelProxy.TabIndex = 1;
			// 
			// panelProxyAuth
			// 
			this.panelProxyAuth.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom);
			this.panelProxyAuth.Controls.Add(this.textBoxProxyPassword);
			this.panelProxyAuth.Controls.Add(this.labelProxyPassword);
			this.panelProxyAuth.Controls.Add(this.textBoxProxyUser);
			this.panelProxyAuth.Controls.Add(this.labelProxyUser);
			this.panelProxyAuth.Location = new System.Drawing.Point(24, 96);
			this.panelProxyAuth.Name = "panelProxyAuth";
			this.panelProxyAuth.Size = new System.Drawing.Size(352, 64);
			this.panelProxyAuth.TabIndex = 17;
			// 
			// textBoxProxyPassword
			// 
			this.errorProvider.SetIconAlignment(this.textBoxProxyPassword, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.textBoxProxyPassword.Location = new System.Drawing.Point(104, 32);
			this.textBoxProxyPassword.Name = "textBoxProxyPassword";
			this.textBoxProxyPassword.PasswordChar = '*';
			this.textBoxProxyPassword.Size = new System.Drawing.Size(216, 20);
			this.textBoxProxyPassword.TabIndex = 3;
			this.textBoxProxyPassword.Text = "";
			// 
			// labelProxyPassword
			// 
			this.labelProxyPassword.Location = new System.Drawing.Point(0, 32);
			this.labelProxyPassword.Name = "labelProxyPassword";
			this.labelProxyPassword.Size = new System.Drawing.Size(96, 23);
			this.labelProxyPassword.TabIndex = 2;
			this.labelProxyPassword.Text = "&Password:";
			this.labelProxyPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxProxyUser
			// 
			this.errorProvider.SetIconAlignment(this.textBoxProxyUser, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.textBoxProxyUser.Location = new System.Drawing.Point(104, 0);
			this.textBoxProxyUser.Name = "textBoxProxyUser";
			this.textBoxProxyUser.Size = new System.Drawing.Size(216, 20);
			this.textBoxProxyUser.TabIndex = 1;
			this.textBoxProxyUser.Text = "";
			this.textBoxProxyUser.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxProxyUser_Validating);
			// 
			// labelProxyUser
			// 
			this.labelProxyUser.Location = new System.Drawing.Point(0, 0);
			this.labelProxyUser.Name = "labelProxyUser";
			this.labelProxyUser.Size = new System.Drawing.Size(96, 23);
			this.labelProxyUser.TabIndex = 0;
			this.labelProxyUser.Text = "&User Name:";
			this.labelProxyUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// checkBoxProxyAuth
			// 
			this.checkBoxProxyAuth.Location = new System.Drawing.Point(0, 64);
			this.checkBoxProxyAuth.Name = "checkBoxProxyAuth";
			this.checkBoxProxyAuth.Size = new System.Drawing.Size(256, 24);
			this.checkBoxProxyAuth.TabIndex = 5;
			this.checkBoxProxyAuth.Text = "Proxy server requires &authorisation";
			this.checkBoxProxyAuth.CheckedChanged += new System.EventHandler(this.checkBoxProxyAuth_CheckedChanged);
			// 
			// checkBoxProxyBypassLocal
			// 
			this.checkBoxProxyBypassLocal.Location = new System.Drawing.Point(0, 32);
			this.checkBoxProxyBypassLocal.Name = "checkBoxProxyBypassLocal";
			this.checkBoxProxyBypassLocal.Size = new System.Drawing.Size(264, 24);
			this.checkBoxProxyBypassLocal.TabIndex = 4;
			this.checkBoxProxyBypassLocal.Text = "&Bypass proxy server for local addresses";
			// 
			// textBoxProxyPort
			// 
			this.errorProvider.SetIconAlignment(this.textBoxProxyPort, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.textBoxProxyPort.Location = new System.Drawing.Point(336, 0);
			this.textBoxProxyPort.Name = "textBoxProxyPort";
			this.textBoxProxyPort.Size = new System.Drawing.Size(40, 20);
			this.textBoxProxyPort.TabIndex = 3;
			this.textBoxProxyPort.Text = "";
			this.textBoxProxyPort.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxProxyPort_Validating);
			// 
			// labelProxyPort
			// 
			this.labelProxyPort.Location = new System.Drawing.Point(280, 0);
			this.labelProxyPort.Name = "labelProxyPort";
			this.labelProxyPort.Size = new System.Drawing.Size(48, 23);
			this.labelProxyPort.TabIndex = 2;
			this.labelProxyPort.Text = "Por&t:";
			this.labelProxyPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxProxyAddress
			// 
			this.errorProvider.SetIconAlignment(this.textBoxProxyAddress, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.textBoxProxyAddress.Location = new System.Drawing.Point(96, 0);
			this.textBoxProxyAddress.Name = "textBoxProxyAddress";
			this.textBoxProxyAddress.Size = new System.Drawing.Size(176, 20);
			this.textBoxProxyAddress.TabIndex = 1;
			this.textBoxProxyAddress.Text = "";
			this.textBoxProxyAddress.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxProxyAddress_Validating);
			// 
			// labelProxyAddress
			// 
			this.labelProxyAddress.Location = new System.Drawing.Point(0, 0);
			this.labelProxyAddress.Name = "labelProxyAddress";
			this.labelProxyAddress.Size = new System.Drawing.Size(88, 23);
			this.labelProxyAddress.TabIndex = 0;
			this.labelProxyAddress.Text = "Addr&ess:";
			this.labelProxyAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// checkBoxUseProxy
			// 
			this.checkBoxUseProxy.Location = new System.Drawing.Point(8, 16);
			this.checkBoxUseProxy.Name = "checkBoxUseProxy";
			this.checkBoxUseProxy.Size = new System.Drawing.Size(136, 24);
			this.checkBoxUseProxy.TabIndex = 0;
			this.checkBoxUseProxy.Text = "Use a pro&xy server";
			this.checkBoxUseProxy.CheckedChanged += new System.EventHandler(this.checkBoxUseProxy_CheckedChanged);
			// 
			// buttonApply
			// 
			this.buttonApply.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.buttonApply.Location = new System.Drawing.Point(320, 312);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.TabIndex = 2;
			this.buttonApply.Text = "Apply";
			// 
			// folderBrowser
			// 
			this.folderBrowser.BrowseForEverything = false;
			this.folderBrowser.RestrictToDomain = true;
			this.folderBrowser.Title = "Please select a folder below:";
			this.folderBrowser.ValidateSelection = false;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// UserControlOptions
			// 
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.groupBoxProxy);
			this.Controls.Add(this.groupBoxPathsSettings);
			this.errorProvider.SetIconAlignment(this, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.Name = "UserControlOptions";
			this.Size = new System.Drawing.Size(408, 344);
			this.groupBoxPathsSettings.ResumeLayout(false);
			this.groupBoxProxy.ResumeLayout(false);
			this.panelProxy.ResumeLayout(false);
			this.panelProxyAuth.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Method to set the values on the UserControl based on the Options passed in.
		/// </summary>
		/// <param name="options">The Options instance to set the values from.</param>
		internal void ApplyOptions(ref Telrivio.Addins.CodeStore.Engine.Options options)
		{
			// Options is only read here. CheckedChanged does not fire when Checked is set to the
			// value it already has, so the two panels are enabled directly below.
			this.textBoxServerUrl.Text = options.ServerUrl;
			this.textBoxLocalPath.Text = options.LocalPath;
			this.checkBoxUseProxy.Checked = options.UseProxy;
			this.textBoxProxyAddress.Text = options.ProxyAddress;
			// A port of 8080 becomes "8080"; GetOptions parses it back.
			this.textBoxProxyPort.Text = options.ProxyPort.ToString();
			this.checkBoxProxyBypassLocal.Checked = options.BypassProxyOnLocal;
			this.checkBoxProxyAuth.Checked = options.ProxyAuthorisation;
			this.textBoxProxyUser.Text = options.ProxyUser;
			this.textBoxProxyPassword.Text = options.ProxyPassword;
			this.panelProxyAuth.Enabled = options.ProxyAuthorisation;
			this.panelProxy.Enabled = options.UseProxy;
		}

		/// <summary>
		/// Gets the values from the UserControl and sets the passed in Options instance.
		/// </summary>
		/// <param name="options">The Options instance to set the values on.</param>
		internal void GetOptions(ref Telrivio.Addins.CodeStore.Engine.Options options)
		{
			// An exception from any setter is traced and swallowed, which leaves the later fields
			// unassigned.
			try
			{
				// The server box is read-only and disabled, so this returns the value ApplyOptions
				// put there.
				options.ServerUrl = this.textBoxServerUrl.Text;
				options.LocalPath = this.textBoxLocalPath.Text;
				options.UseProxy = this.checkBoxUseProxy.Checked;
				options.ProxyAddress = this.textBoxProxyAddress.Text;
				// Port text that is empty or not a number keeps the port as it was.
				int port;
				if (int.TryParse(this.textBoxProxyPort.Text, out port))
				{
					options.ProxyPort = port;
				}
				options.BypassProxyOnLocal = this.checkBoxProxyBypassLocal.Checked;
				options.ProxyAuthorisation = this.checkBoxProxyAuth.Checked;
				options.ProxyUser = this.textBoxProxyUser.Text;
				options.ProxyPassword = this.textBoxProxyPassword.Text;
			}
			catch (Exception exc)
			{
				Trace.WriteLine(exc.Message);
			}
		}

		/// <summary>
		/// Checks the error provider to determine if there are errors.
		/// </summary>
		internal bool HasErrors()
		{
			// Only controls whose Validating event has fired, or the browse button's check, have
			// any error text. A box the user never entered counts as valid.
			string errors = string.Empty;

			// Errors are collected from every nested control because the text boxes sit inside
			// group boxes and panels. Any non-empty error text counts as a failure. Mono's
			// GetError adds an icon control to the parent, so each level is walked as it was.
			foreach (Control control in new System.Collections.ArrayList(this.Controls))
			{
				errors += errorProvider.GetError(control);
				this.HasErrors(control, ref errors);
			}

            return errors.Length > 0;
		}

		/// <summary>
		/// Gets the path of the addin.
		/// </summary>
		internal string GetAddInPath()
		{
			string path = this.GetType().Assembly.CodeBase;
			path = path.ToLower();
			// The folder with a trailing backslash, as Options.GetAddInPath gives it, lower-cased
			// to compare with the lower-cased text box.
			path = System.IO.Path.GetDirectoryName(new Uri(path).LocalPath) + "\\";
			return path;
		}

		/// <summary>
		/// Recursively checks for errors.
		/// </summary>
		private void HasErrors(Control control, ref string errors)
		{
            // Depth first: each child's own error is added before its descendants' errors.
            if (control.Controls.Count > 0)
			{
				foreach (Control child in new System.Collections.ArrayList(control.Controls))
				{
					errors += errorProvider.GetError(child);
					this.HasErrors(child, ref errors);
				}
			}
		}

		private void buttonDownloadBrowse_Click(object sender, System.EventArgs e)
		{
            // Cancelling the dialog leaves both the text and any error unchanged.
            if (DialogResult.OK == folderBrowser.ShowDialog())
			{
				this.textBoxLocalPath.Text = folderBrowser.DirectoryPath;
				// A trailing backslash is added, so C:\Tools\AddIn matches GetAddInPath's
				// c:\tools\addin\.
				if (!this.textBoxLocalPath.Text.EndsWith("\\"))
				{
					this.textBoxLocalPath.Text += "\\";

				}
			    string test = this.textBoxLocalPath.Text.ToLower();

				if ( test == GetAddInPath())
				{
                    errorProvider.SetError(this.textBoxLocalPath, "You may not specify the installation path as your Download Path");
					return;
				}
				else
				{
					// Clears any error left by the dialog or by textBoxLocalPath_Validating.
					errorProvider.SetError(this.textBoxLocalPath, string.Empty);
				}
			}
		}

		private void checkBoxUseProxy_CheckedChanged(object sender, System.EventArgs e)
		{
			this.panelProxy.Enabled = this.checkBoxUseProxy.Checked;
			// Without a proxy its fields are not required, so their errors go.
			if (!this.checkBoxUseProxy.Checked)
			{
				// The password box has no validator, so it never holds an error to clear.
				errorProvider.SetError(this.textBoxProxyAddress, string.Empty);
				errorProvider.SetError(this.textBoxProxyPort, string.Empty);
				errorProvider.SetError(this.textBoxProxyUser, string.Empty);
			}
		}

		private void checkBoxProxyAuth_CheckedChanged(object sender, System.EventArgs e)
		{
			this.panelProxyAuth.Enabled = this.checkBoxProxyAuth.Checked;
			// Only the user name among the credential fields is validated, so only its error is
			// cleared.
			if (!this.checkBoxProxyAuth.Checked)
			{
				errorProvider.SetError(this.textBoxProxyUser, string.Empty);
			}
		}

		private void textBoxLocalPath_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string currentPath = this.textBoxLocalPath.Text.ToLower();
			// Emptiness is checked first. e.Cancel is never set, so focus can leave with an error
			// shown, and HasErrors reports it instead.
			if (this.textBoxLocalPath.TextLength == 0)
			{
                errorProvider.SetError((Control)sender, "You must specify a Local Path");
				return;
			}
			else if ( currentPath == GetAddInPath())
			{
				errorProvider.SetError((Control)sender, "You may not specify the installation path as your Download Path");
				return;
			}
			else
			{
				errorProvider.SetError((Control)sender, string.Empty);
			}

		}

		private void textBoxProxyAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The address is required only while a proxy is in use. Otherwise any earlier error is
			// cleared.
			if (this.checkBoxUseProxy.Checked && this.textBoxProxyAddress.TextLength == 0)
			{
				errorProvider.SetError((Control)sender, "You must specify the Address for the Proxy Server");
			}
			else
			{
				errorProvider.SetError((Control)sender, string.Empty);
			}
		}

		private void textBoxProxyPort_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only emptiness is checked. Text such as "abc" passes, and GetOptions then keeps the
			// previous port.
			if (this.checkBoxUseProxy.Checked && this.textBoxProxyPort.TextLength == 0)
			{
				errorProvider.SetError((Control)sender, "You must specify the Port for the Proxy Server");
			}
			else
			{
				errorProvider.SetError((Control)sender, string.Empty);
			}
		}

		private void textBoxProxyUser_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The user name is required only when both the proxy box and the authorisation box are
			// checked.
			if (this.checkBoxUseProxy.Checked && this.checkBoxProxyAuth.Checked && this.textBoxProxyUser.TextLength == 0)
			{
				errorProvider.SetError((Control)sender, "You must specify the User Name for the Proxy Server");
			}
			else
			{
				errorProvider.SetError((Control)sender, string.Empty);
			}
		}

	}
}
