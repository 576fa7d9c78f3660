/*
 * Checks ceReadTable.readTable, which turns a list of parts and a list of bolt sets into a
 * DataTable with Chinese column names and reports its row count through total. Part builds a part
 * with a fixed material and standard, so each test lists only line, class, size and length.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CADTable;
using Xunit;

namespace CADTable.Tests
{
    public class ReadTableTests
    {
        private static ceP3DTable Part(string line, string className, string size, string length = null)
        {
            return new ceP3DTable { LineNumberTag = line, ClassName = className, PartSizeLongDesc = size, Length = length, Material = "20", CompatibleStandard = "GB" };
        }

        [Fact]
        public void GroupsRowsByLineNumber()
        {
            var parts = new List<ceP3DTable>
            {
                Part("L2", "Pipe", "DN100", "1500"),
                Part("L2", "Pipe", "DN100", "2000"),
                Part("L2", "Pipe", "DN80", "1000"),
                Part("L2", "Valve", "V50"),
                Part("L2", "Valve", "V50"),
                Part("L1", "Pipe", "DN50", "500"),
            };
            var bolts = new List<ceBoltSet> { new ceBoltSet { LineNumberTag = "L2", Spec = "M16×90", studNumber = 16, nutNumber = 32 }, new ceBoltSet { LineNumberTag = "", Spec = "M12×70" } };

            // L2 needs two rows because it has two pipe sizes, so with L1's one row the total is
            // 3; the rows come out as L1, L2 and then L2's second row with an empty line tag.
            DataTable table = ceReadTable.readTable(parts, bolts, out int total);

            Assert.Equal(3, total);
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal(new[] { "L1", "L2", "" }, new[] { table.Rows[0]["管段号"].ToString(), table.Rows[1]["管段号"].ToString(), table.Rows[2]["管段号"].ToString() });
            Assert.Equal("DN100", table.Rows[1]["管子名称"]);
            // 1500 + 2000 = 3500 of DN100 shows as 3.5, and the two V50 valves count as 2.
            Assert.Equal("3.5", table.Rows[1]["管子数量"]);
            Assert.Equal("DN80", table.Rows[2]["管子名称"]);
            Assert.Equal("2", table.Rows[1]["阀门数量"]);
            Assert.Equal("M16×90", table.Rows[1]["螺柱规格"]);
            Assert.Equal("32", table.Rows[1]["螺母个数"]);
            // L1 has no bolt set, and the set with an empty tag is not placed on L2's untagged
            // second row either.
            Assert.Equal("", table.Rows[0]["螺柱规格"].ToString());
            Assert.Equal("", table.Rows[2]["螺柱规格"].ToString());
        }

        [Fact]
        public void FlangesAndFittingsPastThePipesKeepTheirRows()
        {
            var parts = new List<ceP3DTable>
            {
                Part("L1", "Pipe", "DN100", "1000"),
                Part("L1", "Flange", "WN100"),
                Part("L1", "Flange", "WN80"),
                Part("L1", "Flange", "WN50"),
                Part("L1", "Elbow", "E100"),
                Part("L1", "PipeBend", "B80"),
                Part("L1", "Tee", "T50"),
                Part("L1", "Tee", "T25"),
            };

            DataTable table = ceReadTable.readTable(parts, new List<ceBoltSet>(), out int total);

            // Three flanges and the fittings outgrow the one pipe row and need four rows: each
            // flange gets its own row, and the fittings are shared between the two fitting
            // columns.
            Assert.Equal(4, total);
            Assert.Equal(new[] { "WN100", "WN80", "WN50", "" }, table.Rows.Cast<DataRow>().Select(row => row["法兰名称"].ToString()));
            Assert.Equal(new[] { "E100", "", "T50", "" }, table.Rows.Cast<DataRow>().Select(row => row["管件1名称"].ToString()));
            Assert.Equal(new[] { "", "B80", "", "T25" }, table.Rows.Cast<DataRow>().Select(row => row["管件2名称"].ToString()));
        }

        [Fact]
        public void PipeLengthsAreSummedBeforeRounding()
        {
            var parts = new List<ceP3DTable> { Part("L1", "Pipe", "DN100", "1250"), Part("L1", "Pipe", "DN100", "1250"), Part("L1", "Pipe", "DN100", "1250") };

            DataTable table = ceReadTable.readTable(parts, new List<ceBoltSet>(), out int total);

            // 3 × 1250 = 3750 gives 3.8; rounding each 1.25 first would give 3.6 or 3.9 instead.
            Assert.Equal("3.8", table.Rows[0]["管子数量"]);
        }
    }
}
