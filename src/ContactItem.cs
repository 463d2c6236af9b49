/*
 * Wraps an Outlook contact item and passes two of its events on as plain .NET events. The
 * constructor subscribes to the item's Open and CustomPropertyChange events. Open is passed on as
 * is. Property changes are filtered to the DorlerenLocation user property and passed on with that
 * property's current value.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace QueOutlookAddin
{
    public partial class ContactItem
    {
        private Microsoft.Office.Interop.Outlook.ContactItem m_Item;

        public ContactItem(Microsoft.Office.Interop.Outlook.ContactItem item)
        {
            m_Item = item;
            m_Item.Open += new ItemEvents_10_OpenEventHandler(Item_Open);
            m_Item.CustomPropertyChange += new ItemEvents_10_CustomPropertyChangeEventHandler(Item_CustomPropertyChange);
        }

        /// <summary>
        /// Gives the form window the contact is shown in; the manager reads it when the item opens,
        /// to hook that window's close.
        /// </summary>
        public Inspector GetInspector
        {
            get
            {
                return m_Item.GetInspector;
            }
        }

        public delegate void ContactItemCustomPropertyChange(string strDorlerenLocation);
        public event System.EventHandler Open;
        public event ContactItemCustomPropertyChange CustomPropertyChangeDorlerenLocation;

        private void Item_Open(ref bool Cancel)
        {
            if (Open != null)
            {
                Open(this, System.EventArgs.Empty);
            }
        }

        private void Item_CustomPropertyChange(string Name)
        {
            // Reacts only to the DorlerenLocation property, and only when someone listens.
            if (this.CustomPropertyChangeDorlerenLocation != null && Name == Connect.DorlerenLocation)
            {
                if (m_Item != null)
                {
                    // If the property is missing or its value is not a string, the lookup or the
                    // cast throws, the catch swallows it, and listeners receive this empty string.
                    string strDorlerenLocation = "";
                    try
                    {
                        UserProperties userProperties = m_Item.UserProperties;
                        UserProperty userProperty = userProperties.Find(Connect.DorlerenLocation, true);
                        strDorlerenLocation = (string)userProperty.Value;

                    }
                    catch (System.Exception)
                    {
                    }

                    CustomPropertyChangeDorlerenLocation(strDorlerenLocation);
                }
            }
        }
    }
}
