// Stand-in for the CAD host's API: the current plant project and its databases. A project is a
// folder, each project part a subfolder of it (Piping/), and each table of that part's database a
// tab-separated UTF-8 file <Table>.tsv in it, first line the column names, every value a string.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.ProcessPower.DataLinks;
using Autodesk.ProcessPower.DataObjects;
using Autodesk.ProcessPower.ProjectManager;

namespace Autodesk.ProcessPower.PlantInstance
{
    public static class PlantApplication
    {
        public static PlantProject CurrentProject { get; set; }
    }
}

namespace Autodesk.ProcessPower.ProjectManager
{
    public class PlantProject
    {
        public PlantProject(string folder)
        {
            ProjectParts = Directory.GetDirectories(folder).ToDictionary(Path.GetFileName, part => new Project(part));
        }

        public IReadOnlyDictionary<string, Project> ProjectParts { get; }
    }

    public class Project
    {
        internal Project(string folder)
        {
            DataLinksManager = new DataLinksManager(folder);
        }

        public DataLinksManager DataLinksManager { get; }
    }
}

namespace Autodesk.ProcessPower.DataLinks
{
    public class DataLinksManager
    {
        private readonly string folder;

        internal DataLinksManager(string folder)
        {
            this.folder = folder;
        }

        public PnPDatabase GetPnPDatabase()
        {
            return new PnPDatabase(folder);
        }
    }
}

namespace Autodesk.ProcessPower.DataObjects
{
    public class PnPDatabase
    {
        internal PnPDatabase(string folder)
        {
            Tables = Directory.GetFiles(folder, "*.tsv").ToDictionary(Path.GetFileNameWithoutExtension, file => new PnPTable(file));
        }

        public IReadOnlyDictionary<string, PnPTable> Tables { get; }
    }

    public class PnPTable
    {
        private readonly DataTable data = new DataTable();

        internal PnPTable(string file)
        {
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            foreach (string name in lines[0].Split('\t'))
                data.Columns.Add(name, typeof(string));
            foreach (string line in lines.Skip(1).Where(line => line.Length > 0))
                data.Rows.Add(line.Split('\t'));
            AllColumns = new PnPColumnCollection(data.Columns.Cast<DataColumn>().Select(column => new PnPColumn(column.ColumnName)));
        }

        public PnPColumnCollection AllColumns { get; }

        /// <summary>
        /// Filters with DataTable.Select, once each double-quoted column name of the filter is put
        /// in the [Name] form that DataTable expressions take.
        /// </summary>
        public PnPRow[] Select(string filter)
        {
            string expression = Regex.Replace(filter, "\"([^\"]*)\"", "[$1]");
            return data.Select(expression).Select(row => new PnPRow(this, row)).ToArray();
        }
    }

    public class PnPColumnCollection : IEnumerable<PnPColumn>
    {
        private readonly List<PnPColumn> columns;

        internal PnPColumnCollection(IEnumerable<PnPColumn> columns)
        {
            this.columns = columns.ToList();
        }

        public PnPColumn this[string name] => columns.First(column => column.Name == name);

        public IEnumerator<PnPColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class PnPColumn
    {
        internal PnPColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class PnPRow
    {
        private readonly DataRow row;

        internal PnPRow(PnPTable table, DataRow row)
        {
            Table = table;
            this.row = row;
        }

        public PnPTable Table { get; }

        public object this[PnPColumn column] => row[column.Name];
    }
}
