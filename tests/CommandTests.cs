/*
 * Runs the plug-in's commands end to end. Each test writes tab-separated Piping tables into its
 * own temporary folder and makes that folder the current project. It then calls
 * CETableTitle.ReadBoltSet directly, or runs a command by its CommandMethodAttribute name with one
 * scripted point answer. Run builds a fresh drawing and active document for every call and returns
 * what model space then holds, so the checks read frames, tables and cell text straight from the
 * drawn objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.ProcessPower.PlantInstance;
using Autodesk.ProcessPower.ProjectManager;
using CADTable;
using Xunit;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CADTable.Tests
{
    /// <summary>
    /// These tests set the host's active document and current project, so they run one at a time.
    /// </summary>
    [Collection("Host")]
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance per test, so each test gets its own random folder; only Project
        /// creates it, so every test must call Project before Dispose deletes the folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes Piping/&lt;Table&gt;.tsv files into a project folder and makes it the current project.
        /// </summary>
        private void Project(string components, string pipes, string bolts)
        {
            string piping = Path.Combine(folder, "Piping");
            Directory.CreateDirectory(piping);
            // The header lines fix the column order, so each row handed in must list its values
            // tab-separated in that order; an empty argument leaves a table with only its header.
            File.WriteAllText(Path.Combine(piping, "PipeRunComponent.tsv"), "PnPID\tLineNumberTag\tPnPClassName\tPartSizeLongDesc\tPartFamilyLongDesc\tCompatibleStandard\tMaterial\tSpec\tFlangeStd\tGasketStd\tPressureClass\tSchedule\n" + components);
            File.WriteAllText(Path.Combine(piping, "Pipe.tsv"), "PnPID\tLineNumberTag\tLength\n" + pipes);
            File.WriteAllText(Path.Combine(piping, "BoltSet.tsv"), "LineNumberTag\tBoltSize\tLength\tNumberInSet\tBoltCompatibleStd\tMaterial\tDesignStd\n" + bolts);
            PlantApplication.CurrentProject = new PlantProject(folder);
        }

        /// <summary>
        /// Runs a command as the host does, its point prompt answered with the given line, and
        /// returns what model space then holds.
        /// </summary>
        private static List<DBObject> Run(string commandName, string answer)
        {
            // The answer plus a newline is the whole input, so the command's point prompt reads
            // it; an empty answer gives a blank line, which the editor treats as a cancel, while
            // prompts vanish into TextWriter.Null.
            Document doc = new Document(new Database(), new Editor(new StringReader(answer + "\n"), TextWriter.Null));
            AcApp.DocumentManager.MdiActiveDocument = doc;
            // Single fails the test if no public method, or more than one, carries the command
            // name, compared case-sensitively.
            MethodInfo command = typeof(CETableTitle).Assembly.GetTypes().SelectMany(type => type.GetMethods())
                .Single(method => method.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName == commandName);
            command.Invoke(Activator.CreateInstance(command.DeclaringType), null);
            using (Transaction trans = doc.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                var modelSpace = (BlockTableRecord)trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                return modelSpace.Select(id => trans.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        [Fact]
        public void ReadBoltSetSumsTheSetsOfALine()
        {
            // The untagged third set is dropped and L1's two sets become one: the first set's size
            // and length give M16×90, studs add up to 8 + 4 = 12, nuts are twice that, 24, and the
            // nut standard comes from the DesignStd column.
            Project("", "", "L1\tM16\t90\t8\tGB 901\t35CrMo\tGB 6170\nL1\tM20\t100\t4\tGB 901\t35CrMo\tGB 6170\n\tM12\t70\t4\tGB 901\t35CrMo\tGB 6170\n");

            List<ceBoltSet> bolts = new CETableTitle().ReadBoltSet();

            ceBoltSet bolt = Assert.Single(bolts);
            Assert.Equal("L1", bolt.LineNumberTag);
            Assert.Equal("M16×90", bolt.Spec);
            Assert.Equal(12, bolt.studNumber);
            Assert.Equal(24, bolt.nutNumber);
            Assert.Equal("GB 6170", bolt.nutStandard);
        }

        [Theory]
        [InlineData("CEGDTable")]
        [InlineData("CEGDTXTable")]
        public void CommandDrawsOnePagePerFifteenRows(string commandName)
        {
            // Sixteen valve sizes on one line make sixteen rows; the untagged valve is left out.
            string components = "1\tL1\tPipe\tDN100\t\tGB\t20\t1A1\t\t\t1.6\t\n\t\tValve\tV00\t\tZ41H\t\t\t\t\t\t\n"
                + string.Concat(Enumerable.Range(1, 16).Select(i => $"{i + 1}\tL1\tValve\tV{i:00}\t\tZ41H\tWCB\t1A1\t\t\t1.6\t\n"));
            Project(components, "1\tL1\t2500\n", "");

            List<DBObject> drawn = Run(commandName, "10,20");

            // Two pages, each one frame polyline and three tables, make 2 × (1 + 3) = 8 objects;
            // the page labels sit in tables 0 and 3.
            Assert.Equal(8, drawn.Count);
            var frames = drawn.OfType<Polyline>().ToList();
            Assert.Equal(2, frames.Count);
            Assert.True(frames[1].Closed);
            // For the picked point (10,20) the second frame starts at (10,330), and its opposite
            // corner lies 420 across and 297 up from there.
            Assert.Equal((10.0, 330.0), (frames[1].GetPoint2dAt(0).X, frames[1].GetPoint2dAt(0).Y));
            Assert.Equal((430.0, 627.0), (frames[1].GetPoint2dAt(2).X, frames[1].GetPoint2dAt(2).Y));
            var tables = drawn.OfType<Table>().ToList();
            Assert.Equal("第  1  页    共  2  页", tables[0].Cells[3, 6].TextString);
            Assert.Equal("第  2  页    共  2  页", tables[3].Cells[3, 6].TextString);
            Assert.Equal((35.0, 622.0), (tables[5].Position.X, tables[5].Position.Y));
            Assert.Equal((17, 20), (tables[5].Rows.Count, tables[5].Columns.Count));
            // Cell text comes as {\W<factor>;text}; only the leading digits of each computed width
            // factor are checked, and the pipe length 2500 shows as 2.5.
            Assert.Matches(@"^\{\\W0\.7432[0-9]*;L1\}$", tables[2].Cells[2, 0].TextString);
            Assert.Matches(@"^\{\\W0\.5764[0-9]*;2\.5\}$", tables[2].Cells[2, 6].TextString);
            Assert.Matches(@"^\{\\W0\.9364[0-9]*;V16\}$", tables[5].Cells[2, 9].TextString);
            // The second page's data table holds V16 in row 2 and nothing below it, so row 3 keeps
            // the null text of a cell that was never set.
            Assert.Null(tables[5].Cells[3, 9].TextString);
        }

        [Fact]
        public void EmptyPointAnswerDrawsNothing()
        {
            Project("1\tL1\tValve\tV01\t\tZ41H\tWCB\t1A1\t\t\t1.6\t\n", "", "");

            // A blank answer cancels the point prompt, and nothing reaches model space.
            Assert.Empty(Run("CEGDTable", ""));
        }
    }
}
