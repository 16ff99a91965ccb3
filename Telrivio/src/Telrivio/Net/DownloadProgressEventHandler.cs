/*
 * Handler signature for download progress, with the same parameters as
 * DownloadCompleteEventHandler.
 */
namespace Telrivio.Net
{
	public delegate void DownloadProgressEventHandler(object sender, DownloadEventArgs e);
}
