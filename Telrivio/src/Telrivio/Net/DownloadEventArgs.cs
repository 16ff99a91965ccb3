using System;

namespace Telrivio.Net
{
	/// <summary>
	/// Event data for download progress and completion.
	/// </summary>
	public class DownloadEventArgs : EventArgs
	{
		/// <summary>
		/// Initialises a new instance of DownloadEventArgs.
		/// </summary>
		public DownloadEventArgs()
		{
		}

		/// <summary>
		/// Complete flag.
		/// </summary>
		public bool DownloadComplete
		{
			get
			{
				return this.downloadComplete;
			}
			// Nothing here ties this flag to BytesSoFar reaching TotalBytes.
			set
			{
				this.downloadComplete = value;
			}
		}

		/// <summary>
		/// Url string of assembly just downloaded.
		/// </summary>
		public string Url
		{
			get
			{
				return this.url;
			}
			set
			{
				this.url = value;
			}
		}

		/// <summary>
		/// Number of bytes recieved so far.
		/// </summary>
		public Int32 BytesSoFar
		{
			get
			{
				return this.bytesSoFar;
			}
			set
			{
				this.bytesSoFar = value;
			}
		}

		/// <summary>
		/// Total number of bytes to be recieved.
		/// </summary>
		public Int32 TotalBytes
		{
			get
			{
				return this.totalBytes;
			}
			set
			{
				this.totalBytes = value;
			}
		}

		private bool downloadComplete = false;
		/// <summary>
		/// Url starts as an empty string rather than null, so it can be read before it is set.
		/// </summary>
		private string url = string.Empty;
		/// <summary>
		/// Both counts are Int32, so a size above Int32.MaxValue (2,147,483,647 bytes) cannot be
		/// held.
		/// </summary>
		private Int32 bytesSoFar = 0;
		private Int32 totalBytes = 0;
	}
}
