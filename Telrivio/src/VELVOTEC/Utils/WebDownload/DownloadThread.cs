namespace VELVOTEC.Utils.WebDownload
{
	public delegate void DownloadCompleteHandler(byte[] dataDownloaded);
	public delegate void DownloadProgressHandler(int bytesRead, int totalBytes);

	/// <summary>
	/// Class that starts a separate thread in which a file is downloaded from the internet to the local machine. Events are raised on completion of the download, and periodically whilst downloading to inform the application of progress.
	/// </summary>
	public class DownloadThread
	{
		/// <summary>
		/// The event that is raised when the file has been downloaded.
		/// </summary>
		public event DownloadCompleteHandler CompleteCallback;
		/// <summary>
		/// The event that is raised periodically whilst the file is being downloaded.
		/// </summary>
		public event DownloadProgressHandler ProgressCallback;
		string _downloadUrl = "";
		string _localPath = "";

		/// <summary>
		/// The URL of the file to download. The default is "".
		/// </summary>
		public string DownloadUrl { get { return _downloadUrl; } set { _downloadUrl = value; } }
		/// <summary>
		/// The local path to save the file to. The default is "".
		/// </summary>
		public string LocalPath { get { return _localPath; } set { _localPath = value; } }

		/// <summary>
		/// The function that downloads the file and raises the events. This method is executed by the new thread.
		/// </summary>
		public void Download() 
		{
			if (CompleteCallback != null && DownloadUrl != "") 
			{
                WebDownload wd = new WebDownload();
                byte[] downloadedData = wd.Download(DownloadUrl, ProgressCallback);

                // a failed download gives no data: nothing is saved and nothing is complete
                if (downloadedData != null)
                {
                    System.IO.FileStream fileStream = System.IO.File.Open(_localPath, System.IO.FileMode.Create); 
                    try
                    {
                        fileStream.Write(downloadedData, 0, downloadedData.GetLength(0));
                        fileStream.Flush();
                    }
                    finally
                    {
                        fileStream.Close();
                    }

                    CompleteCallback(downloadedData);
                }
			}
		}
    }
}
