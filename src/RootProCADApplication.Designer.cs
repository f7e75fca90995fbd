namespace RCAddInCenterMarkCS
{
    using RootPro.RootProCAD;
    using RootPro.RootProCAD.Command;
    using System;

    /// <summary>
    /// アプリケーションのエントリポイント。アプリケーションはこのクラスから実行を開始されます。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Applications.ProgrammingModel.dll", "9.0.0.0")]
    public sealed class RootProCADApplication : RootPro.RootProCAD.ApplicationEntryPoint, Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint
    {
        /// <summary>
        /// アプリケーションの開始直後に発生します。
        /// </summary>
        public event System.EventHandler Startup
        {
            add
            {
                this.@__Startup += value;
            }
            remove
            {
                this.@__Startup -= value;
            }
        }
        private System.EventHandler @__Startup;
        /// <summary>
        /// アプリケーションのシャットダウンが開始される直前に発生します。
        /// </summary>
        public event System.EventHandler Shutdown
        {
            add
            {
                this.@__Shutdown += value;
            }
            remove
            {
                this.@__Shutdown -= value;
            }
        }
        private System.EventHandler @__Shutdown;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void OnStartup()
        {
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            base.FinishInitialization();
            this.OnStartup();
            this.InternalStartup();
            System.EventHandler @__StartupHandler = this.@__Startup;
            if ((@__StartupHandler != null))
            {
                @__StartupHandler(this, System.EventArgs.Empty);
            }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void OnShutdown()
        {
            System.EventHandler @__ShutdownHandler = this.@__Shutdown;
                if ((@__ShutdownHandler != null))
                {
                    @__ShutdownHandler(this, System.EventArgs.Empty);
                }
            base.OnShutdown();
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override string PrimaryCookie
        {
            get
            {
                return "RootProCADApplication";
            }
        }
        /// <summary>
        /// アプリケーションのエントリポイントがアクセスされたときに実行されます。
        /// </summary>
        private void RootProCADApplication_Startup(object sender, EventArgs e)
        {
            CommandManager.AddMacroCommand("中心マークの記入", new MacroCommandCallback(MacroCommand));
            Command command = CommandManager.AddCommand(this.CenterMarkCommandName, "中心マークの記入");
            AddParameters(command);
            command.Begin += new CommandBeginEventHandler(command_Begin);
            command.End += new EventHandler(command_End);
        }
        /// <summary>
        /// アプリケーションが終了させられたときに実行されます。
        /// </summary>
        private void RootProCADApplication_Shutdown(object sender, EventArgs e)
        {
            CommandManager.RemoveMacroCommand(new MacroCommandCallback(MacroCommand));
            CommandManager.RemoveCommand(this.CenterMarkCommandName);
        }
        private void InternalStartup()
        {
            this.@__Startup += new System.EventHandler(this.RootProCADApplication_Startup);
            this.@__Shutdown += new System.EventHandler(this.RootProCADApplication_Shutdown);
        }
        private enum ParameterID
        {
            TargetShape = 0,
            Length = 1,
            Linetype = 2,
            Rate = 12,
        }
        private String CenterMarkCommandName = "RootPro.AddIn.CenterMarkCommand";
        // コマンドのパラメータ定義
        private void AddParameters(Command command)
        {
            // パラメータは、ユーザーインターフェースの表示される順番で登録する


            // 図形
            CommandParameterGroup g = command.ParameterGroups.Add(ParameterItemType.ShapeParameterItem, (int)ParameterID.TargetShape, "図形");
            // 必須なパラメータ項目は、ParameterGroup.Items に存在する。
            ShapeParameterItem targetShape = (ShapeParameterItem)command.GetParameterItemByID((int)ParameterID.TargetShape);
            targetShape.ShapeTypeFilter = ShapeTypeFilters.Circle | ShapeTypeFilters.Arc | ShapeTypeFilters.Ellipse | ShapeTypeFilters.EllipseArc;
            targetShape.Description = "中心マーク（中心記号）を記入する円、円弧、楕円、楕円弧を指定します。";

            // 長さ
            g = command.ParameterGroups.Add(ParameterItemType.DoubleParameterItem, (int)ParameterID.Length, "長さ");
            // 必須なパラメータ項目は、ParameterGroup.Items に存在する。
            DoubleParameterItem length = (DoubleParameterItem)command.GetParameterItemByID((int)ParameterID.Length);
            length.Description = "中心マーク（中心記号）の長さを指定します。";
            length.ValueSaveMode = ParameterValueSaveMode.Normal;


            // 長さ－比率
            length = (DoubleParameterItem)g.Items.Add(ParameterItemType.DoubleParameterItem, (int)ParameterID.Rate, "比率");
            length.Description = "中心マーク（中心記号）の長さを、図形の直径（短径）との比率で指定します。";
            length.ValueSaveMode = ParameterValueSaveMode.Normal;


            // 線種
            g = command.ParameterGroups.Add(ParameterItemType.ListParameterItem, (int)ParameterID.Linetype, "線種");
            // 必須なパラメータ項目は、ParameterGroup.Items に存在する。
            ListParameterItem linetype = (ListParameterItem)command.GetParameterItemByID((int)ParameterID.Linetype);
            linetype.Items = new string[] {"補助線（一点鎖線）","カレントレイヤの線種"};
            linetype.SelectedIndex = 0;
            linetype.Description = "中心マーク（中心記号）の線種を指定します。";
            linetype.ValueSaveMode = ParameterValueSaveMode.Normal;
        }

        ///<summary>マクロコマンドの入口</summary>
        private void MacroCommand()
        {
            CommandManager.ExecuteCommand(this.CenterMarkCommandName);
        }

        #region コマンド
        private void command_Begin(object sender, CommandBeginEventArgs e)
        {
            Command command = (Command)sender;
            command.ParameterChanged += new CommandParameterChangedEventHandler(command_ParameterChanged);
        }

        private void command_End(object sender, EventArgs e)
        {
            Command command = (Command)sender;
            command.ParameterChanged -= new CommandParameterChangedEventHandler(command_ParameterChanged);
        }

        private void command_ParameterChanged(object sender, CommandParameterChangedEventArgs e)
        {
            Command command = (Command)sender;
            CommandParameterGroup grp = null;
            Shape shape = null;
            DoubleParameterItem length;
            ListParameterItem linetypeItem;
            LinetypeItem linetype = null;

            ShapeParameterItem targetShape = (ShapeParameterItem)command.GetParameterItemByID((int)ParameterID.TargetShape);
            if (targetShape.IsEmpty) return;
            shape = targetShape.Shape.Shape;


            grp = command.ParameterGroups[(int)ParameterID.Length];
            length = (DoubleParameterItem)grp.Items[grp.CurrentIndex];
            if (length.IsEmpty) return;
            linetypeItem = (ListParameterItem)command.GetParameterItemByID((int)ParameterID.Linetype);
            if (linetypeItem.IsEmpty) return;
            Document doc = this.ActiveDocument;
            linetype = doc.Linetypes.LayerLinetype;
            
            if (linetypeItem.SelectedIndex == 0)
            {
                linetype = doc.Linetypes[doc.Linetypes.IndexOfName("一点鎖線")];
            }

            double len = length.Value;
            if (len <= 0.0)
                return;


            RootPro.RootProCAD.Geometry.Point2d center = Geometry.CreatePoint(0.0, 0.0);
            double majorRadius = 10.0, minorRadius = 10.0, rotAngle = 0.0;

            Type shapeType = shape.GetType();
            if (shapeType.Name == "CircleShapeClass")
            {
                CircleShape s = (CircleShape)shape;
                majorRadius = s.Radius;
                minorRadius = majorRadius;
                center = s.Center;
            }
            else if (shapeType.Name == "ArcShapeClass")
            {
                ArcShape s = (ArcShape)shape;
                majorRadius = s.Radius;
                minorRadius = majorRadius;
                center = s.Center;
            }
            else if (shapeType.Name == "EllipseShapeClass")
            {
                EllipseShape s = (EllipseShape)shape;
                majorRadius = s.MajorRadius;
                minorRadius = s.MinorRadius;
                center = s.Center;
                rotAngle = s.RotationAngle;
            }
            else if (shapeType.Name == "EllipseArcShapeClass")
            {
                EllipseArcShape s = (EllipseArcShape)shape;
                majorRadius = s.MajorRadius;
                minorRadius = s.MinorRadius;
                center = s.Center;
                rotAngle = s.RotationAngle;
            }

            double hori, vert;
            if (grp.CurrentIndex == 0)
            {
                hori = len;
                vert = len;
            }
            else
            {
                hori = len * majorRadius * 2.0;
                vert = len * minorRadius * 2.0;
            }
            Drawing drawing = doc.CurrentDrawing;
            doc.UndoManager.BeginUndoUnit();

            RootPro.RootProCAD.Geometry.Point2d start = Geometry.CreatePoint(center.X - hori / 2.0, center.Y);
            RootPro.RootProCAD.Geometry.Point2d end = Geometry.CreatePoint(center.X + hori / 2.0, center.Y);
            LineShape lineHori = drawing.Shapes.AddLine(start, end);
            lineHori.Rotate(center, rotAngle);

            start = Geometry.CreatePoint(center.X, center.Y - vert / 2.0);
            end = Geometry.CreatePoint(center.X, center.Y + vert / 2.0);
            LineShape lineVert = drawing.Shapes.AddLine(start, end);
            lineVert.Rotate(center, rotAngle);

            lineHori.Linetype = linetype;
            lineVert.Linetype = linetype;

            // コマンドの入力図形を初期化しておく
            command.ParameterChanged -= new RootPro.RootProCAD.Command.CommandParameterChangedEventHandler(command_ParameterChanged);
            targetShape.SetEmpty();
            command.ParameterChanged += new RootPro.RootProCAD.Command.CommandParameterChangedEventHandler(command_ParameterChanged);

            doc.UndoManager.EndUndoUnit();

            // コマンドを終了する
            e.CommandState = CommandState.Finished;
            return;
        }

        #endregion
    }
}
