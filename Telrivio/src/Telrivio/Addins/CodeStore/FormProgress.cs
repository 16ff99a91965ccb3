/*
 * Small window that follows a single download: a label names the source URL and the local target,
 * and a progress bar fills as bytes arrive. Its two callbacks are subscribed to a download's
 * events and hop onto the form's thread with Invoke. The completion callback fills the bar and
 * closes the window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telrivio.Addins.CodeStore
{
	internal class FormProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelDownload;
		private System.Windows.Forms.ProgressBar progressBar;
        private string downloadUrl;
        private String localPath;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        internal FormProgress()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


        /// <summary>
        /// Both setters rebuild the label from both fields, so they can be set in either order;
        /// until the other is set, its null value prints as empty.
        /// </summary>
        internal string DownloadUrl 
        {
            set 
            {	
                this.downloadUrl = value;
                this.labelDownload.Text = String.Format("Downloading {0}\nto {1}", this.downloadUrl, this.localPath);
	        }
        }

        internal String LocalPath 
        {
		    set 
		    {
                this.localPath = value;
                this.labelDownload.Text = String.Format("Downloading {0}\nto {1}", this.downloadUrl, this.localPath);
			}
		}
        internal void DownloadProgressCallback(int bytesSoFar, int totalBytes) 
		{
			// the download's thread hands its events to this form's
			if (this.InvokeRequired)
			{
				this.Invoke(new VELVOTEC.Utils.WebDownload.DownloadProgressHandler(DownloadProgressCallback), new object[] {bytesSoFar, totalBytes});
				return;
			}
			if (totalBytes != -1) 
			{
				// Scaled to the bar's range: with the default Maximum of 100, 300 of 1200 bytes
				// gives 25, and the long product avoids int overflow on large files.
				this.progressBar.Value = (int) ((long) bytesSoFar * this.progressBar.Maximum / totalBytes);
			} 
			else //In this case the total size is unknown so just hide tha bar for now.
			{
				this.progressBar.Visible = false;
			}
		}

		/// <summary>
		/// Brings back a bar hidden for an unknown size and shows it full before closing.
		/// </summary>
		internal void DownloadCompleteCallback(byte[] dataDownloaded) 
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new VELVOTEC.Utils.WebDownload.DownloadCompleteHandler(DownloadCompleteCallback), new object[] {dataDownloaded});
				return;
			}
            if (!this.progressBar.Visible) 
            {
				this.progressBar.Visible = true;
            }
            this.progressBar.Value = this.progressBar.Maximum;
			this.Close();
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
			this.labelDownload = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// labelDownload
			// 
			this.labelDownload.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.labelDownload.Location = new System.Drawing.Point(8, 8);
			this.labelDownload.Name = "labelDownload";
			this.labelDownload.Size = new System.Drawing.Size(380, 72);
			this.labelDownload.TabIndex = 0;
			this.labelDownload.Text = "Downloading to";
			// 
			// progressBar
			// 
			this.progressBar.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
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
	}
}
