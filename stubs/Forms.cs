// Stand-in for Microsoft Forms 2.0 (Microsoft.Vbe.Interop.Forms): the page a form gets and its controls.
// There is no COM here, so Controls.Add creates the stand-in class whose ProgId matches.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Vbe.Interop.Forms
{
    public interface Control
    {
    }

    public class UserForm
    {
        public Controls Controls { get; } = new Controls();
    }

    public class Controls : List<Control>
    {
        public Control Add(string bstrProgID, object Name, object Visible)
        {
            foreach (Type type in typeof(Control).Assembly.GetTypes())
            {
                ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                if (progId != null && progId.Value == bstrProgID)
                {
                    Control control = (Control)Activator.CreateInstance(type);
                    Add(control);
                    return control;
                }
            }
            throw new COMException("Invalid class string " + bstrProgID, unchecked((int)0x800401F3));
        }
    }
}
