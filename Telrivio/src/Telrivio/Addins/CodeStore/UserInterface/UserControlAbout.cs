/*
 * An about panel that shows the version, links and credits, and opens a link's target through the
 * shell when the link is clicked. Two links open their own visible text. The other three open a
 * target the constructor stores in their first link's LinkData, so those values must be set before
 * any click.
 */
namespace Telrivio.Addins.CodeStore.UserInterface
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class UserControlAbout : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelVersionLabel;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.LinkLabel linkLabelLatest;
		private System.Windows.Forms.Label labelLatestLabel;
		private System.Windows.Forms.Label labelSupportLabel;
		private System.Windows.Forms.LinkLabel linkLabelSupport;
		private System.Windows.Forms.Label labelContactLabel;
		private System.Windows.Forms.LinkLabel linkLabelContact;
		private System.Windows.Forms.Label labelCreditsLabel;
		private System.Windows.Forms.Label labelAuthorLabel;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.LinkLabel linkLabelCredits;
		private System.Windows.Forms.LinkLabel linkLabelSharp;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UserControlAbout()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, which creates the labels. For the two credit
			// labels, Links[0] covers only the LinkArea span set there, which is part of the text.
			this.linkLabelContact.Links[0].LinkData = "mailto:codestore@vendor.example";
			this.linkLabelCredits.Links[0].LinkData = "http://www.codeproject.com/cs/miscctrl/CollapsibleSplitter.asp";
			this.linkLabelSharp.Links[0].LinkData = "http://www.icsharpcode.net/OpenSource/SharpZipLib/";

			// Overwrites the designer's placeholder with the version of the assembly that holds
			// this control.
			this.labelVersion.Text = this.GetType().Assembly.GetName().Version.ToString();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UserControlAbout));
			this.labelTitle = new System.Windows.Forms.Label();
			this.linkLabelLatest = new System.Windows.Forms.LinkLabel();
			this.labelVersionLabel = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelLatestLabel = new System.Windows.Forms.Label();
			this.labelSupportLabel = new System.Windows.Forms.Label();
			this.linkLabelSupport = new System.Windows.Forms.LinkLabel();
			this.labelContactLabel = new System.Windows.Forms.Label();
			this.linkLabelContact = new System.Windows.Forms.LinkLabel();
			this.labelCreditsLabel = new System.Windows.Forms.Label();
			this.labelAuthorLabel = new System.Windows.Forms.Label();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.linkLabelCredits = new System.Windows.Forms.LinkLabel();
			this.linkLabelSharp = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTitle.Image = ((System.Drawing.Image)(resources.GetObject("labelTitle.Image")));
			this.labelTitle.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelTitle.Location = new System.Drawing.Point(0, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(544, 160);
			this.labelTitle.TabIndex = 0;
			// 
			// linkLabelLatest
			// 
			this.linkLabelLatest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelLatest.Location = new System.Drawing.Point(112, 192);
			this.linkLabelLatest.Name = "linkLabelLatest";
			this.linkLabelLatest.Size = new System.Drawing.Size(424, 24);
			this.linkLabelLatest.TabIndex = 4;
			this.linkLabelLatest.TabStop = true;
			this.linkLabelLatest.Text = "http://codestore.vendor.example";
			this.linkLabelLatest.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelLatest.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLatest_LinkClicked);
			// 
			// labelVersionLabel
			// 
			this.labelVersionLabel.Location = new System.Drawing.Point(8, 168);
			this.labelVersionLabel.Name = "labelVersionLabel";
			this.labelVersionLabel.Size = new System.Drawing.Size(96, 24);
			this.labelVersionLabel.TabIndex = 1;
			this.labelVersionLabel.Text = "Version:";
			this.labelVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelVersion
			// 
			this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelVersion.Location = new System.Drawing.Point(112, 168);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(424, 23);
			this.labelVersion.TabIndex = 2;
			this.labelVersion.Text = "0.0.0.0";
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelLatestLabel
			// 
			this.labelLatestLabel.Location = new System.Drawing.Point(8, 192);
			this.labelLatestLabel.Name = "labelLatestLabel";
			this.labelLatestLabel.Size = new System.Drawing.Size(96, 23);
			this.labelLatestLabel.TabIndex = 3;
			this.labelLatestLabel.Text = "Latest Version:";
			this.labelLatestLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelSupportLabel
			// 
			this.labelSupportLabel.Location = new System.Drawing.Point(8, 216);
			this.labelSupportLabel.Name = "labelSupportLabel";
			this.labelSupportLabel.Size = new System.Drawing.Size(96, 23);
			this.labelSupportLabel.TabIndex = 5;
			this.labelSupportLabel.Text = "Support:";
			this.labelSupportLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// linkLabelSupport
			// 
			this.linkLabelSupport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelSupport.Location = new System.Drawing.Point(112, 216);
			this.linkLabelSupport.Name = "linkLabelSupport";
			this.linkLabelSupport.Size = new System.Drawing.Size(424, 23);
			this.linkLabelSupport.TabIndex = 6;
			this.linkLabelSupport.TabStop = true;
			this.linkLabelSupport.Text = "http://forums.vendor.example";
			this.linkLabelSupport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSupport_LinkClicked);
			// 
			// labelContactLabel
			// 
			this.labelContactLabel.Location = new System.Drawing.Point(8, 240);
			this.labelContactLabel.Name = "labelContactLabel";
			this.labelContactLabel.Size = new System.Drawing.Size(96, 23);
			this.labelContactLabel.TabIndex = 7;
			this.labelContactLabel.Text = "Contact:";
			this.labelContactLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// linkLabelContact
			// 
			this.linkLabelContact.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelContact.Location = new System.Drawing.Point(112, 240);
			this.linkLabelContact.Name = "linkLabelContact";
			this.linkLabelContact.Size = new System.Drawing.Size(424, 23);
			this.linkLabelContact.TabIndex = 8;
			this.linkLabelContact.TabStop = true;
			this.linkLabelContact.Text = "codestore@vendor.example";
			this.linkLabelContact.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelContact.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelContact_LinkClicked);
			// 
			// labelCreditsLabel
			// 
			this.labelCreditsLabel.Location = new System.Drawing.Point(8, 288);
			this.labelCreditsLabel.Name = "labelCreditsLabel";
			this.labelCreditsLabel.Size = new System.Drawing.Size(96, 23);
			this.labelCreditsLabel.TabIndex = 11;
			this.labelCreditsLabel.Text = "Credits:";
			this.labelCreditsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelAuthorLabel
			// 
			this.labelAuthorLabel.Location = new System.Drawing.Point(8, 264);
			this.labelAuthorLabel.Name = "labelAuthorLabel";
			this.labelAuthorLabel.Size = new System.Drawing.Size(96, 23);
			this.labelAuthorLabel.TabIndex = 9;
			this.labelAuthorLabel.Text = "Author:";
			this.labelAuthorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelAuthor
			// 
			this.labelAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelAuthor.Location = new System.Drawing.Point(112, 264);
			this.labelAuthor.Name = "labelAuthor";
			this.labelAuthor.Size = new System.Drawing.Size(424, 23);
			this.labelAuthor.TabIndex = 10;
			this.labelAuthor.Text = "Jane Doe - Example Vendor Inc.";
			this.labelAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// linkLabelCredits
			// 
			this.linkLabelCredits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelCredits.LinkArea = new System.Windows.Forms.LinkArea(39, 20);
			this.linkLabelCredits.Location = new System.Drawing.Point(112, 288);
			this.linkLabelCredits.Name = "linkLabelCredits";
			this.linkLabelCredits.Size = new System.Drawing.Size(424, 24);
			this.linkLabelCredits.TabIndex = 12;
			this.linkLabelCredits.TabStop = true;
			this.linkLabelCredits.Text = "Many thanks to Robin for his excellent Collapsible Splitter control.";
			this.linkLabelCredits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelCredits.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCredits_LinkClicked);
			// 
			// linkLabelSharp
			// 
			this.linkLabelSharp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelSharp.LinkArea = new System.Windows.Forms.LinkArea(38, 11);
			this.linkLabelSharp.Location = new System.Drawing.Point(112, 312);
			this.linkLabelSharp.Name = "linkLabelSharp";
			this.linkLabelSharp.Size = new System.Drawing.Size(424, 24);
			this.linkLabelSharp.TabIndex = 13;
			this.linkLabelSharp.TabStop = true;
			this.linkLabelSharp.Text = "Zipped file decompression provided by SharpZipLib.";
			this.linkLabelSharp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelSharp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSharp_LinkClicked);
			// 
			// UserControlAbout
			// 
			this.Controls.Add(this.linkLabelSharp);
			this.Controls.Add(this.linkLabelCredits);
			this.Controls.Add(this.labelAuthor);
			this.Controls.Add(this.labelAuthorLabel);
			this.Controls.Add(this.labelCreditsLabel);
			this.Controls.Add(this.linkLabelContact);
			this.Controls.Add(this.labelContactLabel);
			this.Controls.Add(this.linkLabelSupport);
			this.Controls.Add(this.labelSupportLabel);
			this.Controls.Add(this.labelLatestLabel);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelVersionLabel);
			this.Controls.Add(this.linkLabelLatest);
			this.Controls.Add(this.labelTitle);
			this.Name = "UserControlAbout";
			this.Size = new System.Drawing.Size(544, 336);
			this.ResumeLayout(false);

		}
		#endregion

		private void linkLabelLatest_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Starts whatever the label's visible Text names, so editing that text changes where
			// the click goes. Process.Start passes a URL to the shell's default handler.
			System.Diagnostics.Process.Start(this.linkLabelLatest.Text);
		}

		private void linkLabelSupport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(this.linkLabelSupport.Text);
		}

		private void linkLabelContact_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Uses the stored LinkData instead of Text, because the visible address has no mailto
			// scheme.
			System.Diagnostics.Process.Start(this.linkLabelContact.Links[0].LinkData.ToString());
		}

		private void linkLabelCredits_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Only part of this label's text is a link, so the target comes from LinkData and not
			// from Text.
			System.Diagnostics.Process.Start(this.linkLabelCredits.Links[0].LinkData.ToString());
		}

		private void linkLabelSharp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(this.linkLabelSharp.Links[0].LinkData.ToString());
		}
	}
}
