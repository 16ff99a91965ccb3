using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Telrivio.Addins.CodeStore.Engine;
using Xunit;

namespace CodeStore.Tests
{
	/// <summary>Browsing the catalogue and downloading components, through the Engine that Connect makes.</summary>
	[Collection("IDE")]
	public class DownloadTests
	{
		private static readonly string Office = typeof(Microsoft.Office.Core.CommandBars).Assembly.Location;

		/// <summary>A served folder with xml/codestore.xml listing these components (name, file, component, UI, zipped).</summary>
		internal static Server Serve(string folder, params string[] components)
		{
			Catalogue(folder, components);
			return new Server(folder);
		}

		/// <summary>
		/// Each entry is "name,file,component,UI,zipped" split on commas, so no field may hold a
		/// comma. Ids run from 1 in the order given, and entry i gets Description d&lt;i&gt; and
		/// Author a&lt;i&gt;: the second entry gets d1 and a1.
		/// </summary>
		internal static void Catalogue(string folder, params string[] components)
		{
			Directory.CreateDirectory(Path.Combine(folder, "xml"));
			Directory.CreateDirectory(Path.Combine(folder, "components"));
			string xml = "<codestore>";
			for (int i = 0; i < components.Length; i++)
			{
				string[] c = components[i].Split(',');
				xml += "<component><Id>" + (i + 1) + "</Id><Name>" + c[0] + "</Name><FileName>" + c[1] + "</FileName><ComponentName>" + c[2]
					+ "</ComponentName><Version>1.0</Version><Description>d" + i + "</Description><Author>a" + i + "</Author><Email>e</Email>"
					+ "<DateSubmitted>2004-01-01</DateSubmitted><MoreInfo>m</MoreInfo><UI>" + c[3] + "</UI><Zipped>" + c[4] + "</Zipped></component>";
			}
			// Rewriting this file replaces the whole catalogue, which lets a test change what is
			// listed between fetches.
			File.WriteAllText(Path.Combine(folder, "xml/codestore.xml"), xml + "</codestore>");
		}

		/// <summary>
		/// Arguments come in pairs, an entry name and then its source file. An odd count makes
		/// entriesAndSources[i + 1] throw. Entry names are used as given, so "../outside.dll" makes
		/// an entry that climbs out of its folder.
		/// </summary>
		internal static void Zip(string file, params string[] entriesAndSources)
		{
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(file)))
				for (int i = 0; i < entriesAndSources.Length; i += 2)
				{
					zip.PutNextEntry(new ZipEntry(entriesAndSources[i]));
					byte[] data = File.ReadAllBytes(entriesAndSources[i + 1]);
					zip.Write(data, 0, data.Length);
				}
		}

		private static ListView Components(Harness ide)
		{
			// Reads the download control's private component list by its field name.
			return (ListView)Harness.Field(ide.Form.userControlDownload, "listViewComponents");
		}

		[Fact]
		public void BrowseListsTheServedCatalogueInOrderAndFetchesItAnew()
		{
			// A fresh folder for each run under the temp directory keeps runs from seeing each
			// other's files.
			string served = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"));
			// a file name that climbs out of the download folder is left out
			using (Harness ide = new Harness(Serve(served, "Splitter,Splitter.zip,CollapsibleSplitter.dll,1,1", "Bars,office.dll,office.dll,0,0", "Climber,../Climbed.dll,Climbed.dll,0,0")))
			{
				ide.Window.Execute(Harness.CommandName);
				Harness.Pump(() => Components(ide).Items.Count == 2);
				// The first column is the name and the second the file name. Version, Description
				// and Author follow, so 1.0, d1 and a1 here come from the second catalogue entry.
				Assert.Equal(new[] { "Splitter", "Splitter.zip" }, new[] { Components(ide).Items[0].Text, Components(ide).Items[0].SubItems[1].Text });
				ListViewItem bars = Components(ide).Items[1];
				Assert.Equal(new[] { "Bars", "office.dll", "1.0", "d1", "a1" }, new[] { bars.Text, bars.SubItems[1].Text, bars.SubItems[2].Text, bars.SubItems[3].Text, bars.SubItems[4].Text });
				Assert.True(ide.Form.Visible);

				// closed with its close box and opened again, a changed catalogue shows its changes
				ide.Form.Close();
				// The close box hides the form rather than disposing it, so the next Execute shows
				// the same form again.
				Assert.False(ide.Form.IsDisposed);
				Catalogue(served, "Only,office.dll,office.dll,0,0");
				ide.Window.Execute(Harness.CommandName);
				Harness.Pump(() => Components(ide).Items.Count == 1);
				Assert.True(ide.Form.Visible);

				// one that is not XML leaves the list empty
				File.WriteAllText(Path.Combine(served, "xml/codestore.xml"), "<codestore><component>");
				// The answer closes a message box if the bad XML brings one up, so the test is not
				// held by a modal window.
				using (Harness.Answer("MessageBoxForm", delegate(Form box) { box.Close(); }))
				{
					ide.Window.Execute(Harness.CommandName);
					Harness.Pump(() => Components(ide).Items.Count == 0);
				}
				Assert.True(ide.Form.Visible);
			}
		}

		[Fact]
		public void DownloadPutsUIComponentsInTheToolboxAndReferencesTheChosenProject()
		{
			string served = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(served, "components"));
			// The stub splitter's own DLL is the UI component in the zip. A second file under
			// docs/ shows whether folders inside the archive are kept on unpacking.
			string splitter = typeof(Furty.Windows.Forms.CollapsibleSplitter).Assembly.Location;
			Zip(Path.Combine(served, "components/Splitter.zip"), "CollapsibleSplitter.dll", splitter, "docs/office.dll", Office);
			File.Copy(Office, Path.Combine(served, "components/office.dll"));
			using (Harness ide = new Harness(Serve(served, "Splitter,Splitter.zip,CollapsibleSplitter.dll,1,1", "Bars,office.dll,office.dll,0,0"), "WinApp.csproj", "Native.vcproj"))
			{
				ide.Window.Execute(Harness.CommandName);
				Harness.Pump(() => Components(ide).Items.Count == 2);

				// nothing ticked: the message, and nothing fetched
				using (Harness.Answer("MessageBoxForm", delegate(Form box) { box.Close(); }))
					ide.Form.userControlDownload.buttonDownload.PerformClick();
				Assert.Equal("You did not select any components to download", Harness.Messages[0]);
				Assert.Empty(ide.Printed("Toolbox tab activated"));

				// both ticked; the project dialog is answered with the second project
				Components(ide).Items[0].Checked = true;
				Components(ide).Items[1].Checked = true;
				// The answer is kept as a timer and disposed only after the reference shows up, so
				// it stays armed through both clicks and the whole download.
				Timer choose = Harness.Answer("FormSelectProject", delegate(Form form)
				{
					TreeView tree = (TreeView)Harness.Field(form, "treeViewProjects");
					// Nodes[0].Nodes[1] is the second project, Native, as the reference line
					// checked below shows.
					tree.SelectedNode = tree.Nodes[0].Nodes[1];
					((Button)Harness.Field(form, "buttonSelect")).PerformClick();
				});
				// a second click while it downloads changes nothing
				ide.Form.userControlDownload.buttonDownload.PerformClick();
				ide.Form.userControlDownload.buttonDownload.PerformClick();
				// Exactly one tab activation after two clicks is how the log shows that the second
				// click did nothing.
				Assert.Single(ide.Printed("Toolbox tab activated"));
				Harness.Pump(() => ide.Printed("Reference added").Length == 1);
				choose.Dispose();
				Assert.Single(ide.Printed("Toolbox item added"));

				// The first lines of each kind show that the properties window is opened and the
				// Code Store tab activated before the item is added.
				Assert.Equal(new[] { "Command executed: View.PropertiesWindow", "Toolbox tab activated: Code Store" }, new[] { ide.Printed("Command executed")[0], ide.Printed("Toolbox tab activated")[0] });
				string[] item = ide.Printed("Toolbox item added")[0].Split(new[] { ", " }, StringSplitOptions.None);
				Assert.Equal(new[] { "Toolbox item added: Code Store", "Splitter" }, new[] { item[0], item[1] });
				// The zipped UI component is unpacked into a folder named after the component
				// under Downloads, keeping its entry path, while the plain DLL is saved straight
				// into Downloads.
				Assert.Equal(Path.Combine(ide.Folder, "Downloads") + "\\Splitter\\CollapsibleSplitter.dll", item[2]);
				Assert.True(File.Exists(item[2]) && File.Exists(Path.Combine(ide.Folder, "Downloads/Splitter/docs/office.dll")));
				string reference = Path.Combine(ide.Folder, "Downloads") + "\\office.dll";
				// Only the non-UI component is referenced, and in the chosen Native project; the
				// UI component goes to the toolbox only.
				Assert.Equal("Reference added: Native, " + reference, ide.Printed("Reference added")[0]);
				Assert.True(File.Exists(reference));
				ListView progress = (ListView)Harness.Field(ide.Form.userControlDownload, "listViewProgress");
				// Progress rows follow the order of the ticked components, and each ends with the
				// status Complete.
				Assert.Equal(new[] { "Splitter.zip", "Complete", "office.dll", "Complete" }, new[] { progress.Items[0].Text, progress.Items[0].SubItems[1].Text, progress.Items[1].Text, progress.Items[1].SubItems[1].Text });

				// the first project can be chosen too
				Finished(ide);
				// With the UI component unticked, only the DLL is fetched, so this run only asks
				// for a project.
				Components(ide).Items[0].Checked = false;
				using (Harness.Answer("FormSelectProject", delegate(Form form)
				{
					TreeView tree = (TreeView)Harness.Field(form, "treeViewProjects");
					tree.SelectedNode = tree.Nodes[0].Nodes[0];
					((Button)Harness.Field(form, "buttonSelect")).PerformClick();
				}))
				{
					ide.Form.userControlDownload.buttonDownload.PerformClick();
					Harness.Pump(() => ide.Printed("Reference added").Length == 2);
				}
				Assert.Equal("Reference added: WinApp, " + reference, ide.Printed("Reference added")[1]);
			}
		}

		/// <summary>Runs the window's messages until the last download's thread has ended.</summary>
		private static void Finished(Harness ide)
		{
			// Casting a null field to Thread gives null, and IsAlive would then throw, so this is
			// only called after a download has been started.
			Harness.Pump(() => !((System.Threading.Thread)Harness.Field(ide.Engine, "downloadThread")).IsAlive);
		}

		[Fact]
		public void ACancelledProjectChoiceAndABrokenArchiveAddNothingAndTheIdeGoesOn()
		{
			string served = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(served, "components"));
			File.Copy(Office, Path.Combine(served, "components/office.dll"));
			// The archive holds plain text, so unpacking it fails, and the catalogue marks it as a
			// zipped UI component.
			File.WriteAllText(Path.Combine(served, "components/Broken.zip"), "not a zip");
			using (Harness ide = new Harness(Serve(served, "Bars,office.dll,office.dll,0,0", "Broken,Broken.zip,Broken.dll,1,1"), "WinApp.csproj", "Native.vcproj"))
			{
				ide.Window.Execute(Harness.CommandName);
				Harness.Pump(() => Components(ide).Items.Count == 2);
				Components(ide).Items[0].Checked = true;
				bool cancelled = false;
				// The flag tells the pump that the cancel answer has run.
				using (Harness.Answer("FormSelectProject", delegate(Form form) { ((Button)Harness.Field(form, "buttonCancel")).PerformClick(); cancelled = true; }))
				{
					ide.Form.userControlDownload.buttonDownload.PerformClick();
					Harness.Pump(() => cancelled);
				}
				Assert.Empty(ide.Printed("Reference added"));

				Finished(ide);
				Components(ide).Items[0].Checked = false;
				Components(ide).Items[1].Checked = true;
				using (Harness.Answer("MessageBoxForm", delegate(Form box) { box.Close(); }))
				{
					ide.Form.userControlDownload.buttonDownload.PerformClick();
					// The broken archive is expected to raise one message box, after which no
					// toolbox item is added and the form stays open.
					Harness.Pump(() => Harness.Messages.Count == 1);
				}
				Assert.Empty(ide.Printed("Toolbox item added"));
				Assert.True(ide.Form.Visible);
			}
		}

		[Fact]
		public void WebDownloadSavesWhatTheServerSendsAndNothingElse()
		{
			string served = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(served);
			File.Copy(Office, Path.Combine(served, "office.dll"));
			// With a chunked reply the size is not known in advance, so the test expects
			// TotalBytes of -1 while the saved bytes still match.
			using (Server server = new Server(served) { Chunked = true })
			{
				string saved = Path.Combine(served, "saved.dll");
				Telrivio.Net.WebDownload download = new Telrivio.Net.WebDownload(server.Url + "office.dll", saved);
				int total = 0;
				download.DownloadProgress += delegate(object sender, Telrivio.Net.DownloadEventArgs e) { total = e.TotalBytes; };
				download.Download();
				Assert.Equal(File.ReadAllBytes(Office), File.ReadAllBytes(saved));
				Assert.Equal(-1, total);

				// a file the server doesn't have: Download returns, saves nothing and is not complete
				string missing = Path.Combine(served, "missing.dll");
				Telrivio.Net.WebDownload failed = new Telrivio.Net.WebDownload(server.Url + "missing.dll", missing);
				bool complete = false;
				failed.DownloadComplete += delegate { complete = true; };
				// Running the download on its own thread, joined with a 30-second limit, makes a
				// hang fail the test instead of blocking it.
				System.Threading.Thread thread = new System.Threading.Thread(failed.Download);
				thread.Start();
				Assert.True(thread.Join(30000));
				Assert.False(complete || File.Exists(missing));

				// a file that may not be overwritten stays as it was
				File.WriteAllText(saved, "kept");
				new Telrivio.Net.WebDownload(server.Url + "office.dll", saved, false).Download();
				Assert.Equal("kept", File.ReadAllText(saved));
			}
		}

		[Fact]
		public void AZipEntryThatClimbsOutOfItsFolderIsSkipped()
		{
			string folder = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"), "Downloads");
			Directory.CreateDirectory(folder);
			Zip(Path.Combine(folder, "Evil.zip"), "../outside.dll", Office, "inside/office.dll", Office);
			Engine engine = new Engine(new Telrivio.Addins.CodeStore.Connect());
			engine.options.LocalPath = folder + "\\";
			// ComponentName names the entry to hand back, written with a backslash where the zip
			// entry has a slash.
			CodeComponent component = new CodeComponent { FileName = "Evil.zip", ComponentName = "inside\\office.dll", Zipped = true };
			// InflateComponent is private, so it is called through reflection; it returns the path
			// of the extracted component.
			string path = (string)typeof(Engine).GetMethod("InflateComponent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(engine, new object[] { component });
			Assert.True(File.Exists(path));
			// The climbing entry is not written into the Downloads folder, while the entry under
			// inside/ is extracted.
			Assert.False(File.Exists(Path.Combine(folder, "outside.dll")));
		}
	}
}
