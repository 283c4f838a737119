/*
 * Passes whatever follows "GISARA FIND" on the Netcad command line to a GisAra search. The owning
 * module initializes the editor first if it is not ready yet.
 */
using System;
using NCVGA.Forms;
using Netcad.Interop.NcApi;

namespace Netcad.Modules.Commands
{
    class SearchCommand : NetcadModuleCommand
    {
        private MainModule modul;

        public SearchCommand() { }

        public MainModule Modul
        {
            get { return modul; }
            set { modul = value; }
        }

        public override string Name
        {
            get
            {
                return "GISARA FIND";
            }
        }

        /// <summary>
        /// Unlike the numeric command, the remainder stays free text, so "GISARA FIND parcel 12"
        /// searches for "parcel 12". An empty remainder returns RunFail; otherwise the method
        /// returns the search executer's own result.
        /// </summary>
        protected override CommandResult OnExecute(NetcadCommandEventArgs e)
        {
            string cemd = string.Empty;

            // The match ignores case, as the numeric command's does, so "gisara find x" also runs.
            if (e.CommandText.Trim().StartsWith(this.Name, StringComparison.OrdinalIgnoreCase))
            {
                cemd = e.CommandText.Trim().Substring(this.Name.Length, e.CommandText.Trim().Length - this.Name.Length);
                cemd=cemd.Trim();
            }

            if (string.IsNullOrEmpty(cemd))
            {
                return CommandResult.RunFail;
            }

            // Relies on Modul having been set when the module registered this command.
            if (!this.Modul.BaseContainer.IsInitialized)
            {
                this.Modul.InitGisAraEditor();
            }

            GisAra.Forms.SearchExecuter executer = new GisAra.Forms.SearchExecuter(cemd);
            return executer.Execute();
        }

        protected override void OnRegisterArguments()
        {
            this.AddArgument("Parameters", CommandArgumentType.Text);
        }
    }
}
