/*
 * Implements the Code Store command. Running it deletes the local copy of the component index and
 * downloads a fresh one on a new thread while a progress window shows. Once the file is written,
 * it opens the component dialog modally on the UI thread. The download folder comes from the
 * add-in's registry options and the base URL is fixed here. Both are handed to the single
 * FormComponents instance, which reads the index file and downloads the chosen components itself.
 */
using System;
using System.Resources;
using System.IO;
using System.Threading;
using Thread = System.Threading.Thread;

using EnvDTE;
using VELVOTEC.Utils.WebDownload;

namespace Telrivio.Addins.CodeStore
{
	public class CodeStoreCommand : Telrivio.Addins.Command
	{
		/// <summary>
		/// Read from the registry value "Download Path" and joined to file names by plain
		/// concatenation, so it must end with a path separator.
		/// </summary>
		string strDownloadPath;
        string strFileName = "codestore.xml";
        string strBaseUrl = "http://www.addin-vendor.example/codestore/";
		FormComponents formComponents;
		EnvDTE.ToolBoxTab toolBoxTab;

        public CodeStoreCommand(EnvDTE.AddIn addIn, EnvDTE._DTE appObject)
		    : base(addIn, appObject, "Telrivio.Addins.CodeStore")
		{
			try 
            {
                // If registering the named command throws, the catch looks up the existing command
                // by its full name instead.
                this.command = this.commands.AddNamedCommand(this.addInInstance, "CodeStore", "Code Store", "Browse the Code Store", false, 1001, ref this.contextGUIDS, this.flags);
			}
			catch 
            {
                this.command = this.applicationObject.Commands.Item("Telrivio.Addins.CodeStore.Connect.CodeStore", 0);
			}
            this.strDownloadPath = this.addinKey.GetValue("Download Path", "").ToString();
			// Created once and reused by every Execute; IsEnabled reads its Modal state.
			this.formComponents = new FormComponents();
		}

		public EnvDTE.ToolBoxTab ToolBoxTab 
		{
			set {this.toolBoxTab = value;}
		}

		public override void Execute()
        {
            String downloadUrl = strBaseUrl + "xml/" + strFileName;
            // Delete local file
            File.Delete(this.strDownloadPath + strFileName);
            // Download from remote URL
		    DownloadThread dt = new DownloadThread();
		    dt.DownloadUrl = downloadUrl;
		    dt.LocalPath = this.strDownloadPath + strFileName;
		    FormProgress fp = new FormProgress();
            fp.DownloadUrl = downloadUrl;
            fp.LocalPath = this.strDownloadPath + strFileName;
		    // Handlers run in subscription order, so the progress window closes before the
		    // component dialog opens; neither runs when the download yields no data.
		    dt.ProgressCallback += new DownloadProgressHandler(fp.DownloadProgressCallback);
		    dt.CompleteCallback += new DownloadCompleteHandler(fp.DownloadCompleteCallback);
		    dt.CompleteCallback += new DownloadCompleteHandler(DownloadCompleteCallback);
		    
		    Thread thread = new Thread(new ThreadStart(dt.Download));
		    // the download reports to the thread of the components form's handle
		    IntPtr handle = this.formComponents.Handle;
		    fp.Show();
		    thread.Start();
	    }

	    public override bool IsEnabled()
	    {
		    // The command is disabled while the component dialog is open as a modal window.
		    return !this.formComponents.Modal;
	    }

		private void DownloadCompleteCallback(byte[] dataDownloaded) 
		{
			if (this.formComponents.InvokeRequired)
			{
				// Invoke is synchronous, so the download thread waits here until the modal dialog
				// is closed.
				this.formComponents.Invoke(new DownloadCompleteHandler(DownloadCompleteCallback), new object[] {dataDownloaded});
				return;
			}
			this.formComponents.ApplicationObject = this.applicationObject;
			this.formComponents.ToolBoxTab = this.toolBoxTab;
            this.formComponents.RemoteUrl = strBaseUrl;
            this.formComponents.DownloadPath = this.strDownloadPath;
            this.formComponents.FileName = strFileName;
			this.formComponents.ShowDialog();
		}
    }
}
