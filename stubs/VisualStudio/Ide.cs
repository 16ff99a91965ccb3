// Stand-in for the Visual Studio .NET 2003 automation model (DTE) that the Code Store add-in and
// its uninstaller call: named commands, command bars, the toolbox, the solution and its projects.
// Commands, command bars and the add-ins already set up are kept between runs in a file in the
// user's profile, as Visual Studio keeps them. Each thing done to the IDE is printed as a line.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Proxies;
using EnvDTE;
using Microsoft.Office.Core;

namespace VisualStudio
{
	/// <summary>What CreateObject("VisualStudio.DTE.7.1") makes: a DTE over the kept state.</summary>
	[ProgId("VisualStudio.DTE.7.1"), DteProxy]
	public class DTE : ContextBoundObject
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DteProxyAttribute : ProxyAttribute
	{
		public override MarshalByRefObject CreateInstance(Type serverType)
		{
			return (MarshalByRefObject)new Forward(new Ide(new string[0]), serverType, typeof(_DTE)).GetTransparentProxy();
		}
	}

	/// <summary>The plain class behind _DTE.</summary>
	public class Ide
	{
		public static string StatePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".vs-standin" + Path.DirectorySeparatorChar + "state.txt");
		public static Action<string> Log = Console.WriteLine;

		public const string ToolboxWindow = "{B1E99781-AB81-11D0-B683-00AA00A3EE26}";

		public ArrayList setUp = new ArrayList();
		public ArrayList commands = new ArrayList();
		private Microsoft.Office.Core.CommandBars commandBars = new Microsoft.Office.Core.CommandBars();
		private ToolBoxStandIn toolBox = new ToolBoxStandIn();
		private SolutionStandIn solution;

		/// <param name="projectFiles">The solution's projects; none, no solution loaded.</param>
		public Ide(string[] projectFiles)
		{
			solution = new SolutionStandIn(projectFiles);
			Load();
			commandBars.Changed = delegate(string what) { Log(what); Save(); };
		}

		public object CommandBars
		{
			get { return commandBars; }
		}

		public CommandList Commands
		{
			get { return new CommandList(this); }
		}

		public WindowList Windows
		{
			get { return new WindowList(toolBox); }
		}

		public SolutionStandIn Solution
		{
			get { return solution; }
		}

		/// <summary>
		/// This only logs the name and arguments, unlike Visual Studio's ExecuteCommand, which runs
		/// the named command.
		/// </summary>
		public void ExecuteCommand(string commandName, string commandArgs)
		{
			Log("Command executed: " + commandName + (commandArgs.Length > 0 ? " " + commandArgs : ""));
		}

		public NamedCommand FindCommand(string fullName)
		{
			foreach (NamedCommand command in commands)
				if (command.Name == fullName)
					return command;
			return null;
		}

		private void Load()
		{
			if (!File.Exists(StatePath))
			{
				commandBars.Add("MenuBar");
				commandBars.Add("Standard");
				commandBars.Add("Tools").Controls.Add("Options...", "Tools.Options", 0);
				return;
			}
			CommandBar bar = null;
			foreach (string line in File.ReadAllLines(StatePath))
			{
				string[] part = line.Split('\t');
				if (part[0] == "setup")
					setUp.Add(part[1]);
				else if (part[0] == "command")
					commands.Add(new NamedCommand(this, part[1], part[2]));
				else if (part[0] == "bar")
					bar = commandBars.Add(part[1]);
				else if (part[0] == "control")
					bar.Controls.Add(part[1], part[2], 0);
			}
		}

		internal void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(StatePath));
			using (StreamWriter writer = new StreamWriter(StatePath))
			{
				foreach (string progId in setUp)
					writer.WriteLine("setup\t" + progId);
				foreach (NamedCommand command in commands)
					writer.WriteLine("command\t" + command.Name + "\t" + command.ButtonText);
				foreach (CommandBar bar in commandBars)
				{
					writer.WriteLine("bar\t" + bar.Name);
					foreach (CommandBarControl control in bar.Controls)
						writer.WriteLine("control\t" + control.Caption + "\t" + control.Parameter);
				}
			}
		}
	}

	public class CommandList
	{
		private Ide ide;

		internal CommandList(Ide ide)
		{
			this.ide = ide;
		}

		public NamedCommand Item(object index, int id)
		{
			NamedCommand command = ide.FindCommand(index.ToString());
			if (command == null)
				throw new ArgumentException("There is no command named " + index);
			Ide.Log("Command reused: " + command.Name);
			return command;
		}

		public NamedCommand AddNamedCommand(AddIn addIn, string name, string buttonText, string tooltip, bool msoButton, int bitmap, ref object[] contextGuids, int disabledFlags)
		{
			string fullName = addIn.ProgID + "." + name;
			if (ide.FindCommand(fullName) != null)
				throw new ArgumentException("A command named " + fullName + " already exists");
			NamedCommand command = new NamedCommand(ide, fullName, buttonText);
			ide.commands.Add(command);
			ide.Save();
			Ide.Log("Command added: " + fullName);
			return command;
		}
	}

	public class NamedCommand
	{
		private Ide ide;
		public string Name;
		public string ButtonText;

		internal NamedCommand(Ide ide, string name, string buttonText)
		{
			this.ide = ide;
			Name = name;
			ButtonText = buttonText;
		}

		public object AddControl(object owner, int position)
		{
			return ((CommandBar)owner).Controls.Add(ButtonText, Name, position);
		}

		/// <summary>Deletes the command and every control that runs it.</summary>
		public void Delete()
		{
			ide.commands.Remove(this);
			Ide.Log("Command deleted: " + Name);
			foreach (CommandBar bar in (Microsoft.Office.Core.CommandBars)ide.CommandBars)
				for (int i = bar.Controls.Count; i >= 1; i--)
					if (bar.Controls[i].Parameter == Name)
						bar.Controls[i].Delete(null);
			ide.Save();
		}
	}

	public class WindowList
	{
		private ToolBoxStandIn toolBox;

		internal WindowList(ToolBoxStandIn toolBox)
		{
			this.toolBox = toolBox;
		}

		/// <summary>
		/// This stub knows only the ToolboxWindow kind and throws ArgumentException for any other,
		/// unlike Visual Studio's Windows.Item, which finds any of its windows.
		/// </summary>
		public ToolBoxWindowStandIn Item(object index)
		{
			if (index.ToString() != Ide.ToolboxWindow)
				throw new ArgumentException("There is no window " + index);
			return new ToolBoxWindowStandIn(toolBox);
		}
	}

	public class ToolBoxWindowStandIn
	{
		private ToolBoxStandIn toolBox;

		internal ToolBoxWindowStandIn(ToolBoxStandIn toolBox)
		{
			this.toolBox = toolBox;
		}

		public object Object
		{
			get { return Forward.Wrap(toolBox, typeof(ToolBox)); }
		}
	}

	public class ToolBoxStandIn
	{
		internal ArrayList tabs = new ArrayList();

		public ToolBoxStandIn ToolBoxTabs
		{
			get { return this; }
		}

		public int Count
		{
			get { return tabs.Count; }
		}

		public ToolBoxTabStandIn Item(object index)
		{
			return (ToolBoxTabStandIn)tabs[Convert.ToInt32(index) - 1];
		}

		public ToolBoxTabStandIn Add(string name)
		{
			ToolBoxTabStandIn tab = new ToolBoxTabStandIn(name);
			tabs.Add(tab);
			Ide.Log("Toolbox tab added: " + name);
			return tab;
		}
	}

	public class ToolBoxTabStandIn
	{
		public string Name;

		internal ToolBoxTabStandIn(string name)
		{
			Name = name;
		}

		public void Activate()
		{
			Ide.Log("Toolbox tab activated: " + Name);
		}

		public ToolBoxTabStandIn ToolBoxItems
		{
			get { return this; }
		}

		/// <summary>
		/// This stub only logs and gives null, unlike Visual Studio, which puts the item in the
		/// tab.
		/// </summary>
		public ToolBoxItem Add(string name, object data, vsToolBoxItemFormat format)
		{
			Ide.Log("Toolbox item added: " + Name + ", " + name + ", " + data + ", " + format);
			return null;
		}
	}

	public class SolutionStandIn : IEnumerable
	{
		private ArrayList projects = new ArrayList();
		private string name = string.Empty;

		internal SolutionStandIn(string[] projectFiles)
		{
			foreach (string file in projectFiles)
			{
				projects.Add(Forward.Wrap(new ProjectStandIn(file), typeof(Project)));
				name = Path.GetFileName(Path.GetDirectoryName(Path.GetFullPath(file)));
			}
		}

		public SolutionStandIn Projects
		{
			get { return this; }
		}

		public int Count
		{
			get { return projects.Count; }
		}

		public Project Item(object index)
		{
			return (Project)projects[Convert.ToInt32(index) - 1];
		}

		public NameProperty Properties
		{
			get { return new NameProperty(name); }
		}

		public IEnumerator GetEnumerator()
		{
			return projects.GetEnumerator();
		}
	}

	/// <summary>The solution's one property, its name: Properties.Item(any) and Property.Value.</summary>
	public class NameProperty
	{
		private string name;

		internal NameProperty(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Any index gives the name property here, unlike Visual Studio, whose Solution.Properties
		/// holds several properties and picks one by name or position.
		/// </summary>
		public NameProperty Item(object index)
		{
			return this;
		}

		public object Value
		{
			get { return name; }
		}
	}

	public class ProjectStandIn
	{
		public string Name;
		private object kind;

		internal ProjectStandIn(string fileName)
		{
			Name = Path.GetFileNameWithoutExtension(fileName);
			string extension = Path.GetExtension(fileName).ToLower();
			if (extension == ".csproj" || extension == ".vbproj")
				kind = Forward.Wrap(new ManagedProject(Name), typeof(VSLangProj.VSProject));
			else if (extension == ".vcproj")
				kind = Forward.Wrap(new NativeProject(Name), typeof(Microsoft.VisualStudio.VCProjectEngine.VCProject));
			else
				kind = new object();
		}

		public object Object
		{
			get { return kind; }
		}
	}

	/// <summary>Behind VSLangProj.VSProject: its References.</summary>
	public class ManagedProject
	{
		private string project;

		internal ManagedProject(string project)
		{
			this.project = project;
		}

		public ManagedProject References
		{
			get { return this; }
		}

		/// <summary>
		/// This stub only logs and gives null, unlike Visual Studio, which adds the reference to
		/// the project.
		/// </summary>
		public VSLangProj.Reference Add(string path)
		{
			Ide.Log("Reference added: " + project + ", " + path);
			return null;
		}
	}

	/// <summary>Behind VCProjectEngine.VCProject.</summary>
	public class NativeProject
	{
		private string project;

		internal NativeProject(string project)
		{
			this.project = project;
		}

		/// <summary>Yes for an existing .NET assembly.</summary>
		public bool CanAddAssemblyReference(string path)
		{
			try
			{
				AssemblyName.GetAssemblyName(path);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// This stub only logs and gives null, unlike Visual Studio, which adds the reference to
		/// the C++ project.
		/// </summary>
		public object AddAssemblyReference(string path)
		{
			Ide.Log("Reference added: " + project + ", " + path);
			return null;
		}
	}
}
