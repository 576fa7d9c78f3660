// Stand-in for the CAD host's API: a command line on a reader and a writer.
using System.Globalization;
using System.IO;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        OK,
        Cancel,
        Error
    }

    public class PromptPointResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public Point3d Value { get; }
    }

    public class Editor
    {
        private readonly TextReader input;
        private readonly TextWriter output;

        public Editor(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        /// <summary>
        /// Writes the message and reads one line: "x,y" or "x,y,z" is a point; an empty line or the
        /// end of input cancels, and anything else is an error.
        /// </summary>
        public PromptPointResult GetPoint(string message)
        {
            WriteMessage(message);
            string line = input.ReadLine();
            if (string.IsNullOrWhiteSpace(line))
                return new PromptPointResult(PromptStatus.Cancel, new Point3d());
            string[] parts = line.Split(',');
            double[] values = new double[3];
            if (parts.Length < 2 || parts.Length > 3)
                return new PromptPointResult(PromptStatus.Error, new Point3d());
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return new PromptPointResult(PromptStatus.Error, new Point3d());
            }
            return new PromptPointResult(PromptStatus.OK, new Point3d(values[0], values[1], values[2]));
        }

        public void WriteMessage(string message)
        {
            output.Write(message);
            output.Flush();
        }
    }
}
