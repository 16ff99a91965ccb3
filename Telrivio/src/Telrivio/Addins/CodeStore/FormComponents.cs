/*
 * Shows the component index from the downloaded XML file as a checked list and installs the
 * checked components. Each is downloaded on its own background thread, one after another, while a
 * second list with per-file progress takes the first list's place. Each finished file is added to
 * the given toolbox tab. The owner must set the download folder, file name, base URL, DTE object
 * and toolbox tab before showing the form. nDownloads is the shared cursor: it indexes the
 * downloads array, the progress rows and the checked items at once, so all three must stay in the
 * same order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using Thread = System.Threading.Thread;

using EnvDTE;
using VELVOTEC.Utils.WebDownload;

namespace Telrivio.Addins.CodeStore
{
    /// <summary>
    /// Details of one chosen component; the download click fills it from the row's columns, and the
    /// completion handler uses Name and FileName.
    /// </summary>
    public struct Component 
    {
        public int Id;
        public string Name;
        public string FileName;
        public string Version;
        public string Description;
        public string Author;
        public string Email;
        public DateTime DateSubmitted;
        public string MoreInfo;
    }
}

namespace Telrivio.Addins.CodeStore
{
	public class FormComponents : System.Windows.Forms.Form
	{
        /// <summary>
        /// Column indexes in listViewComponents, where NAME is the item text and the rest are
        /// subitems; Load reuses them shifted by one to pick XML child nodes.
        /// </summary>
        const int NAME = 0;
        const int FILE_NAME = 1;
        const int VERSION = 2;
        const int DESCRIPTION = 3;
        const int AUTHOR = 4;

		private System.Windows.Forms.ListView listViewComponents;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderFilename;
		private System.Windows.Forms.ColumnHeader columnHeaderVersion;
		private System.Windows.Forms.ColumnHeader columnHeaderDescription;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonDownload;
        private String strFileName;
		private String strDownloadPath;
		private System.Windows.Forms.ListView listViewProgress;
		private System.Windows.Forms.ColumnHeader columnHeaderUrl;
		private System.Windows.Forms.ColumnHeader columnHeaderProgress;
		private System.Windows.Forms.Button buttonBack;
        /// <summary>
        /// Snapshot of the checked rows, in the same order as the progress rows and CheckedItems.
        /// </summary>
        private Component[] downloads;
        private EnvDTE._DTE applicationObject;
        private System.Windows.Forms.ColumnHeader columnHeaderAuthor;
        /// <summary>
        /// Number of finished downloads, which is also the index of the one in progress; reset on
        /// each Download click.
        /// </summary>
        private int nDownloads = 0;
        private object downloadLock = new object();
        private Thread downloadThread;
        private String strBaseUrl = "http://www.addin-vendor.example/codestore/";
        private EnvDTE.ToolBoxTab toolBoxTab;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public FormComponents()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public string FileName 
        {
            set {this.strFileName = value;}
        }

        public string DownloadPath 
        {
            set {this.strDownloadPath = value;}
        }

        public string RemoteUrl 
        {
            set {this.strBaseUrl = value;}
        }

        public _DTE ApplicationObject 
        {
            set {this.applicationObject = value;}
        }

        public EnvDTE.ToolBoxTab ToolBoxTab 
        {
            set {this.toolBoxTab = value;}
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

        /// <summary>
        /// Starts one background download. For example, a file name "lib/Grid.dll" is fetched from
        /// the components folder under the base URL and saved as "Grid.dll" in the download folder,
        /// the same path the completion handler gives the toolbox.
        /// </summary>
        private void DownloadComponent(string fileName)
        {
            String downloadUrl = strBaseUrl + "components/" + fileName;
		    // Download from remote URL
		    DownloadThread dt = new DownloadThread();
		    dt.DownloadUrl = downloadUrl;
		    // the file's own name keeps it in the download folder
		    dt.LocalPath = this.strDownloadPath + System.IO.Path.GetFileName(fileName);
		    dt.ProgressCallback += new DownloadProgressHandler(this.DownloadProgressCallback);
		    dt.CompleteCallback += new DownloadCompleteHandler(this.DownloadCompleteCallback);
		    this.downloadThread = new Thread(new ThreadStart(dt.Download));
		    this.downloadThread.Start();
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.listViewComponents = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFilename = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderVersion = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAuthor = new System.Windows.Forms.ColumnHeader();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.listViewProgress = new System.Windows.Forms.ListView();
            this.columnHeaderUrl = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderProgress = new System.Windows.Forms.ColumnHeader();
            this.buttonBack = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewComponents
            // 
            this.listViewComponents.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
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
            this.listViewComponents.TabIndex = 0;
            this.listViewComponents.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            this.columnHeaderName.Width = 84;
            // 
            // columnHeaderFilename
            // 
            this.columnHeaderFilename.Text = "File Name";
            this.columnHeaderFilename.Width = 136;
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
            // buttonClose
            // 
            this.buttonClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(584, 360);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonDownload
            // 
            this.buttonDownload.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.buttonDownload.Location = new System.Drawing.Point(672, 360);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.TabIndex = 2;
            this.buttonDownload.Text = "Download";
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // listViewProgress
            // 
            this.listViewProgress.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.listViewProgress.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                               this.columnHeaderUrl,
                                                                                               this.columnHeaderProgress});
            this.listViewProgress.FullRowSelect = true;
            this.listViewProgress.HideSelection = false;
            this.listViewProgress.Location = new System.Drawing.Point(8, 8);
            this.listViewProgress.Name = "listViewProgress";
            this.listViewProgress.Size = new System.Drawing.Size(736, 232);
            this.listViewProgress.TabIndex = 3;
            this.listViewProgress.View = System.Windows.Forms.View.Details;
            this.listViewProgress.Visible = false;
            // 
            // columnHeaderUrl
            // 
            this.columnHeaderUrl.Text = "URL";
            this.columnHeaderUrl.Width = 395;
            // 
            // columnHeaderProgress
            // 
            this.columnHeaderProgress.Text = "Progress";
            this.columnHeaderProgress.Width = 96;
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.buttonBack.Enabled = false;
            this.buttonBack.Location = new System.Drawing.Point(8, 360);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.TabIndex = 4;
            this.buttonBack.Text = "<< Back";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // FormComponents
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(752, 388);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.listViewComponents);
            this.Controls.Add(this.listViewProgress);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormComponents";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormComponents";
            this.Load += new System.EventHandler(this.FormComponents_Load);
            this.ResumeLayout(false);

		}
		#endregion

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
		}

        private void buttonDownload_Click(object sender, System.EventArgs e)
        {
            // while a component downloads, the list and the count are in use
            if (this.downloadThread != null && this.downloadThread.IsAlive)
            {
                return;
            }
            // The cursor restarts at zero because the downloads array and the progress list are
            // rebuilt from the checked rows below.
            this.nDownloads = 0;
			
            if ( this.listViewComponents.CheckedItems.Count > 0 ) 
            {
                this.downloads = new Component[this.listViewComponents.CheckedItems.Count];
                this.listViewProgress.Items.Clear();
                int i = 0;
                foreach (ListViewItem itemView  in this.listViewComponents.CheckedItems) 
                {
                    // The row text is the URL DownloadComponent builds for this file, and its
                    // second column changes from Pending to a percentage and then to Complete as
                    // callbacks arrive.
                    ListViewItem item = this.listViewProgress.Items.Add(this.strBaseUrl + "components/" + itemView.SubItems[FILE_NAME].Text);
                    item.SubItems.Add("Pending");

                    Component cpt = new Component();
                    cpt.Name = itemView.Text;
                    cpt.FileName = itemView.SubItems[FILE_NAME].Text;
                    cpt.Version = itemView.SubItems[VERSION].Text;
                    cpt.Description = itemView.SubItems[DESCRIPTION].Text;
                    cpt.Author = itemView.SubItems[AUTHOR].Text;
                    this.downloads.SetValue(cpt, i);
                    i++;
                }
                this.listViewProgress.Visible = true;
                // The checked list stays hidden until Back, which is enabled only after the last
                // completion, so CheckedItems cannot change while the completion handler still
                // indexes it.
                this.listViewComponents.Visible = false;
                this.applicationObject.ExecuteCommand("View.PropertiesWindow",  "");
                this.toolBoxTab.Activate();
                // Only the first download starts here; each completion starts the next, so the
                // files arrive one at a time in list order.
                this.DownloadComponent(this.listViewComponents.CheckedItems[0].SubItems[FILE_NAME].Text);
            } 
            else 
            {
                MessageBox.Show(this, "You must select one or more components to download first.");
            }
        }

		/// <summary>
		/// Runs on the download thread and re-enters itself on the form's thread. For example, 512
		/// of 2048 bytes gives 512 * 100 / 2048 = 25%; the product is computed in long so files
		/// above about 21 MB do not overflow int.
		/// </summary>
		private void DownloadProgressCallback(int bytesSoFar, int totalBytes) 
		{
			// the list is changed on the form's thread, not on the download's
			if (this.InvokeRequired)
			{
				this.Invoke(new DownloadProgressHandler(this.DownloadProgressCallback), new object[] {bytesSoFar, totalBytes});
				return;
			}
			// totalBytes is -1 when the response had no Content-Length, so no percentage can be
			// shown.
			if (totalBytes != -1) 
			{
			    Monitor.Enter(this.downloadLock);
				this.listViewProgress.Items[this.nDownloads].SubItems[1].Text = (int) ((long) bytesSoFar * 100 / totalBytes) + "%";
				Monitor.Exit(this.downloadLock);
			} 
			else 
			{
				System.Diagnostics.Trace.WriteLine("totalBytes = -1");
			}
		}

		/// <summary>
		/// Marks the current row complete and registers the saved file as a .NET component in the
		/// toolbox tab under the component's name. It then advances the cursor and either starts
		/// the next checked file or, after the last one, enables Back.
		/// </summary>
		private void DownloadCompleteCallback(byte[] dataDownloaded) 
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new DownloadCompleteHandler(this.DownloadCompleteCallback), new object[] {dataDownloaded});
				return;
			}
		    Monitor.Enter(this.downloadLock);
		    try
		    {
				this.listViewProgress.Items[this.nDownloads].SubItems[1].Text = "Complete";
			    Component cpt = (Component) this.downloads.GetValue(this.nDownloads);
			    string downloadFile = this.strDownloadPath + System.IO.Path.GetFileName(cpt.FileName);
	            this.toolBoxTab.ToolBoxItems.Add(cpt.Name, downloadFile, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
			    this.nDownloads++;
		    }
		    finally
		    {
			    Monitor.Exit(this.downloadLock);
		    }
			
		    if (this.nDownloads < this.listViewComponents.CheckedItems.Count) 
		    {
				this.DownloadComponent(this.listViewComponents.CheckedItems[this.nDownloads].SubItems[FILE_NAME].Text);
			} 
			else 
			{
				this.buttonBack.Enabled = true;
			}
		}

        /// <summary>
        /// Returns to the component list; the checks are kept, so another Download click fetches
        /// the same files again.
        /// </summary>
        private void buttonBack_Click(object sender, System.EventArgs e)
        {
            this.listViewComponents.Visible = true; 
            this.listViewProgress.Visible = false;
            this.buttonBack.Enabled = false;
        }

        /// <summary>
        /// Resets the view to the component list and refills it from the index file at the download
        /// path.
        /// </summary>
        private void FormComponents_Load(object sender, System.EventArgs e)
        {
            this.listViewProgress.Visible = false; 
            this.listViewComponents.Visible = true;
            this.listViewComponents.Items.Clear();
            this.buttonBack.Enabled = false;
            
        	XmlDocument xmlDoc = new XmlDocument();

        	try {
				// Dropping insignificant whitespace keeps it out of ChildNodes, where it would
				// shift the fixed child positions used below.
				xmlDoc.PreserveWhitespace = false;
				// With no resolver, external references such as DTDs in the index are not fetched.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(strDownloadPath + strFileName);
				XmlNode root = xmlDoc.DocumentElement;
				foreach(XmlNode nodeComponent in root.ChildNodes) 
				{
	                if (nodeComponent.Name.ToLower() == "component") 
	                {
						// Child node c + 1 fills column c: child 1 becomes the name and children 2
						// to 5 the file name, version, description and author subitems; child 0 is
						// not shown.
						ListViewItem item = this.listViewComponents.Items.Add(nodeComponent.ChildNodes[NAME + 1].InnerText);
					    for (int j=NAME + 2; j<= DESCRIPTION + 2; j++) 
					    {
						    item.SubItems.Add(nodeComponent.ChildNodes[j].InnerText);
					    }
	                }
				}
			} catch (XmlException xmlE) {
				System.Diagnostics.Trace.WriteLine(xmlE.Message);
				MessageBox.Show(this, xmlE.Message);
			}
        }
	}
}
