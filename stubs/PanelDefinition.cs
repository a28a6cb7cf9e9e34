// Stand-in for the panel-programming host's PanelDefinition types; the host itself is not
// available. An in-memory panel tree, loaded from a plain text panel file, whose objects are
// found by full name or by full ID.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace PanelDefinition
{
    public enum COMPONENT_SCOPE { NONE, FULL }

    public interface IObjectInfo
    {
        string Name { get; }
        string ObjectName { get; }
        string FullObjectName { get; }
        string FullObjectID { get; }
    }

    public interface IObjectInstanceInfo : IObjectInfo
    {
        IObjectInstance Parent { get; }
        IDictionary<string, IObjectInstance> Children { get; }
        IEnumerable<IObjectInstance> Descendents { get; }
    }

    public interface IObjectInstance : IObjectInstanceInfo
    {
        object Value { get; set; }
        object SavedValue { get; }
        string StringValue { get; }
        string FullName { get; }
        ObjectSecurity Security { get; }
        IValueRestrictions Restrictions { get; set; }
        bool IsArray { get; }
        int ObjectCount { get; }
        bool IsSimple { get; }
        bool IsComplex { get; }
    }

    public interface IObjectInstanceArray : IEnumerable<IObjectInstance>
    {
        int Count { get; }
        IObjectInstance this[int index] { get; }
    }

    public interface IDeviceInstance
    {
        IObjectInstance this[string fullNameOrID] { get; }
    }

    public interface IPanelInstance : IDeviceInstance, IObjectInfo
    {
        PropertyCollection Properties { get; }
        IObjectInfo Root { get; }
    }

    public interface IValueRestrictions : ICloneable
    {
        object Restriction { get; }
    }

    public interface IStringPattern
    {
        bool nillable { get; set; }
    }

    public class ObjectSecurity
    {
        public COMPONENT_SCOPE Viewable { get; set; } = COMPONENT_SCOPE.FULL;
        public COMPONENT_SCOPE Editable { get; set; } = COMPONENT_SCOPE.FULL;
        public COMPONENT_SCOPE Uploadable { get; set; } = COMPONENT_SCOPE.FULL;
        public COMPONENT_SCOPE Downloadable { get; set; } = COMPONENT_SCOPE.FULL;
        public COMPONENT_SCOPE Persistable { get; set; } = COMPONENT_SCOPE.FULL;
    }

    public class StringPattern : IStringPattern
    {
        public bool nillable { get; set; }
    }

    public class ValueRestrictions : IValueRestrictions
    {
        public object Restriction { get; private set; } = new StringPattern();

        public object Clone()
        {
            return new ValueRestrictions { Restriction = new StringPattern { nillable = ((StringPattern)Restriction).nillable } };
        }
    }

    /// <summary>All objects of a panel, keyed by full ID.</summary>
    public class PropertyCollection : KeyedCollection<string, IObjectInstance>
    {
        protected override string GetKeyForItem(IObjectInstance item)
        {
            return item.FullObjectID;
        }
    }

    public class ObjectInstance : IObjectInstance
    {
        readonly Dictionary<string, IObjectInstance> children = new Dictionary<string, IObjectInstance>();

        public ObjectInstance(string fullObjectName, string fullObjectID, IObjectInstance parent)
        {
            FullObjectName = fullObjectName;
            FullObjectID = fullObjectID;
            Parent = parent;
        }

        public string Name { get { return FullObjectName.Substring(FullObjectName.LastIndexOf('.') + 1); } }
        public string ObjectName { get { return Name; } }
        public string FullObjectName { get; private set; }
        public string FullObjectID { get; private set; }
        public string FullName { get { return FullObjectName; } }
        public IObjectInstance Parent { get; private set; }
        public object Value { get; set; }
        public object SavedValue { get; internal set; }
        public string StringValue { get { return Value == null ? null : Value.ToString(); } }
        /// <summary>The type the panel file gives the value: string, byte or bool.</summary>
        public Type ValueType { get; internal set; }
        public ObjectSecurity Security { get; } = new ObjectSecurity();
        public IValueRestrictions Restrictions { get; set; } = new ValueRestrictions();
        public virtual bool IsArray { get { return false; } }
        public int ObjectCount { get { return children.Count; } }
        public bool IsSimple { get { return !IsArray && children.Count == 0; } }
        public bool IsComplex { get { return !IsArray && children.Count > 0; } }
        public IDictionary<string, IObjectInstance> Children { get { return children; } }
        public IEnumerable<IObjectInstance> Descendents { get { return children.Values; } }
    }

    public class ObjectInstanceArray : ObjectInstance, IObjectInstanceArray
    {
        readonly List<IObjectInstance> elements = new List<IObjectInstance>();

        public ObjectInstanceArray(string fullObjectName, string fullObjectID, IObjectInstance parent)
            : base(fullObjectName, fullObjectID, parent)
        {
        }

        public override bool IsArray { get { return true; } }
        public int Count { get { return elements.Count; } }
        public IObjectInstance this[int index] { get { return elements[index]; } }

        internal void Add(string idSegment, IObjectInstance element)
        {
            Children.Add(idSegment, element);
            elements.Add(element);
        }

        public IEnumerator<IObjectInstance> GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A panel loaded from a panel file:
    /// <code>
    /// # comment
    /// panel Name TypeID Revision
    /// FullObjectName FullObjectID string|byte|bool [value]
    /// </code>
    /// Name and ID paths have the same number of dot-separated segments, the first being the
    /// panel. A segment such as Sensors(2) makes the array Sensors() and its element Sensors(2).
    /// </summary>
    public class PanelInstance : ObjectInstance, IPanelInstance
    {
        readonly Dictionary<string, ObjectInstance> objects = new Dictionary<string, ObjectInstance>();

        public PanelInstance(string name, string typeID, string revision)
            : base(name, typeID, null)
        {
            Revision = revision;
        }

        public string Revision { get; private set; }
        public PropertyCollection Properties { get; } = new PropertyCollection();
        public IObjectInfo Root { get { return this; } }

        public IObjectInstance this[string fullNameOrID]
        {
            get
            {
                ObjectInstance found;
                return objects.TryGetValue(fullNameOrID, out found) ? found : null;
            }
        }

        public static PanelInstance Load(string path)
        {
            PanelInstance panel = null;
            int lineNumber = 0;
            foreach (string line in File.ReadLines(path))
            {
                lineNumber++;
                string[] fields = line.Trim().Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0 || fields[0].StartsWith("#"))
                    continue;
                if (fields[0] == "panel" && fields.Length == 4)
                    panel = new PanelInstance(fields[1], fields[2], fields[3]);
                else if (panel != null && fields.Length >= 3)
                    panel.Add(fields[0], fields[1], fields[2], fields.Length == 4 ? fields[3].Trim() : null, path, lineNumber);
                else
                    throw new FormatException(path + ":" + lineNumber + ": expected a panel line first, then 'name id type [value]'");
            }
            if (panel == null)
                throw new FormatException(path + ": no panel line");
            return panel;
        }

        void Add(string fullName, string fullID, string type, string text, string path, int lineNumber)
        {
            string[] names = fullName.Split('.');
            string[] ids = fullID.Split('.');
            if (names.Length != ids.Length || names.Length < 2 || names[0] != FullObjectName || ids[0] != FullObjectID)
                throw new FormatException(path + ":" + lineNumber + ": name and ID must have as many segments and start with the panel");

            ObjectInstance node = this;
            for (int i = 1; i < names.Length; i++)
            {
                int open = names[i].IndexOf('(');
                if (open > 0)
                {
                    ObjectInstanceArray array = (ObjectInstanceArray)Child(node, names[i].Substring(0, open) + "()", ids[i].Substring(0, ids[i].IndexOf('(')) + "()", true);
                    node = Child(array, names[i], ids[i], false, node);
                }
                else
                    node = Child(node, names[i], ids[i], false);
            }

            switch (type)
            {
                case "string": node.ValueType = typeof(string); break;
                case "byte": node.ValueType = typeof(byte); break;
                case "bool": node.ValueType = typeof(bool); break;
                default: throw new FormatException(path + ":" + lineNumber + ": unknown type " + type);
            }
            node.Value = node.SavedValue = text == null ? null : Convert.ChangeType(text, node.ValueType);
        }

        /// <summary>
        /// The child of parent with this name and ID segment, made when missing. An array element
        /// is added to its array but has the object enclosing the array as the start of its names.
        /// </summary>
        ObjectInstance Child(ObjectInstance parent, string name, string id, bool isArray, ObjectInstance enclosing = null)
        {
            ObjectInstance prefix = enclosing ?? parent;
            string fullName = prefix.FullObjectName + "." + name;
            string fullID = prefix.FullObjectID + "." + id;
            ObjectInstance child;
            if (objects.TryGetValue(fullName, out child))
            {
                if (child.FullObjectID != fullID)
                    throw new FormatException(fullName + " is " + child.FullObjectID + " already, not " + fullID);
                return child;
            }

            child = isArray ? new ObjectInstanceArray(fullName, fullID, parent) : new ObjectInstance(fullName, fullID, parent);
            if (parent is ObjectInstanceArray)
                ((ObjectInstanceArray)parent).Add(id, child);
            else
                parent.Children.Add(id, child);
            objects[child.FullObjectName] = child;
            objects[child.FullObjectID] = child;
            Properties.Add(child);
            return child;
        }
    }
}
