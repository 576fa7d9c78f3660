// Stand-in for the CAD host's API: the open drawings, of which the host part makes one active.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        public Document(Database database, Editor editor)
        {
            Database = database;
            Editor = editor;
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}
