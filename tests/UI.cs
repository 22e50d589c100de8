using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The thread with the message loop that the add-in and its dialogs run on, as in Outlook, and a
/// data folder (ApplicationData, and the home that holds the registry) of the run's own.
/// </summary>
static class UI
{
    public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "securemail-tests-" + Guid.NewGuid().ToString("N"));
    private static readonly Control invoker;

    static UI()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(DataFolder, "config"));
        AppDomain.CurrentDomain.DomainUnload += (sender, e) => Directory.Delete(DataFolder, true);
        ManualResetEvent ready = new ManualResetEvent(false);
        Control control = null;
        Thread thread = new Thread(() =>
        {
            control = new Control();
            control.CreateControl();
            ready.Set();
            Application.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.WaitOne();
        invoker = control;
    }

    public static T Run<T>(Func<T> function)
    {
        T result = default(T);
        Exception error = null;
        invoker.Invoke((Action)(() =>
        {
            try { result = function(); }
            catch (Exception e) { error = e; }
        }));
        if (error != null)
            throw new InvalidOperationException(error.Message, error);
        return result;
    }

    public static void Run(Action action)
    {
        Run(() => { action(); return 0; });
    }

    /// <summary>For what opens a dialog: the call returns while the dialog waits for an answer.</summary>
    public static void Post(Action action)
    {
        invoker.BeginInvoke(action);
    }

    public static void Until(Func<bool> condition, int seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!Run(condition))
        {
            if (DateTime.Now > end)
                throw new TimeoutException("Waited in vain");
            Thread.Sleep(100);
        }
    }

    public static T Form<T>(string caption = null) where T : Form
    {
        T form = null;
        Until(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (caption == null || f.Text == caption))) != null);
        return form;
    }

    public static TControl Find<TControl>(this Control form, string name) where TControl : Control
    {
        return (TControl)form.Controls.Find(name, true).Single();
    }

    /// <summary>Presses the dialog's button of that name or caption and waits until the dialog has closed.</summary>
    public static void Press(this Form form, string button)
    {
        Run(() => All(form).OfType<Button>().Single(b => b.Name == button || b.Text.Replace("&", "") == button).PerformClick());
        Until(() => !form.Visible);
    }

    private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
    {
        return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
