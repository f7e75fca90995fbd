// Does the CAD host's part with the stand-in from stubs/: loads an entry class of the add-in,
// runs its macro, enters the parameters and picks the shapes given, and prints the lines drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace Example
{
    public static class Program
    {
        public const string MacroName = "中心マークの記入";

        public static void Main(string[] args)
        {
            // Four arguments are the minimum: entry class, mode, value and linetype index. Shapes
            // are optional, so with exactly four arguments nothing is picked and only the closing
            // lines print.
            if (args.Length < 4)
            {
                Console.WriteLine("usage: Example.exe <AppAddIn|RootProCADApplication> <length|rate> <value> <linetype index> <shape>...");
                return;
            }
            // The macro name and the linetype names are non-ASCII, so output is set to UTF-8;
            // passing false leaves out the byte order mark.
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            Document document = new Document();
            CommandManager commandManager = new CommandManager();
            // The same document and command manager handed to the add-in here are read back later
            // to find the lines it drew.
            ApplicationEntryPoint entry = Load(args[0], document, commandManager);

            commandManager.RunMacro(MacroName);
            // The command is taken from RunningCommand right after the macro runs, so the macro is
            // expected to leave a command running.
            Command command = commandManager.RunningCommand;
            // Any mode other than "rate" gives index 0, not only "length". For example, "rate 0.1
            // 1" sets the rate item to 0.1 and selects list item 1.
            Enter(command, args[1] == "rate" ? 1 : 0, Number(args[2]), int.Parse(args[3]));
            // Each remaining argument is a shape written as kind:numbers, such as "circle:3,4,10".
            foreach (string arg in args.Skip(4))
            {
                // Pick works on this same command object even after it reruns the macro, which
                // relies on the rerun making that object the running command again.
                List<LineShape> lines = Pick(commandManager, command, document, ParseShape(arg));
                Console.WriteLine(arg + (lines == null ? ": refused" : ""));
                // A refused pick gives null, so the empty fallback makes it print no lines.
                foreach (LineShape line in lines ?? new List<LineShape>())
                {
                    Console.WriteLine("  line ({0}, {1}) - ({2}, {3}) {4}", Text(line.StartPoint.X), Text(line.StartPoint.Y),
                        Text(line.EndPoint.X), Text(line.EndPoint.Y), line.Linetype.Name);
                }
                // Printed after each pick, this shows whether the add-in ended the command. If it
                // did, the next Pick starts it again through the macro.
                Console.WriteLine("  command running: " + (commandManager.RunningCommand != null ? "yes" : "no"));
            }

            // EndCommand does nothing when no command is running. After Stop, the last two lines
            // list whatever the add-in left registered.
            commandManager.EndCommand();
            entry.Stop();
            Console.WriteLine("macros: " + string.Join(", ", commandManager.Macros.Keys));
            Console.WriteLine("commands: " + string.Join(", ", commandManager.Commands.Keys));
        }

        /// <summary>Loads an entry class from the add-in assembly and starts it, as the host does.</summary>
        public static ApplicationEntryPoint Load(string entryClass, Document document, CommandManager commandManager)
        {
            // Passing true makes an unknown class or assembly throw instead of returning null. The
            // cast throws when the class does not derive from ApplicationEntryPoint.
            ApplicationEntryPoint entry = (ApplicationEntryPoint)Activator.CreateInstance(
                Type.GetType("RCAddInCenterMarkCS." + entryClass + ", RCAddInCenterMarkCS", true));
            entry.Start(document, commandManager);
            return entry;
        }

        /// <summary>Enters the length (lengthIndex 0) or rate (1) and chooses the linetype list item.</summary>
        public static void Enter(Command command, int lengthIndex, double value, int linetype)
        {
            CommandParameterGroup group = command.ParameterGroups[1];
            group.CurrentIndex = lengthIndex;
            ((DoubleParameterItem)group.Items[lengthIndex]).Value = value;
            ((ListParameterItem)command.ParameterGroups[2].Items[0]).SelectedIndex = linetype;
        }

        /// <summary>Picks a shape, running the macro again where the command has ended;
        /// returns the lines drawn, or null where the pick is refused.</summary>
        public static List<LineShape> Pick(CommandManager commandManager, Command command, Document document, Shape shape)
        {
            if (commandManager.RunningCommand == null) commandManager.RunMacro(MacroName);
            // The count before the pick marks where new shapes begin. For example, with 5 shapes
            // before and 2 added, Skip(5) yields just those 2.
            int drawn = document.CurrentDrawing.Shapes.Count;
            if (!((ShapeParameterItem)command.ParameterGroups[0].Items[0]).Pick(shape)) return null;
            // A pick that is accepted but draws nothing gives an empty list, not null. Every shape
            // added is assumed to be a line, since Cast throws otherwise.
            return document.CurrentDrawing.Shapes.Skip(drawn).Cast<LineShape>().ToList();
        }

        private static Shape ParseShape(string arg)
        {
            string[] parts = arg.Split(':');
            // An argument without ':' or with too few numbers for its kind throws
            // IndexOutOfRangeException.
            double[] v = parts[1].Split(',').Select(Number).ToArray();
            switch (parts[0])
            {
                case "circle": return new CircleShapeClass { Center = new Point2d(v[0], v[1]), Radius = v[2] };
                // An arc is read only as centre and radius; no angles are set.
                case "arc": return new ArcShapeClass { Center = new Point2d(v[0], v[1]), Radius = v[2] };
                // The numbers are centre x, centre y, major radius, minor radius and rotation
                // angle, for example "ellipse:3,3,20,10,90".
                case "ellipse": return new EllipseShapeClass { Center = new Point2d(v[0], v[1]), MajorRadius = v[2], MinorRadius = v[3], RotationAngle = v[4] };
                case "ellipsearc": return new EllipseArcShapeClass { Center = new Point2d(v[0], v[1]), MajorRadius = v[2], MinorRadius = v[3], RotationAngle = v[4] };
                case "line": return new LineShapeClass { StartPoint = new Point2d(v[0], v[1]), EndPoint = new Point2d(v[2], v[3]) };
                default: throw new ArgumentException("unknown shape: " + arg);
            }
        }

        private static double Number(string text)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the machine's
            // locale.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string Text(double value)
        {
            // Rounding to three places hides floating error from rotation, and "0.###" drops
            // trailing zeros. For example, 3.0000000001 prints as "3" and 2.12345 as "2.123".
            return Math.Round(value, 3).ToString("0.###", CultureInfo.InvariantCulture);
        }
    }
}
