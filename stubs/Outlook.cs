// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook): the members the add-in calls,
// and the few calls with which the host acts as a person in Outlook: ContactItem.Display,
// UserProperty.Value, InspectorClass.Close and ExplorerClass.Close.
using System.Collections.Generic;
using Microsoft.Vbe.Interop.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ExplorerEvents_10_CloseEventHandler();
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_CustomPropertyChangeEventHandler(string Name);

    public class Application
    {
        private ExplorerClass m_explorer = new ExplorerClass();

        public Inspectors Inspectors { get; } = new Inspectors();

        public ExplorerClass ActiveExplorer()
        {
            return m_explorer.Closed ? null : m_explorer;
        }
    }

    public class ExplorerClass
    {
        internal bool Closed;

        public event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event_Close;

        public void Close()
        {
            Closed = true;
            ExplorerEvents_10_Event_Close?.Invoke();
        }
    }

    public class Inspectors
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        // Opens a form on the item.
        public Inspector Add(object Item)
        {
            Inspector inspector = new InspectorClass(Item);
            NewInspector?.Invoke(inspector);
            return inspector;
        }
    }

    public interface Inspector
    {
        object CurrentItem { get; }
        Pages ModifiedFormPages { get; }
    }

    public class InspectorClass : Inspector
    {
        public InspectorClass(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; }

        public Pages ModifiedFormPages { get; } = new Pages();

        public event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event_Close;

        /// <summary>
        /// Outlook's Inspector.Close takes a save mode and closes the window; this stub takes no
        /// argument and only raises the Close event.
        /// </summary>
        public void Close()
        {
            InspectorEvents_10_Event_Close?.Invoke();
        }
    }

    // The form's added pages by name.
    public class Pages : Dictionary<object, UserForm>
    {
        public object Add(object Name)
        {
            UserForm page = new UserForm();
            Add(Name, page);
            return page;
        }
    }

    public class ContactItem
    {
        private Application m_application;

        public ContactItem(Application application)
        {
            m_application = application;
            UserProperties = new UserProperties(this);
        }

        public Inspector GetInspector { get; private set; }

        public UserProperties UserProperties { get; }

        public event ItemEvents_10_OpenEventHandler Open;
        public event ItemEvents_10_CustomPropertyChangeEventHandler CustomPropertyChange;

        public void Display()
        {
            GetInspector = m_application.Inspectors.Add(this);
            bool cancel = false;
            // Unlike Outlook, where a handler that sets Cancel to true stops the item from
            // opening, this stub ignores the value left in cancel.
            Open?.Invoke(ref cancel);
        }

        internal void OnCustomPropertyChange(string name)
        {
            CustomPropertyChange?.Invoke(name);
        }
    }

    public class UserProperties
    {
        private ContactItem m_item;
        private List<UserProperty> m_properties = new List<UserProperty>();

        internal UserProperties(ContactItem item)
        {
            m_item = item;
        }

        public UserProperty Add(string Name)
        {
            UserProperty property = new UserProperty(m_item, Name);
            m_properties.Add(property);
            return property;
        }

        public UserProperty Find(string Name, object Custom)
        {
            return m_properties.Find(p => p.Name == Name);
        }
    }

    public class UserProperty
    {
        private ContactItem m_item;
        private object m_value;

        internal UserProperty(ContactItem item, string name)
        {
            m_item = item;
            Name = name;
        }

        public string Name { get; }

        public object Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                m_item.OnCustomPropertyChange(Name);
            }
        }
    }
}
