/*
 * Wraps FolderBrowserDialog as a component. Title becomes the dialog's description and
 * DirectoryPath its starting folder, and DirectoryPath takes the chosen folder only when the
 * dialog returns OK, so a cancel leaves it unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telrivio.Windows.Forms
{
	/// <summary>
	/// Shows a folder dialog with Title; the chosen folder is in DirectoryPath.
	/// </summary>
	public class FolderBrowser : Component
	{
		public string Title = string.Empty;
		public string DirectoryPath = string.Empty;
		public bool BrowseForEverything = false;
		public bool RestrictToDomain = false;
		public bool ValidateSelection = false;

		public DialogResult ShowDialog()
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = this.Title;
				dialog.SelectedPath = this.DirectoryPath;
				DialogResult result = dialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					this.DirectoryPath = dialog.SelectedPath;
				}
				return result;
			}
		}
	}
}
