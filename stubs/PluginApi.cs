// Stand-in for the host CAD/GIS program's plug-in API: the types and members that the plug-in
// calls, in the namespaces it names. The host itself is not rebuilt; see Netcad.cs for its part.
using System;
using System.Collections.Generic;
using System.Reflection;
using Netcad.Interop.NcApi;

namespace Netcad.Interop.Modules
{
    public class TModuleInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Author { get; set; }
        public Version Version { get; set; }
        public DateTime Date { get; set; }
    }

    public class ModuleInitEventArgs : EventArgs { }

    public class RegisterMenuItemEventArgs : EventArgs { }

    public class MenuItemClickEventArgs : EventArgs { }

    public class RegisterNetcadEventEventArgs : EventArgs
    {
        internal readonly HashSet<NetcadEventType> Events = new HashSet<NetcadEventType>();

        // The stand-in hosts one module, so the priority among modules changes nothing.
        public void Register(NetcadEventType eventType, NetcadEventPriority priority)
        {
            Events.Add(eventType);
        }
    }

    public class RegisterCommandEventArgs : EventArgs
    {
        internal readonly List<NetcadModuleCommand> Commands = new List<NetcadModuleCommand>();

        public void Register(NetcadModuleCommand command)
        {
            command.OnRegisterArguments();
            Commands.Add(command);
        }
    }

    /// <summary>
    /// Base of the module class a plug-in DLL holds; the host creates it and calls these in turn.
    /// </summary>
    public abstract class NetcadModule
    {
        public string Author
        {
            get { return GetType().Assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company; }
        }

        protected internal abstract TModuleInfo OnCreate(ModuleInitEventArgs e);
        protected internal virtual void OnRegisterEvents(RegisterNetcadEventEventArgs e) { }
        protected internal virtual void OnRegisterMenuItems(RegisterMenuItemEventArgs e) { }
        protected internal virtual void OnRegisterCommands(RegisterCommandEventArgs e) { }
        protected internal virtual bool OnInit(ModuleInitEventArgs e) { return true; }
        protected internal virtual bool OnBeforeEvent(NetcadEventArgs e) { return true; }
        protected internal virtual bool OnAfterEvent(NetcadEventArgs e) { return true; }
        protected internal virtual int OnMenuItemClick(MenuItemClickEventArgs e) { return 0; }
        protected internal virtual bool OnClose() { return true; }
    }
}

namespace Netcad.Interop.NcApi
{
    public enum NetcadEventType { DocumentOpened, DocumentCreated, CopyFromWorldFileCommand, MimeDroppedRaw, WindowDockForm, StartNetcad, ProjectionChanged }

    public enum NetcadEventPriority { EventThird, EventFourth }

    public class NetcadEventArgs : EventArgs
    {
        public NetcadEventType Event { get; set; }

        /// <summary>An ANSI string; for WindowDockForm the docked panel's name.</summary>
        public IntPtr Argument { get; set; }
    }

    public enum CommandResult { Run, RunFail }

    public enum CommandArgumentType { Text }

    public class NetcadCommandEventArgs : EventArgs
    {
        /// <summary>The whole typed line.</summary>
        public string CommandText { get; set; }
    }

    public abstract class NetcadModuleCommand
    {
        public abstract string Name { get; }
        protected internal abstract CommandResult OnExecute(NetcadCommandEventArgs e);
        protected internal abstract void OnRegisterArguments();

        // The stand-in's command line hands each command its whole line, so it prompts for no argument.
        protected void AddArgument(string name, CommandArgumentType type) { }
    }
}

namespace Netcad.Interop.NcApiX
{
    /// <summary>A coordinate system: its datum and zone.</summary>
    public struct TProjectionRecord
    {
        public static readonly TProjectionRecord Empty = new TProjectionRecord();

        public string Datum;
        public string Zone;
    }
}

namespace Netcad.Interop.DockManager
{
    public enum TNCDockingType { ntkDockRight }

    public interface INetcadDockForm
    {
        bool CanClose { get; }
        bool CanFloat { get; }
        string Caption { get; }
        void CreateForm(uint parentWindowHandle);
        int DllInstance { get; }
        int DockPriority { get; }
        string DockTarget { get; }
        TNCDockingType DockType { get; }
        uint FormHandle { get; }
        int FreeForm();
        bool Position(out int ALeft, out int ATop, out int AWidth, out int AHeight);
        void Resize(int NewWidth, int NewHeight);
        string ResourceBmpName { get; }
        bool ProjectSpecific { get; }
    }
}
