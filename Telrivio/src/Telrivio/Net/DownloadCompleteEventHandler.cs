/*
 * Handler signature for a download-complete event, taking the sender and DownloadEventArgs.
 */
namespace Telrivio.Net
{
	public delegate void DownloadCompleteEventHandler(object sender, DownloadEventArgs e);
}
