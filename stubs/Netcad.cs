// Stand-in for the host CAD/GIS program's own part: it loads a plug-in module, raises the events
// the module registered, docks its forms at the side of a plain main window, and runs a command
// line read from standard input. No drawing, documents or real projections.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Netcad.Interop.DockManager;
using Netcad.Interop.Modules;
using Netcad.Interop.NcApi;
using Netcad.Interop.NcApiX;

namespace Netcad.Interop
{
    public class NetcadApplication
    {
        public static NetcadApplication Current { get; } = new NetcadApplication();

        /// <summary>The running host; each test starts a new one.</summary>
        public TNetcad Netcad { get; set; } = new TNetcad();
    }

    public class TNetcad
    {
        private readonly RegisterNetcadEventEventArgs events = new RegisterNetcadEventEventArgs();
        private readonly RegisterCommandEventArgs commands = new RegisterCommandEventArgs();
        private NetcadModule module;

        public Form MainWindow { get; private set; }
        public TProjectionRecord Projection { get; set; }
        public TDockManager DockManager { get; } = new TDockManager();

        /// <summary>Creates the plug-in's module and has it register its events and commands.</summary>
        public NetcadModule Load(Assembly plugin)
        {
            module = (NetcadModule)Activator.CreateInstance(plugin.GetTypes().First(t => t.IsSubclassOf(typeof(NetcadModule))));
            TModuleInfo info = module.OnCreate(new ModuleInitEventArgs());
            Console.WriteLine("{0} {1}: {2}, {3}, {4:yyyy-MM-dd}", info.Name, info.Version, info.Description, info.Author, info.Date);
            module.OnRegisterEvents(events);
            module.OnRegisterMenuItems(new RegisterMenuItemEventArgs());
            module.OnRegisterCommands(commands);
            module.OnInit(new ModuleInitEventArgs());
            return module;
        }

        /// <summary>Shows the main window, raises StartNetcad, then docks the forms handed to the dock manager.</summary>
        public void Start()
        {
            MainWindow = new Form { Text = "Netcad host stand-in", Width = 1024, Height = 700 };
            MainWindow.Show();
            RaiseEvent(NetcadEventType.StartNetcad, null);
            foreach (INetcadDockForm form in DockManager.Forms)
            {
                form.CreateForm((uint)MainWindow.Handle.ToInt64());
                Form window = TDockManager.WindowOf(form);
                window.TopLevel = false;
                // Every docking type the plug-ins use is ntkDockRight.
                Panel side = new Panel { Dock = DockStyle.Right, Width = 320, Parent = MainWindow };
                side.Controls.Add(window);
                side.Resize += delegate { form.Resize(side.Width, side.Height); };
                form.Resize(side.Width, side.Height);
                int left, top, width, height;
                form.Position(out left, out top, out width, out height);
                window.SetBounds(left, top, width, height);
                window.Show();
                RaiseEvent(NetcadEventType.WindowDockForm, form.Caption);
            }
        }

        /// <summary>Hands the event to the module if it registered it, its argument as an ANSI string.</summary>
        public void RaiseEvent(NetcadEventType type, string argument)
        {
            if (!events.Events.Contains(type))
            {
                return;
            }
            NetcadEventArgs e = new NetcadEventArgs { Event = type, Argument = Marshal.StringToHGlobalAnsi(argument) };
            try
            {
                module.OnBeforeEvent(e);
                module.OnAfterEvent(e);
            }
            finally
            {
                Marshal.FreeHGlobal(e.Argument);
            }
        }

        /// <summary>
        /// The host's command line: a registered command, PROJECTION &lt;datum&gt; &lt;zone&gt; or
        /// EVENT &lt;NetcadEventType&gt; [argument].
        /// </summary>
        public void RunCommand(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string keyword = words.Length > 0 ? words[0].ToUpperInvariant() : string.Empty;
            NetcadModuleCommand command = commands.Commands.FirstOrDefault(c => line.Trim().StartsWith(c.Name, StringComparison.OrdinalIgnoreCase));
            NetcadEventType type;
            try
            {
                if (command != null)
                {
                    Console.WriteLine(command.OnExecute(new NetcadCommandEventArgs { CommandText = line }));
                }
                else if (keyword == "PROJECTION" && words.Length == 3)
                {
                    Projection = new TProjectionRecord { Datum = words[1], Zone = words[2] };
                    RaiseEvent(NetcadEventType.ProjectionChanged, null);
                }
                else if (keyword == "EVENT" && words.Length > 1 && Enum.TryParse(words[1], true, out type))
                {
                    RaiseEvent(type, words.Length > 2 ? words[2] : null);
                }
                else
                {
                    Console.WriteLine("Unknown command: " + line);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Command failed: " + ex.Message);
            }
        }

        /// <summary>Frees the docked forms, closes the module and then the main window.</summary>
        public void Close()
        {
            foreach (INetcadDockForm form in DockManager.Forms)
            {
                form.FreeForm();
            }
            module.OnClose();
            MainWindow.Close();
        }
    }

    static class Program
    {
        /// <summary>Host.exe &lt;plug-in dll&gt;; standard input is the command line, its end closes the host.</summary>
        [STAThread]
        static int Main(string[] args)
        {
            TNetcad netcad = NetcadApplication.Current.Netcad;
            netcad.Load(Assembly.LoadFrom(args[0]));
            netcad.Start();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string typed = line;
                    netcad.MainWindow.Invoke((Action)(() => netcad.RunCommand(typed)));
                }
                netcad.MainWindow.Invoke((Action)netcad.Close);
            }) { IsBackground = true }.Start();
            Application.Run(netcad.MainWindow);
            return 0;
        }
    }
}

namespace Netcad.Interop.DockManager
{
    public class TDockManager
    {
        internal readonly System.Collections.Generic.List<INetcadDockForm> Forms = new System.Collections.Generic.List<INetcadDockForm>();

        /// <summary>Takes a form to dock; the host lays it out once it has started.</summary>
        public void DockForm(INetcadDockForm form)
        {
            Forms.Add(form);
        }

        /// <summary>Shows and brings to front the docked panel whose caption is that name.</summary>
        public void ActivateDockPanel(TNCDockingType type, string name)
        {
            foreach (INetcadDockForm form in Forms.Where(f => f.Caption == name))
            {
                Form window = WindowOf(form);
                window.Show();
                window.BringToFront();
                Console.WriteLine("Panel activated: " + name);
            }
        }

        internal static Form WindowOf(INetcadDockForm form)
        {
            return (Form)Control.FromHandle(new IntPtr(form.FormHandle));
        }
    }
}
