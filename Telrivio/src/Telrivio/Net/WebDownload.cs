using System.Net;
using System.IO;
using System.Runtime.CompilerServices;

namespace Telrivio.Net
{
	/// <summary>
	/// Downloads a file from a url to a local path.
	/// </summary>
	public class WebDownload
	{
		/// <summary>
		/// Creates a new instance of WebDownload.
		/// </summary>
		/// <param name="url">Url of source</param>
		/// <param name="destination">Local path of destination file</param>
		/// <param name="overwrite">Overwrite destination file if present</param>
		public WebDownload(string url, string destination, bool overwrite)
		{
			// set input parameters
			this.url = url;
			this.destination = destination;
			this.overwrite = overwrite;
		}

		/// <summary>
		/// Overloaded constructor.  Overwrites destination by default.
		/// </summary>
		/// <param name="url">Url of source</param>
		/// <param name="destination">Local path of destination file</param>
		public WebDownload(string url, string destination) : this(url, destination, true)
		{
		}
		
		private bool useProxy = false;

		/// <summary>
		/// Download progress event.
		/// </summary>
		public event DownloadProgressEventHandler DownloadProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				this.downloadProgress += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{
				this.downloadProgress -= value;
			}
		}

		/// <summary>
		/// Download complete event.
		/// </summary>
		public event DownloadCompleteEventHandler DownloadComplete
		{
			// synchronise add to the download complete event
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				this.downloadComplete += value;
			}

			// synchronise removal from the download complete event
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{
				this.downloadComplete -= value;
			}
		}

		/// <summary>
		/// Gets or sets the systems current proxy setting
		/// </summary>
		public WebProxy WebProxy
		{
			get
			{
				return this.webProxy;
			}
			set
			{
				this.webProxy = value;
				this.useProxy = true;
			}
		}

		/// <summary>
		/// Called to download the requested assembly file from the web server.
		/// Called on seperate thread.
		/// </summary>
		public void Download()
		{
			// make sure we have valid url and destination, and may overwrite the destination
			if(this.url.Length > 0 && this.destination.Length > 0 && (this.overwrite || !File.Exists(this.destination)))
			{
				// local thread reference
				WebDownloadThread wdt = new WebDownloadThread(); 
				// associate the progress event handler with the WebDownloadThread object
				if(this.downloadProgress != null)
				{
					wdt.DownloadProgress += this.downloadProgress;
				}
				// download the data
				byte[] buffer = null;
				if(this.useProxy == true)
				{
					// use system proxy please
					buffer = wdt.Download(this.url, this.webProxy);
				}
				else
				{
					// no proxy thanks
					buffer = wdt.Download(this.url);
				}
				// if we have a file, save it
				if(buffer != null)
				{
					FileStream fileWriter = System.IO.File.Open(this.destination, FileMode.Create);
					int totalBytes = buffer.GetLength(0);
					try
					{
						fileWriter.Write(buffer, 0, totalBytes);
						fileWriter.Flush();
					}
					finally
					{
						// flush and close file writer
						fileWriter.Close();
					}
					// fire complete event
					if(this.downloadComplete != null)
					{
						// complete event args
						DownloadEventArgs args = new DownloadEventArgs();
						args.DownloadComplete = true;
						args.Url = this.url;
						args.TotalBytes = totalBytes;
						args.BytesSoFar = totalBytes;
						// invoke the delegate (callback)
						this.downloadComplete(this , args);
					}
				}
			}
		}

		// events
		private DownloadCompleteEventHandler downloadComplete;
		private DownloadProgressEventHandler downloadProgress;

		// members		
		private WebProxy webProxy;
		private string url;
		private string destination;
		private bool overwrite;
	}
}
