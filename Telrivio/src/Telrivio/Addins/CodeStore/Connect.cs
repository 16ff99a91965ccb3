using System;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Extensibility;
using EnvDTE;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.VCProjectEngine;
using VSLangProj;

using Telrivio.Addins.CodeStore.Engine;
using Telrivio.Addins.CodeStore.UserInterface;

namespace Telrivio.Addins.CodeStore
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("B57CBD76-E1E7-4598-B318-20A5A189D9EF"), ProgId("Telrivio.Addins.CodeStore.Connect")]
	public class Connect : Object, Extensibility.IDTExtensibility2, IDTCommandTarget
	{
		internal _DTE applicationObject;
		internal AddIn addInInstance;
		private EnvDTE.Command command = null;
		private Object[] contextGUIDS = null;
		private int enabledFlags = (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled);
		private Engine.Engine engine = null;
		private FormSplash splash;
		private ToolBoxTab toolBoxTab;

		const string myCommand = "Telrivio.Addins.CodeStore.Connect.CodeStore";

		/// <summary>Implements the constructor for the Add-in object.  Place your initialization code within this method.</summary>
		public Connect()
		{
			// Trace.WriteLine(message, category) puts "TRACE" as the message and the method name
			// as the category, unlike the other calls in this class.
			Trace.WriteLine("TRACE", "Connect.ctor");

			// The splash form is shown as soon as the host creates the add-in and is never closed
			// or hidden by this class.
			splash = new FormSplash();
			splash.Show();
		}

		/// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.  Receives notification that the Add-in is being loaded.</summary>
		/// <param term='application'>Root object of the host application.</param>
		/// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
		/// <param term='addInInst'>Object representing this Add-in.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(Object application, ext_ConnectMode connectMode, Object addInInst, ref Array custom)
		{
			try
			{
				Trace.WriteLine(String.Concat("ConnectMode: ", connectMode.ToString()), "Connect.OnConnection");
				applicationObject = (_DTE)application;
				addInInstance = (AddIn)addInInst;

				try
				{
					// Looking the command up by its full name lets an already registered command
					// be reused, so it is not added twice; a failed lookup leaves command null.
					command = applicationObject.Commands.Item(myCommand, 0);
				}
				catch
				{
					Trace.WriteLine("Code Store command does not already exist.", "Connect.OnConnection");
				}

				// Add the Pane in the Toolbox
				try
				{
					Window window = applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
					ToolBox toolBox = (ToolBox) window.Object;
					ToolBoxTabs tabs = toolBox.ToolBoxTabs;
					// Toolbox tab collections are 1-based, so the loop runs from 1 to Count
					// inclusive.
					for (int i = 1; i <= tabs.Count; i++)
					{
						if ("Code Store" == tabs.Item(i).Name)
						{
							toolBoxTab = tabs.Item(i);
							break;
						}
					}

					// A "Code Store" tab is created only when none exists, so repeated loads reuse
					// one tab instead of adding duplicates.
					if (toolBoxTab == null)
					{
						toolBoxTab = tabs.Add("Code Store");
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine(e.Message, "Connect.OnConnection");
				}

				// Menu placement happens only in UI setup mode; other connect modes rely on the
				// command and control added then.
				if (connectMode == ext_ConnectMode.ext_cm_UISetup)
				{
					Commands commands = applicationObject.Commands;
					_CommandBars commandBars = (_CommandBars)applicationObject.CommandBars;
					Microsoft.Office.Core.CommandBar toolsCB = commandBars["Tools"];
					try
					{
						// Any existing "Code Store" control on the Tools menu is removed before a
						// new one is added. The loop runs from the end, so a deletion shifts no
						// control that is still to be checked.
						for (int i=toolsCB.Controls.Count; i>=1; i--)
						{
							if (toolsCB.Controls[i].Caption == "Code Store")
							{
								// This command exists, so delete it or it'll confuse VS.NET
								toolsCB.Controls[i].Delete(System.Reflection.Missing.Value);
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.Message, "Connect.OnConnection");
					}

					//Place the command
					if (this.command == null)
					{
						Trace.WriteLine("this.command == null", "Connect.OnConnection");
						try
						{
							// 1001 is the bitmap id for the command and false selects a resource
							// bitmap; contextGUIDS is null, so no extra UI contexts are given.
							this.command = commands.AddNamedCommand(this.addInInstance, "CodeStore", "Code Store",
								"Browse the Code Store", false, 1001, ref this.contextGUIDS, this.enabledFlags);
						}
						catch
						{
							// If adding fails, for example because the name is already registered,
							// the existing command is fetched instead.
							this.command = applicationObject.Commands.Item(myCommand, 0);
						}
					}


					// Position 1 places the control first on the Tools menu.
					this.command.AddControl(toolsCB, 1);
				}
			

				// The engine is created once per Connect instance, even when startup reaches here
				// after earlier steps failed and were only traced.
				if (this.engine == null)
				{
					Trace.WriteLine("this.engine == null", "Connect.OnConnection");
					this.engine = new Engine.Engine(this);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("An error occurred during Code Store startup.\r\n"
					+ "Please contact support@vendor.example with the following information:\r\n\r\n" + e.ToString(),
					"Code Store", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			Trace.WriteLine("TRACE", "Connect.OnDisconnection");
		}

		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
		{
			Trace.WriteLine("TRACE", "Connect.OnAddInsUpdate");
		}

		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
		{
			Trace.WriteLine("TRACE", "Connect.OnStartupComplete");
		}

		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
		{
			Trace.WriteLine("TRACE", "Connect.OnBeginShutdown");
		}
		
		/// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
		/// <param term='commandName'>The name of the command to determine state for.</param>
		/// <param term='neededText'>Text that is needed for the command.</param>
		/// <param term='status'>The state of the command in the user interface.</param>
		/// <param term='commandText'>Text requested by the neededText parameter.</param>
		/// <seealso class='Exec' />
		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			if(neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				if(commandName == myCommand)
				{
					// The command always reports supported and enabled, regardless of solution
					// state.
					status = (vsCommandStatus)this.enabledFlags;
				}
			}
		}

		/// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
		/// <param term='commandName'>The name of the command to execute.</param>
		/// <param term='executeOption'>Describes how the command should be run.</param>
		/// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
		/// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
		/// <param term='handled'>Informs the caller if the command was handled or not.</param>
		/// <seealso class='Exec' />
		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			Trace.WriteLine("TRACE", "Connect.Exec");
			try
			{
				// handled stays false for any other command name or option, so the host can pass
				// those elsewhere.
				handled = false;
				if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
				{
					if(commandName == myCommand)
					{
						Trace.WriteLine("this.engine.ShowUI", "Connect.Exec");
						// engine is only set in OnConnection; if startup failed before that, this
						// call throws and the user is told.
						this.engine.ShowUI();
						handled = true;
						return;
					}
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message, "Connect.Exec");
				MessageBox.Show(e.Message, "Code Store", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		internal void PrepareToolbox()
		{
			// The Properties window is opened before the Code Store tab is activated.
			this.applicationObject.ExecuteCommand("View.PropertiesWindow" , "");
			// toolBoxTab is null if the toolbox lookup in OnConnection failed.
			this.toolBoxTab.Activate();
		}

		internal void AddComponentToToolbox(string name, string path)
		{
			// The item is added in .NET component format, with path used as the item data.
			toolBoxTab.ToolBoxItems.Add(name, path, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
		}

		internal void AddAssemblyReference(string path)
		{
			try
			{
				// Solution projects are 1-based; project 1 is used when only one is loaded. A
				// cancelled selection dialog adds no reference.
				if (this.applicationObject.Solution.Projects.Count > 0)
				{

					//Check if > 1 projects are loaded, the user should select which one to add a reference to
					int selectedProject = 1;
					if (this.applicationObject.Solution.Projects.Count > 1)
					{
						FormSelectProject formSelectProject = new FormSelectProject(applicationObject);
						if (DialogResult.OK == formSelectProject.ShowDialog())
						{
							selectedProject = formSelectProject.SelectedProject;
						}
						else
						{
							return;
						}
					}
					Project project = this.applicationObject.Solution.Projects.Item(selectedProject);
					if(project != null)
					{
						// Managed VB/C# projects expose VSProject; C++ projects expose VCProject
						// and are checked with CanAddAssemblyReference first.
						if(project.Object is VSLangProj.VSProject)
						{
							//Normal/Managed project
							VSLangProj.VSProject vsproject = (VSLangProj.VSProject) project.Object;
							vsproject.References.Add(path);
						}
						else if(project.Object is Microsoft.VisualStudio.VCProjectEngine.VCProject)
						{
							//Native project
							Microsoft.VisualStudio.VCProjectEngine.VCProject vcproject = (Microsoft.VisualStudio.VCProjectEngine.VCProject) project.Object;
							if (vcproject.CanAddAssemblyReference(path))
							{
								vcproject.AddAssemblyReference(path);
							}
							else
							{
								MessageBox.Show("Cannot add an assembly reference to the project.", "Code Store", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
						}
						else
						{
							MessageBox.Show("The project is not a VB/C#/C++ project.", "Code Store", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					}
				}
				else
				{
					MessageBox.Show("You do not have any projects loaded to add a reference to.", "Code Store", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch(Exception e)
			{
				// A failed reference add is traced and shown to the user.
				Trace.WriteLine(e.ToString(), "Connect.AddProjectReference");
				MessageBox.Show(e.Message, "Code Store", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
