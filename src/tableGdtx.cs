/*
 * Pairs an AutoCAD table and its content table with the paste rectangle.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace CADTable
{
    public class tableGdtx
    {
        public Table bt { get; set; }
        public Table btContent { get; set; }
        //要粘贴的矩形，用来判断当前表是否与矩形相交
        public Polyline rect { get; set; }
    }
}
