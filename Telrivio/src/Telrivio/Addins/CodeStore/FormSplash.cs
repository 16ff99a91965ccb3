/*
 * Borderless, topmost splash window with a background image from the form's resources; it shows
 * the assembly version and closes itself after the timer's 3-second interval.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telrivio.Addins.CodeStore
{
	public class FormSplash : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Label labelVersionLabel;
		private System.Windows.Forms.Label labelVersion;
		private System.ComponentModel.IContainer components;

		public FormSplash()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Replaces the designer's placeholder text with the version of the assembly that
			// defines this form's runtime type.
			this.labelVersion.Text = this.GetType().Assembly.GetName().Version.ToString();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSplash));
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.labelVersionLabel = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 3000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// labelVersionLabel
			// 
			this.labelVersionLabel.BackColor = System.Drawing.Color.White;
			this.labelVersionLabel.Location = new System.Drawing.Point(128, 104);
			this.labelVersionLabel.Name = "labelVersionLabel";
			this.labelVersionLabel.Size = new System.Drawing.Size(48, 16);
			this.labelVersionLabel.TabIndex = 0;
			this.labelVersionLabel.Text = "Version:";
			// 
			// labelVersion
			// 
			this.labelVersion.BackColor = System.Drawing.Color.White;
			this.labelVersion.Location = new System.Drawing.Point(176, 104);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(120, 16);
			this.labelVersion.TabIndex = 1;
			this.labelVersion.Text = "1.5.0.0";
			// 
			// FormSplash
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(300, 150);
			this.ControlBox = false;
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelVersionLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSplash";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Visual Difference Add-in";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion
 
		/// <summary>
		/// Disabling the timer first keeps Tick from firing again.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e)
		{
			this.timer.Enabled = false;
			this.Close();
		}
	}
}
