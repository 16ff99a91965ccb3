/*
 * A two-view panel for picking components and then following their downloads. UpdateDownloadList
 * fills a checkbox list and keeps a copy of the components in the same order, so GetDownloadList
 * can map checked rows back to components by position. UpdateProgressList swaps in a second list
 * with one Pending row per file. UpdateProgress then rewrites those rows by index, and Back
 * returns to the picking view.
 */
namespace Telrivio.Addins.CodeStore.UserInterface
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Telrivio.Addins.CodeStore.Engine;
	using Telrivio.Net;

	internal class UserControlDownload : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.Button buttonDownload;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.ColumnHeader columnHeaderFilename;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ListView listViewComponents;
		private System.Windows.Forms.ColumnHeader columnHeaderVersion;
		private System.Windows.Forms.ColumnHeader columnHeaderDescription;
		private System.Windows.Forms.ColumnHeader columnHeaderAuthor;
		private System.Windows.Forms.ListView listViewProgress;
		private System.Windows.Forms.ColumnHeader columnHeaderFile;
		private System.Windows.Forms.ColumnHeader columnHeaderProgress;

		/// <summary>
		/// Kept in the same order as the rows of listViewComponents, because GetDownloadList pairs
		/// row i with element i. Sorting or removing rows would break that pairing.
		/// </summary>
		private System.Collections.ArrayList componentList = new ArrayList();
		private System.Collections.ArrayList downloadList = new ArrayList();

		private System.ComponentModel.Container components = null;

		internal UserControlDownload()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.buttonDownload = new System.Windows.Forms.Button();
			this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
			this.buttonBack = new System.Windows.Forms.Button();
			this.columnHeaderProgress = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFilename = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.listViewComponents = new System.Windows.Forms.ListView();
			this.columnHeaderVersion = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAuthor = new System.Windows.Forms.ColumnHeader();
			this.listViewProgress = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// buttonDownload
			// 
			this.buttonDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDownload.Location = new System.Drawing.Point(672, 360);
			this.buttonDownload.Name = "buttonDownload";
			this.buttonDownload.TabIndex = 7;
			this.buttonDownload.Text = "Download";
			// 
			// columnHeaderFile
			// 
			this.columnHeaderFile.Text = "FileName";
			this.columnHeaderFile.Width = 395;
			// 
			// buttonBack
			// 
			this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonBack.Enabled = false;
			this.buttonBack.Location = new System.Drawing.Point(8, 360);
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.TabIndex = 9;
			this.buttonBack.Text = "<< Back";
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// columnHeaderProgress
			// 
			this.columnHeaderProgress.Text = "Progress";
			this.columnHeaderProgress.Width = 96;
			// 
			// columnHeaderFilename
			// 
			this.columnHeaderFilename.Text = "File Name";
			this.columnHeaderFilename.Width = 136;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 84;
			// 
			// listViewComponents
			// 
			this.listViewComponents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewComponents.CheckBoxes = true;
			this.listViewComponents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.columnHeaderName,
																								  this.columnHeaderFilename,
																								  this.columnHeaderVersion,
																								  this.columnHeaderDescription,
																								  this.columnHeaderAuthor});
			this.listViewComponents.FullRowSelect = true;
			this.listViewComponents.HideSelection = false;
			this.listViewComponents.Location = new System.Drawing.Point(8, 8);
			this.listViewComponents.Name = "listViewComponents";
			this.listViewComponents.Size = new System.Drawing.Size(736, 344);
			this.listViewComponents.TabIndex = 5;
			this.listViewComponents.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderVersion
			// 
			this.columnHeaderVersion.Text = "Version";
			// 
			// columnHeaderDescription
			// 
			this.columnHeaderDescription.Text = "Description";
			this.columnHeaderDescription.Width = 212;
			// 
			// columnHeaderAuthor
			// 
			this.columnHeaderAuthor.Text = "Author";
			this.columnHeaderAuthor.Width = 100;
			// 
			// listViewProgress
			// 
			this.listViewProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewProgress.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeaderFile,
																								this.columnHeaderProgress});
			this.listViewProgress.FullRowSelect = true;
			this.listViewProgress.HideSelection = false;
			this.listViewProgress.Location = new System.Drawing.Point(8, 8);
			this.listViewProgress.Name = "listViewProgress";
			this.listViewProgress.Size = new System.Drawing.Size(736, 344);
			this.listViewProgress.TabIndex = 8;
			this.listViewProgress.View = System.Windows.Forms.View.Details;
			this.listViewProgress.Visible = false;
			// 
			// UserControlDownload
			// 
			this.Controls.Add(this.buttonDownload);
			this.Controls.Add(this.buttonBack);
			this.Controls.Add(this.listViewComponents);
			this.Controls.Add(this.listViewProgress);
			this.Name = "UserControlDownload";
			this.Size = new System.Drawing.Size(752, 392);
			this.ResumeLayout(false);

		}
		#endregion

		internal void UpdateDownloadList(ref System.Collections.ArrayList components)
		{
			listViewComponents.Items.Clear();
			componentList.Clear();

			// A shallow copy: later changes to the caller's list do not reach it, but the elements
			// are shared.
			componentList = (ArrayList)components.Clone();

			for(int i = 0; i < components.Count; i++)
			{
				CodeComponent component = (CodeComponent)components[i];

				ListViewItem item = listViewComponents.Items.Add(component.Name);

				if(item != null)
				{
					item.SubItems.Add(component.FileName);
					item.SubItems.Add(component.Version);
					item.SubItems.Add(component.Description);
					item.SubItems.Add(component.Author);

					// Only the Id is stored here; the selection is read back by row position, not
					// through this tag.
					item.Tag = component.Id;
				}
			}

			this.ShowComponents();
		}

		internal void UpdateProgressList(ref System.Collections.ArrayList components)
		{
			listViewProgress.Items.Clear();
			downloadList.Clear();

			downloadList = (ArrayList)components.Clone();

			for(int i = 0; i < components.Count; i++)
			{
				CodeComponent component = (CodeComponent)components[i];

				ListViewItem item = listViewProgress.Items.Add(component.FileName);

				if(item != null)
				{
					item.SubItems.Add("Pending");
				}
			}

			this.ShowProgress();
		}

		internal void UpdateProgress(int index, DownloadEventArgs e)
		{
			string progress;

			if(e.DownloadComplete)
			{
				progress = "Complete";
			}
			else
			{
				// Multiplying by 100L before dividing does the math in 64 bits and keeps integer
				// division from truncating to zero. For example, 512 of 2048 bytes gives 51200 /
				// 2048 = 25, shown as "25%", and 2047 of 2048 gives 99%. TotalBytes must be
				// non-zero on this path.
				progress = (e.BytesSoFar * 100L / e.TotalBytes).ToString() + "%";
			}

			// index is a row position from the last UpdateProgressList call, and SubItems[1] is
			// the Progress column.
			listViewProgress.Items[index].SubItems[1].Text = progress;
		}

		internal void GetDownloadList(ref System.Collections.ArrayList components)
		{
			for(int i = 0; i < listViewComponents.Items.Count; i++)
			{
				if(listViewComponents.Items[i].Checked)
				{
					// Appends to the caller's list without clearing it, so if no row is checked
					// the list is left unchanged.
					components.Add(this.componentList[i]);
				}
			}
		}

		private void ShowComponents()
		{
			this.listViewComponents.Visible = true;
			this.listViewProgress.Visible = false;
			this.buttonBack.Enabled = false;
		}

		private void ShowProgress()
		{
			// Mono does not anchor a hidden list, so it takes the bounds of the one it replaces.
			this.listViewProgress.Bounds = this.listViewComponents.Bounds;
			this.listViewProgress.Visible = true;
			this.listViewComponents.Visible = false;
			// Back is enabled only in the progress view, since its only job is to return to the
			// picking list.
			this.buttonBack.Enabled = true;
		}

		private void buttonBack_Click(object sender, System.EventArgs e)
		{
			ShowComponents();
		}
	}
}
