// Stand-in for the Visual Studio .NET 2003 program that loads the Code Store add-in: a window
// with a Tools menu built from the "Tools" command bar and a log of what the add-in does.
// Usage: devenv.exe [project files of the solution ...]
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using Extensibility;
using Microsoft.Office.Core;

namespace VisualStudio
{
	public class MainWindow : Form
	{
		public const string AddInProgId = "Telrivio.Addins.CodeStore.Connect";

		public Ide Ide;
		public object AddIn;
		private Array custom = new object[0];
		private TextBox log = new TextBox();
		private MenuItem tools = new MenuItem("&Tools");

		[STAThread]
		public static void Main(string[] args)
		{
			MainWindow window = new MainWindow(args);
			window.Connect(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns"), "CodeStore.dll"));
			Application.Run(window);
		}

		public MainWindow(string[] projectFiles)
		{
			Text = "Microsoft Development Environment (stand-in)";
			ClientSize = new Size(800, 500);
			log.Multiline = true;
			log.ReadOnly = true;
			log.ScrollBars = ScrollBars.Vertical;
			log.Dock = DockStyle.Fill;
			Controls.Add(log);
			Menu = new MainMenu(new MenuItem[] { new MenuItem("&File", new MenuItem[] { new MenuItem("E&xit", delegate { Close(); }) }), tools });
			tools.Popup += delegate { BuildToolsMenu(); };
			Ide.Log = delegate(string line)
			{
				Console.WriteLine(line);
				log.AppendText(line + Environment.NewLine);
			};
			Ide = new Ide(projectFiles);
			BuildToolsMenu();
		}

		/// <summary>Loads the add-in and connects it, in UI setup mode the first time.</summary>
		public void Connect(string path)
		{
			// what the add-in's assemblies ask for by name is found beside it
			AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
			{
				string file = Path.Combine(Path.GetDirectoryName(path), new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(file) ? Assembly.LoadFrom(file) : null;
			};
			Type type = null;
			foreach (Type candidate in Assembly.LoadFrom(path).GetTypes())
				foreach (ProgIdAttribute progId in candidate.GetCustomAttributes(typeof(ProgIdAttribute), false))
					if (progId.Value == AddInProgId)
						type = candidate;
			AddIn = Activator.CreateInstance(type);
			ext_ConnectMode mode = ext_ConnectMode.ext_cm_Startup;
			if (!Ide.setUp.Contains(AddInProgId))
			{
				mode = ext_ConnectMode.ext_cm_UISetup;
				Ide.setUp.Add(AddInProgId);
				Ide.Save();
			}
			Ide.Log("Add-in connected: " + AddInProgId + ", " + mode);
			IDTExtensibility2 extensibility = (IDTExtensibility2)AddIn;
			extensibility.OnConnection(Forward.Wrap(Ide, typeof(_DTE)), mode, Forward.Wrap(new AddInStandIn(AddInProgId), typeof(EnvDTE.AddIn)), ref custom);
			extensibility.OnStartupComplete(ref custom);
		}

		/// <summary>The Tools menu: the controls of the "Tools" command bar, in their order.</summary>
		private void BuildToolsMenu()
		{
			tools.MenuItems.Clear();
			foreach (CommandBarControl control in ((Microsoft.Office.Core.CommandBars)Ide.CommandBars)["Tools"].Controls)
			{
				string command = control.Parameter;
				tools.MenuItems.Add(control.Caption, delegate { Execute(command); });
			}
		}

		/// <summary>Runs a command: the add-in's own through QueryStatus and Exec, others by the IDE.</summary>
		public void Execute(string command)
		{
			if (!command.StartsWith(AddInProgId + ".") || AddIn == null)
			{
				Ide.ExecuteCommand(command, "");
				return;
			}
			IDTCommandTarget target = (IDTCommandTarget)AddIn;
			vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
			object text = null, varIn = null, varOut = null;
			bool handled = false;
			target.QueryStatus(command, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			if ((status & vsCommandStatus.vsCommandStatusEnabled) != 0)
				target.Exec(command, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			if (AddIn != null)
			{
				((IDTExtensibility2)AddIn).OnBeginShutdown(ref custom);
				((IDTExtensibility2)AddIn).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
			}
		}
	}

	/// <summary>Behind EnvDTE.AddIn: the add-in's ProgID.</summary>
	public class AddInStandIn
	{
		public string ProgID;

		internal AddInStandIn(string progId)
		{
			ProgID = progId;
		}
	}
}
