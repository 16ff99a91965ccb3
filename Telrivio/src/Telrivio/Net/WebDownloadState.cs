/*
 * Carries one request's data through WebDownloadThread's asynchronous callbacks: the request, the
 * response stream, the buffers, the byte counts and the progress handler.
 */
using System.Text;
using System.Net;
using System.IO;
using System.Collections;

namespace Telrivio.Net
{
	/// <summary>
	/// State of an asynchronous web download.
	/// </summary>
	public class WebDownloadState
	{
		public StringBuilder requestData = new StringBuilder("");
		public byte[] bufferRead = new byte[BUFFER_SIZE];
		/// <summary>
		/// Set to false when the response has no Content-Length header, so the bytes go to
		/// dataBufferSlow instead of a fixed-size array.
		/// </summary>
		public bool useFastBuffers = true;
		public byte[] dataBufferFast = null;
		public ArrayList dataBufferSlow = null;
		public HttpWebRequest webRequest = null;
		public HttpWebResponse webResponse = null;
		public Stream responseStream = null;
		public DownloadProgressEventHandler downloadProgress = null;
		public int bytesSoFar = 0;
		/// <summary>
		/// Stays -1 when there is no Content-Length header; Engine.DownloadProgress then skips the
		/// progress update.
		/// </summary>
		public int totalBytes = -1;
		public string url = string.Empty;

		private const int BUFFER_SIZE = 1024;
	}
}
