using System;
using System.Net;
using System.IO;
using System.Collections;
using System.Threading;

namespace Telrivio.Net
{
	/// <summary>
	/// Performs an asynchronous web download and waits for it to finish.
	/// </summary>
	internal class WebDownloadThread
	{
		/// <summary>
		/// Initialises a new instance of WebDownloadThread.
		/// </summary>
		internal WebDownloadThread()
		{
		}

		/// <summary>
		/// DownloadProgress event delegate.
		/// </summary>
		internal event DownloadProgressEventHandler DownloadProgress
		{
			// synchronise addition
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{
				this.downloadProgress += value;
			}
			// synchronise removal
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				this.downloadProgress -= value;
			}
		}

		/// <summary>
		/// Downloads the data at the url.
		/// </summary>
		/// <param name="url">The url to download.</param>
		internal byte[] Download(string url)
		{
			// make master wait
			complete.Reset();
			// create uri from url
			Uri uri = new Uri(url);
			// create web request for downloading
			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
			return(this.Download (url, webRequest));
		}

		internal byte[] Download(string url, WebProxy webProxy)
		{
			// make master wait
			complete.Reset();
			// create uri from url
			Uri uri = new Uri(url);
			// create web request for downloading
			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
			webRequest.Proxy = webProxy;
			webRequest.KeepAlive = false;
			return(this.Download (url, webRequest));
		}

		private byte[] Download(string url, HttpWebRequest webRequest)
		{
			// start request/response process
			WebDownloadState stateObject = new WebDownloadState();
			// save web request
			stateObject.webRequest = webRequest;
			// save url for later
			stateObject.url = url;
			// save progress handler
			if(this.downloadProgress != null)
			{
				stateObject.downloadProgress = this.downloadProgress;
			}
			// begin the async exchange to get web response
			webRequest.BeginGetResponse( new AsyncCallback(ResponseCallback), stateObject );
			// hold area for master - hang tight till all done
			complete.WaitOne();
			if(stateObject.useFastBuffers == true)
			{
				return(stateObject.dataBufferFast);
			}
			else
			{
				// convert arraylist to byte array
				byte[] buffer = new byte[stateObject.dataBufferSlow.Count];
				for (int i=0; i < stateObject.dataBufferSlow.Count; i++)
				{
					buffer[i] = (byte)stateObject.dataBufferSlow[i];
				}
				return(buffer);
			}
		}

		/// <summary>
		/// Response callback method.  We get called when the web server responds.
		/// </summary>
		/// <param name="asyncResult">The async state object.</param>
		private void ResponseCallback(IAsyncResult asyncResult)
		{
			// get state
			WebDownloadState wds = (WebDownloadState)asyncResult.AsyncState; 
			try
			{
				// get web request
				WebRequest webRequest = wds.webRequest;
				// the EndGetResponse() call signifies the END of our request and beginning
				// of our response to that request
				WebResponse webResponse = webRequest.EndGetResponse( asyncResult );    
				// get the response headers and find out content length
				string contentLength = webResponse.Headers["Content-Length"];
				if (contentLength != null)
				{
					// content length is protocol version defined
					wds.totalBytes = Convert.ToInt32(contentLength);
					// we do use fast buffers
					wds.dataBufferFast = new byte[wds.totalBytes];
				}
				else
				{
					// content length is non protocol version defined server response
					// we do not use fast buffers
					wds.useFastBuffers = false;
					// slow buffers buffer is initialised to small value (what the value is doesn't matter)
					wds.dataBufferSlow = new ArrayList(BUFFER_SIZE);
				} 
				// grab response stream
				Stream responseStream = webResponse.GetResponseStream();
				wds.responseStream = responseStream;
				// fire up async response reader
				responseStream.BeginRead(wds.bufferRead, 0 , BUFFER_SIZE , new AsyncCallback(ReadCallBack), wds);
			}
			catch (System.Exception ex)
			{
				this.DownloadFailed(wds, ex);
			}
		}

		/// <summary>
		/// Read callback method.  We get called when we have read some data.
		/// </summary>
		/// <param name="asyncResult">The async state object.</param>
		private void ReadCallBack(IAsyncResult asyncResult)
		{
			// get state
			WebDownloadState wds = (WebDownloadState)asyncResult.AsyncState;
			try
			{
				// get response stream
				Stream responseStream = wds.responseStream;
				// read fixed window of data
				int read = responseStream.EndRead( asyncResult );       
				// check we are not at EOF
				if(read > 0)
				{
					// check if we are using fast buffers
					if(wds.useFastBuffers == true)
					{
						// append data to fast buffer
						Array.Copy(wds.bufferRead , 0 , wds.dataBufferFast , wds.bytesSoFar , read);
					}
					else
					{
						// append to dynamic buffer
						for (int i=0; i < read; i++)
						{
							wds.dataBufferSlow.Add(wds.bufferRead[i]);
						}
					}
					// update count of bytes we have read so far
					wds.bytesSoFar += read;
					// check if we are proving progress updates
					if(wds.downloadProgress != null)
					{
						// download progress event args
						DownloadEventArgs args = new DownloadEventArgs();
						args.DownloadComplete = false;
						args.Url = wds.url;
						args.BytesSoFar = wds.bytesSoFar;
						args.TotalBytes = wds.totalBytes;
						// invoke the delegate (callback)
						wds.downloadProgress(this , args);
					}
					// setup another read, passing current buffer
					responseStream.BeginRead(wds.bufferRead, 0 , BUFFER_SIZE , new AsyncCallback(ReadCallBack), wds);
				}
				else
				{
					// close the stream
					responseStream.Close();
					// signal the waiting thread that the download is done
					complete.Set();
				}
			}
			catch (System.Exception ex)
			{
				this.DownloadFailed(wds, ex);
			}
		}

		/// <summary>
		/// Ends a download that failed on the server or the connection: the stream is closed,
		/// Download gives no data and the waiting thread goes on.
		/// </summary>
		/// <param name="wds">The download state.</param>
		/// <param name="ex">What went wrong.</param>
		private void DownloadFailed(WebDownloadState wds, System.Exception ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.Message, "WebDownloadThread.DownloadFailed");
			if(wds.responseStream != null)
			{
				wds.responseStream.Close();
			}
			wds.useFastBuffers = true;
			wds.dataBufferFast = null;
			complete.Set();
		}

		private DownloadProgressEventHandler downloadProgress;

		/// <summary>
		/// This thread is the master and therefore
		/// has to hang around till we are done - one at a time for now.
		/// </summary>
		internal ManualResetEvent complete = new ManualResetEvent(false);
		
		private const int BUFFER_SIZE = 1024;
	}
}
