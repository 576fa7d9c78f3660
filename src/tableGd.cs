/*
 * Groups three AutoCAD tables, a main one plus upper and lower ones, with the rectangle polyline
 * where they are pasted.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Data.SqlClient;


namespace CADTable
{
    public class tableGd
    {
        public Table bt { get; set; }
        public Table btUp { get; set; }
        public Table btDown { get; set; }
        //要粘贴的矩形，用来判断当前表是否与矩形相交
        public Polyline rect { get; set; }
    }
}
