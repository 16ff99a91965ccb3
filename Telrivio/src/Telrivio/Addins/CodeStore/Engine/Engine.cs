using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Net;
using System.Threading;
using Telrivio.Addins.CodeStore.UserInterface;

namespace Telrivio.Addins.CodeStore.Engine
{
	/// <summary>
	/// This class encapsulates the CodeStore Engine and provides some helper
	/// methods for the Connect class.  It manages the UI by calling/hooking
	/// the forms portion of the add-in (FormCodeStore, FormOptions, etc).
	/// </summary>
	internal class Engine
	{
		/// <summary>
		/// Creates the engine for the specified connect object.
		/// </summary>
		/// <param name="connect">The add-in connect object</param>
		internal Engine(Connect connect)
		{
			// reference to connect object
			this.connect = connect;
			// create code store ui
			this.formCodeStore = new FormCodeStore();
			// hook events on the user controls
			// (Apply options button)
			this.formCodeStore.userControlOptions.buttonApply.Click += new EventHandler(buttonApply_Click);
			// (Download components button)
			this.formCodeStore.userControlDownload.buttonDownload.Click += new EventHandler(buttonDownload_Click);
			// initialise the options
			this.options = new Telrivio.Addins.CodeStore.Engine.Options();
			this.options.LoadOptions();
			this.ApplyOptions();
		}

		/// <summary>
		/// Configures the Engine to use the proxy settings from the Options class.
		/// </summary>
		internal void ApplyOptions()
		{
			// declare a temp proxy variable
			WebProxy tmpWebProxy = System.Net.GlobalProxySelection.GetEmptyWebProxy() as WebProxy;
			try
			{
				// try to get the systems IE proxy settings
				tmpWebProxy = System.Net.WebProxy.GetDefaultProxy();
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message, "Engine.ApplyOptions");
			}
			// try to apply the current options settings
			try
			{
				// check if they want to use a proxy
				if(this.options.UseProxy == true)
				{
					// get any proxy settings
					tmpWebProxy = new WebProxy(
						this.options.ProxyAddress + ":" + this.options.ProxyPort, 
						this.options.BypassProxyOnLocal);
					// check if they used proxy authentication
					if(this.options.ProxyAuthorisation == true)
					{
						// check the proxy user isn't empty
						if(this.options.ProxyUser != null &&
							this.options.ProxyUser.Length > 0)
						{
							tmpWebProxy.Credentials = new NetworkCredential(
								this.options.ProxyUser , 
								this.options.ProxyPassword);
						}
					}
					else
					{
						tmpWebProxy.Credentials = CredentialCache.DefaultCredentials;
					}
				}
			}
			finally
			{
				this.webProxy = tmpWebProxy;
			}
			// configure options in ui
			this.formCodeStore.userControlOptions.ApplyOptions(ref this.options);
		}

		/// <summary>
		/// Displays the CodeStore UI.
		/// </summary>
		internal void ShowUI()
		{
			this.DownloadXml();
			if(this.formCodeStore.Text.Length == 0)
			{
				this.formCodeStore = new FormCodeStore();
			}
			this.formCodeStore.Show();
		}

		//-----------------------------------------------------

		/// <summary>
		/// Using the options downloads the xml listing file.
		/// </summary>
		private void DownloadXml()
		{
			// get .xml download url
			string url = this.options.ServerUrl + "xml/" + this.xmlFileName;
			// get local path
			string destination = this.options.LocalPath + this.xmlFileName;
			try
			{
				// try and delete the local .xml in case it
				// exists.  Each time we get the most recent
				// .xml... So delete the old one.  Mono's
				// File.Delete does not throw for a missing folder, so make sure it is there.
				Directory.CreateDirectory(this.options.LocalPath);
				File.Delete(destination);
			}
			catch (System.Exception ex)
			{
				if(ex is System.IO.DirectoryNotFoundException)
				{
					Directory.CreateDirectory(this.options.LocalPath);
				}
				else
				{
					System.Diagnostics.Trace.WriteLine(ex.Message, "Engine.DownloadXml");
				}
			}
			// webdownload helper object
			Telrivio.Net.WebDownload wd = new Telrivio.Net.WebDownload (url , destination);
			if(this.options.UseProxy == true)
			{
				wd.WebProxy = this.webProxy;
			}
			// the download reports to the thread of the code store window's handle
			IntPtr handle = this.formCodeStore.Handle;
			// create progress form
			UserInterface.FormProgress downloadProgress = new UserInterface.FormProgress();
			// set url / local path information
			downloadProgress.DownloadUrl = url;
			downloadProgress.LocalPath = destination;
			// associate UpdateDownloadProgress with Download
			wd.DownloadProgress += new Telrivio.Net.DownloadProgressEventHandler(downloadProgress.DownloadProgress);
			// associate DownloadComplete with Download
			wd.DownloadComplete += new Telrivio.Net.DownloadCompleteEventHandler(downloadProgress.DownloadComplete);
			// associate XmlDownloadComplete with Download
			wd.DownloadComplete += new Telrivio.Net.DownloadCompleteEventHandler(this.XmlDownloadComplete);
			// create a download thread with the download method as the starting point
			Thread downloadThread = new Thread(new ThreadStart(wd.Download));
			// show progress form
			downloadProgress.Show();
			// get progress on seperate thread
			downloadThread.Start();
		}

		/// <summary>
		/// Downloads a component at the specified index.
		/// </summary>
		/// <param name="index">The index of the component to download</param>
		private void DownloadComponent(Int32 index)
		{
			CodeComponent component = (CodeComponent)this.downloadList[index];
			// get the component download url
			string url = this.options.ServerUrl + "components/" + component.FileName;
			// get local download path
			string destination = this.options.LocalPath + component.FileName;
			// initialise webdownload helper
			Telrivio.Net.WebDownload downloader = new Telrivio.Net.WebDownload (url , destination);
			// check proxy on?
			if(this.options.UseProxy == true)
			{
				downloader.WebProxy = this.webProxy;
			}
			// associate DownloadProgress and DownloadComplete with Download
			downloader.DownloadProgress += new Telrivio.Net.DownloadProgressEventHandler(this.DownloadProgress);
			downloader.DownloadComplete += new Telrivio.Net.DownloadCompleteEventHandler(this.DownloadComplete);
			// create a download thread with the download method as the starting point
			this.downloadThread = new Thread(new ThreadStart(downloader.Download));
			// get progress on seperate thread
			this.downloadThread.Start();
		}

		/// <summary>
		/// This method inflates an archive and puts the resultant
		/// files in the component name directory.
		/// </summary>
		/// <param name="component">The stored CodeComponent object</param>
		private string InflateComponent(ref CodeComponent component)
		{
			string filePath = this.options.LocalPath + component.FileName;
			ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(filePath));
			// component path is downloadpath + component name (no .zip)
			string inflatedFilePath = this.options.LocalPath + System.IO.Path.GetFileNameWithoutExtension(filePath);
			try
			{
				if(inflatedFilePath.Length > 0)
				{
					Directory.CreateDirectory(inflatedFilePath);
				}
				ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
				while ((entry = zipStream.GetNextEntry()) != null)
				{
					// skip entries that would end up outside the component directory
					if(!IsInsideFolder(inflatedFilePath, inflatedFilePath + "\\" + entry.Name))
					{
						continue;
					}
					string directoryName = System.IO.Path.GetDirectoryName(entry.Name);
					string fileName = Path.GetFileName(entry.Name);
					// create sub directory(s) if required
					if(directoryName.Length > 0)
					{
						Directory.CreateDirectory(inflatedFilePath + "\\" + directoryName);
					}
					// check for actual directory entry
					if (string.Empty != fileName)
					{
						// create file for current entry
						FileStream fileWriter = File.Create(inflatedFilePath + "\\" + entry.Name);
						try
						{
							int size = 2048;
							byte[] data = new byte[2048];
							while (true)
							{
								size = zipStream.Read(data, 0, data.Length);
								if (size > 0)
								{
									fileWriter.Write(data, 0, size);
								}
								else
								{
									break;
								}
							}
						}
						finally
						{
							fileWriter.Close();
						}
					}
				}
			}
			finally
			{
				zipStream.Close();
			}
			return inflatedFilePath + "\\" + component.ComponentName;
		}

		/// <summary>
		/// Checks that a path resolves to a location within the given folder.
		/// </summary>
		/// <param name="folder">The base folder</param>
		/// <param name="path">The path to check</param>
		private static bool IsInsideFolder(string folder, string path)
		{
			string root = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Once the XML listing has been downloaded from the server,
		/// it is parsed and loaded into the ComponentList local ArrayList filled with
		/// CodeComponent objects.  These objects are then used to give the
		/// download UI info on what is available.
		/// </summary>
		/// <param name="sender">eh</param>
		/// <param name="e">by design</param>
		private void XmlDownloadComplete(object sender , Telrivio.Net.DownloadEventArgs e)
		{
			// Mono's Windows Forms can't be used off the UI thread, so this runs on the window's thread
			if(this.formCodeStore.InvokeRequired)
			{
				this.formCodeStore.Invoke(new Telrivio.Net.DownloadCompleteEventHandler(this.XmlDownloadComplete), new object[] {sender , e});
				return;
			}
			XmlDocument components = new System.Xml.XmlDocument();
			components.XmlResolver = null;
			try
			{
				// make sure element list is empty
				this.componentList.Clear();
				// create document
				components.PreserveWhitespace = false;
				// load downloaded xml file into document
				components.Load(this.options.LocalPath + this.xmlFileName);
				// select the root element of the document
				XmlNode root = components.DocumentElement;
				// loop reading component entries
				foreach (XmlNode component in root.ChildNodes)
				{
					// only read actual components
					if(component.Name.ToLower() == "component")
					{
						// define temp component object
						CodeComponent tmpComponent = new CodeComponent();
						// set simple data members
						tmpComponent.Id = Convert.ToInt32(component.ChildNodes[(int)ComponentItems.Id].InnerText);
						tmpComponent.Name = component.ChildNodes[(int)ComponentItems.Name].InnerText;
						tmpComponent.FileName = component.ChildNodes[(int)ComponentItems.FileName].InnerText;
						tmpComponent.ComponentName = component.ChildNodes[(int)ComponentItems.ComponentName].InnerText;
						tmpComponent.Version = component.ChildNodes[(int)ComponentItems.Version].InnerText;
						tmpComponent.Description = component.ChildNodes[(int)ComponentItems.Description].InnerText;
						tmpComponent.Author = component.ChildNodes[(int)ComponentItems.Author].InnerText;
						tmpComponent.Email = component.ChildNodes[(int)ComponentItems.Email].InnerText;
						tmpComponent.DateSubmitted = DateTime.Parse(component.ChildNodes[(int)ComponentItems.DateSubmitted].InnerText);
						tmpComponent.MoreInfo = component.ChildNodes[(int)ComponentItems.MoreInfo].InnerText;
						// get UI status
						int ui = Convert.ToInt32(component.ChildNodes[(int)ComponentItems.UI].InnerText);
						if(ui > 0)
						{
							tmpComponent.UI = true;
						}
						else
						{
							tmpComponent.UI = false; 
						}
						// get zipped status
						int zipped = Convert.ToInt32(component.ChildNodes[(int)ComponentItems.Zipped].InnerText);
						if(zipped > 0)
						{
							tmpComponent.Zipped = true;
						}
						else
						{
							tmpComponent.Zipped = false; 
						}
						// add to list, unless its file would be saved outside the download folder
						if(IsInsideFolder(this.options.LocalPath, this.options.LocalPath + tmpComponent.FileName))
						{
							this.componentList.Add(tmpComponent);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message, "Engine.XmlDownloadComplete");
				System.Windows.Forms.MessageBox.Show(ex.Message
					, "Code Store"
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Error);
			}
			this.formCodeStore.ShowDownloads(ref this.componentList);
		}

		/// <summary>
		/// Handles the DownloadProgress event and updates the progress window status.
		/// </summary>
		/// <param name="sender">eh</param>
		/// <param name="e">by design</param>
		private void DownloadProgress(object sender , Telrivio.Net.DownloadEventArgs e)
		{
			if(this.formCodeStore.InvokeRequired)
			{
				this.formCodeStore.Invoke(new Telrivio.Net.DownloadProgressEventHandler(this.DownloadProgress), new object[] {sender , e});
				return;
			}
			if(e.TotalBytes > -1)
			{
				System.Threading.Monitor.Enter(this.downloadLock);
				this.formCodeStore.UpdateProgress(this.downloadCount , e);
				System.Threading.Monitor.Exit(this.downloadLock);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("Download Total Bytes = -1", "Engine.DownloadProgress");
			}
		}

		/// <summary>
		/// Handles the DownloadComplete event.
		/// </summary>
		/// <param name="sender">eh</param>
		/// <param name="e">by design</param>
		private void DownloadComplete(object sender , Telrivio.Net.DownloadEventArgs e)
		{
			// The project dialog, too, is built on the window's thread.
			if(this.formCodeStore.InvokeRequired)
			{
				this.formCodeStore.Invoke(new Telrivio.Net.DownloadCompleteEventHandler(this.DownloadComplete), new object[] {sender , e});
				return;
			}
			System.Threading.Monitor.Enter(this.downloadLock);
			try
			{
				// update UI
				this.formCodeStore.UpdateProgress(this.downloadCount , e);
				// get the current component from the download list
				CodeComponent component = (CodeComponent)this.downloadList[this.downloadCount];
				// get component output path
				string componentPath = this.options.LocalPath;
				// check for zip archive
				if(component.Zipped)
				{
					// inflate currect component
					componentPath = this.InflateComponent(ref component);
				}
				else
				{
					// non zipped components are downloaded to the
					// component name directory automatically
					componentPath += component.ComponentName;
				}
				// add new toolbar button or assembly reference depending on component type
				if(component.UI)
				{
					// add button
					this.connect.AddComponentToToolbox(component.Name , componentPath);
				}
				else
				{
					// add reference to toolbox automation language
					this.connect.AddAssemblyReference(componentPath);
				}
				// check if there are more components to download
				this.downloadCount++;
				if(this.downloadCount < this.downloadList.Count)
				{
					this.DownloadComponent(this.downloadCount);
				}
			}
			catch (System.Exception ex)
			{
				// a component that can't be put in place (a broken archive, say) ends the downloads
				System.Windows.Forms.MessageBox.Show(ex.Message
					, "Code Store"
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally
			{
				System.Threading.Monitor.Exit(this.downloadLock);
			}
		}

		/// <summary>
		/// Hook for UserControlOptions buttonApply_Click event.  Handles
		/// user clicking on the apply button (error checking).
		/// </summary>
		/// <param name="sender">eh</param>
		/// <param name="e">by design</param>
		internal void buttonApply_Click(object sender, System.EventArgs e)
		{
			// check if there are errors
			if(this.formCodeStore.userControlOptions.HasErrors()== false)
			{
				this.formCodeStore.userControlOptions.GetOptions(ref this.options);
				this.ApplyOptions();
				this.options.SaveOptions();
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("Please correct all errors before proceeding."
					, "Code Store"
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Simple hook on UserControlDownload's download
		/// button.  Formats the form and begins
		/// downloading.
		/// </summary>
		/// <param name="sender">eh</param>
		/// <param name="e">by design</param>
		internal void buttonDownload_Click(object sender, System.EventArgs e)
		{
			// while a component downloads, its list and count are in use
			if(this.downloadThread != null && this.downloadThread.IsAlive)
			{
				return;
			}
			this.downloadList.Clear();
			this.formCodeStore.GetDownloads(ref this.downloadList);
			if(this.downloadList.Count > 0)
			{
				// reset count
				this.downloadCount = 0;
				// update ui
				this.formCodeStore.UpdateProgressList(ref this.downloadList);
				// make sure we are connected to the toolbox
				// and have the toolbox tab
				this.connect.PrepareToolbox();
				// download first component
				this.DownloadComponent(0);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("You did not select any components to download"
					, "Code Store"
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Information);
			}
		}

		internal Options options;
		internal ArrayList componentList = new ArrayList();
		private FormCodeStore formCodeStore;
		internal System.Net.WebProxy webProxy;
		private Connect connect;

		internal ArrayList downloadList = new ArrayList();
		private string xmlFileName = "codestore.xml";
		private int downloadCount = 0;
		private Thread downloadThread;
		private object downloadLock = new object();
	}
}
