using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using NCVGA.Forms;
using GisAra.Contracts;
using Netcad.Interop;
using Netcad.Interop.NcApiX;

namespace GisAra.Data
{
    /// <summary>
    /// The settings in GisAra.xml beside the plug-in DLL.
    /// </summary>
    public class DataConfiguration
    {
        private static DataConfiguration instance;

        /// <summary>
        /// Read from GisAra.xml on first use.
        /// </summary>
        public static DataConfiguration Instance
        {
            get
            {
                if (instance == null)
                {
                    using (Stream file = File.OpenRead(Path.Combine(Folder, "GisAra.xml")))
                    {
                        instance = (DataConfiguration)new XmlSerializer(typeof(DataConfiguration)).Deserialize(file);
                    }
                }
                return instance;
            }
        }

        internal static string Folder
        {
            get { return Path.GetDirectoryName(typeof(DataConfiguration).Assembly.Location); }
        }

        /// <summary>Whether opening, creating or dropping data in the host reloads the data file.</summary>
        public bool CatchNetcadEvent { get; set; }

        /// <summary>Whether a change of the host's coordinate system refreshes the editors' results.</summary>
        [XmlElement("ChangeEditorsAccordingToProjection")]
        public bool IsChangeEditorsAccordingToProjection { get; set; }

        /// <summary>The data set file, relative to GisAra.xml.</summary>
        public string DataFile { get; set; }

        [XmlArrayItem("Command")]
        public GisAraCommandCollection Commands { get; set; }

        public bool IsCatchNetcadEvent()
        {
            return CatchNetcadEvent;
        }
    }

    public class App
    {
        public static readonly App Current = new App();

        public GisAraCommandCollection GetAllCommands()
        {
            return DataConfiguration.Instance.Commands;
        }
    }

    /// <summary>
    /// The searchable objects: each table of the data set is one kind.
    /// </summary>
    public class DataHelper
    {
        private readonly DataSet data;

        public DataHelper(DataSet data)
        {
            this.data = data;
        }

        public DataTableCollection Tables
        {
            get { return data.Tables; }
        }

        /// <summary>The rows of the table that match the filter, in DataTable filter syntax.</summary>
        public DataView Find(string table, string filter)
        {
            return new DataView(data.Tables[table], filter, null, DataViewRowState.CurrentRows);
        }
    }

    public class DataHelperFactory
    {
        public static readonly DataHelperFactory Instance = new DataHelperFactory();

        public DataHelper DataHelper { get; private set; }

        /// <summary>
        /// (Re)reads the configured data file into the factory's data helper.
        /// </summary>
        public static void InitializeDataHelper(DataHelperFactory factory, DataConfiguration configuration)
        {
            DataSet data = new DataSet();
            data.ReadXml(Path.Combine(DataConfiguration.Folder, configuration.DataFile), XmlReadMode.InferTypedSchema);
            factory.DataHelper = new DataHelper(data);
        }
    }

    public static class GisAraCommandExecuter
    {
        /// <summary>
        /// Puts the row's value in place of each {FIELD} the row has and runs the text on the host's command line.
        /// </summary>
        public static void Execute(GisAraCommand command, BDataRow row)
        {
            string text = Regex.Replace(command.Text, @"\{(\w+)\}",
                match => row.TryGetValue(match.Groups[1].Value, out object value) ? System.Convert.ToString(value, CultureInfo.InvariantCulture) : match.Value);
            NetcadApplication.Current.Netcad.RunCommand(text);
        }
    }

    public static class NetcadHelperGISAra
    {
        /// <summary>True when both records name the same datum and zone.</summary>
        public static bool IsCoordinateSystemSame(TProjectionRecord first, TProjectionRecord second)
        {
            return first.Datum == second.Datum && first.Zone == second.Zone;
        }
    }
}
