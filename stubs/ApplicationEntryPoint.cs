// A stand-in for the CAD host's add-in API: the entry point that the host loads, and its document.
using System.Collections.Generic;
using System.Linq;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace RootPro.RootProCAD
{
    public delegate void MacroCommandCallback();

    public abstract class ApplicationEntryPoint
    {
        public Document ActiveDocument { get; private set; }
        public CommandManager CommandManager { get; private set; }
        public GeometryFactory Geometry { get; } = new GeometryFactory();

        protected abstract string PrimaryCookie { get; }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnShutdown()
        {
        }

        /// <summary>The host loads the entry point: hands it its document and command manager.</summary>
        public void Start(Document document, CommandManager commandManager)
        {
            ActiveDocument = document;
            CommandManager = commandManager;
            FinishInitialization();
        }

        /// <summary>The host shuts the entry point down.</summary>
        public void Stop()
        {
            OnShutdown();
        }
    }

    public class Document
    {
        public Document()
        {
            UndoManager = new UndoManager(CurrentDrawing.Shapes);
        }

        /// <summary>
        /// Every document in this stub gets these two fixed linetypes, the first always the
        /// layer's; a host document's linetypes are its own.
        /// </summary>
        public LinetypeCollection Linetypes { get; } = new LinetypeCollection("実線", "一点鎖線");
        public Drawing CurrentDrawing { get; } = new Drawing();
        public UndoManager UndoManager { get; }
    }

    public class LinetypeItem
    {
        public LinetypeItem(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class LinetypeCollection
    {
        private readonly List<LinetypeItem> items;

        /// <param name="names">The linetypes; the first is the current layer's.</param>
        public LinetypeCollection(params string[] names)
        {
            items = names.Select(name => new LinetypeItem(name)).ToList();
        }

        public LinetypeItem this[int index] => items[index];
        public LinetypeItem LayerLinetype => items[0];

        public int IndexOfName(string name)
        {
            return items.FindIndex(item => item.Name == name);
        }
    }

    public class Drawing
    {
        public ShapeCollection Shapes { get; } = new ShapeCollection();
    }

    public class ShapeCollection : List<Shape>
    {
        public LineShape AddLine(Point2d start, Point2d end)
        {
            LineShape line = new LineShapeClass { StartPoint = start, EndPoint = end };
            Add(line);
            return line;
        }
    }

    /// <summary>Groups the shapes drawn between BeginUndoUnit and EndUndoUnit into one unit.</summary>
    public class UndoManager
    {
        private readonly ShapeCollection shapes;
        private int start;

        public UndoManager(ShapeCollection shapes)
        {
            this.shapes = shapes;
        }

        public List<List<Shape>> Units { get; } = new List<List<Shape>>();

        public void BeginUndoUnit()
        {
            start = shapes.Count;
        }

        public void EndUndoUnit()
        {
            // A unit here holds only the shapes added since BeginUndoUnit; edits to or removals of
            // existing shapes, which the host's undo does cover, are not recorded.
            Units.Add(shapes.GetRange(start, shapes.Count - start));
        }
    }
}
