/*
 * Builds a separate environment for each test: a temporary folder, an optional local HTTP server
 * over a folder, and an options file that points the add-in at that server. It then opens a
 * MainWindow with the add-in connected. Ide.Log is wrapped so every printed line is also recorded
 * in Lines. Tests reach private state through Field, run window messages with Pump until a
 * condition holds, and answer dialogs with the timer from Answer. Dispose deletes the options
 * file, stops the server and disposes every open form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VisualStudio;

namespace CodeStore.Tests
{
	/// <summary>The stand-in IDE with the add-in loaded, a local server and what the IDE printed.</summary>
	internal class Harness : IDisposable
	{
		internal const string CommandName = "Telrivio.Addins.CodeStore.Connect.CodeStore";
		/// <summary>
		/// The folder the add-in assembly was loaded from, taken from its CodeBase URI as a local
		/// path; the options file lives there, so every harness shares it.
		/// </summary>
		internal static readonly string AddInFolder = Path.GetDirectoryName(new Uri(typeof(Telrivio.Addins.CodeStore.Connect).Assembly.CodeBase).LocalPath);
		internal static readonly string OptionsFile = Path.Combine(AddInFolder, "codestore.options");

		/// <summary>
		/// Each harness gets its own folder, named by a GUID without hyphens, so the state files
		/// and downloads of different tests never meet.
		/// </summary>
		internal readonly string Folder = Path.Combine(Path.GetTempPath(), "codestore-tests", Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Lines is read and written only under a lock on itself.
		/// </summary>
		internal readonly List<string> Lines = new List<string>();
		internal MainWindow Window;
		internal Server Server;

		/// <summary>Starts the IDE on a solution of these projects; with a server, the options point at it.</summary>
		internal Harness(Server server, params string[] projects)
		{
			Directory.CreateDirectory(Folder);
			Server = server;
			// Deleting first means an options file left by an earlier test is not read when this
			// harness has no server.
			File.Delete(OptionsFile);
			if (server != null)
			{
				Telrivio.Addins.CodeStore.Engine.Options options = new Telrivio.Addins.CodeStore.Engine.Options();
				options.ServerUrl = server.Url;
				options.LocalPath = Path.Combine(Folder, "Downloads") + "\\";
				options.SaveOptions();
			}
			// Set before the window is built, so the IDE keeps its state file in this harness's
			// folder.
			Ide.StatePath = Path.Combine(Folder, "state.txt");
			Window = new MainWindow(projects);
			Action<string> print = Ide.Log;
			// The old logger is captured on the line before, so the new delegate calls it rather
			// than itself and still prints each line after recording it.
			Ide.Log = delegate(string line) { lock (Lines) Lines.Add(line); print(line); };
			// Connecting after the log hook records the lines printed while the add-in loads, such
			// as the toolbox tab line.
			Window.Connect(typeof(Telrivio.Addins.CodeStore.Connect).Assembly.Location);
		}

		internal Telrivio.Addins.CodeStore.Engine.Engine Engine
		{
			get { return (Telrivio.Addins.CodeStore.Engine.Engine)Field(Window.AddIn, "engine"); }
		}

		internal Telrivio.Addins.CodeStore.UserInterface.FormCodeStore Form
		{
			get { return (Telrivio.Addins.CodeStore.UserInterface.FormCodeStore)Field(Engine, "formCodeStore"); }
		}

		/// <summary>
		/// Gives a copy of the recorded lines that begin with start, in the order printed; it is
		/// empty when none match.
		/// </summary>
		internal string[] Printed(string start)
		{
			lock (Lines)
				return Lines.FindAll(delegate(string line) { return line.StartsWith(start); }).ToArray();
		}

		/// <summary>Runs the window's messages until the condition holds.</summary>
		internal static void Pump(Func<bool> condition)
		{
			// The condition is checked before each round, so Pump returns at once if it already
			// holds; otherwise it pumps messages and sleeps 20 ms until it holds or 30 seconds
			// pass.
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!condition())
			{
				if (DateTime.Now > end)
					throw new TimeoutException();
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Message box texts, newest first; Answer clears it.
		/// </summary>
		internal static readonly List<string> Messages = new List<string>();

		/// <summary>Answers the first open form of that type with the action; a message box's text is kept in Messages.</summary>
		internal static System.Windows.Forms.Timer Answer(string formType, Action<Form> action)
		{
			Messages.Clear();
			// A Windows Forms timer ticks on the UI thread, so it only fires while messages are
			// pumped, for example inside a modal dialog's loop.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.GetType().Name == formType && form.Visible)
					{
						// Stopping the timer first means only one form is answered; tests dispose
						// the returned timer with using.
						timer.Enabled = false;
						if (formType == "MessageBoxForm")
							Messages.Insert(0, (string)Field(form, "msgbox_text"));
						action(form);
						return;
					}
			};
			return timer;
		}

		internal static object Field(object owner, string name)
		{
			// Finds only fields declared on the object's runtime type or public ones it inherits;
			// private fields of a base class are not found.
			return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		public void Dispose()
		{
			File.Delete(OptionsFile);
			if (Server != null)
				Server.Dispose();
			// Walks backwards because disposing a form removes it from OpenForms, so counting
			// upward would skip forms.
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
				Application.OpenForms[i].Dispose();
		}
	}

	/// <summary>Serves a folder on 127.0.0.1, with or without Content-Length.</summary>
	internal class Server : IDisposable
	{
		internal readonly string Root;
		internal readonly string Url;
		/// <summary>
		/// Read on every request, so a test can switch between chunked responses and ones with
		/// Content-Length while the server runs.
		/// </summary>
		internal bool Chunked;
		private readonly HttpListener listener = new HttpListener();

		internal Server(string root)
		{
			Root = root;
			// Port 0 lets the system choose a free port; it is released again before the
			// HttpListener claims it.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			// A background thread does not keep the test process alive.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// GetContext throws once the listener is closed, which ends the thread.
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				// The request path maps under Root, e.g. /codestore.xml becomes
				// Root\codestore.xml.
				string file = Path.Combine(Root, context.Request.Url.AbsolutePath.TrimStart('/'));
				// A missing file gets a 404 with an empty body.
				if (!File.Exists(file))
					context.Response.StatusCode = 404;
				else
				{
					byte[] data = File.ReadAllBytes(file);
					context.Response.SendChunked = Chunked;
					if (!Chunked)
						context.Response.ContentLength64 = data.Length;
					context.Response.OutputStream.Write(data, 0, data.Length);
				}
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			// Closing the listener makes the waiting GetContext throw, so the serving thread
			// returns.
			listener.Close();
		}
	}
}
