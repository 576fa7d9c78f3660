// The host's part: makes the given project folder the current project and a new drawing, its editor
// on the console, the active document; then runs the plug-in's commands as they are typed and prints
// what each one added to model space.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.ProcessPower.PlantInstance;
using Autodesk.ProcessPower.ProjectManager;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

// Anything but exactly one argument stops here with exit code 1, before any host state is set.
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <project folder>");
    return 1;
}
// Commands are invoked below without arguments, so the current project and active document set
// here are all this program hands them, and both must be in place before the loop starts.
PlantApplication.CurrentProject = new PlantProject(args[0]);
Document doc = new Document(new Database(), new Editor(Console.In, Console.Out));
AcApp.DocumentManager.MdiActiveDocument = doc;

// Maps each public method of the CADTable assembly that carries CommandMethodAttribute to its
// global name, ignoring case; two commands whose names differ only in case would make ToDictionary
// throw.
var commands = Assembly.Load("CADTable").GetTypes()
    .SelectMany(type => type.GetMethods())
    .Select(method => (method, attribute: method.GetCustomAttribute<CommandMethodAttribute>()))
    .Where(command => command.attribute != null)
    .ToDictionary(command => command.attribute.GlobalName, command => command.method, StringComparer.OrdinalIgnoreCase);

// Invariant culture keeps the decimal point a dot, so 2.5 never prints as 2,5.
string F(double value) => value.ToString(CultureInfo.InvariantCulture);

using Transaction trans = doc.TransactionManager.StartTransaction();
// Model space is opened once for the whole session; GetObject hands back the same record object
// the commands append to, so later counts see their entities.
BlockTable blockTable = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
BlockTableRecord modelSpace = (BlockTableRecord)trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
while (true)
{
    Console.Write("Command: ");
    string name = Console.ReadLine();
    // End of input ends the program with exit code 0.
    if (name == null)
        return 0;
    name = name.Trim();
    if (name.Length == 0)
        continue;
    if (!commands.TryGetValue(name, out MethodInfo command))
    {
        Console.WriteLine($"Unknown command \"{name}\".");
        continue;
    }
    // Appended ids go to the end, so skipping the earlier count leaves just this command's
    // entities: 0 before and 8 after prints all 8.
    int before = modelSpace.Count();
    // Each run gets a fresh instance of the command's class; an exception from the command is not
    // caught and ends the program.
    command.Invoke(Activator.CreateInstance(command.DeclaringType), null);
    Console.WriteLine();
    foreach (ObjectId id in modelSpace.Skip(before))
    {
        // Only polylines and tables are printed; any other entity is skipped without output.
        switch (trans.GetObject(id, OpenMode.ForRead))
        {
            case Polyline polyline:
                var vertices = Enumerable.Range(0, polyline.NumberOfVertices).Select(polyline.GetPoint2dAt);
                Console.WriteLine("Polyline " + string.Join(" ", vertices.Select(p => $"({F(p.X)},{F(p.Y)})")) + (polyline.Closed ? " closed" : ""));
                break;
            case Table table:
                Console.WriteLine($"Table ({F(table.Position.X)},{F(table.Position.Y)},{F(table.Position.Z)}) {table.Rows.Count}x{table.Columns.Count}");
                // Cells whose text is null or empty are not printed.
                for (int r = 0; r < table.Rows.Count; r++)
                    for (int c = 0; c < table.Columns.Count; c++)
                        if (!string.IsNullOrEmpty(table.Cells[r, c].TextString))
                            Console.WriteLine($"  [{r},{c}] {table.Cells[r, c].TextString}");
                break;
        }
    }
}
