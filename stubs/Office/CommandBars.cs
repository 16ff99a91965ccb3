// Stand-in for Microsoft.Office.Core (office.dll), which no package serves: the command bars
// of the Visual Studio stand-in, holding their controls. Only the members that Connect, Command,
// Uninstall and the stand-in host call.
using System;
using System.Collections;

namespace Microsoft.Office.Core
{
	public enum MsoBarProtection
	{
		msoBarNoProtection = 0
	}

	public interface _CommandBars
	{
		int Count { get; }
		CommandBar this[object index] { get; }
	}

	/// <summary>The command bars; indexed from 1, or by name.</summary>
	public class CommandBars : _CommandBars
	{
		internal ArrayList bars = new ArrayList();

		public int Count
		{
			get { return bars.Count; }
		}

		public CommandBar this[object index]
		{
			get { return (CommandBar)Find(bars, index); }
		}

		public CommandBar Add(string name)
		{
			CommandBar bar = new CommandBar(this, name);
			bars.Add(bar);
			return bar;
		}

		public IEnumerator GetEnumerator()
		{
			return bars.GetEnumerator();
		}

		/// <summary>Told of each bar or control added or deleted, with a line that says which.</summary>
		public Action<string> Changed;

		internal void OnChanged(string what)
		{
			if (Changed != null)
				Changed(what);
		}

		internal static object Find(ArrayList list, object index)
		{
			if (index is string)
			{
				foreach (object item in list)
					if (index.Equals(item is CommandBar ? ((CommandBar)item).Name : ((CommandBarControl)item).Caption))
						return item;
				throw new ArgumentException("No item named " + index);
			}
			return list[Convert.ToInt32(index) - 1];
		}
	}

	public class CommandBar
	{
		private CommandBars owner;

		internal CommandBar(CommandBars owner, string name)
		{
			this.owner = owner;
			Name = name;
			Controls = new CommandBarControls(this);
			Visible = true;
			Enabled = true;
		}

		public string Name;
		public MsoBarProtection Protection;
		public bool Visible;
		public bool Enabled;
		public CommandBarControls Controls;

		public CommandBars Parent
		{
			get { return owner; }
		}

		public void Delete()
		{
			owner.bars.Remove(this);
			owner.OnChanged("Command bar deleted: " + Name);
		}
	}

	public class CommandBarControls : IEnumerable
	{
		internal ArrayList controls = new ArrayList();
		private CommandBar bar;

		internal CommandBarControls(CommandBar bar)
		{
			this.bar = bar;
		}

		public int Count
		{
			get { return controls.Count; }
		}

		public CommandBarControl this[object index]
		{
			get { return (CommandBarControl)CommandBars.Find(controls, index); }
		}

		/// <summary>Adds a control at a 1-based position; 0 or past the end adds it last.</summary>
		public CommandBarControl Add(string caption, string parameter, int position)
		{
			CommandBarControl control = new CommandBarControl(bar, caption, parameter);
			controls.Insert(position < 1 || position > controls.Count ? controls.Count : position - 1, control);
			bar.Parent.OnChanged("Command-bar control added: " + bar.Name + ", " + caption + " (" + parameter + ")");
			return control;
		}

		public IEnumerator GetEnumerator()
		{
			return controls.GetEnumerator();
		}
	}

	public class CommandBarControl
	{
		internal CommandBarControl(CommandBar parent, string caption, string parameter)
		{
			Parent = parent;
			Caption = caption;
			Parameter = parameter;
		}

		public string Caption;
		/// <summary>The full name of the command the control runs.</summary>
		public string Parameter;
		public CommandBar Parent;

		public void Delete(object temporary)
		{
			Parent.Controls.controls.Remove(this);
			Parent.Parent.OnChanged("Command-bar control deleted: " + Parent.Name + ", " + Caption);
		}
	}
}
