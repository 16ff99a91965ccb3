/*
 * Declares the record for one stored component, an enum naming that record's fields, and a
 * settings struct holding the server URL, the local path and the proxy options.
 */
using System;
using System.Windows.Forms;

namespace Telrivio.Addins.CodeStore.Engine
{
	#region CodeComponent struct
	internal struct CodeComponent
	{
		internal int Id;
		internal string Name;
		internal string FileName;
		internal string ComponentName;
		internal string Version;
		internal string Description;
		internal string Author;
		internal string Email;
		internal DateTime DateSubmitted;
		internal string MoreInfo;
		internal bool UI;
		internal bool Zipped;
	}

	
	/// <summary>
	/// Members follow CodeComponent's field order, with Id at 0, so Zipped is 11 and each member
	/// gives that field's position.
	/// </summary>
	internal enum ComponentItems
	{
		Id = 0,
		Name,
		FileName,
		ComponentName,
		Version,
		Description,
		Author,
		Email,
		DateSubmitted,
		MoreInfo,
		UI,
		Zipped

	}
	#endregion

	#region XmlOptions struct
	/// <summary>
	/// XmlSerializer reads and writes this struct under an Options root element.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("Options")]
	public struct XmlOptions
	{
		public string ServerUrl;
		public string LocalPath;
		public bool UseProxy;
		public bool BypassProxyOnLocal;
		public bool ProxyAuthorisation;
		public string ProxyAddress;
		public int ProxyPort;
		public string ProxyUser;
		public string ProxyPassword;
	}
	#endregion
}
