/*
 * xUnit tests that drive QueOutlookAddin.Connect through the stubs, standing in for Outlook. xUnit
 * builds a new instance for each test, so every test has its own Application, add-in and custom
 * array. Load connects the add-in. Display opens a contact form, which raises NewInspector and
 * then Open. QueControlOf fetches the Que control from that form's "Dorleren Mobile" page. The
 * tests then change properties or close windows, and check what the control was told or which
 * pages exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using Extensibility;
using Microsoft.Office.Interop.Outlook;
using Xunit;

public class ConnectTests
{
    private readonly Application outlook = new Application();
    private readonly IDTExtensibility2 addIn = new QueOutlookAddin.Connect();
    private Array custom = new object[0];

    private void Load()
    {
        addIn.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, null, ref custom);
    }

    private ContactItem Display()
    {
        ContactItem contact = new ContactItem(outlook);
        contact.Display();
        return contact;
    }

    private static Que.QueControl QueControlOf(ContactItem contact)
    {
        // Throws if the form has no "Dorleren Mobile" page or that page has no control, so the
        // test fails here when the add-in did not set up the form.
        return (Que.QueControl)contact.GetInspector.ModifiedFormPages["Dorleren Mobile"].Controls[0];
    }

    [Fact]
    public void Load_WithoutMainWindow_StillListensToForms()
    {
        // Closing the main window before Load makes ActiveExplorer return null during
        // OnConnection.
        outlook.ActiveExplorer().Close();
        Load();
        Assert.NotNull(QueControlOf(Display()));
    }

    [Fact]
    public void OpenContact_GetsPageWithQueControl_OtherItemNone()
    {
        Load();
        Assert.Empty(QueControlOf(Display()).Told);
        // A form opened on a string instead of a contact raises NewInspector too, and no page may
        // be added to it.
        Assert.Empty(outlook.Inspectors.Add("a mail").ModifiedFormPages);
    }

    [Fact]
    public void LocationChange_ReachesControl_UnreadableAsEmpty_OtherNamesIgnored()
    {
        Load();
        ContactItem contact = Display();
        UserProperty location = contact.UserProperties.Add("DorlerenLocation");
        location.Value = "Oslo";
        // A value that is not a string is expected to reach the control as an empty location, and
        // the property named Other not at all.
        location.Value = 5;
        contact.UserProperties.Add("Other").Value = "Bergen";
        Assert.Equal(new[] { "DorlerenLocationChanged(Oslo)", "DorlerenLocationChanged()" }, QueControlOf(contact).Told);
    }

    [Fact]
    public void CloseContact_ReleasesControl_LaterChangeReachesNone()
    {
        Load();
        ContactItem contact = Display();
        Que.QueControl control = QueControlOf(contact);
        ((InspectorClass)contact.GetInspector).Close();
        contact.UserProperties.Add("DorlerenLocation").Value = "Oslo";
        Assert.Equal(new[] { "ReleaseQueControl()" }, control.Told);
    }

    [Fact]
    public void MainWindowClose_StopsListening_TimerSetsUpAgain()
    {
        Load();
        outlook.ActiveExplorer().Close();
        // With the main window closed, no page is added. Timer_Tick, called directly instead of
        // waiting, is expected to set the listening up again.
        Assert.Empty(Display().GetInspector.ModifiedFormPages);
        ((QueOutlookAddin.Connect)addIn).Timer_Tick(null, EventArgs.Empty);
        Assert.NotNull(QueControlOf(Display()));
    }

    [Fact]
    public void Unload_StopsListening_SecondRunDoesNothing()
    {
        Load();
        addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        Assert.Empty(Display().GetInspector.ModifiedFormPages);
    }

    [Fact]
    public void Unload_BeforeRestartTimerFires_NoSetUpAfter()
    {
        Load();
        outlook.ActiveExplorer().Close();
        addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        // Pumps messages with DoEvents for 9 s so that a WinForms timer the add-in started on this
        // thread could tick. After unloading, it must not set anything up.
        for (Stopwatch wait = Stopwatch.StartNew(); wait.ElapsedMilliseconds < 9000; System.Threading.Thread.Sleep(50))
        {
            System.Windows.Forms.Application.DoEvents();
        }
        Assert.Empty(Display().GetInspector.ModifiedFormPages);
    }

    [Fact]
    public void ErrorLog_KeepsErrorsOnly()
    {
        // The Guids make the texts unique, since the log file under ApplicationData is kept from
        // run to run.
        string error = "error " + Guid.NewGuid(), warning = "warning " + Guid.NewGuid();
        QueOutlookAddin.Diagnostics.Msg(TraceLevel.Error, error);
        QueOutlookAddin.Diagnostics.Msg(TraceLevel.Warning, warning);
        string log = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Dorleren", "DorlerenMobilePC", "ErrLogQueOutlookAddin.txt"));
        Assert.Contains(error, log);
        Assert.DoesNotContain(warning, log);
    }
}
