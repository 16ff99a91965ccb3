/*
 * Three Windows Forms windows for the code store add-in. FormCodeStore hosts download, options and
 * about panels and shows one of them at a time. Its close box and Close button hide the window
 * instead of closing it, so the same instance and its panels' state can be shown again.
 * FormProgress shows one download's source, target and progress, moving the download's events onto
 * its own UI thread. FormSelectProject lists the open solution's projects in a tree and returns
 * the chosen project as a 1-based index.
 */
namespace Telrivio.Addins.CodeStore.UserInterface
{
	using System;
	using System.Drawing;
	using System.Runtime;
	using System.Resources;
	using EnvDTE;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Collections;
	using System.CodeDom;

	#region Internal Classes

	internal class FormCodeStore : System.Windows.Forms.Form
	{
		#region Private Common Variables

		internal UserControlDownload userControlDownload;
		internal UserControlOptions userControlOptions;

		private Telrivio.Windows.Forms.CollapsiblePanelBar barMain;
		private System.Windows.Forms.Label labelLogo;
		private System.Windows.Forms.ImageList imageListPanel;
		private Furty.Windows.Forms.CollapsibleSplitter collapsibleSplitter;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.LinkLabel linkLabelDownload;
		private System.Windows.Forms.LinkLabel linkLabelOptions;
		private System.Windows.Forms.LinkLabel linkLabelAbout;
		private Telrivio.Windows.Forms.CollapsiblePanel collapsiblePanelMain;
		private System.Windows.Forms.Panel panelFooter;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.GroupBox groupBoxLine;
		private System.Windows.Forms.Panel panelContent;
		private UserControlAbout userControlAbout;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// The splitter style is set after InitializeComponent, so it replaces the Standard style
		/// the designer code assigns. Options is left undocked here and is docked only when
		/// ShowOptions runs.
		/// </summary>
		internal FormCodeStore()
		{
			InitializeComponent();
			collapsibleSplitter.VisualStyle = Furty.Windows.Forms.CollapsibleSplitter.VisualStyles.Office2003;
			userControlDownload.Dock = DockStyle.Fill;
			userControlAbout.Dock = DockStyle.Fill;
		}

		protected override void Dispose(bool disposing)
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
		#endregion

		#region Public Interfaces

		/// <summary>
		/// The list is handed to the download panel before the window is shown, so the panel is
		/// already filled when it appears.
		/// </summary>
		internal void ShowDownloads(ref System.Collections.ArrayList components)
		{
			userControlDownload.UpdateDownloadList(ref components);
			ShowDownloads();
		}

		/// <summary>
		/// Each Show method docks its own panel, hides the other two and then calls Show, so after
		/// any of them exactly one panel is visible. Show also brings back a window that was hidden
		/// by closing.
		/// </summary>
		internal void ShowDownloads()
		{
			userControlDownload.Dock = DockStyle.Fill;
			userControlOptions.Visible = false;
			userControlAbout.Visible = false;
			userControlDownload.Visible = true;
			Show();
		}

		internal void ShowOptions()
		{
			userControlOptions.Dock = DockStyle.Fill;
			userControlDownload.Visible = false;
			userControlAbout.Visible = false;
			userControlOptions.Visible = true;
			Show();
		}

		internal void ShowAbout()
		{
			userControlAbout.Dock = DockStyle.Fill;
			userControlDownload.Visible = false;
			userControlOptions.Visible = false;
			userControlAbout.Visible = true;
			Show();
		}

		/// <summary>
		/// This method and the next two only pass their arguments to the download panel; the form
		/// keeps no download state of its own.
		/// </summary>
		internal void GetDownloads(ref System.Collections.ArrayList components)
		{
			userControlDownload.GetDownloadList(ref components);
		}

		internal void UpdateProgressList(ref System.Collections.ArrayList components)
		{
			userControlDownload.UpdateProgressList(ref components);
		}

		internal void UpdateProgress(int index, Telrivio.Net.DownloadEventArgs e)
		{
			userControlDownload.UpdateProgress(index, e);
		}
		#endregion

		#region Private Common Functionality

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormCodeStore));
			this.barMain = new Telrivio.Windows.Forms.CollapsiblePanelBar();
			this.labelLogo = new System.Windows.Forms.Label();
			this.collapsiblePanelMain = new Telrivio.Windows.Forms.CollapsiblePanel();
			this.linkLabelAbout = new System.Windows.Forms.LinkLabel();
			this.linkLabelOptions = new System.Windows.Forms.LinkLabel();
			this.linkLabelDownload = new System.Windows.Forms.LinkLabel();
			this.imageListPanel = new System.Windows.Forms.ImageList(this.components);
			this.collapsibleSplitter = new Furty.Windows.Forms.CollapsibleSplitter();
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelContent = new System.Windows.Forms.Panel();
			this.userControlAbout = new UserControlAbout();
			this.userControlOptions = new UserControlOptions();
			this.userControlDownload = new UserControlDownload();
			this.panelFooter = new System.Windows.Forms.Panel();
			this.groupBoxLine = new System.Windows.Forms.GroupBox();
			this.buttonClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.barMain)).BeginInit();
			this.barMain.SuspendLayout();
			this.collapsiblePanelMain.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.panelContent.SuspendLayout();
			this.panelFooter.SuspendLayout();
			this.SuspendLayout();
			// 
			// barMain
			// 
			this.barMain.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(153)), ((System.Byte)(153)), ((System.Byte)(102)));
			this.barMain.Border = 8;
			this.barMain.Controls.Add(this.labelLogo);
			this.barMain.Controls.Add(this.collapsiblePanelMain);
			this.barMain.Dock = System.Windows.Forms.DockStyle.Left;
			this.barMain.Location = new System.Drawing.Point(0, 0);
			this.barMain.Name = "barMain";
			this.barMain.Size = new System.Drawing.Size(200, 388);
			this.barMain.Spacing = 8;
			this.barMain.TabIndex = 0;
			// 
			// labelLogo
			// 
			this.labelLogo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelLogo.Image = ((System.Drawing.Image)(resources.GetObject("labelLogo.Image")));
			this.labelLogo.Location = new System.Drawing.Point(0, 270);
			this.labelLogo.Name = "labelLogo";
			this.labelLogo.Size = new System.Drawing.Size(200, 118);
			this.labelLogo.TabIndex = 1;
			// 
			// collapsiblePanelMain
			// 
			this.collapsiblePanelMain.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.collapsiblePanelMain.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(213)), ((System.Byte)(191)));
			this.collapsiblePanelMain.Controls.Add(this.linkLabelAbout);
			this.collapsiblePanelMain.Controls.Add(this.linkLabelOptions);
			this.collapsiblePanelMain.Controls.Add(this.linkLabelDownload);
			this.collapsiblePanelMain.EndColour = System.Drawing.Color.FromArgb(((System.Byte)(56)), ((System.Byte)(71)), ((System.Byte)(92)));
			this.collapsiblePanelMain.Image = ((System.Drawing.Image)(resources.GetObject("collapsiblePanelMain.Image")));
			this.collapsiblePanelMain.ImageList = this.imageListPanel;
			this.collapsiblePanelMain.Location = new System.Drawing.Point(8, 8);
			this.collapsiblePanelMain.Name = "collapsiblePanelMain";
			this.collapsiblePanelMain.PanelState = Telrivio.Windows.Forms.PanelState.Expanded;
			this.collapsiblePanelMain.Size = new System.Drawing.Size(184, 112);
			this.collapsiblePanelMain.StartColour = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(202)), ((System.Byte)(208)));
			this.collapsiblePanelMain.TabIndex = 0;
			this.collapsiblePanelMain.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.collapsiblePanelMain.TitleFontColour = System.Drawing.Color.Black;
			this.collapsiblePanelMain.TitleText = "Code Store";
			// 
			// linkLabelAbout
			// 
			this.linkLabelAbout.ActiveLinkColor = System.Drawing.Color.White;
			this.linkLabelAbout.Image = ((System.Drawing.Image)(resources.GetObject("linkLabelAbout.Image")));
			this.linkLabelAbout.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelAbout.LinkArea = new System.Windows.Forms.LinkArea(6, 16);
			this.linkLabelAbout.LinkColor = System.Drawing.Color.Black;
			this.linkLabelAbout.Location = new System.Drawing.Point(8, 88);
			this.linkLabelAbout.Name = "linkLabelAbout";
			this.linkLabelAbout.Size = new System.Drawing.Size(168, 16);
			this.linkLabelAbout.TabIndex = 3;
			this.linkLabelAbout.TabStop = true;
			this.linkLabelAbout.Text = "      About Code Store";
			this.linkLabelAbout.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAbout_LinkClicked);
			// 
			// linkLabelOptions
			// 
			this.linkLabelOptions.ActiveLinkColor = System.Drawing.Color.White;
			this.linkLabelOptions.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.linkLabelOptions.Image = ((System.Drawing.Image)(resources.GetObject("linkLabelOptions.Image")));
			this.linkLabelOptions.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelOptions.LinkArea = new System.Windows.Forms.LinkArea(6, 7);
			this.linkLabelOptions.LinkColor = System.Drawing.Color.Black;
			this.linkLabelOptions.Location = new System.Drawing.Point(8, 64);
			this.linkLabelOptions.Name = "linkLabelOptions";
			this.linkLabelOptions.Size = new System.Drawing.Size(168, 16);
			this.linkLabelOptions.TabIndex = 2;
			this.linkLabelOptions.TabStop = true;
			this.linkLabelOptions.Text = "      Options";
			this.linkLabelOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOptions_LinkClicked);
			// 
			// linkLabelDownload
			// 
			this.linkLabelDownload.ActiveLinkColor = System.Drawing.Color.White;
			this.linkLabelDownload.Image = ((System.Drawing.Image)(resources.GetObject("linkLabelDownload.Image")));
			this.linkLabelDownload.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabelDownload.LinkArea = new System.Windows.Forms.LinkArea(6, 19);
			this.linkLabelDownload.LinkColor = System.Drawing.Color.Black;
			this.linkLabelDownload.Location = new System.Drawing.Point(8, 40);
			this.linkLabelDownload.Name = "linkLabelDownload";
			this.linkLabelDownload.Size = new System.Drawing.Size(168, 16);
			this.linkLabelDownload.TabIndex = 1;
			this.linkLabelDownload.TabStop = true;
			this.linkLabelDownload.Text = "      Download Components";
			this.linkLabelDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDownload_LinkClicked);
			// 
			// imageListPanel
			// 
			this.imageListPanel.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListPanel.ImageSize = new System.Drawing.Size(18, 18);
			this.imageListPanel.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListPanel.ImageStream")));
			this.imageListPanel.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(56)), ((System.Byte)(71)), ((System.Byte)(92)));
			// 
			// collapsibleSplitter
			// 
			this.collapsibleSplitter.ControlToHide = this.barMain;
			this.collapsibleSplitter.ExpandParentForm = false;
			this.collapsibleSplitter.Location = new System.Drawing.Point(200, 0);
			this.collapsibleSplitter.Name = "collapsibleSplitter";
			this.collapsibleSplitter.ParentForm = null;
			this.collapsibleSplitter.Size = new System.Drawing.Size(8, 388);
			this.collapsibleSplitter.TabIndex = 1;
			this.collapsibleSplitter.TabStop = false;
			this.collapsibleSplitter.VisualStyle = Furty.Windows.Forms.CollapsibleSplitter.VisualStyles.Standard;
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.panelContent);
			this.panelMain.Controls.Add(this.panelFooter);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(208, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(544, 388);
			this.panelMain.TabIndex = 2;
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.userControlAbout);
			this.panelContent.Controls.Add(this.userControlOptions);
			this.panelContent.Controls.Add(this.userControlDownload);
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(544, 340);
			this.panelContent.TabIndex = 3;
			// 
			// userControlAbout
			// 
			this.userControlAbout.Location = new System.Drawing.Point(8, 176);
			this.userControlAbout.Name = "userControlAbout";
			this.userControlAbout.Size = new System.Drawing.Size(528, 160);
			this.userControlAbout.TabIndex = 0;
			this.userControlAbout.Visible = false;
			// 
			// userControlOptions
			// 
			this.userControlOptions.Location = new System.Drawing.Point(8, 120);
			this.userControlOptions.Name = "userControlOptions";
			this.userControlOptions.Size = new System.Drawing.Size(528, 40);
			this.userControlOptions.TabIndex = 1;
			this.userControlOptions.Visible = false;
			// 
			// userControlDownload
			// 
			this.userControlDownload.Location = new System.Drawing.Point(8, 8);
			this.userControlDownload.Name = "userControlDownload";
			this.userControlDownload.Size = new System.Drawing.Size(528, 104);
			this.userControlDownload.TabIndex = 0;
			// 
			// panelFooter
			// 
			this.panelFooter.Controls.Add(this.groupBoxLine);
			this.panelFooter.Controls.Add(this.buttonClose);
			this.panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelFooter.Location = new System.Drawing.Point(0, 340);
			this.panelFooter.Name = "panelFooter";
			this.panelFooter.Size = new System.Drawing.Size(544, 48);
			this.panelFooter.TabIndex = 2;
			// 
			// groupBoxLine
			// 
			this.groupBoxLine.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxLine.Location = new System.Drawing.Point(0, 0);
			this.groupBoxLine.Name = "groupBoxLine";
			this.groupBoxLine.Size = new System.Drawing.Size(544, 8);
			this.groupBoxLine.TabIndex = 1;
			this.groupBoxLine.TabStop = false;
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(464, 16);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// FormCodeStore
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(752, 388);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.collapsibleSplitter);
			this.Controls.Add(this.barMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormCodeStore";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Code Store";
			((System.ComponentModel.ISupportInitialize)(this.barMain)).EndInit();
			this.barMain.ResumeLayout(false);
			this.collapsiblePanelMain.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.panelContent.ResumeLayout(false);
			this.panelFooter.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private Event Handling

		private void linkLabelOptions_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShowOptions();
		}

		private void linkLabelDownload_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShowDownloads();
		}

		private void linkLabelAbout_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShowAbout();
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			// Hiding instead of closing keeps the form and its panels alive for the next Show
			// call.
			Visible = false;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The window's close box hides it too, as the Close button does.
			e.Cancel = true;
			// Cancelling the close stops the form from being disposed, so the callers' reference
			// to it stays usable.
			Visible = false;
		}
		#endregion
		#endregion
	}

	internal class FormProgress : System.Windows.Forms.Form
	{
		#region Private Common Variables

		private System.Windows.Forms.Label labelDownload;
		private System.Windows.Forms.ProgressBar progressBar;

		private string downloadUrl;
		private string localPath;

		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructors and Destructors
		internal FormProgress()
		{
			InitializeComponent();
		}
		#endregion

		#region Public Interfaces

		/// <summary>
		/// Both setters rebuild the whole label from both fields, so they can be set in either
		/// order. Until the other one is set, string.Format shows the missing value as empty text.
		/// </summary>
		internal string DownloadUrl
		{
			set
			{
				downloadUrl = value;
				labelDownload.Text = string.Format("Downloading {0}\nto {1}", downloadUrl, localPath);
			}
		}

		internal string LocalPath
		{
			set
			{
				localPath = value;
				labelDownload.Text = string.Format("Downloading {0}\nto {1}", downloadUrl, localPath);
			}
		}

		internal void DownloadProgress(object sender, Telrivio.Net.DownloadEventArgs e)
		{
			// Mono's Windows Forms can't be used off the UI thread, so the download's events
			// are handled on this form's.
			if(InvokeRequired)
			{
				// Invoke waits until the UI thread has run this handler, then returns here, so the
				// body below runs once and only on the UI thread.
				Invoke(new Telrivio.Net.DownloadProgressEventHandler(DownloadProgress), new object[] {sender, e});
				return;
			}
			// A TotalBytes of -1 hides the bar rather than showing a percentage. Otherwise the
			// percentage fits the bar's default 0 to 100 range: 512 of 2048 bytes gives 512 * 100
			// / 2048 = 25. The 100L makes the product a long, so large byte counts don't overflow
			// before the division.
			if(e.TotalBytes != -1)
				progressBar.Value = (int)(e.BytesSoFar * 100L / e.TotalBytes);
			else
				progressBar.Visible = false;
		}

		internal void DownloadComplete(object sender, Telrivio.Net.DownloadEventArgs e)
		{
			if(InvokeRequired)
			{
				Invoke(new Telrivio.Net.DownloadCompleteEventHandler(DownloadComplete), new object[] {sender, e});
				return;
			}
			// The bar is shown again and filled in case it was hidden for an unknown size, and
			// then the form closes.
			if(!progressBar.Visible)
				progressBar.Visible = true;

			// put the bar at the end, just in case
			progressBar.Value = progressBar.Maximum;

			Close();
		}
		#endregion


		#region Private Common Functionality

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelDownload = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// labelDownload
			// 
			this.labelDownload.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.labelDownload.Location = new System.Drawing.Point(8, 8);
			this.labelDownload.Name = "labelDownload";
			this.labelDownload.Size = new System.Drawing.Size(380, 72);
			this.labelDownload.TabIndex = 0;
			this.labelDownload.Text = "Downloading to";
			// 
			// progressBar
			// 
			this.progressBar.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.progressBar.Location = new System.Drawing.Point(8, 88);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(380, 23);
			this.progressBar.Step = 1;
			this.progressBar.TabIndex = 1;
			// 
			// FormProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 117);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelDownload);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Downloading ...";
			this.ResumeLayout(false);

		}
		#endregion


		#endregion

	}

	#region Form project selector
	internal class FormSelectProject : System.Windows.Forms.Form
	{
		#region Constants

		/// <summary>
		/// Image indexes in imageListTree for the root and project nodes. PROJECT is also the index
		/// passed to Solution.Properties.Item, whose value becomes the root node's text.
		/// </summary>
		private const int SOLUTION = 0;
		private const int PROJECT = 1;

		#endregion
		#region Private Common Variables

		private System.Windows.Forms.Label labelProjects;
		private System.Windows.Forms.TreeView treeViewProjects;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonSelect;
		private System.Windows.Forms.ImageList imageListTree;
		private System.ComponentModel.IContainer components;
		// Mono's TreeView forgets its SelectedNode when the closed dialog's handle goes.
		private TreeNode selectedNode;
		#endregion
		
		
		#region Constructors and Destructors
		/// <summary>
		/// Projects are added as children in the order Solution enumerates them, so a child's Index
		/// follows its position in that collection, which SelectedProject relies on.
		/// </summary>
		internal FormSelectProject(EnvDTE._DTE applicationObject)
		{
			InitializeComponent();

			string projectFileName = applicationObject.Solution.Properties.Item(PROJECT).Value.ToString();

			TreeNode tnSolution = treeViewProjects.Nodes.Add(projectFileName);
			tnSolution.ImageIndex = SOLUTION;
			tnSolution.SelectedImageIndex = SOLUTION;

			foreach(Project project in applicationObject.Solution)
			{
				TreeNode tnProject = tnSolution.Nodes.Add(project.Name);
				tnProject.ImageIndex = PROJECT;
				tnProject.SelectedImageIndex = PROJECT;
			}

			// The root is expanded so the projects are visible without a click.
			if(!tnSolution.IsExpanded)
				tnSolution.Expand();

		}
		
		protected override void Dispose(bool disposing)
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
		#endregion
		
		#region Public Interfaces

		internal int SelectedProject
		{
			get
			{
				// Index counts among siblings, so a project's position under the solution node is
				// 0-based. Adding 1 matches EnvDTE's 1-based collections: the second project
				// (Index 1) gives 2. Select must have been pressed on a project.
				return selectedNode.Index + 1;
			}
		}
		#endregion

		#region Private Common Functionality

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSelectProject));
			this.labelProjects = new System.Windows.Forms.Label();
			this.treeViewProjects = new System.Windows.Forms.TreeView();
			this.imageListTree = new System.Windows.Forms.ImageList(this.components);
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelProjects
			// 
			this.labelProjects.Location = new System.Drawing.Point(0, 8);
			this.labelProjects.Name = "labelProjects";
			this.labelProjects.TabIndex = 0;
			this.labelProjects.Text = "Projects:";
			this.labelProjects.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// treeViewProjects
			// 
			this.treeViewProjects.ImageList = this.imageListTree;
			this.treeViewProjects.Location = new System.Drawing.Point(8, 32);
			this.treeViewProjects.Name = "treeViewProjects";
			this.treeViewProjects.Size = new System.Drawing.Size(280, 200);
			this.treeViewProjects.TabIndex = 1;
			// 
			// imageListTree
			// 
			this.imageListTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTree.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
			this.imageListTree.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(120, 240);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonSelect
			// 
			this.buttonSelect.Location = new System.Drawing.Point(208, 240);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.TabIndex = 3;
			this.buttonSelect.Text = "Select";
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// FormSelectProject
			// 
			this.AcceptButton = this.buttonSelect;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 269);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.treeViewProjects);
			this.Controls.Add(this.labelProjects);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSelectProject";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select Project ...";
			this.ResumeLayout(false);

		}

		#endregion

		private void buttonSelect_Click(object sender, System.EventArgs e)
		{
			// A selected node with no Parent is the solution root, so it is rejected like having
			// no selection. Setting DialogResult to None keeps the dialog open.
			if(treeViewProjects.SelectedNode == null || treeViewProjects.SelectedNode.Parent == null)
			{
				MessageBox.Show("You must select one of the projects in the solution to continue.", "Code Store", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				DialogResult = DialogResult.None;
			}
			else
			{
				// The node is stored before Close so that SelectedProject can still read it after
				// the dialog is gone.
				selectedNode = treeViewProjects.SelectedNode;
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		#endregion
	}
	#endregion
	#endregion
}
