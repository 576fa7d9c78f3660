/*
 * Reads piping data from the current Plant 3D project and draws it as paged pipe-section tables in
 * model space of the active AutoCAD drawing. The two commands prompt for a point, collect
 * component rows with PnPData and summed bolt sets with ReadBoltSet, and have
 * ceReadTable.readTable merge them into one DataTable plus a row count. Each page of up to 15 rows
 * gets a fresh A3 frame from CreateGdb, stacked upward. Each page's upper and lower tables are
 * then filled cell by cell. CreateGdb relies on createTableStyle, which adds the shared text style
 * and table style to the drawing only when they are missing, so later calls reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.ProcessPower.ProjectManager;
using Autodesk.ProcessPower.DataObjects;
using Autodesk.ProcessPower.DataLinks;
using Autodesk.ProcessPower.PlantInstance;

namespace CADTable
{
    /// <summary>
    /// Holds only command and helper methods and has no fields; every method looks up the active
    /// document itself instead of sharing state.
    /// </summary>
    public class CETableTitle
    {
        /// <summary>
        /// 创建GDB[输入点]
        /// </summary>
        [CommandMethod("CEGDTable")]
        public void CreatTitle()
        {
            
            // The command acts on whichever drawing is current when it is invoked.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Any status other than OK, such as a cancel, returns before the Plant database is
            // read, so nothing is drawn.
            PromptPointResult pr = ed.GetPoint("\n选择表格插入点: ");
            Point3d ptGDTb = new Point3d();
            if (pr.Status == PromptStatus.OK)
            {
                ptGDTb = pr.Value;
                

            }
            else
                return;

            //数据库交互获得DataTable
            IEnumerable<ceP3DTable> c3=PnPData();
            // The bolt sets are already summed per line number tag here, before they are handed to
            // readTable with the components.
            List<ceBoltSet> boltSet=ReadBoltSet();
            int count;
            // readTable sets count to the number of data rows. The loops below read rows up to
            // count-1 and columns 0 to 35 (0–19 plus 20+0 to 20+15), so the returned table must
            // have at least that many rows and columns, or the row indexer throws.
            DataTable table=ceReadTable.readTable(c3,boltSet,out count);
            
            // CreateGdb starts its own transactions while this one is open, so they nest inside
            // it. The frames and cell edits only become permanent at the Commit at the end, and an
            // exception before it discards the whole run.
            using (Transaction trans = doc.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Pages are count/15 rounded up; for example count 31 gives 31/15.0 = 2.07, so 3
                // pages. With count 0 the result is 0 and the loop draws nothing.
                int page = Convert.ToInt16(Math.Ceiling(count/15.0));
                // Rows on the final page. For count 31 this is 31 % 15 = 1; for count 30 the
                // remainder is 0, so the ternary turns it into a full page of 15 rather than an
                // empty one.
                int lastCount = count % 15 == 0 ? 15 : count % 15;
                // Keeps each page's frame and three tables so their cells can be written after
                // CreateGdb returns.
                tableGd[] gds=new tableGd[page];
                for (int i = 0; i < page; i++)
                {
                    // Each page is built at the current point, and the point then moves up by 310.
                    // The frame is 297 high, so stacked pages are separated by a 13-unit gap.
                    gds[i] = CreateGdb(ptGDTb);
                    
                    ptGDTb = ptGDTb + new Vector3d(0, 310, 0);
                    // Overwrites the placeholder in the merged page cell of the title block; for i
                    // = 0 and page = 3 it shows page 1 of 3.
                    gds[i].bt.Cells[3,6].TextString = string.Format("第  {0}  页    共  {1}  页", i+1, page);

                    //插入表格数据2个
                    if (i == page - 1)
                    {
                        // Only the last page uses lastCount; every earlier page takes the full 15
                        // rows in the else branch. Page i starts at DataTable row i*15.
                        for (int j = 0; j <lastCount; j++)
                        {
                            // Rows 0 and 1 of both tables are headers, so data row j lands in
                            // table row j+2. Each table has 17 rows, so exactly 15 data rows fit.
                            // The 3.5 height replaces the style's 4.0 for data rows only.
                            gds[i].btUp.Rows[j + 2].TextHeight = 3.5;
                            gds[i].btDown.Rows[j + 2].TextHeight = 3.5;
                            // DataTable columns 0–19 map one-to-one onto the 20 columns of the
                            // upper table.
                            for (int k = 0; k < 20; k++)
                            {
                                // Empty values are skipped and the template cell stays blank. A
                                // DBNull value also prints as an empty string, so it is skipped
                                // too.
                                if (table.Rows[j+i*15][k].ToString() != "")
                                {
                                    //文字自适应长度
                                    double widthCell = gds[i].btUp.Columns[k].Width;
                                    string textCell = table.Rows[j + i * 15][k].ToString();
                                    double lenS = textCell.Length;
                                    // A linear fit that widens text in wide columns and narrows it
                                    // as the text grows longer. Example: column width 20 and 10
                                    // characters give 0.36 - 0.285 + 0.626 = 0.701, and the next
                                    // line scales it to 0.5608.
                                    double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                    widthFactor *= 0.8;

                                    // The \W code in the MText braces applies the width factor
                                    // only to this cell's text. widthFactor.ToString() uses the
                                    // current culture, so a comma decimal separator would change
                                    // the code text.
                                    gds[i].btUp.Cells[j + 2, k].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                }
                                // Only k below 16 reads the second block: DataTable columns 20–35
                                // go to lower-table columns 1–16. Lower-table column 0 is filled
                                // separately below.
                                if (k < 16)
                                {
                                    if (table.Rows[j + i * 15][k+20].ToString() != "")
                                    {
                                        //文字自适应长度
                                        double widthCell = gds[i].btDown.Columns[k+1].Width;
                                        string textCell = table.Rows[j + i * 15][k+20].ToString();
                                        double lenS = textCell.Length;
                                        double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                        widthFactor *= 0.8;

                                        gds[i].btDown.Cells[j + 2, k+1].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                    }
                                }
                                
                            }
                            //文字自适应长度
                            double widthC = gds[i].btUp.Columns[0].Width;
                            string textC = table.Rows[j + i * 15][0].ToString();
                            double len = textC.Length;
                            // With empty text the length is 0, so the factor is (0.018*20 + 0.626)
                            // * 0.8 = 0.7888 and the cell receives only the formatting code.
                            double widthFactorC = 0.018 * widthC - 0.0285 * len + 0.626;
                            widthFactorC *= 0.8;
                            gds[i].btDown.Cells[j + 2, 0].TextString = "{\\W" + widthFactorC.ToString() + ";" + textC + "}";
                        }

                    }
                    else
                    {
                        // Same filling as the last-page branch above, except that every non-final
                        // page writes all 15 rows.
                        for (int j = 0; j < 15; j++)
                        {
                            gds[i].btUp.Rows[j + 2].TextHeight = 3.5;
                            gds[i].btDown.Rows[j + 2].TextHeight = 3.5;
                            for (int k = 0; k < 20; k++)
                            {
                                if (table.Rows[j + i * 15][k].ToString() != "")
                                {
                                    //文字自适应长度
                                    double widthCell = gds[i].btUp.Columns[k].Width;
                                    string textCell = table.Rows[j + i * 15][k].ToString();
                                    double lenS = textCell.Length;
                                    double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                    widthFactor *= 0.8;

                                    gds[i].btUp.Cells[j + 2, k].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                }
                                if (k < 16)
                                {
                                    if (table.Rows[j + i * 15][k + 20].ToString() != "")
                                    {
                                        //文字自适应长度
                                        double widthCell = gds[i].btDown.Columns[k+1].Width;
                                        string textCell = table.Rows[j + i * 15][k + 20].ToString();
                                        double lenS = textCell.Length;
                                        double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                        widthFactor *= 0.8;

                                        gds[i].btDown.Cells[j + 2, k+1].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                    }
                                }
                                
                            }

                            //文字自适应长度
                            double widthC = gds[i].btUp.Columns[0].Width;
                            string textC = table.Rows[j + i * 15][0].ToString();
                            double len = textC.Length;
                            double widthFactorC = 0.018 * widthC - 0.0285 * len + 0.626;
                            widthFactorC *= 0.8;
                            gds[i].btDown.Cells[j + 2, 0].TextString = "{\\W" + widthFactorC.ToString() + ";" + textC + "}";
                        }

                    }
                }
                // Makes the frames from CreateGdb and all cell writes permanent together.
                trans.Commit();
            }
        }
        /// <summary>
        /// 创建GDB【输入点】
        /// </summary>
        [CommandMethod("CEGDTXTable")]
        public void CreatGDTX()
        {
            // This command's body matches CEGDTable line for line and produces the same drawing,
            // so a change to one must be repeated in the other for them to stay in step.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptPointResult pr = ed.GetPoint("\n选择表格插入点: ");
            Point3d ptGDTb = new Point3d();
            if (pr.Status == PromptStatus.OK)
            {
                ptGDTb = pr.Value;
            }
            else
                return;

            //数据库交互获得DataTable
            IEnumerable<ceP3DTable> c3 = PnPData();
            List<ceBoltSet> boltSet = ReadBoltSet();
            int count;
            // The same data path as the first command: components and bolt sets in, one DataTable
            // and a row count out.
            DataTable table = ceReadTable.readTable(c3, boltSet, out count);

            using (Transaction trans = doc.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Same page arithmetic: ceiling of count/15, with a remainder of 0 meaning a full
                // last page of 15 rows.
                int page = Convert.ToInt16(Math.Ceiling(count / 15.0));
                int lastCount = count % 15 == 0 ? 15 : count % 15;
                tableGd[] gds = new tableGd[page];
                for (int i = 0; i < page; i++)
                {
                    gds[i] = CreateGdb(ptGDTb);

                    // The next page frame is placed 310 units above the current one.
                    ptGDTb = ptGDTb + new Vector3d(0, 310, 0);
                    gds[i].bt.Cells[3, 6].TextString = string.Format("第  {0}  页    共  {1}  页", i + 1, page);

                    //插入表格数据2个
                    if (i == page - 1)
                    {
                        // The final page writes lastCount rows into table rows 2 onward; earlier
                        // pages write 15.
                        for (int j = 0; j < lastCount; j++)
                        {
                            gds[i].btUp.Rows[j + 2].TextHeight = 3.5;
                            gds[i].btDown.Rows[j + 2].TextHeight = 3.5;
                            for (int k = 0; k < 20; k++)
                            {
                                if (table.Rows[j + i * 15][k].ToString() != "")
                                {
                                    //文字自适应长度
                                    double widthCell = gds[i].btUp.Columns[k].Width;
                                    string textCell = table.Rows[j + i * 15][k].ToString();
                                    double lenS = textCell.Length;
                                    double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                    widthFactor *= 0.8;

                                    gds[i].btUp.Cells[j + 2, k].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                }
                                if (k < 16)
                                {
                                    // Columns 20–35 of the DataTable go to lower-table columns
                                    // 1–16, as in the first command.
                                    if (table.Rows[j + i * 15][k + 20].ToString() != "")
                                    {
                                        //文字自适应长度
                                        double widthCell = gds[i].btDown.Columns[k + 1].Width;
                                        string textCell = table.Rows[j + i * 15][k + 20].ToString();
                                        double lenS = textCell.Length;
                                        double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                        widthFactor *= 0.8;

                                        gds[i].btDown.Cells[j + 2, k + 1].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                    }
                                }

                            }
                            //文字自适应长度
                            double widthC = gds[i].btUp.Columns[0].Width;
                            // Column 0 is copied to the lower table without an emptiness check, as
                            // in the first command.
                            string textC = table.Rows[j + i * 15][0].ToString();
                            double len = textC.Length;
                            double widthFactorC = 0.018 * widthC - 0.0285 * len + 0.626;
                            widthFactorC *= 0.8;
                            gds[i].btDown.Cells[j + 2, 0].TextString = "{\\W" + widthFactorC.ToString() + ";" + textC + "}";
                        }

                    }
                    else
                    {
                        for (int j = 0; j < 15; j++)
                        {
                            gds[i].btUp.Rows[j + 2].TextHeight = 3.5;
                            gds[i].btDown.Rows[j + 2].TextHeight = 3.5;
                            for (int k = 0; k < 20; k++)
                            {
                                if (table.Rows[j + i * 15][k].ToString() != "")
                                {
                                    //文字自适应长度
                                    double widthCell = gds[i].btUp.Columns[k].Width;
                                    string textCell = table.Rows[j + i * 15][k].ToString();
                                    double lenS = textCell.Length;
                                    double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                    widthFactor *= 0.8;

                                    gds[i].btUp.Cells[j + 2, k].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                }
                                if (k < 16)
                                {
                                    if (table.Rows[j + i * 15][k + 20].ToString() != "")
                                    {
                                        //文字自适应长度
                                        double widthCell = gds[i].btDown.Columns[k + 1].Width;
                                        string textCell = table.Rows[j + i * 15][k + 20].ToString();
                                        double lenS = textCell.Length;
                                        double widthFactor = 0.018 * widthCell - 0.0285 * lenS + 0.626;
                                        widthFactor *= 0.8;

                                        gds[i].btDown.Cells[j + 2, k + 1].TextString = "{\\W" + widthFactor.ToString() + ";" + textCell + "}";
                                    }
                                }

                            }

                            //文字自适应长度
                            double widthC = gds[i].btUp.Columns[0].Width;
                            string textC = table.Rows[j + i * 15][0].ToString();
                            double len = textC.Length;
                            double widthFactorC = 0.018 * widthC - 0.0285 * len + 0.626;
                            widthFactorC *= 0.8;
                            gds[i].btDown.Cells[j + 2, 0].TextString = "{\\W" + widthFactorC.ToString() + ";" + textC + "}";
                        }

                    }
                }
                // Commits all pages and cell text at once.
                trans.Commit();
            }
        }
        /// <summary>
        /// 从PnPDatabase读取Tdata.DataTable
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ceP3DTable> PnPData()
        {
            //创建对象
            PlantProject activePlant = PlantApplication.CurrentProject;
            // All data is read through the data links of the current project's Piping part.
            Project myProject = activePlant.ProjectParts["Piping"];
            DataLinksManager datalink = myProject.DataLinksManager;
            //PnPDatabase 数据库接口
            PnPDatabase db = datalink.GetPnPDatabase();
            #region-----PipeComponent---获取数据库连接-----
            PnPTable pipeRc = db.Tables["PipeRunComponent"];
            // The filter keeps only rows whose LineNumberTag is not empty; components with no line
            // number never reach the table.
            PnPRow[] pipeRcR = pipeRc.Select(@"""LineNumberTag""<>''");
            #endregion
            #region -----Pipe数据库连接-----
            PnPTable pipe = db.Tables["Pipe"];
            PnPRow[] pipeR = pipe.Select(@"""LineNumberTag""<>''");
            #endregion
            #region-----BoltSet---获取数据库连接-----
            PnPTable boltSet = db.Tables["BoltSet"];
            PnPRow[] boltSetR = boltSet.Select(@"""LineNumberTag""<>''");

            #endregion
            //----------------------------------------------------
            //PipeComponent 实例化
            List<ceP3DTable> pnpList = (from r in pipeRcR
                                         select new ceP3DTable
                                         {
                                             // Every field is read by column name and turned into
                                             // a string, so numeric columns arrive as text.
                                             ID = r[r.Table.AllColumns["PnPID"]].ToString(),
                                             LineNumberTag = r[r.Table.AllColumns["LineNumberTag"]].ToString(),
                                             ClassName = r[r.Table.AllColumns["PnPClassName"]].ToString(),
                                             PartSizeLongDesc = r[r.Table.AllColumns["PartSizeLongDesc"]].ToString(),
                                             PartFamilyLongDesc = r[r.Table.AllColumns["PartFamilyLongDesc"]].ToString(),
                                             CompatibleStandard = r[r.Table.AllColumns["CompatibleStandard"]].ToString(),
                                             Material = r[r.Table.AllColumns["Material"]].ToString(),
                                             Spec = r[r.Table.AllColumns["Spec"]].ToString(),
                                             FlangeStd = r[r.Table.AllColumns["FlangeStd"]].ToString(),
                                             GasketStd = r[r.Table.AllColumns["GasketStd"]].ToString(),
                                             PressureClass = r[r.Table.AllColumns["PressureClass"]].ToString(),
                                             Schedule = r[r.Table.AllColumns["Schedule"]].ToString()

                                         }).ToList();
            // Length is not in the run-component rows and is looked up in the Pipe table by
            // matching PnPID. Each component scans every Pipe row, and if several share an ID the
            // last match wins. Components with no matching Pipe row keep Length unset.
            for (int i = 0; i < pnpList.Count(); i++)
            {
                foreach (PnPRow r in pipeR)
                {
                    if (r[r.Table.AllColumns["PnPID"]].ToString() == pnpList[i].ID)
                    {
                        pnpList[i].Length = r[r.Table.AllColumns["Length"]].ToString();
                        
                    }
                }
            }
            // The list is returned as an IEnumerable, and readTable consumes it.
            return pnpList;
        }
        /// <summary>
        /// 从PnPDatabase读入Bolt数据
        /// </summary>
        /// <returns></returns>
        public List<ceBoltSet> ReadBoltSet()
        {
            //创建对象
            PlantProject activePlant = PlantApplication.CurrentProject;
            // Opens the same Piping database as PnPData, independently of it.
            Project myProject = activePlant.ProjectParts["Piping"];
            DataLinksManager datalink = myProject.DataLinksManager;
            //PnPDatabase 数据库接口
            PnPDatabase db = datalink.GetPnPDatabase();

            List<ceBoltSet> boltSets = new List<ceBoltSet>();
            PnPTable boltTable = db.Tables["BoltSet"];
            // Only bolt sets with a non-empty LineNumberTag are counted.
            PnPRow[] boltTabR = boltTable.Select(@"""LineNumberTag""<>''");
            //遍历数据库行
            string lineNumberTag = "";
            foreach (PnPRow r in boltTabR)
            {
                lineNumberTag = r[r.Table.AllColumns["LineNumberTag"]].ToString();

                // One ceBoltSet exists per distinct line number tag. Find scans the list linearly,
                // so the cost grows with rows times tags.
                ceBoltSet cbl = boltSets.Find(p => p.LineNumberTag == lineNumberTag);
                if (cbl == null)
                {
                   
                    cbl = new ceBoltSet();
                    cbl.LineNumberTag = lineNumberTag;
                    // Spec, standards and materials come from the first row seen for a tag. Later
                    // rows with the same tag only add to the count, so differing sizes on one line
                    // are listed under the first spec.
                    cbl.Spec = r[r.Table.AllColumns["BoltSize"]].ToString() + "×" + r[r.Table.AllColumns["Length"]].ToString();
                    cbl.studNumber =Convert.ToDouble( r[r.Table.AllColumns["NumberInSet"]].ToString());

                    cbl.studStandard = r[r.Table.AllColumns["BoltCompatibleStd"]].ToString();
                    cbl.studMaterial = r[r.Table.AllColumns["Material"]].ToString();

                    // The nut material is read from the same Material column as the stud material.
                    cbl.nutMaterial = r[r.Table.AllColumns["Material"]].ToString();
                    cbl.nutStandard = r[r.Table.AllColumns["DesignStd"]].ToString();
                    // Two nuts per stud; for example a NumberInSet of 8 gives 8 studs and 16 nuts.
                    cbl.nutNumber = cbl.studNumber*2;
                    boltSets.Add(cbl);
                }
                else
                {
                    //螺纹数量相加
                    cbl.studNumber = Convert.ToDouble(r[r.Table.AllColumns["NumberInSet"]].ToString())+cbl.studNumber;
                    // The nut count is recomputed from the new stud total rather than incremented,
                    // so it stays exactly twice. For example 8 studs plus a second row of 4 give
                    // 12 studs and 24 nuts.
                    cbl.nutNumber = cbl.studNumber * 2;
                }

            }
            // The result holds one entry per line number tag, in the order the tags first appear.
            return boltSets;
        }
        
        
        /// <summary>
        /// 创建GDB模版
        /// </summary>
        /// <param name="ptRect">图框插入点</param>
        /// <returns></returns>
        private tableGd CreateGdb( Point3d ptRect)
        {
           
            // Collects the frame and the three tables so that the caller can write into their
            // cells after this method returns.
            tableGd pa = new tableGd();
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            
            int rowNumberUp = 4;//上表行数
            int rowColumUp = 8;//上表列数
            // Runs its own transaction before the one below and returns the existing style when
            // the drawing already has it, so repeated pages share one style.
            ObjectId idTabe = createTableStyle(doc, db);

            
            #region 表格
            
            using (Transaction trans = doc.TransactionManager.StartTransaction())
            {

                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                #region 图框实体
                //额标注矩形
                Polyline rect = new Polyline();
                rect.SetDatabaseDefaults();

                // The closed rectangle is 420 by 297, the A3 sheet size, with its lower-left
                // corner at ptRect.
                rect.AddVertexAt(0, new Point2d(ptRect.X, ptRect.Y), 0, 0, 0);
                rect.AddVertexAt(1, new Point2d(ptRect.X + 420, ptRect.Y), 0, 0, 0);
                rect.AddVertexAt(2, new Point2d(ptRect.X+420, ptRect.Y + 297), 0, 0, 0);
                rect.AddVertexAt(3, new Point2d(ptRect.X , ptRect.Y + 297), 0, 0, 0);
                rect.Closed = true;

                //将顶点加入到块表记录及事务对象中，及时提交事务，时绘图区域重画
                btr.AppendEntity(rect);
                trans.AddNewlyCreatedDBObject(rect, true);
                #endregion
                //表格插入点
                Point3d ptTable = new Point3d(ptRect.X + 25, ptRect.Y + 29, ptRect.Z);

                #region -----------------GdBtB--上表-------------
                // The title block sits 25 right of and 29 above the frame corner.
                Table gdB = new Table();
                gdB.TableStyle = idTabe;
                gdB.SetSize(rowNumberUp, rowColumUp);
                gdB.SetRowHeight(6.0);
                gdB.SetColumnWidth(15.0);
                gdB.Position = ptTable;

                //锁定行高
                gdB.Rows[0].Style = gdB.Rows[1].Style = gdB.Rows[2].Style;

                //合并单元格
                CellRange cellRectFirst = CellRange.Create(gdB, 0, 0, 3, 0);
                // Merges column 0, column 4 and column 5 down all four rows, and row 3 across
                // columns 6–7. The page text written by the commands goes into that last merged
                // cell.
                gdB.MergeCells(cellRectFirst);
                CellRange cellRectFirst1 = CellRange.Create(gdB, 0, 4, 3, 4);
                gdB.MergeCells(cellRectFirst1);
                CellRange cellRectFirst2 = CellRange.Create(gdB, 0, 5, 3, 5);
                gdB.MergeCells(cellRectFirst2);
                CellRange cellRectLast = CellRange.Create(gdB, 3, 6, 3, 7);
                gdB.MergeCells(cellRectLast);

               
                //赋值
                gdB.Columns[0].Width = 104;
                // The widths 104+16+26+17+70+108+16+33 sum to 390. The block therefore spans x+25
                // to x+415 inside the 420-wide frame, and both data tables below are 390 wide as
                // well.
                gdB.Columns[1].Width = 16;
                gdB.Columns[2].Width = 26;
                gdB.Columns[3].Width = 17;
                gdB.Columns[4].Width = 70;
                gdB.Columns[5].Width = 108;
                gdB.Columns[6].Width = 16;
                gdB.Columns[7].Width = 33;

                gdB.Cells[0, 0].TextString = "     示范工程咨询有限公司";
                gdB.Cells[0, 0].TextHeight = 7.0;
                // The 0.50 lineweights are set only on the outer edges, which gives the block a
                // heavy outline.
                gdB.Rows[0].Borders.Top.LineWeight = LineWeight.LineWeight050;
                gdB.Rows[3].Borders.Bottom.LineWeight = LineWeight.LineWeight050;
                gdB.Columns[0].Borders.Left.LineWeight = LineWeight.LineWeight050;
                gdB.Columns[7].Borders.Right.LineWeight = LineWeight.LineWeight050;
                
                gdB.Cells[0, 1].TextString = "审  定";
                gdB.Cells[1, 1].TextString = "审  核";
                gdB.Cells[2, 1].TextString = "校  核";
                gdB.Cells[3, 1].TextString = "设  计";
                gdB.Cells[0, 4].TextString = "管  段  表";
                gdB.Cells[0, 6].TextString = "工程号";
                gdB.Cells[1, 6].TextString = "库  号";
                gdB.Cells[2, 6].TextString = "版  次";
                // Placeholder text that both commands overwrite with the real page numbers.
                gdB.Cells[3, 6].TextString = "第     页    共      页";

                // Recomputes the table geometry after the merges, widths and text changes, before
                // the table is added.
                gdB.GenerateLayout();
                //将实体加入到事务数据库中
                btr.AppendEntity(gdB);
                trans.AddNewlyCreatedDBObject(gdB, true);
                #endregion
                #region -------------------GDBtBtD--下表------------------
                //文字宽度参数
                double columnWidthDown;

                // 17 rows (2 headers + 15 data) by 17 columns. Column 0 holds the line number,
                // columns 1–7 bolts and nuts, 8–11 and 12–15 the two fittings, and 16 remarks.
                Table gdBB = new Table();
                gdBB.TableStyle = idTabe;
                gdBB.SetSize(17, 17);
                // A table's Position is its top-left corner in the default top-to-bottom flow. The
                // nominal height is 9 + 15 + 15×7.2 = 132, so this table ends at ptTable.Y, the
                // top edge of the title block.
                gdBB.Position = new Point3d(ptTable.X, ptTable.Y+132,ptTable.Z);
                gdBB.SetColumnWidth(20.0);
                // Columns 3 and 7 share the width 12. The full widths are 6×20 + 12 + 12 + 108 +
                // 109 + 29 = 390.
                gdBB.Columns[3].Width = columnWidthDown = 12;
                gdBB.Columns[7].Width = columnWidthDown;
                gdBB.Columns[8].Width = 49;
                gdBB.Columns[9].Width = 25;
                gdBB.Columns[10].Width = 10;
                gdBB.Columns[11].Width = 24;
                gdBB.Columns[12].Width = 50;
                gdBB.Columns[13].Width = 25;
                gdBB.Columns[14].Width = 10;
                gdBB.Columns[15].Width = 24;
                gdBB.Columns[16].Width = 29;
                //从上往下设置行高
                gdBB.SetRowHeight(7.2);
                gdBB.Rows[0].Height = 9.0;
                gdBB.Rows[1].Height = 15.0;
                //统一格式
                gdBB.Rows[0].Style = gdBB.Rows[3].Style;
                gdBB.Rows[1].Style = gdBB.Rows[3].Style;
                //写入单元格 边框设置
                gdBB.Rows[0].Borders.Top.LineWeight = LineWeight.LineWeight050;
                gdBB.Columns[0].Borders.Left.LineWeight = LineWeight.LineWeight050;
                gdBB.Columns[16].Borders.Right.LineWeight = LineWeight.LineWeight050;
                
                //合并单元格
                CellRange[] cellRgDownF= new CellRange[5];
                // Merges column 0 and column 16 over both header rows, and spans row 0 over
                // columns 1–7, 8–11 and 12–15 for the group titles.
                cellRgDownF[0] = CellRange.Create(gdBB, 0,0,1, 0);
                cellRgDownF[1] = CellRange.Create(gdBB, 0,1, 0, 7);
                cellRgDownF[2] = CellRange.Create(gdBB, 0,8, 0, 11);
                cellRgDownF[3] = CellRange.Create(gdBB, 0, 12, 0, 15);
                cellRgDownF[4] = CellRange.Create(gdBB, 0, 16,1, 16);
                for (int i = 0; i < cellRgDownF.Length; i++)
                {
                    gdBB.MergeCells(cellRgDownF[i]);
                }
                //文字
                gdBB.Cells[0, 0].TextString = "管\n段\n号";
                gdBB.Cells[0, 1].TextString = "螺  柱  及  螺  母";
                gdBB.Cells[0, 8].TextString = "管  件  1";
                gdBB.Cells[0, 12].TextString = "管  件  2";
                gdBB.Cells[0, 16].TextString = "备 注";

                gdBB.Cells[1, 1].TextString = "螺  柱\n规  格";
                gdBB.Cells[1, 2].TextString = "螺  柱\n材  料";
                gdBB.Cells[1, 3].TextString = "螺  柱\n个  数";
                gdBB.Cells[1, 4].TextString = "螺  柱\n标准号";
                gdBB.Cells[1, 5].TextString = "螺  母\n材料";
                gdBB.Cells[1, 6].TextString = "螺  母\n标准号";
                gdBB.Cells[1, 7].TextString = "螺母\n个数";
                gdBB.Cells[1, 8].TextString = "名称及规格";
                gdBB.Cells[1, 9].TextString = "材  料";
                gdBB.Cells[1, 10].TextString = "数\n量";
                gdBB.Cells[1, 11].TextString = "标准号\n或图号";
                gdBB.Cells[1, 12].TextString = "名称及规格";
                gdBB.Cells[1, 13].TextString = "材  料";
                gdBB.Cells[1, 14].TextString = "数\n量";
                gdBB.Cells[1, 15].TextString = "标准号\n或图号";
                gdBB.GenerateLayout();
                //打印
                btr.AppendEntity(gdBB);
                trans.AddNewlyCreatedDBObject(gdBB, true);

                #endregion
                #region ------tableUp---上表----------
                //上表宽度初始化参数
                double columnWidthUp;
                
                //表格属性设置
                Table gdBB2 = new Table();
                gdBB2.TableStyle = idTabe;
                // 17 rows by 20 columns, so DataTable columns 0–19 fit one-to-one and 15 data rows
                // fit below the two headers.
                gdBB2.SetSize(17, 20);
                // 132 + 131 stacks this table right on top of the lower one. The 7 default columns
                // at 10 plus the listed widths total 70 + 320 = 390.
                gdBB2.Position = new Point3d(ptTable.X, ptTable.Y + 132 + 131, ptTable.Z);
                gdBB2.SetColumnWidth(10.0);
                //设置列宽
                gdBB2.Columns[0].Width = columnWidthUp = 20;
                gdBB2.Columns[2].Width = 12;
                gdBB2.Columns[4].Width = 35;
                gdBB2.Columns[5].Width = columnWidthUp;
                gdBB2.Columns[7].Width = columnWidthUp;
                gdBB2.Columns[9].Width = 35;
                gdBB2.Columns[11].Width = columnWidthUp;
                gdBB2.Columns[12].Width = 40;
                gdBB2.Columns[13].Width = columnWidthUp;
                gdBB2.Columns[15].Width = columnWidthUp;
                gdBB2.Columns[16].Width = 43;
                gdBB2.Columns[17].Width = 15;
                gdBB2.Columns[19].Width = columnWidthUp;
                //行高
                gdBB2.SetRowHeight(7.2);
                gdBB2.Rows[0].Height = 9.0;
                // The nominal height is 9 + 14 + 15×7.2 = 131, the same as the 131 added to the
                // position, so the top lands 5 below the top edge of the frame.
                gdBB2.Rows[1].Height = 14.0;
                //统一格式
                gdBB2.Rows[0].Style = gdBB2.Rows[3].Style;
                gdBB2.Rows[1].Style = gdBB2.Rows[3].Style;
                //单元格合并
                CellRange[] cell = new CellRange[8];
                // Columns 0–3 span both header rows. Row 0 is merged into the pipe (4–8), valve
                // (9–11), flange (12–15) and gasket (16–19) group titles.
                cell[0] = CellRange.Create(gdBB2, 0, 0, 1, 0);
                cell[1] = CellRange.Create(gdBB2, 0, 1, 1, 1);
                cell[2] = CellRange.Create(gdBB2, 0, 2, 1, 2);
                cell[3] = CellRange.Create(gdBB2, 0, 3, 1, 3);
                cell[4] = CellRange.Create(gdBB2, 0, 4, 0, 8);
                cell[5] = CellRange.Create(gdBB2, 0, 9, 0, 11);
                cell[6] = CellRange.Create(gdBB2, 0, 12, 0, 15);
                cell[7] = CellRange.Create(gdBB2, 0, 16, 0, 19);
                for (int i = 0; i < cell.Length; i++)
                {
                    gdBB2.MergeCells(cell[i]);
                }

                //写入表头文字
                gdBB2.Rows[0].Borders.Top.LineWeight = LineWeight.LineWeight050;
                gdBB2.Columns[0].Borders.Left.LineWeight = LineWeight.LineWeight050;
                gdBB2.Columns[19].Borders.Right.LineWeight = LineWeight.LineWeight050;
                gdBB2.Cells[0, 0].TextString = "管\n段\n号";
                gdBB2.Cells[0, 1].TextString = "管道\n等级";
                gdBB2.Cells[0, 2].TextString = "设计\n压力\nMPa";
                gdBB2.Cells[0, 3].TextString = "设计\n温度\n℃";
                gdBB2.Cells[0, 4].TextString = "管     子";
                gdBB2.Cells[1, 4].TextString = "名 称 及 规 格";
                gdBB2.Cells[1, 5].TextString = "材  料";
                gdBB2.Cells[1, 6].TextString = "数\n量";
                gdBB2.Cells[1, 7].TextString = "标准号";
                gdBB2.Cells[1, 8].TextString = "系列号";
                gdBB2.Cells[0, 9].TextString = "阀       门";
                gdBB2.Cells[1, 9].TextString = "名 称 及 规 格";
                gdBB2.Cells[1, 10].TextString = "数\n量";
                gdBB2.Cells[1, 11].TextString = "型   号";
                gdBB2.Cells[0, 12].TextString = "法      兰";
                gdBB2.Cells[1, 12].TextString = "名 称 及 规 格";
                gdBB2.Cells[1, 13].TextString = "材  料";
                gdBB2.Cells[1, 14].TextString = "数\n量";
                gdBB2.Cells[1, 15].TextString = "标准号\n或图号";
                gdBB2.Cells[0, 16].TextString = "垫    片";
                gdBB2.Cells[1, 16].TextString = "名 称 及 规 格";
                gdBB2.Cells[1, 17].TextString = "材  料";
                gdBB2.Cells[1, 18].TextString = "数\n量";
                gdBB2.Cells[1, 19].TextString = "标准号";
                gdBB2.GenerateLayout();
                //添加
                btr.AppendEntity(gdBB2);
                trans.AddNewlyCreatedDBObject(gdBB2, true);

                #endregion
                // This transaction is nested in the caller's, so the new entities stay pending
                // until the caller commits.
                trans.Commit();
                // The Table objects are kept after Commit so that the caller can edit their cells
                // in its own still-open transaction.
                pa.rect=rect;
                pa.bt = gdB;
                pa.btDown = gdBB;
                pa.btUp = gdBB2;
               
            }

            #endregion

            return pa;
               
        }
        /// <summary>
        /// 【暂时不用】GdTXB模版
        /// </summary>
        /// <param name="ptRect"></param>
        /// <returns></returns>
        private tableGdtx CreateGdtx(Point3d ptRect)
        {
            // Returns a new tableGdtx without drawing anything.
            tableGdtx pa = new tableGdtx();
            
            return pa;

        }
        /// <summary>
        /// Draws the same A3 frame and title block as the start of CreateGdb, but neither of the
        /// two data tables.
        /// </summary>
        private Table createA3Bt(string tableName, Point3d ptRect)
        {

            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            int rowNumberUp = 4;//上表行数
            int rowColumUp = 8;//上表列数
            // Gets the shared table style, adding it to the drawing only if it is missing.
            ObjectId idTabe = createTableStyle(doc, db);
           
            Table bt;
            #region-----------------GdBt--上表-------------
            using (Transaction trans = doc.TransactionManager.StartTransaction())
            {
                BlockTable blkTabA3 = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blkTabRdA3 = trans.GetObject(blkTabA3[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                #region 图框A3实体
                //额标注矩形
                Polyline rect = new Polyline();
                rect.SetDatabaseDefaults();
                rect.AddVertexAt(0, new Point2d(ptRect.X, ptRect.Y), 0, 0, 0);
                rect.AddVertexAt(1, new Point2d(ptRect.X + 420, ptRect.Y), 0, 0, 0);
                rect.AddVertexAt(2, new Point2d(ptRect.X + 420, ptRect.Y + 297), 0, 0, 0);
                rect.AddVertexAt(3, new Point2d(ptRect.X, ptRect.Y + 297), 0, 0, 0);
                rect.Closed = true;

                //将顶点加入到块表记录及事务对象中，及时提交事务，时绘图区域重画
                blkTabRdA3.AppendEntity(rect);
                trans.AddNewlyCreatedDBObject(rect, true);
                #endregion
                //表格插入点
                Point3d ptTable = new Point3d(ptRect.X + 25, ptRect.Y + 29, ptRect.Z);

                Table gdB = new Table();

                gdB.TableStyle = idTabe;
                gdB.SetSize(rowNumberUp, rowColumUp);
                gdB.SetRowHeight(6.0);
                gdB.SetColumnWidth(15.0);
                gdB.Position = ptTable;

                //锁定行高
                gdB.Rows[0].Style = gdB.Rows[1].Style = gdB.Rows[2].Style;

                //合并单元格
                CellRange cellRectFirst = CellRange.Create(gdB, 0, 0, 3, 0);
                gdB.MergeCells(cellRectFirst);
                CellRange cellRectFirst1 = CellRange.Create(gdB, 0, 4, 3, 4);
                gdB.MergeCells(cellRectFirst1);
                CellRange cellRectFirst2 = CellRange.Create(gdB, 0, 5, 3, 5);
                gdB.MergeCells(cellRectFirst2);
                CellRange cellRectLast = CellRange.Create(gdB, 3, 6, 3, 7);
                gdB.MergeCells(cellRectLast);
                //赋值
                gdB.Columns[0].Width = 104;
                gdB.Columns[1].Width = 16;
                gdB.Columns[2].Width = 26;
                gdB.Columns[3].Width = 17;
                gdB.Columns[4].Width = 70;
                gdB.Columns[5].Width = 108;
                gdB.Columns[6].Width = 16;
                gdB.Columns[7].Width = 33;

                gdB.Cells[0, 0].TextString = "     示范工程咨询有限公司";
                gdB.Cells[0, 0].TextHeight = 7.0;
                gdB.Rows[0].Borders.Top.LineWeight = LineWeight.LineWeight050;
                gdB.Rows[3].Borders.Bottom.LineWeight = LineWeight.LineWeight050;
                gdB.Columns[0].Borders.Left.LineWeight = LineWeight.LineWeight050;
                gdB.Columns[7].Borders.Right.LineWeight = LineWeight.LineWeight050;

                gdB.Cells[0, 1].TextString = "审  定";
                gdB.Cells[1, 1].TextString = "审  核";
                gdB.Cells[2, 1].TextString = "校  核";
                gdB.Cells[3, 1].TextString = "设  计";
                gdB.Cells[0, 4].TextString = "管  段  表";
                gdB.Cells[0, 6].TextString = "工程号";
                gdB.Cells[1, 6].TextString = "库  号";
                gdB.Cells[2, 6].TextString = "版  次";
                gdB.Cells[3, 6].TextString = "第     页    共      页";

                gdB.GenerateLayout();
                //将实体加入到事务数据库中
                blkTabRdA3.AppendEntity(gdB);
                trans.AddNewlyCreatedDBObject(gdB, true);
                // Commits the frame and title block together and hands the title Table back to the
                // caller.
                trans.Commit();
                bt = gdB;
            }
            #endregion

            return bt;
        }
        /// <summary>
        /// 表格样式
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private ObjectId createTableStyle(Document doc,Database db)
        {
            // Returns the id of the table style named CE表头. It first makes sure the text style
            // CE表格 exists, since the new table style points to it.
            ObjectId styleId = ObjectId.Null;
            using (Transaction trans = doc.TransactionManager.StartTransaction())
            {
                TextStyleTable textStyleTab = trans.GetObject(db.TextStyleTableId, OpenMode.ForWrite) as TextStyleTable;
                // A new record is made up front. When the text style already exists, this record
                // is replaced by the existing one and never added.
                TextStyleTableRecord textStyleTabRd = new TextStyleTableRecord();
                if (!textStyleTab.Has("CE表格"))
                {
                    textStyleTabRd.Name = "CE表格";
                    // The SHX big font file supplies the double-byte characters such as the
                    // Chinese headers, and XScale 0.7 narrows every character drawn with this
                    // style.
                    textStyleTabRd.BigFontFileName = "hztxt.shx";
                    textStyleTabRd.FileName = "tssdeng.shx";
                    textStyleTabRd.XScale = 0.7;
                    textStyleTab.Add(textStyleTabRd);
                    trans.AddNewlyCreatedDBObject(textStyleTabRd, true);
                }
                else
                {
                    textStyleTabRd = trans.GetObject(textStyleTab["CE表格"], OpenMode.ForRead) as TextStyleTableRecord;
                }

                DBDictionary styleTableDict = (DBDictionary)trans.GetObject(db.TableStyleDictionaryId, OpenMode.ForRead);
                // An existing table style is returned unchanged, so the settings below only apply
                // to drawings that do not have it yet.
                if (styleTableDict.Contains("CE表头"))
                {
                    styleId = styleTableDict.GetAt("CE表头");
                    
                }
                else
                {
                    TableStyle styleTble = new TableStyle();
                    styleTble.TextStyle(textStyleTabRd.Name);
                    // The flags 1, 4 and 2 select data, header and title rows. Each of the three
                    // gets height 4.0, the CE表格 text style and middle-centre alignment.
                    styleTble.SetTextHeight(4.0, 1);
                    styleTble.SetTextHeight(4.0, 4);
                    styleTble.SetTextHeight(4.0, 2);
                    styleTble.SetTextStyle(textStyleTabRd.ObjectId, 1);
                    styleTble.SetTextStyle(textStyleTabRd.ObjectId, 4);
                    styleTble.SetTextStyle(textStyleTabRd.ObjectId, 2);
                    styleTble.SetAlignment(CellAlignment.MiddleCenter, 1);
                    styleTble.SetAlignment(CellAlignment.MiddleCenter, 4);
                    styleTble.SetAlignment(CellAlignment.MiddleCenter, 2);
                    styleTble.VerticalCellMargin = 0.33373;

                    // The dictionary was opened for read; it is upgraded only for SetAt and then
                    // downgraded again.
                    styleTableDict.UpgradeOpen();
                    styleId = styleTableDict.SetAt("CE表头", styleTble);
                    trans.AddNewlyCreatedDBObject(styleTble, true);
                    styleTableDict.DowngradeOpen();
                }
                // Commits the new text style and table style, if any, before the caller uses the
                // returned id.
                trans.Commit();
            }
            return styleId;
        }
    }
}
