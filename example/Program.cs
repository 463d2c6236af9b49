// Plays Outlook's part with the stand-ins of stubs/: loads the add-in as Outlook would and acts on contacts.
// Arguments: "Name=Location" or "Name", one a contact.
using System;
using Extensibility;
using Microsoft.Office.Interop.Outlook;

class Program
{
    private static Application outlook = new Application();

    static void Main(string[] args)
    {
        // OnConnection and OnDisconnection take custom by ref, so it has to be a variable; an
        // empty array passes no extra data.
        Array custom = new object[0];
        IDTExtensibility2 addIn = new QueOutlookAddin.Connect();
        Console.WriteLine("Outlook loads the add-in");
        // Startup mode with no add-in instance object; the add-in gets the same Application that
        // every contact below is created with.
        addIn.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, null, ref custom);

        foreach (string arg in args)
        {
            // Count 2 splits at the first '=' only, so "Ann=Oslo=West" gives "Ann" and
            // "Oslo=West". "Ann" alone gives one part, and no property is set.
            string[] nameLocation = arg.Split(new[] { '=' }, 2);
            ContactItem contact = Display(nameLocation[0]);
            if (nameLocation.Length > 1)
            {
                Console.WriteLine("Setting DorlerenLocation of " + nameLocation[0] + " to " + nameLocation[1]);
                // Each call adds a new property, and setting its Value raises the contact's
                // CustomPropertyChange while the form is still open.
                contact.UserProperties.Add(QueOutlookAddin.Connect.DorlerenLocation).Value = nameLocation[1];
            }
            Close(contact, nameLocation[0]);
        }

        Console.WriteLine("Closing the main window; waiting 9 s for the add-in's timer");
        outlook.ActiveExplorer().Close();
        // Application.Run pumps Windows messages so that WinForms timers on this thread can tick;
        // this timer stops itself and ends that loop after 9000 ms.
        System.Windows.Forms.Timer wait = new System.Windows.Forms.Timer();
        wait.Interval = 9000;
        wait.Tick += delegate { wait.Stop(); System.Windows.Forms.Application.ExitThread(); };
        wait.Start();
        System.Windows.Forms.Application.Run();

        // A contact opened after the wait shows whether the add-in set itself up again after the
        // main window closed.
        Close(Display("After restart"), "After restart");
        Console.WriteLine("Outlook unloads the add-in");
        addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
    }

    private static ContactItem Display(string name)
    {
        Console.WriteLine("Displaying contact " + name);
        ContactItem contact = new ContactItem(outlook);
        contact.Display();
        foreach (object page in contact.GetInspector.ModifiedFormPages.Keys)
        {
            Console.WriteLine("  page added: " + page);
        }
        return contact;
    }

    private static void Close(ContactItem contact, string name)
    {
        // The Inspector interface has no Close, so the next line casts to the stub's
        // InspectorClass, whose Close raises the inspector's Close event.
        Console.WriteLine("Closing the form of " + name);
        ((InspectorClass)contact.GetInspector).Close();
    }
}
