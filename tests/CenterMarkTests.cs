/*
 * Tests both entry classes on the same xUnit theories, checking what is registered at start, the
 * lines drawn for each shape kind in length and rate mode, the linetype used, the undo unit,
 * whether the command keeps running, and what shutdown removes. xUnit creates a new class instance
 * for each case, so every case gets its own fresh Document and CommandManager from the field
 * initialisers, and no shapes or registrations carry over. Start has to run first in each test: it
 * sets entry, which the shutdown test stops, and returns the command the macro left running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;
using Xunit;

namespace Tests
{
    // Each test loads an entry class into the stand-in host through the example's host part, and works it as a user would.
    public class CenterMarkTests
    {
        private readonly Document document = new Document();
        private readonly CommandManager commandManager = new CommandManager();
        private ApplicationEntryPoint entry;

        private Command Start(string entryClass)
        {
            entry = Program.Load(entryClass, document, commandManager);
            commandManager.RunMacro(Program.MacroName);
            return commandManager.RunningCommand;
        }

        /// <summary>
        /// Parameters are entered before the pick, so the values are already in place when the
        /// pick's change event reaches the add-in.
        /// </summary>
        private List<LineShape> Mark(Command command, int lengthIndex, double value, int linetype, Shape shape)
        {
            Program.Enter(command, lengthIndex, value, linetype);
            return Program.Pick(commandManager, command, document, shape);
        }

        /// <summary>
        /// Each coordinate is rounded to 9 places so that floating error from rotation, such as cos
        /// 90° being about 6e-17, does not break exact equality. Start and end are compared in
        /// order, so a line's direction matters.
        /// </summary>
        private static void AssertLine(LineShape line, double x1, double y1, double x2, double y2)
        {
            Assert.Equal(new[] { x1, y1, x2, y2 },
                new[] { line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y }.Select(v => Math.Round(v, 9)));
        }

        [Theory]
        [InlineData("AppAddIn")]
        [InlineData("RootProCADApplication")]
        public void StartRegistersTheMacroAndTheCommandWithItsParameters(string entryClass)
        {
            Command command = Start(entryClass);

            Assert.Same(command, commandManager.Commands["RootPro.AddIn.CenterMarkCommand"]);
            Assert.Equal(ShapeTypeFilters.Circle | ShapeTypeFilters.Arc | ShapeTypeFilters.Ellipse | ShapeTypeFilters.EllipseArc,
                ((ShapeParameterItem)command.GetParameterItemByID(0)).ShapeTypeFilter);
            Assert.Equal(new[] { "長さ", "比率" }, command.ParameterGroups[1].Items.Select(item => item.Name));
            ListParameterItem linetype = (ListParameterItem)command.GetParameterItemByID(2);
            Assert.False(linetype.IsEmpty);
            Assert.Equal(0, linetype.SelectedIndex);
        }

        [Theory]
        [InlineData("AppAddIn", true)]
        [InlineData("RootProCADApplication", false)]
        public void ACircleWithALengthGetsTwoCrossingLinesInTheDashDotLinetype(string entryClass, bool runsOn)
        {
            Command command = Start(entryClass);

            // In length mode, 6 puts 3 on each side of the centre (3, 4) and the radius of 10
            // plays no part. List index 0 is expected to give the document's second linetype.
            List<LineShape> lines = Mark(command, 0, 6.0, 0, new CircleShapeClass { Center = new Point2d(3.0, 4.0), Radius = 10.0 });

            Assert.Equal(2, lines.Count);
            AssertLine(lines[0], 0.0, 4.0, 6.0, 4.0);
            AssertLine(lines[1], 3.0, 1.0, 3.0, 7.0);
            Assert.All(lines, line => Assert.Equal("一点鎖線", line.Linetype.Name));
            // Single also checks that the mark made exactly one undo unit and that entering
            // parameters made none.
            Assert.Equal(lines.Cast<Shape>(), document.UndoManager.Units.Single());
            // After Pick clears IsEmpty, only SetEmpty sets it again, so this shows the add-in
            // cleared the pick after drawing.
            Assert.True(((ShapeParameterItem)command.GetParameterItemByID(0)).IsEmpty);
            Assert.Equal(runsOn, commandManager.RunningCommand == command);
        }

        [Theory]
        [InlineData("AppAddIn")]
        [InlineData("RootProCADApplication")]
        public void EachShapeKindWithARateGetsItsTurnedMarkInTheLayersLinetype(string entryClass)
        {
            Command command = Start(entryClass);
            // In rate mode, 0.1 times the radius gives the half-length. For the circle, 0.1 × 10 =
            // 1 about (1, 1), so the line runs from (0, 1) to (2, 1). For the ellipse, the
            // half-lengths are 0.1 × 20 = 2 along the major axis and 1 along the minor; turned 90°
            // about (3, 3), the point (1, 3) becomes (3, 1) and (3, 2) becomes (4, 3).
            var cases = new (Shape Shape, double[] Horizontal, double[] Vertical)[]
            {
                (new CircleShapeClass { Center = new Point2d(1.0, 1.0), Radius = 10.0 }, new[] { 0.0, 1.0, 2.0, 1.0 }, new[] { 1.0, 0.0, 1.0, 2.0 }),
                (new ArcShapeClass { Center = new Point2d(2.0, 2.0), Radius = 10.0 }, new[] { 1.0, 2.0, 3.0, 2.0 }, new[] { 2.0, 1.0, 2.0, 3.0 }),
                (new EllipseShapeClass { Center = new Point2d(3.0, 3.0), MajorRadius = 20.0, MinorRadius = 10.0, RotationAngle = 90.0 },
                    new[] { 3.0, 1.0, 3.0, 5.0 }, new[] { 4.0, 3.0, 2.0, 3.0 }),
                (new EllipseArcShapeClass { Center = new Point2d(4.0, 4.0), MajorRadius = 20.0, MinorRadius = 10.0, RotationAngle = 90.0 },
                    new[] { 4.0, 2.0, 4.0, 6.0 }, new[] { 5.0, 4.0, 3.0, 4.0 }),
            };

            foreach (var c in cases)
            {
                // All four cases share one command. Where the command ends after each mark, Pick
                // starts it again through the macro.
                List<LineShape> lines = Mark(command, 1, 0.1, 1, c.Shape);

                Assert.Equal(2, lines.Count);
                AssertLine(lines[0], c.Horizontal[0], c.Horizontal[1], c.Horizontal[2], c.Horizontal[3]);
                AssertLine(lines[1], c.Vertical[0], c.Vertical[1], c.Vertical[2], c.Vertical[3]);
                // List index 1 is expected to give the layer's linetype object itself, which is
                // the document's first linetype.
                Assert.All(lines, line => Assert.Same(document.Linetypes.LayerLinetype, line.Linetype));
            }
        }

        [Theory]
        [InlineData("AppAddIn")]
        [InlineData("RootProCADApplication")]
        public void NothingIsDrawnUntilAPositiveLengthIsEntered(string entryClass)
        {
            Command command = Start(entryClass);
            DoubleParameterItem length = (DoubleParameterItem)command.GetParameterItemByID(1);
            ShapeCollection shapes = document.CurrentDrawing.Shapes;

            // The circle passes the filter, so the pick is accepted, but with no length entered it
            // draws nothing and gives an empty list rather than null.
            Assert.Empty(Program.Pick(commandManager, command, document, new CircleShapeClass { Center = new Point2d(0.0, 0.0), Radius = 5.0 }));
            length.Value = 0.0;
            Assert.Empty(shapes);
            // Once a shape is picked, entering a positive length draws the mark at once, with no
            // further pick.
            length.Value = 2.0;
            Assert.Equal(2, shapes.Count);
        }

        [Theory]
        [InlineData("AppAddIn")]
        [InlineData("RootProCADApplication")]
        public void ShutdownRemovesTheMacroAndTheCommand(string entryClass)
        {
            Start(entryClass);

            // Stop is expected to remove both the macro and the command the add-in registered.
            entry.Stop();

            Assert.Empty(commandManager.Macros);
            Assert.Empty(commandManager.Commands);
        }
    }
}
