using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Telrivio.Addins.CodeStore.Engine
{
	/// <summary>
	/// Holds the client options of the add-in.
	/// </summary>
	internal class Options
	{
		/// <summary>
		/// Constructor
		/// </summary>
		internal Options()
		{
			// setup default server options
			this.options.ServerUrl = "http://www.components.example/codestore/";
			this.options.LocalPath = this.GetAddInPath() + "Downloads\\";
			this.options.UseProxy = false;
			this.options.BypassProxyOnLocal = false;
			this.options.ProxyAuthorisation = false;
			this.options.ProxyAddress = string.Empty;
			this.options.ProxyPort = 0;
			this.options.ProxyUser = string.Empty;
			this.options.ProxyPassword = string.Empty;
		}

		// Properties -----------------------------------------------------

		internal string ServerUrl
		{
			get { return this.options.ServerUrl; }
			set { this.options.ServerUrl = value; }
		}

		internal string LocalPath
		{
			get { return this.options.LocalPath; }
			set { this.options.LocalPath = value; }
		}

		internal bool UseProxy
		{
			get { return this.options.UseProxy; }
			set { this.options.UseProxy = value; }
		}
		
		internal bool BypassProxyOnLocal
		{
			get { return this.options.BypassProxyOnLocal; }
			set { this.options.BypassProxyOnLocal = value; }
		}

		internal bool ProxyAuthorisation
		{
			get { return this.options.ProxyAuthorisation; }
			set { this.options.ProxyAuthorisation = value; }
		}
		
		internal string ProxyAddress
		{
			get { return this.options.ProxyAddress; }
			set { this.options.ProxyAddress = value; }
		}
		
		internal Int32 ProxyPort
		{
			get { return this.options.ProxyPort; }
			set { this.options.ProxyPort = value; }
		}
		
		internal string ProxyUser
		{
			get { return this.options.ProxyUser; }
			set { this.options.ProxyUser = value; }
		}
		
		internal string ProxyPassword
		{
			get { return this.options.ProxyPassword; }
			set { this.options.ProxyPassword = value; }
		}

		// Methods ------------------------------------------------------

		/// <summary>
		/// Loads local client options from file.
		/// </summary>
		internal void LoadOptions()
		{
			try
			{
				// get path to addin
				string optionsFile = this.GetAddInPath() + FILE_NAME;
				// check options file exist, if not we will have default server
				if(File.Exists(optionsFile) == true)
				{
					// options exist, load them
					XmlSerializer serializer = new XmlSerializer(typeof(XmlOptions));
					FileStream fileReader = new FileStream(optionsFile, System.IO.FileMode.Open );
					try
					{
						this.options = (XmlOptions)serializer.Deserialize(fileReader);
					}
					finally
					{
						fileReader.Close();
					}
				}
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString(), "Options.LoadOptions");
			}
		}

		/// <summary>
		/// Saves local client options to file for use later.
		/// </summary>
		internal void SaveOptions()
		{
			try
			{
				// delete options file if it exists and create a new one
				string optionsFile = this.GetAddInPath() + FILE_NAME;
				StreamWriter sw = File.CreateText(optionsFile);
				sw.Close();
				// create new serializer and save options to file
				XmlSerializer serializer = new XmlSerializer(typeof(XmlOptions));
				TextWriter textWriter = new StreamWriter(optionsFile);
				try
				{
					serializer.Serialize(textWriter, this.options);
				}
				finally
				{
					textWriter.Close();
				}
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message, "Options.SaveOptions");
			}
		}

		/// <summary>
		/// Gets the path of the add-in directory as the
		/// files are deployed there.
		/// </summary>
		/// <returns>The add-in directory path</returns>
		internal string GetAddInPath()
		{
			// get code base path
			string path = this.GetType().Assembly.CodeBase;
			// the local folder of the code base, rooted and in its own case, with a back slash
			path = Path.GetDirectoryName(new Uri(path).LocalPath) + "\\";
			return(path);
		}

		private XmlOptions options;

		private const string FILE_NAME = "codestore.options";
	}
}
