using System;
using System.Net;
using System.IO;
using System.Threading;
using System.Collections;

namespace VELVOTEC.Utils.WebDownload
{
    public class WebDownload
    {
        public ManualResetEvent allDone = new ManualResetEvent(false);
        const int BUFFER_SIZE = 1024;

        public byte[] Download(string url, DownloadProgressHandler progressCB)
        {
            this.allDone.Reset();
            Uri target = new Uri(url);
            HttpWebRequest httpRequest = (HttpWebRequest) WebRequest.Create(target);
            DownloadInfo httpInfo = new DownloadInfo();
            httpInfo.Request = httpRequest;
            httpInfo.ProgressCallback += progressCB;

            httpRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), httpInfo);
            this.allDone.WaitOne();

            if (httpInfo.useFastBuffers) 
            {
                return httpInfo.dataBufferFast;
            } 
            else 
            {
                byte[] resultData = new byte[ httpInfo.dataBufferSlow.Count ];
                for (int k = 0; k < httpInfo.dataBufferSlow.Count; k++) 
                {
                    resultData[k] = (byte) httpInfo.dataBufferSlow[k];
                }
                return resultData;
            }
        }


        // Response callback is executed when a connection is made to the remote URL. 
        // This method starts the bulk of the download by calling BeginRead method on the 
        // connection's input stream. The read callback method is called whenever input data 
        // is available on the input stream. 
        private void ResponseCallback(IAsyncResult ar) 
        {
            // Get the download context object from the async result object. We stored this
            // object as a state when we made the initial async request on the web request object.
            DownloadInfo info = (DownloadInfo) ar.AsyncState;

            try
            {
                // the request object is available via the info object if you want to use other properties of 
                // the web response object.
                WebRequest request = info.Request;
                WebResponse response = request.EndGetResponse(ar);

                // Read the content length information from the response headers. If content length is 
                // unavailable, assign the default value which is -1. 
                string strContentLength = response.Headers["Content-Length"];
                if (strContentLength != null) 
                {
                    info.dataLength = Convert.ToInt32(strContentLength);
                    info.dataBufferFast = new byte[info.dataLength];
                } 
                else 
                {
                    info.useFastBuffers = false;
                    info.dataBufferSlow = new ArrayList(BUFFER_SIZE);
                }

                // Get the stream object associated with the response object. 
                Stream responseStream = response.GetResponseStream();
                info.ResponseStream = responseStream;

                // Fire off an async request for data. The read callback delegate does the rest
                responseStream.BeginRead(info.BufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), info);
            }
            catch (Exception e)
            {
                this.DownloadFailed(info, e);
            }
        }


        // Called when an async read operation is completed. Takes the amount of data recieved and adds it to the 
        // download buffer. Then it checks if the download is complete and takes the appropriate action. It also  
        // notifies the progress callback that new data has arrived. 
        private void ReadCallBack(IAsyncResult asyncResult) 
        {
            // Get the transfer object.
            DownloadInfo info = (DownloadInfo) asyncResult.AsyncState;

            try
            {
                Stream responseStream = info.ResponseStream;
                int bytesRead = responseStream.EndRead(asyncResult);

                if (bytesRead > 0) 
                {
                    // Write the data to the download buffer. 
                    if (info.useFastBuffers) 
                    {
                        Array.Copy(info.BufferRead, 0, info.dataBufferFast, info.bytesProcessed, bytesRead);
                    } 
                    else 
                    {
                        for(int i=0; i<bytesRead; i++) 
                        {
                            info.dataBufferSlow.Add(info.BufferRead[i]);
                        }
                    }

                    // Update the total bytes completed. 
                    info.bytesProcessed += bytesRead;

                    // Notify the progress callback that some data has arrived. 
                    if (info.ProgressCallback != null) info.ProgressCallback(info.bytesProcessed, info.dataLength);

                    // Fire off another async request for data. The read callback delegate does the rest
                    responseStream.BeginRead(info.BufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), info);
                } 
                else 
                {
                    // Close the response and wake up the main thread
                    responseStream.Close();
                    this.allDone.Set();
                }
            }
            catch (Exception e)
            {
                this.DownloadFailed(info, e);
            }
        }

        // Called when the download fails: the response is closed, Download gives no data and
        // the main thread wakes up.
        private void DownloadFailed(DownloadInfo info, Exception e)
        {
            System.Diagnostics.Trace.WriteLine(e.Message);
            if (info.ResponseStream != null)
            {
                info.ResponseStream.Close();
            }
            info.useFastBuffers = true;
            info.dataBufferFast = null;
            this.allDone.Set();
        }
        
    }
}
