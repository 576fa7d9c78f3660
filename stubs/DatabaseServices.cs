// Stand-in for the CAD host's API: a drawing database held in memory. Objects are always open for
// write, transactions keep what they are given, and merging, borders, styles and layout draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct ObjectId
    {
        internal ObjectId(DBObject target)
        {
            Target = target;
        }

        internal DBObject Target { get; }

        public static ObjectId Null => new ObjectId();
    }

    public enum OpenMode
    {
        ForRead,
        ForWrite
    }

    public enum LineWeight
    {
        LineWeight050 = 50
    }

    public enum CellAlignment
    {
        MiddleCenter
    }

    public class DBObject
    {
        public ObjectId ObjectId { get; private set; }

        internal ObjectId Register()
        {
            ObjectId = new ObjectId(this);
            return ObjectId;
        }

        public void UpgradeOpen()
        {
        }

        public void DowngradeOpen()
        {
        }
    }

    public class Entity : DBObject
    {
        /// <summary>
        /// Does nothing here; in AutoCAD it gives the entity the drawing's current settings, such
        /// as layer, colour and linetype.
        /// </summary>
        public void SetDatabaseDefaults()
        {
        }
    }

    public class Database
    {
        public Database()
        {
            // A default AutoCAD drawing also holds paper space, a Standard text style and a
            // Standard table style; this stub starts with model space alone and empty style
            // tables.
            BlockTable blockTable = new BlockTable();
            blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            BlockTableId = blockTable.Register();
            TextStyleTableId = new TextStyleTable().Register();
            TableStyleDictionaryId = new DBDictionary().Register();
        }

        public ObjectId BlockTableId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId TableStyleDictionaryId { get; }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction()
        {
            return new Transaction();
        }
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            // A null id, such as ObjectId.Null, gives null here, where AutoCAD throws.
            return id.Target;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
        }

        public void Dispose()
        {
        }
    }

    public abstract class SymbolTable : DBObject
    {
        private readonly Dictionary<string, ObjectId> records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public ObjectId this[string name] => records[name];

        public bool Has(string name)
        {
            return records.ContainsKey(name);
        }

        public ObjectId Add(SymbolTableRecord record)
        {
            records.Add(record.Name, record.Register());
            return record.ObjectId;
        }
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class BlockTable : SymbolTable
    {
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";

        private readonly List<ObjectId> entities = new List<ObjectId>();

        /// <summary>
        /// Gives the entity an id without AutoCAD's checks: an entity already in a drawing is
        /// appended again here instead of being refused.
        /// </summary>
        public ObjectId AppendEntity(Entity entity)
        {
            entities.Add(entity.Register());
            return entity.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TextStyleTable : SymbolTable
    {
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; }
        public string BigFontFileName { get; set; }
        public double XScale { get; set; }
    }

    public class DBDictionary : DBObject
    {
        private readonly Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public bool Contains(string key)
        {
            return entries.ContainsKey(key);
        }

        public ObjectId GetAt(string key)
        {
            return entries[key];
        }

        public ObjectId SetAt(string key, DBObject value)
        {
            entries[key] = value.Register();
            return value.ObjectId;
        }
    }

    /// <summary>
    /// Its text settings would only change how tables are drawn, so they are taken and not kept.
    /// </summary>
    public class TableStyle : DBObject
    {
        public double VerticalCellMargin { get; set; }

        public void TextStyle(string textStyleName)
        {
        }

        public void SetTextHeight(double height, int rowTypes)
        {
        }

        public void SetTextStyle(ObjectId textStyleId, int rowTypes)
        {
        }

        public void SetAlignment(CellAlignment alignment, int rowTypes)
        {
        }
    }

    public class Polyline : Entity
    {
        private readonly List<Point2d> vertices = new List<Point2d>();

        public bool Closed { get; set; }
        public int NumberOfVertices => vertices.Count;

        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            // Only the point is kept: bulge and widths are dropped, while AutoCAD stores them with
            // each vertex.
            vertices.Insert(index, point);
        }

        public Point2d GetPoint2dAt(int index)
        {
            return vertices[index];
        }
    }

    public class Table : Entity
    {
        private Row[] rows = new Row[0];
        private Column[] columns = new Column[0];

        public ObjectId TableStyle { get; set; }
        public Point3d Position { get; set; }
        public IReadOnlyList<Row> Rows => rows;
        public IReadOnlyList<Column> Columns => columns;
        public Cell[,] Cells { get; private set; } = new Cell[0, 0];

        public void SetSize(int numRows, int numColumns)
        {
            rows = new Row[numRows];
            columns = new Column[numColumns];
            Cells = new Cell[numRows, numColumns];
            for (int r = 0; r < numRows; r++)
            {
                rows[r] = new Row();
                for (int c = 0; c < numColumns; c++)
                    Cells[r, c] = new Cell();
            }
            for (int c = 0; c < numColumns; c++)
                columns[c] = new Column();
        }

        public void SetRowHeight(double height)
        {
            foreach (Row row in rows)
                row.Height = height;
        }

        public void SetColumnWidth(double width)
        {
            foreach (Column column in columns)
                column.Width = width;
        }

        public void MergeCells(CellRange range)
        {
        }

        public void GenerateLayout()
        {
        }
    }

    public class Row
    {
        public double Height { get; set; }
        public double TextHeight { get; set; }
        public string Style { get; set; }
        public Borders Borders { get; } = new Borders();
    }

    public class Column
    {
        public double Width { get; set; }
        public Borders Borders { get; } = new Borders();
    }

    public class Cell
    {
        public string TextString { get; set; }
        public double TextHeight { get; set; }
    }

    public class Borders
    {
        public GridProperties Top { get; } = new GridProperties();
        public GridProperties Bottom { get; } = new GridProperties();
        public GridProperties Left { get; } = new GridProperties();
        public GridProperties Right { get; } = new GridProperties();
    }

    public class GridProperties
    {
        public LineWeight LineWeight { get; set; }
    }

    public class CellRange
    {
        private CellRange()
        {
        }

        public static CellRange Create(Table table, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            return new CellRange();
        }
    }
}
