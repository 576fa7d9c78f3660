/*
 * Builds the line-segment bill-of-materials DataTable from part records and bolt records. Records
 * are grouped by line tag, in sorted order, then by class name. Within a class, records with the
 * same size description merge into one entry that sums pipe length or counts parts. Each group's
 * pipe, valve, flange, gasket and fitting lists are laid side by side, one list item per row, with
 * the tag only on the group's first row. A second pass copies a matching bolt record onto each
 * first row, and TotalLineNumber returns how many rows were written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;


namespace CADTable
{
    public static class ceReadTable
    {
        /// <summary>
        /// Bolt-set part records are skipped in the grouping pass, so bolt columns come only from
        /// lstBolt. Class names not handled in the switch add nothing.
        /// </summary>
        public static DataTable readTable(IEnumerable<ceP3DTable> cetable, List<ceBoltSet> lstBolt, out int TotalLineNumber)
        {
            // An out parameter must be assigned before return; it then accumulates each group's
            // row count.
            TotalLineNumber = 0;
            //先分组1
            DataTable dt = new DataTable("管段表");
            // All 36 columns are strings, so numeric values set below are stored as text. The
            // order matters because the bolt pass reads 管段号 by index 0.
            dt.Columns.AddRange(new DataColumn[] {new DataColumn("管段号",typeof(string))
                                                , new DataColumn("管道等级", typeof(string))
                                                , new DataColumn("设计压力", typeof(string))
                                                , new DataColumn("设计温度", typeof(string))
                                                , new DataColumn("管子名称", typeof(string))
                                                , new DataColumn("管子材料", typeof(string))
                                                , new DataColumn("管子数量", typeof(string))
                                                , new DataColumn("管子标准号", typeof(string))
                                                , new DataColumn("管子系列号", typeof(string))
                                                , new DataColumn("阀门名称", typeof(string))
                                                , new DataColumn("阀门数量", typeof(string))
                                                , new DataColumn("阀门型号", typeof(string))
                                                , new DataColumn("法兰名称", typeof(string))
                                                , new DataColumn("法兰材料", typeof(string))
                                                , new DataColumn("法兰数量", typeof(string))
                                                , new DataColumn("法兰标准", typeof(string))
                                                , new DataColumn("垫片名称", typeof(string))
                                                , new DataColumn("垫片材料", typeof(string))
                                                , new DataColumn("垫片数量", typeof(string))
                                                , new DataColumn("垫片标准", typeof(string))
                                                , new DataColumn("螺柱规格", typeof(string))
                                                , new DataColumn("螺柱材料", typeof(string))
                                                , new DataColumn("螺柱个数", typeof(string))
                                                , new DataColumn("螺柱标准", typeof(string))
                                                , new DataColumn("螺母材料", typeof(string))
                                                , new DataColumn("螺母标准", typeof(string))
                                                , new DataColumn("螺母个数", typeof(string))
                                                , new DataColumn("管件1名称", typeof(string))
                                                , new DataColumn("管件1材料", typeof(string))
                                                , new DataColumn("管件1数量", typeof(string))
                                                , new DataColumn("管件1标准", typeof(string))
                                                , new DataColumn("管件2名称", typeof(string))
                                                , new DataColumn("管件2材料", typeof(string))
                                                , new DataColumn("管件2数量", typeof(string))
                                                , new DataColumn("管件2标准", typeof(string))
                                                , new DataColumn("备注", typeof(string))
            });
            // Sorting before grouping makes the groups, and so the table's blocks of rows, come
            // out in line tag order.
            var grpLineNumber = from r in cetable
                                orderby r.LineNumberTag
                                group r by r.LineNumberTag;
            foreach (var itLineNumber in grpLineNumber)
            {
                List<cePipe> lstPipe = new List<cePipe>();
                List<ceValve> lstValve = new List<ceValve>();
                List<cePipeFitting> lstFlange = new List<cePipeFitting>();
                List<cePipeFitting> lstGasket = new List<cePipeFitting>();
                List<cePipeFitting> lstFit = new List<cePipeFitting>();
                // Within a line, each class name forms one group, so each case below runs once per
                // line. The exception is Elbow, PipeBend and Tee, which all feed the same fitting
                // list.
                var grpParam = from c in itLineNumber
                               group c by c.ClassName;
                // The group's row count is the longest of its pipe, valve, flange, gasket and fitting
                // lists, so every part gets a row.
                int iRows = 0;
                foreach (var itParam in grpParam)
                {
                    switch (itParam.Key)
                    {
                        case "Pipe":
                            foreach (var item in itParam)
                            {
                                // Entries are keyed by size description. The first record sets
                                // name, standard, material, pressure class and spec, and later
                                // ones only add length. Example: two records of one size with
                                // Length "2500" and "1500" give 2.5, then 4.0.
                                cePipe Pipe = lstPipe.Find(a => a.Name == item.PartSizeLongDesc);
                                if (Pipe == null)
                                {
                                    lstPipe.Add(new cePipe
                                    {
                                        Name = item.PartSizeLongDesc
                                        , compatibleStandard = item.CompatibleStandard
                                        , Material = item.Material
                                        , number = Convert.ToDouble(item.Length) / 1000
                                        , serial =""
                                        ,PressureClass = item.PressureClass
                                        ,Spec = item.Spec
                                    });
                                }
                                else
                                {
                                    // The running total is kept unrounded and rounded once, for
                                    // the table. Parsing uses the current culture.
                                    Pipe.number += Convert.ToDouble(item.Length) / 1000;
                                }
                            }
                            // Taking the maximum after each class keeps iRows at the longest list
                            // seen so far.
                            iRows = Math.Max(iRows, lstPipe.Count);
                            break;
                        case "Valve":
                            foreach (var item in itParam)
                            {
                                // Valves merge the same way, but each record adds 1 to the count,
                                // and the first record's CompatibleStandard becomes the type.
                                ceValve Valve = lstValve.Find(a => a.Name == item.PartSizeLongDesc);
                                if (Valve == null)
                                {
                                    lstValve.Add(new ceValve
                                    {
                                        Name = item.PartSizeLongDesc
                                        , Type = item.CompatibleStandard
                                        , Number = 1
                                    });
                                }
                                else
                                {
                                    Valve.Number += 1;
                                }
                            }
                            iRows = Math.Max(iRows, lstValve.Count);
                            break;
                        case "Flange":
                            ceTableToFit(itParam, ref lstFlange);
                            iRows = Math.Max(iRows, lstFlange.Count);
                            break;
                        case "Gasket":
                            ceTableToFit(itParam, ref lstGasket);
                            iRows = Math.Max(iRows, lstGasket.Count);
                            break;
                        // Bolt-set records produce no entries here; the bolt columns are filled in
                        // the second pass from lstBolt.
                        case "BoltSet":
                            break;
                        // Elbows, pipe bends and tees share lstFit, so a same-named part from
                        // another of these classes merges into the existing entry. The list only
                        // grows, so iRows follows its combined count.
                        case "Elbow":
                            ceTableToFit(itParam, ref lstFit);
                            iRows = Math.Max(iRows, lstFit.Count);
                            break;
                        case "PipeBend":
                            ceTableToFit(itParam, ref lstFit);
                            iRows = Math.Max(iRows, lstFit.Count);
                            break;
                        case "Tee":
                            ceTableToFit(itParam, ref lstFit);
                            iRows = Math.Max(iRows, lstFit.Count);
                            break;
                        default:
                            break;
                    }
                }
                //所有的都循环完了，最大数就是行数
                for (int i = 0; i < iRows; i++)
                {
                    // Only row 0 of a group gets the tag. The other rows keep DBNull in 管段号, which
                    // the bolt pass relies on.
                    DataRow dr = dt.NewRow();
                    if (i == 0) dr["管段号"] = itLineNumber.Key;
                    if (i < lstPipe.Count)
                    {
                        dr["管道等级"] = lstPipe[i].Spec;
                        dr["设计压力"] = lstPipe[i].PressureClass;
                        dr["管子名称"] = lstPipe[i].Name;
                        dr["管子材料"] = lstPipe[i].Material;
                        // Rounded to one decimal for display, using the current culture's
                        // separator; for example, 4.0 shows as "4.0" and 12.345 as "12.3".
                        dr["管子数量"] = lstPipe[i].number.ToString("#0.0");
                        dr["管子标准号"] = lstPipe[i].compatibleStandard;
                    }
                    if (i < lstValve.Count)
                    {
                        dr["阀门名称"] = lstValve[i].Name;
                        dr["阀门数量"] = lstValve[i].Number;
                        dr["阀门型号"] = lstValve[i].Type;
                    }
                    if (i < lstFlange.Count)
                    {
                        dr["法兰名称"] = lstFlange[i].Name;
                        dr["法兰材料"] = lstFlange[i].Material;
                        dr["法兰数量"] = lstFlange[i].Number;
                        dr["法兰标准"] = lstFlange[i].Standard;
                    }
                    if (i < lstGasket.Count)
                    {
                        dr["垫片名称"] = lstGasket[i].Name;
                        dr["垫片材料"] = lstGasket[i].Material;
                        dr["垫片数量"] = lstGasket[i].Number;
                        dr["垫片标准"] = lstGasket[i].Standard;
                    }
                    if (i < lstFit.Count)
                    {
                        // Fitting i goes to the 管件1 columns when i is even and to 管件2 when i is
                        // odd, still on row i. With three fittings, row 0 shows fit 0 as 管件1, row
                        // 1 shows fit 1 as 管件2, and row 2 shows fit 2 as 管件1.
                        if (i % 2 == 0)
                        {
                            dr["管件1名称"] = lstFit[i].Name;
                            dr["管件1材料"] = lstFit[i].Material;
                            dr["管件1数量"] = lstFit[i].Number;
                            dr["管件1标准"] = lstFit[i].Standard;
                        }
                        else
                        {
                            dr["管件2名称"] = lstFit[i].Name;
                            dr["管件2材料"] = lstFit[i].Material;
                            dr["管件2数量"] = lstFit[i].Number;
                            dr["管件2标准"] = lstFit[i].Standard;
                        }
                    }
                    dt.Rows.Add(dr);
                }
                // Summed over all groups, this equals dt.Rows.Count at return, since every pass of
                // the row loop adds exactly one row.
                TotalLineNumber += iRows;
            }
            //把螺栓表填入表中的数据
            //从螺栓表过来的数据
            string lineNumberTag = "";
            //螺栓数据和管线数据合并保存在DataTable 
            ceBoltSet foundBS;
            // The bolt pass runs once over the finished table rather than per group, so it sees
            // every group's first row.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Column 0 is 管段号, which is null except on a group's first row, so bolt data
                // lands only on that row, even if some bolt record has an empty tag.
                lineNumberTag = dt.Rows[i][0].ToString();
                // Find returns the first bolt record with that tag; any later record with the same
                // tag is never used.
                foundBS = dt.Rows[i].IsNull(0) ? null : lstBolt.Find(p => p.LineNumberTag == lineNumberTag);
                if (foundBS != null)
                {
                    dt.Rows[i]["螺柱规格"] = foundBS.Spec;
                    dt.Rows[i]["螺柱材料"] = foundBS.studMaterial;
                    // The counts are doubles turned into text with the current culture, so 16
                    // shows as "16" and a fractional value keeps its decimals.
                    dt.Rows[i]["螺柱个数"] = foundBS.studNumber.ToString();
                    dt.Rows[i]["螺柱标准"] = foundBS.studStandard;
                    dt.Rows[i]["螺母标准"] = foundBS.nutStandard;
                    dt.Rows[i]["螺母材料"] = foundBS.nutMaterial;
                    dt.Rows[i]["螺母个数"] = foundBS.nutNumber.ToString();
                }
            }

            return dt;
        }

        /// <summary>
        /// Merges fitting records into lstFit by size description. The first record of a size sets
        /// name, material and standard with Number 1, and each later one adds 1; three records of
        /// one tee size give one entry with Number 3. Entries already in the list from another
        /// class are matched too.
        /// </summary>
        private static void ceTableToFit(IGrouping<string, ceP3DTable> itVal,ref List<cePipeFitting> lstFit)
        {
            foreach (var item in itVal)
            {
                cePipeFitting fit = lstFit.Find(a => a.Name == item.PartSizeLongDesc);
                if (fit == null)
                {
                    lstFit.Add(new cePipeFitting
                    {
                        Name = item.PartSizeLongDesc
                        , Material = item.Material
                        , Standard = item.CompatibleStandard
                        , Number = 1
                    });
                }
                else
                {
                    fit.Number += 1;
                }
            }
        }
    }
}
