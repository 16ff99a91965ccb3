/*
 * State of one HTTP download, carried as the async state between WebDownload's response and read
 * callbacks: a 1 KB read buffer, the collected bytes, the running count and the total length.
 */
using System.IO;
using System.Collections;
using System.Net;

namespace VELVOTEC.Utils.WebDownload
{
    public class DownloadInfo
    {
        const int BufferSize = 1024;
        public byte[] BufferRead;
        /// <summary>
        /// useFastBuffers selects dataBufferFast, preallocated from Content-Length, over
        /// dataBufferSlow, a growing list used when the length is unknown.
        /// </summary>
        public bool useFastBuffers;
	    public byte[] dataBufferFast;
        public ArrayList dataBufferSlow;
        public int dataLength;
        public int bytesProcessed;
        public WebRequest    Request;
        public Stream        ResponseStream;
        public DownloadProgressHandler ProgressCallback;

        public DownloadInfo()
        {
            this.BufferRead        = new byte[BufferSize];
            this.Request           = null;
            // -1 stands for an unknown length, which the progress handlers check for.
            this.dataLength        = -1;
            this.bytesProcessed    = 0;
            this.useFastBuffers    = true;
        }
    }
}
