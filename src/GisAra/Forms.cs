using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using NCVGA.Forms;
using GisAra.Contracts;
using GisAra.Data;
using Netcad.Interop.NcApi;

namespace GisAra.Forms
{
    /// <summary>
    /// The search panel: one editor per data table and a button that renews them all.
    /// </summary>
    public class GisAraComponentContainer : UserControl
    {
        public delegate void RenewEditorsEventHandler(object sender, EventArgs e);

        /// <summary>Raised by the renew button once the data helpers are reloaded.</summary>
        public event RenewEditorsEventHandler EditorsRenewed;

        private TabControl editors;

        /// <summary>The container Init built last: typed searches show in it.</summary>
        internal static GisAraComponentContainer Current { get; private set; }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// (Re)builds the editors from the current data helper and settings.
        /// </summary>
        public void Init()
        {
            foreach (Control control in Controls.Cast<Control>().ToArray())
            {
                control.Dispose();
            }
            editors = new TabControl { Dock = DockStyle.Fill };
            foreach (DataTable table in DataHelperFactory.Instance.DataHelper.Tables)
            {
                editors.TabPages.Add(new GisAraEditor(table.TableName));
            }
            Button renew = new Button { Text = "Renew", Dock = DockStyle.Bottom };
            renew.Click += delegate
            {
                DataHelperFactory.InitializeDataHelper(DataHelperFactory.Instance, DataConfiguration.Instance);
                EditorsRenewed?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(editors);
            Controls.Add(renew);
            IsInitialized = true;
            Current = this;
        }

        /// <summary>
        /// Runs each editor's filter again on the current data helper.
        /// </summary>
        public void RefreshComponentsData()
        {
            foreach (GisAraEditor editor in editors.TabPages)
            {
                editor.Search(editor.Filter);
            }
        }

        /// <summary>Selects the table's editor and searches it; the count of matching rows, 0 for an unknown table.</summary>
        internal int Search(string table, string filter)
        {
            GisAraEditor editor = (GisAraEditor)editors.TabPages[table];
            if (editor == null)
            {
                return 0;
            }
            editors.SelectedTab = editor;
            return editor.Search(filter);
        }
    }

    /// <summary>
    /// One table's editor: a filter box, a search button, the matching rows and a button per configured command.
    /// </summary>
    internal class GisAraEditor : TabPage
    {
        private readonly TextBox filter = new TextBox { Dock = DockStyle.Top };
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

        public GisAraEditor(string table) : base(table)
        {
            Name = table;
            Button search = new Button { Text = "Search", Dock = DockStyle.Top };
            search.Click += delegate { Search(filter.Text); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            foreach (GisAraCommand command in App.Current.GetAllCommands())
            {
                Button button = new Button { Text = command.Name, AutoSize = true, Parent = buttons };
                button.Click += delegate { GisAraCommandExecuter.Execute(command, SelectedRow()); };
            }
            Controls.AddRange(new Control[] { grid, search, filter, buttons });
        }

        public string Filter
        {
            get { return filter.Text; }
        }

        /// <summary>Shows the rows that match the filter and returns their count.</summary>
        public int Search(string text)
        {
            DataView rows = DataHelperFactory.Instance.DataHelper.Find(Name, text);
            filter.Text = text;
            grid.DataSource = rows;
            return rows.Count;
        }

        private BDataRow SelectedRow()
        {
            BDataRow row = new BDataRow();
            DataRowView view = grid.CurrentRow?.DataBoundItem as DataRowView;
            if (view != null)
            {
                foreach (DataColumn column in view.Row.Table.Columns)
                {
                    row[column.ColumnName] = view[column.ColumnName];
                }
            }
            return row;
        }
    }

    /// <summary>
    /// A search typed as "GISARA FIND &lt;table&gt; &lt;filter&gt;", such as "PARSEL ADA = 101".
    /// </summary>
    public class SearchExecuter
    {
        private readonly string parameters;

        public SearchExecuter(string parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>Shows the search in the panel: Run when a row matches.</summary>
        public CommandResult Execute()
        {
            string[] words = parameters.Split(new[] { ' ' }, 2);
            int found = GisAraComponentContainer.Current.Search(words[0], words.Length > 1 ? words[1] : string.Empty);
            return found > 0 ? CommandResult.Run : CommandResult.RunFail;
        }
    }
}
