/*
 * Links one contact item to its form window, to the Que control placed on that form, and to a Guid
 * the add-in uses to find this manager in its list. Changes to the location property come from the
 * wrapped item and are passed on together with the control. When the item opens, the manager hooks
 * the window's close. On close it raises PreClose first, then unhooks its handlers and releases
 * the window, and raises Close last.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Vbe.Interop.Forms;

namespace QueOutlookAddin
{
    partial class ContactItemMgr
    {
        /// <summary>
        /// Made fresh for each manager rather than taken from Outlook, so PreClose and Close
        /// handlers can match an event to exactly one list entry.
        /// </summary>
        private Guid m_InspectorId = Guid.NewGuid();
        private InspectorClass m_Inspector;
        private ContactItem m_Item;
        /// <summary>
        /// Set from outside once the form page and control are added; if that step failed it stays
        /// null, and forwarded changes then carry a null control.
        /// </summary>
        private Microsoft.Vbe.Interop.Forms.Control m_queControl;

        public ContactItemMgr(Microsoft.Office.Interop.Outlook.ContactItem contact)
        {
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
                return m_queControl;
            }
            set
            {
                m_queControl = value;
            }
        }

        public delegate void ContactItemMgrCloseDelegate(Guid inspectorId);
        public event ContactItemMgrCloseDelegate Close;
        public event ContactItemMgrCloseDelegate PreClose;

        public delegate void ContactItemMgrCustomPropertyChange(Microsoft.Vbe.Interop.Forms.Control queControl, string strValue);
        public event ContactItemMgrCustomPropertyChange CustomPropertyChangeDorlerenLocation;

        private void Item_CustomPropertyChangeDorlerenLocation(string strDorlerenLocation)
        {
            if (CustomPropertyChangeDorlerenLocation != null)
            {
                CustomPropertyChangeDorlerenLocation(this.QueControl, strDorlerenLocation);
            }
        }

        /// <summary>
        /// Listens to the close of the form the contact opened in.
        /// </summary>
        private void Item_Open(object sender, EventArgs e)
        {
            try
            {
                // The cast to InspectorClass is what exposes the close event; if the cast or the
                // lookup throws, the error is logged, no close hook exists, and neither PreClose
                // nor Close is raised for this manager.
                m_Inspector = (InspectorClass)m_Item.GetInspector;
                m_Inspector.InspectorEvents_10_Event_Close += new InspectorEvents_10_CloseEventHandler(Inspector_Close);
            }
            catch (System.Exception ex)
            {
                QueOutlookAddin.Diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "Error in ContactItemMgr.Item_Open: " + ex.Message);
            }
        }

        /// <summary>
        /// Lets the control go while the form still stands, stops listening and releases the form,
        /// then tells that this manager is done.
        /// </summary>
        private void Inspector_Close()
        {
            // Raised before the window is released, so a handler can still reach the control on
            // the form while the form exists.
            if (PreClose != null)
            {
                PreClose(m_InspectorId);
            }

            // Every handler this manager added is removed before the window is released, so no
            // further events reach a manager that is about to be dropped.
            m_Inspector.InspectorEvents_10_Event_Close -= new InspectorEvents_10_CloseEventHandler(Inspector_Close);
            m_Item.Open -= new EventHandler(Item_Open);
            m_Item.CustomPropertyChangeDorlerenLocation -= new ContactItem.ContactItemCustomPropertyChange(Item_CustomPropertyChangeDorlerenLocation);
            Disposer.ReleaseDisposeObject(m_Inspector);
            m_Inspector = null;

            // Raised last, once nothing is hooked; a handler that removes this manager from a list
            // can do so without further events arriving.
            if (Close != null)
            {
                Close(m_InspectorId);
            }
        }
    }
}
