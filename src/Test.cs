/*
 * Debug helpers that print every column of Plant 3D data rows as name=value pairs, either gathered
 * into one string or written to the active drawing's command line.
 */
using System.Linq;
using System.Text;

using Autodesk.ProcessPower.DataObjects;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CADTable
{
    class Test
    {
        /// <summary>
        /// Each row's pairs are followed by CRLF, the 换行 marker, CRLF and a counter that starts at
        /// 1. The counter therefore sits just before the next row's pairs, and one also follows the
        /// last row.
        /// </summary>
        private string dumpRows(PnPRow[] rows)
        {
            StringBuilder sb = new StringBuilder();
            int i = 1;
            foreach (PnPRow row in rows)
            {
                foreach (PnPColumn column in row.Table.AllColumns)
                {
                    object val = row[column];
                    sb.Append(string.Format("{0}={1} ", column.Name, val));
                }
                sb.Append("\r\n换行\r\n" + i++);
            }
            return sb.ToString();
        }
        private void dumpRow(PnPRow r)
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            ed.WriteMessage("\n   ");
            foreach (PnPColumn column in r.Table.AllColumns)
            {
                object val = r[column];
                ed.WriteMessage(string.Format("{0}={1} ", column.Name, val));
            }
        }
    }
}
