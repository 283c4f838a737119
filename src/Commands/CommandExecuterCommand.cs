/*
 * Runs a stored GisAra command chosen by its numeric id from the Netcad command line, for example
 * "GISARA COMMAND 12". The module sets Modul before it registers the command, and OnExecute uses
 * Modul to initialize the editor when needed before looking the id up in the application's command
 * collection.
 */
using System;

using Netcad.Interop.NcApi;

namespace Netcad.Modules.Commands
{
    class CommandExecuterCommand : NetcadModuleCommand
    {
        private MainModule modul;

        public CommandExecuterCommand() { }

        public MainModule Modul
        {
            get { return modul; }
            set { modul = value; }
        }

        public override string Name
        {
            get
            {
                return "GISARA COMMAND";
            }
        }

        /// <summary>
        /// Trimmed input such as "gisara command 12" matches the prefix case-insensitively and
        /// leaves "12", which parses to id 12. Text without the prefix, with nothing after it, or
        /// with a non-integer remainder returns RunFail.
        /// </summary>
        protected override CommandResult OnExecute(NetcadCommandEventArgs e)
        {
            string cemd = string.Empty;

            if (e.CommandText.Trim().StartsWith(this.Name, StringComparison.OrdinalIgnoreCase))
            {
                cemd = e.CommandText.Trim().Substring(this.Name.Length, e.CommandText.Trim().Length - this.Name.Length);
                cemd=cemd.Trim();
            }

            if (string.IsNullOrEmpty(cemd))
            {
                return CommandResult.RunFail;
            }

            int commandId = -1;
            if (!int.TryParse(cemd, out commandId))
            {
                return CommandResult.RunFail;
            }

            // Needs Modul and its BaseContainer to be set, as the module's registration and
            // RunApplication do.
            if (!this.Modul.BaseContainer.IsInitialized)
            {
                this.Modul.InitGisAraEditor();
            }

            GisAra.Contracts.GisAraCommandCollection commands = GisAra.Data.App.Current.GetAllCommands();
            GisAra.Contracts.GisAraCommand command = commands.GetCommandById(commandId);
            if (command != null)
            {
                // The command runs against a new, empty row, not against any existing record.
                NCVGA.Forms.BDataRow row = new NCVGA.Forms.BDataRow();
                GisAra.Data.GisAraCommandExecuter.Execute(command, row);
                return CommandResult.Run;
            }
            return CommandResult.RunFail;


        }

        protected override void OnRegisterArguments()
        {
            this.AddArgument("CommandId", CommandArgumentType.Text);
        }
    }
}
