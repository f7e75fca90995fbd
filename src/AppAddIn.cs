/*
 * A RootProCAD add-in that draws a center mark: two crossing lines at the center of a picked
 * circle, arc, ellipse or elliptical arc. On startup it registers a macro command and a mouse
 * command, and gives the mouse command its shape, length and linetype parameters. The macro only
 * starts the mouse command, and shutdown removes both. While the mouse command runs, command_Begin
 * attaches command_ParameterChanged and command_End detaches it. Each parameter input is checked
 * and, once all parameters are filled, both lines are drawn inside one undo unit and the shape is
 * cleared for the next pick.
 */
using System;
using System.AddIn;
using System.ComponentModel;
using System.Diagnostics;
using RootPro.RootProCAD;
using RootPro.RootProCAD.Command;
using RootPro.RootProCAD.Geometry;

namespace RCAddInCenterMarkCS
{
    [AddIn("AppAddIn", Version = "1.0", Publisher = "", Description = "")]
    public sealed class AppAddIn : ApplicationEntryPoint
    {
        /// <summary>
        /// Registration, removal and MacroCommand all look the command up by this same string, so
        /// changing it in one place alone would break the other lookups.
        /// </summary>
        private string CenterMarkCommandName = "RootPro.AddIn.CenterMarkCommand";

        /// <summary>
        /// Called through the Startup event, so this runs only after InternalStartup has subscribed
        /// it. Parameters are added before Begin and End are hooked, so the command is complete
        /// before it can start.
        /// </summary>
        private void AppAddIn_Startup(object sender, EventArgs e)
        {
            // AddInからマクロ用のコマンドを登録します。
            CommandManager.AddMacroCommand("中心マークの記入",
                new MacroCommandCallback(this.MacroCommand));

            // AddInからマウス操作のコマンドを登録します。
            Command command = CommandManager.AddCommand(this.CenterMarkCommandName, "中心マークの記入");
            this.AddParameters(command);
            command.Begin += new CommandBeginEventHandler(this.command_Begin);
            command.End += new EventHandler(this.command_End);
        }

        /// <summary>
        /// A new delegate for the same instance method removes the registered one, because delegate
        /// equality compares target and method.
        /// </summary>
        private void AppAddIn_Shutdown(object sender, EventArgs e)
        {
            // マクロ用コマンド、マウス操作のコマンドを削除します。
            CommandManager.RemoveMacroCommand(new MacroCommandCallback(this.MacroCommand));
            CommandManager.RemoveCommand(this.CenterMarkCommandName);
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>
        /// FinishInitialization calls this just before raising Startup; without it, neither
        /// registration nor removal would ever run.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new EventHandler(this.AppAddIn_Startup);
            this.Shutdown += new EventHandler(this.AppAddIn_Shutdown);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        private void OnStartup()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        protected override void FinishInitialization()
        {
            // The order is base initialization, then the empty OnStartup hook, then subscription,
            // then raising Startup.
            base.FinishInitialization();
            this.OnStartup();
            this.InternalStartup();
            if (this.Startup != null)
            {
                this.Startup(this, EventArgs.Empty);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        protected override void OnShutdown()
        {
            // Shutdown subscribers remove both commands before the base shutdown runs.
            if (this.Shutdown != null)
            {
                this.Shutdown(this, EventArgs.Empty);
            }
            base.OnShutdown();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        protected override string PrimaryCookie
        {
            get
            {
                return "AppAddIn";
            }
        }

        public AppAddIn()
        {
        }

        /// <summary>
        /// パラメータ項目のIDです。
        /// </summary>
        private enum ParameterID
        {
            /// <summary>
            /// 中心マーク（中心記号）の直径（短径）との比率です。
            /// </summary>
            Rate = 12,
        }

        /// <summary>
        /// コマンドにパラメータを追加します。
        /// </summary>
        /// <param name="command"></param>
        private void AddParameters(Command command)
        {
            // 図形パラメータグループを追加します。
            CommandParameterGroup group = command.ParameterGroups.Add(
                ParameterItemType.Shape, 0, "図形");

            // The group's first item takes the ID passed to Add, so ID 0 fetches the shape item.
            // The filter limits picks to the four curve types that the parameter handler can read.
            ShapeParameterItem item = (ShapeParameterItem)command.GetParameterItemByID(0);
            item.ShapeTypeFilter = ShapeTypeFilters.Circle | ShapeTypeFilters.Arc |
                ShapeTypeFilters.Ellipse | ShapeTypeFilters.EllipseArc;
            item.Description = "中心マーク（中心記号）を記入する円、円弧、楕円、楕円弧を指定します。";


            // 距離パラメータグループを追加します。
            group = command.ParameterGroups.Add(ParameterItemType.Double, 1, "長さ");

            // ID 1 is item index 0 of the length group and holds an absolute length; the handler
            // treats CurrentIndex 0 as this item.
            DoubleParameterItem paramItem = (DoubleParameterItem)command.GetParameterItemByID(1);
            paramItem.Description = "中心マーク（中心記号）の長さを指定します。";
            paramItem.ValueSaveMode = ParameterValueSaveMode.Current;

            // The rate item is index 1 of the same group, so the user picks either the absolute
            // length or the ratio; its ID only needs to differ from the other IDs.
            paramItem = (DoubleParameterItem)group.Items.Add(ParameterItemType.Double, (int)ParameterID.Rate, "比率");
            paramItem.Description = "中心マーク（中心記号）の長さを、図形の直径（短径）との比率で指定します。";
            paramItem.ValueSaveMode = ParameterValueSaveMode.Current;


            // リストパラメータグループを追加します。
            command.ParameterGroups.Add(ParameterItemType.List, 2, "線種");

            // Index 0 selects the dash-dot auxiliary linetype and index 1 keeps the current
            // layer's linetype, which is how the handler reads SelectedIndex. The default is index
            // 0.
            ListParameterItem listItem = (ListParameterItem)command.GetParameterItemByID(2);
            string[] strs = { "補助線（一点鎖線）", "カレントレイヤの線種" };
            listItem.Items = strs;
            listItem.SelectedIndex = 0;
            listItem.Description = "中心マーク（中心記号）の線種を指定します。";
            listItem.ValueSaveMode = ParameterValueSaveMode.Current;
        }

        /// <summary>
        /// CommandManagerに登録したマクロコマンド用のメソッドです。
        /// </summary>
        private void MacroCommand()
        {
            // マウス操作のコマンド（中心マーク）を実行します。
            CommandManager.ExecuteCommand(this.CenterMarkCommandName);
        }

        /// <summary>
        /// 中心マーク（マウス操作のコマンド）の開始時の処理です。
        /// </summary>
        private void command_Begin(object sender, CommandBeginEventArgs e)
        {
            // The sender is the command whose Begin fired, so the handler attaches only to that
            // command's input.
            Command command = (Command)sender;
            // command_ParameterChangedメソッドを割り当てます。
            command.ParameterChanged += new CommandParameterChangedEventHandler(this.command_ParameterChanged);
        }

        /// <summary>
        /// 中心マーク（マウス操作のコマンド）の終了時の処理です。
        /// </summary>
        private void command_End(object sender, EventArgs e)
        {
            // Detaching here undoes the Begin subscription, so repeated runs do not stack
            // duplicate handlers.
            Command command = (Command)sender;
            // command_ParameterChangedメソッドの割り当てを解除します。
            command.ParameterChanged -= new CommandParameterChangedEventHandler(this.command_ParameterChanged);
        }


        #region 中心マーク（マウス操作のコマンド）

        /// <summary>
        /// パラメータの入力時の処理です。
        /// </summary>
        private void command_ParameterChanged(object sender, CommandParameterChangedEventArgs e)
        {
            // Runs on every parameter input and returns early until the shape, length and linetype
            // items are all filled. Later, the handler is detached around SetEmpty so that
            // clearing the shape cannot re-enter it.
            Command command = (Command)sender;
            // 図形パラメータを取得します。
            ShapeParameterItem shapeParamItem = (ShapeParameterItem)
                command.GetParameterItemByID(0);
            // 図形パラメータ項目が空の時は、抜けます。
            if (shapeParamItem.IsEmpty) return;

            // 図形オブジェクトを取得します。
            Shape shape = shapeParamItem.Shape.Shape;


            // 距離パラメータから値を取得します。
            CommandParameterGroup group = command.ParameterGroups[1];
            // Reads whichever item of the length group is active, absolute length or ratio; the
            // same CurrentIndex later decides how the value is used.
            DoubleParameterItem doubleItem = (DoubleParameterItem)group.Items[group.CurrentIndex];
            // 距離パラメータ項目が空の時は、抜けます。
            if (doubleItem.IsEmpty) return;

            // リストパラメータを取得します。
            ListParameterItem listItem = (ListParameterItem)command.GetParameterItemByID(2);
            // リストパラメータ項目が空の時は、抜けます。
            if (listItem.IsEmpty) return;

            // 作図時に使用する図面オブジェクトを取得します。
            Document document = this.ActiveDocument;

            // 現在の作図レイヤで使用している線種オブジェクトで初期化します。
            LinetypeItem newLinetype = document.Linetypes.LayerLinetype;
            // Only index 0 replaces the layer linetype, with the entry found by name in the
            // document's linetypes.
            if (listItem.SelectedIndex == 0)
            {
                // 線種リストで補助線（一点鎖線）が選択されている時は、
                // 補助線（一点鎖線）の線種オブジェクトにします。
                newLinetype = document.Linetypes[document.Linetypes.IndexOfName("一点鎖線")];
            }

            // 距離パラメータの中心マークの長さが0以下の時は、抜けます。
            double length = doubleItem.Value;
            // A zero or negative value draws nothing and leaves the picked shape in place.
            if (length <= 0.0) return;


            // 図形の中心点。
            Point2d center = Geometry.CreatePoint(0.0, 0.0);
            // 図形の長径。
            double majorRadius = 10.0;
            // 図形の短径。
            double minorRadius = 10.0;
            // 図形の回転角。
            double rotAngle = 0.0;


            // 図形パラメータの図形オブジェクトから情報を取得します。
            if (shape is CircleShape)
            {
                // 対象図形が円の時。
                CircleShape circleShape = (CircleShape)shape;
                // A circle has one radius, so both axes match and ratio mode gives equal arms.
                minorRadius = majorRadius = circleShape.Radius;
                center = circleShape.Center;
            }
            else if (shape is ArcShape)
            {
                // 対象図形が円弧の時。
                ArcShape arcShape = (ArcShape)shape;
                // An arc is handled like a circle; its start and end angles play no part, so the
                // mark is centered on the full circle.
                minorRadius = majorRadius = arcShape.Radius;
                center = arcShape.Center;
            }
            else if (shape is EllipseShape)
            {
                // 対象図形が楕円の時。
                EllipseShape ellipseShape = (EllipseShape)shape;
                // An ellipse supplies separate radii and a rotation. The horizontal arm follows
                // the major radius and the vertical arm the minor radius.
                majorRadius = ellipseShape.MajorRadius;
                minorRadius = ellipseShape.MinorRadius;
                center = ellipseShape.Center;
                rotAngle = ellipseShape.RotationAngle;
            }
            else if (shape is EllipseArcShape)
            {
                // 対象図形が楕円弧の時。
                EllipseArcShape ellipseArcShape = (EllipseArcShape)shape;
                majorRadius = ellipseArcShape.MajorRadius;
                minorRadius = ellipseArcShape.MinorRadius;
                center = ellipseArcShape.Center;
                rotAngle = ellipseArcShape.RotationAngle;
            }

            // 中心マーク（中心記号）の長さ。
            double crossLength;
            // 中心マーク（中心記号）の高さ。
            double crossHeight;

            // 距離パラメータから中心マーク（中心記号）の長さを求めます。
            // 距離が比率の場合は、図形の半径と比率から長さを求めます。
            if (group.CurrentIndex == 0)
            {
                // In absolute mode both arms get the entered length regardless of the shape's
                // size.
                crossLength = length;
                crossHeight = length;
            }
            else
            {
                // The ratio is applied to the diameter, hence the factor 2. For example, a ratio
                // of 1.2 on an ellipse with radii 10 and 5 gives arms of 24 and 12.
                crossLength = length * majorRadius * 2.0;
                crossHeight = length * minorRadius * 2.0;
            }


            // 描画先の作図オブジェクトを取得します。
            Drawing drawing = document.CurrentDrawing;

            // 中心線（中心記号）の長さの直線の片方の始点と終点。
            Point2d lineStart, lineEnd;
            LineShape line, verticalLine;


            // Undo操作を有効にします。
            document.UndoManager.BeginUndoUnit();

            // 水平方向の中心線（中心記号）の始点と終点の座標値を求めます。
            lineStart = Geometry.CreatePoint(center.X - crossLength / 2.0, center.Y);
            // The arm is centered on the shape's center. With center (0,0) and crossLength 24, it
            // runs from (-12,0) to (12,0).
            lineEnd = Geometry.CreatePoint(center.X + crossLength / 2.0, center.Y);
            // 始点と終点から線を作図します。
            line = drawing.Shapes.AddLine(lineStart, lineEnd);
            // Rotating about the center by the ellipse angle aligns this arm with the major axis;
            // for circles and arcs the angle stays 0.
            line.Rotate(center, rotAngle);

            // 鉛直方向の中心線（中心記号）の始点と終点の座標値を求めます。
            lineStart = Geometry.CreatePoint(center.X, center.Y - crossHeight / 2.0);
            // Built upright before rotation, so after the same rotation it lies along the minor
            // axis.
            lineEnd = Geometry.CreatePoint(center.X, center.Y + crossHeight / 2.0);
            // 始点と終点から線を作図します。
            verticalLine = drawing.Shapes.AddLine(lineStart, lineEnd);
            verticalLine.Rotate(center, rotAngle);

            // The linetype is set inside the open undo unit, so one undo removes both lines
            // together with their linetype.
            line.Linetype = newLinetype;
            verticalLine.Linetype = newLinetype;


            // command_ParameterChangedメソッドの割り当てを解除します。
            command.ParameterChanged -= new CommandParameterChangedEventHandler(this.command_ParameterChanged);
            // 図形パラメータ項目の図形オブジェクトをクリアします。
            shapeParamItem.SetEmpty();
            // command_ParameterChangedメソッドを割り当てます。
            command.ParameterChanged += new CommandParameterChangedEventHandler(this.command_ParameterChanged);

            // Undo操作を無効にします。
            document.UndoManager.EndUndoUnit();


            // コマンドステートをCommandStateObjectSelectにします。
            e.CommandState = CommandState.ObjectSelect;
        }

        #endregion
    }
}
