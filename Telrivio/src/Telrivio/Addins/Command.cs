/*
 * Base for the add-in's commands. The constructor runs Init, which stores the add-in, the DTE
 * object and its command collection, and opens or creates a writable options key for the add-in in
 * the local machine registry. A subclass then registers its own command into the command field,
 * which DTECommand exposes and AddControl uses to place the command on a command bar.
 */
using System;
using System.Diagnostics;
using System.Resources;

using EnvDTE;

namespace Telrivio.Addins
{
    internal interface ICommand
    {
        void Init(AddIn addIn, _DTE appObject, string name);
        Microsoft.Office.Core.CommandBarControl AddControl(Object owner, int position);
	    void Execute();
        bool IsEnabled();
		EnvDTE.Command DTECommand {get;}
    }

	public abstract class Command : ICommand
	{
		internal EnvDTE._DTE applicationObject;
		internal EnvDTE.AddIn addInInstance;
		internal EnvDTE.Commands commands;
        internal Microsoft.Win32.RegistryKey addinKey;
		internal EnvDTE.Window toolWindow = null;
		internal EnvDTE.Command command = null;
		internal String addinName;
		internal object[] contextGUIDS = null;
		/// <summary>
		/// Default status passed when a subclass registers its command: supported and enabled.
		/// </summary>
		internal int flags = (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled);

        internal Command(EnvDTE.AddIn addIn, _DTE appObject, string name)
		{
			this.Init(addIn, appObject, name);
		}

		public void Init(AddIn addIn, _DTE appObject, string name)
		{
			this.addInInstance = addIn;
			this.applicationObject = appObject;
			this.commands = this.applicationObject.Commands;
			this.addinName = name;
            try 
            {
                // The key path ends in the given name plus ".Connect\\Options"; if opening or
                // creating fails, the error is only traced and addinKey stays null.
                this.addinKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\VisualStudio\\7.1\\Addins\\" + this.addinName + ".Connect\\Options", true);
                if (this.addinKey == null) 
                {
                    this.addinKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\VisualStudio\\7.1\\Addins\\" + this.addinName + ".Connect\\Options");
                }
            } 
            catch (Exception e) 
            {
                Trace.WriteLine(e.Message);
            }
		}

        public Microsoft.Office.Core.CommandBarControl AddControl(object owner, int position)
		{
            return (Microsoft.Office.Core.CommandBarControl)this.DTECommand.AddControl(owner, position);
		}

		public abstract void Execute();

		public abstract bool IsEnabled();

		public EnvDTE.Command DTECommand
		{
			get {return this.command;}
		}
	}

}
