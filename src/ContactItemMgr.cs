using System;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Vbe.Interop.Forms;

namespace QueOutlookAddin
{
    partial class ContactItemMgr
    {
        /// <summary>
        /// Each manager gets its own Guid at creation; Connect uses it to find the manager when its
        /// form closes.
        /// </summary>
        private Guid m_InspectorId = Guid.NewGuid();
        private InspectorClass m_Inspector;
        private ContactItem m_Item;
        private Microsoft.Vbe.Interop.Forms.Control m_qc;

        public ContactItemMgr(Microsoft.Office.Interop.Outlook.ContactItem contact)
        {
            // Wraps the Outlook contact and subscribes to its events, so this manager lives as
            // long as the wrapper raises them.
            m_Item = new ContactItem(contact);
            m_Item.Open += new EventHandler(Item_Open);
            m_Item.CustomPropertyChangeDorlerenLocation += new ContactItem.ContactItemCustomPropertyChange(Item_CustomPropertyChangeDorlerenLocation);
        }

        public Guid Id
        {
            get
            {
                return m_InspectorId;
            }
        }

        public Microsoft.Vbe.Interop.Forms.Control QueControl
        {
            get
            {
                return m_qc;
            }
            set
            {
                m_qc = value;
            }
        }

        public delegate void ContactItemMgrCloseDelegate(Guid inspectorId);
        public event ContactItemMgrCloseDelegate Close;
        public event ContactItemMgrCloseDelegate PreClose;

        public delegate void ContactItemMgrCustomPropertyChange(Microsoft.Vbe.Interop.Forms.Control queControl, string strValue);
        public event ContactItemMgrCustomPropertyChange CustomPropertyChangeDorlerenLocation;

        /// <summary>
        /// Forwards the new location together with this manager's control, which may still be null
        /// if no control was set.
        /// </summary>
        private void Item_CustomPropertyChangeDorlerenLocation(string strDorlerenLocation)
        {
            if (CustomPropertyChangeDorlerenLocation != null)
            {
                CustomPropertyChangeDorlerenLocation(this.QueControl, strDorlerenLocation);
            }
        }
    }
}
