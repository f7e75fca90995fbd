// A stand-in for the CAD host's add-in API: macros, mouse commands and their parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RootPro.RootProCAD.Command
{
    public delegate void CommandBeginEventHandler(object sender, CommandBeginEventArgs e);
    public delegate void CommandParameterChangedEventHandler(object sender, CommandParameterChangedEventArgs e);

    public class CommandBeginEventArgs : EventArgs
    {
    }

    public enum CommandState
    {
        ObjectSelect,
        Finished,
    }

    public class CommandParameterChangedEventArgs : EventArgs
    {
        public CommandState CommandState { get; set; }
    }

    public class CommandManager
    {
        public Dictionary<string, MacroCommandCallback> Macros { get; } = new Dictionary<string, MacroCommandCallback>();
        public Dictionary<string, Command> Commands { get; } = new Dictionary<string, Command>();
        public Command RunningCommand { get; private set; }

        public void AddMacroCommand(string name, MacroCommandCallback callback)
        {
            Macros.Add(name, callback);
        }

        public void RemoveMacroCommand(MacroCommandCallback callback)
        {
            Macros.Remove(Macros.First(macro => macro.Value.Equals(callback)).Key);
        }

        /// <summary>The user runs a macro by its name.</summary>
        public void RunMacro(string name)
        {
            Macros[name]();
        }

        public Command AddCommand(string name, string caption)
        {
            Command command = new Command(this);
            Commands.Add(name, command);
            return command;
        }

        public void RemoveCommand(string name)
        {
            Commands.Remove(name);
        }

        /// <summary>Ends the running command, then starts the named one.</summary>
        public void ExecuteCommand(string name)
        {
            EndCommand();
            RunningCommand = Commands[name];
            RunningCommand.OnBegin();
        }

        /// <summary>Ends the running command, if any.</summary>
        public void EndCommand()
        {
            Command command = RunningCommand;
            RunningCommand = null;
            command?.OnEnd();
        }
    }

    public class Command
    {
        private readonly CommandManager manager;

        internal Command(CommandManager manager)
        {
            this.manager = manager;
            ParameterGroups = new CommandParameterGroupCollection(this);
        }

        public CommandParameterGroupCollection ParameterGroups { get; }

        public event CommandBeginEventHandler Begin;
        public event EventHandler End;
        public event CommandParameterChangedEventHandler ParameterChanged;

        public ParameterItem GetParameterItemByID(int id)
        {
            return ParameterGroups.SelectMany(group => group.Items).FirstOrDefault(item => item.ID == id);
        }

        internal void OnBegin()
        {
            Begin?.Invoke(this, new CommandBeginEventArgs());
        }

        internal void OnEnd()
        {
            End?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raises ParameterChanged; then ends the command when a handler has set it Finished.</summary>
        internal void OnParameterChanged()
        {
            CommandParameterChangedEventArgs e = new CommandParameterChangedEventArgs();
            ParameterChanged?.Invoke(this, e);
            if (e.CommandState == CommandState.Finished)
            {
                manager.EndCommand();
            }
        }
    }

    public class CommandParameterGroupCollection : List<CommandParameterGroup>
    {
        private readonly Command command;

        internal CommandParameterGroupCollection(Command command)
        {
            this.command = command;
        }

        /// <summary>Adds a group created with its first item.</summary>
        public CommandParameterGroup Add(ParameterItemType type, int id, string name)
        {
            CommandParameterGroup group = new CommandParameterGroup(command);
            group.Items.Add(type, id, name);
            Add(group);
            return group;
        }
    }

    public class CommandParameterGroup
    {
        internal CommandParameterGroup(Command command)
        {
            Items = new ParameterItemCollection(command);
        }

        public ParameterItemCollection Items { get; }

        /// <summary>The index of the item in use.</summary>
        public int CurrentIndex { get; set; }
    }

    public class ParameterItemCollection : List<ParameterItem>
    {
        private readonly Command command;

        internal ParameterItemCollection(Command command)
        {
            this.command = command;
        }

        public ParameterItem Add(ParameterItemType type, int id, string name)
        {
            ParameterItem item = type == ParameterItemType.Shape ? new ShapeParameterItem()
                : type == ParameterItemType.Double ? (ParameterItem)new DoubleParameterItem() : new ListParameterItem();
            item.Command = command;
            item.ID = id;
            item.Name = name;
            Add(item);
            return item;
        }
    }

    public enum ParameterItemType
    {
        Shape,
        Double,
        List,
        ShapeParameterItem = Shape,
        DoubleParameterItem = Double,
        ListParameterItem = List,
    }

    public enum ParameterValueSaveMode
    {
        Normal,
        Current,
    }

    [Flags]
    public enum ShapeTypeFilters
    {
        Circle = 1,
        Arc = 2,
        Ellipse = 4,
        EllipseArc = 8,
    }

    public abstract class ParameterItem
    {
        internal Command Command;

        public int ID { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; set; }
        public ParameterValueSaveMode ValueSaveMode { get; set; }
        public bool IsEmpty { get; private set; } = true;

        public void SetEmpty()
        {
            Change(true);
        }

        protected void Change(bool empty)
        {
            IsEmpty = empty;
            Command.OnParameterChanged();
        }
    }

    /// <summary>A shape that the user picked.</summary>
    public class PickedShape
    {
        internal PickedShape(Shape shape)
        {
            Shape = shape;
        }

        public Shape Shape { get; }
    }

    public class ShapeParameterItem : ParameterItem
    {
        public ShapeTypeFilters ShapeTypeFilter { get; set; }
        public PickedShape Shape { get; private set; }

        /// <summary>The user picks a shape; one outside ShapeTypeFilter is refused.</summary>
        public bool Pick(Shape shape)
        {
            // This stub knows only these four kinds, so any other shape, such as a line, maps to 0
            // and is refused whatever the filter, while the host's ShapeTypeFilters also has flags
            // for other kinds.
            ShapeTypeFilters type = shape is CircleShape ? ShapeTypeFilters.Circle : shape is ArcShape ? ShapeTypeFilters.Arc
                : shape is EllipseShape ? ShapeTypeFilters.Ellipse : shape is EllipseArcShape ? ShapeTypeFilters.EllipseArc : 0;
            if ((ShapeTypeFilter & type) == 0) return false;
            Shape = new PickedShape(shape);
            Change(false);
            return true;
        }
    }

    public class DoubleParameterItem : ParameterItem
    {
        private double value;

        public double Value
        {
            get => value;
            set
            {
                this.value = value;
                Change(false);
            }
        }
    }

    public class ListParameterItem : ParameterItem
    {
        private int selectedIndex;

        public string[] Items { get; set; }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                selectedIndex = value;
                Change(false);
            }
        }
    }
}
