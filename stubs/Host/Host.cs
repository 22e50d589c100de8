// Stand-in for Outlook's own program: it loads an add-in assembly, creates its Add-in Express
// module, connects it to the Outlook stand-in with one account and store for each address given,
// runs the Windows Forms message loop and takes typed commands on standard input. Not Outlook.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;

public class Host
{
    public const string Usage = @"Commands:
  ribbon                          the ribbon buttons, shown or hidden
  click <caption>                 a ribbon button, in the open compose window if it has one
  compose <from> to=a;b [cc=a;b] [bcc=a;b] [attach=f1;f2] [inline] <subject>
  send                            Outlook's Send on the draft being written
  deliver <account> <sender> <subject>   incoming mail, with NewMailEx
  sync [<account> <sender> <subject>]    Send/Receive, the message arriving without NewMailEx
  show <account> <folder>         the items of Inbox, Sent Items, Drafts, Deleted Items or Outbox
  unload | load                   the add-in, as Outlook's COM add-ins list does
  register | unregister           the add-in for COM, as the registration tool does, then its key
  wait <seconds>
  quit";

    public Outlook.Application Outlook { get; private set; }
    public ADXAddinModule Module { get; private set; }
    private readonly Type moduleType;

    /// <summary>Runs on the thread of the message loop.</summary>
    public Host(string addinPath, string[] accounts)
    {
        Assembly addin = Assembly.LoadFrom(addinPath);
        moduleType = addin.GetTypes().First(t => t.IsSubclassOf(typeof(ADXAddinModule)));
        Outlook = new Outlook.Application(accounts);
        Outlook.Transmitted += item => Console.Write("Sent from " + item.SendUsingAccount.SmtpAddress + ":" + Environment.NewLine + item);
        Load();
    }

    public void Load()
    {
        Module = (ADXAddinModule)Activator.CreateInstance(moduleType);
        Module.Connect(Outlook);
        Console.WriteLine("Add-in loaded: " + Module.AddinName);
    }

    public void Unload()
    {
        Module.Disconnect();
        Module.Dispose();
        Module = null;
        Console.WriteLine("Add-in unloaded");
    }

    /// <summary>The draft in the compose window, or else the inline reply.</summary>
    public Outlook.MailItem Draft
    {
        get
        {
            Outlook.Inspector inspector = Outlook.ActiveInspector();
            return (Outlook.MailItem)(inspector != null ? inspector.CurrentItem : Outlook.Explorer.ActiveInlineResponse);
        }
    }

    public void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "ribbon":
                foreach (ADXRibbonButton button in Module.Buttons)
                    Console.WriteLine("{0} ({1}): {2}", button.Caption, button.Ribbons, button.Shown ? "shown" : "hidden");
                break;
            case "click":
                Click(rest);
                break;
            case "compose":
                Compose(words);
                break;
            case "send":
                Draft.Send();
                break;
            case "deliver":
                Outlook.Deliver(words[1], words[2], string.Join(" ", words.Skip(3)), true);
                break;
            case "sync":
                Outlook.SendAndReceive(words.Length > 3 ? () => Outlook.Deliver(words[1], words[2], string.Join(" ", words.Skip(3)), false) : (Action)null);
                break;
            case "show":
                Show(words[1], string.Join(" ", words.Skip(2)));
                break;
            case "unload":
                Unload();
                break;
            case "load":
                Load();
                break;
            case "register":
                Register(typeof(ComRegisterFunctionAttribute));
                break;
            case "unregister":
                Register(typeof(ComUnregisterFunctionAttribute));
                break;
            case "quit":
                Outlook.RaiseQuit();
                if (Module != null)
                    Unload();
                break;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }

    private void Click(string caption)
    {
        Outlook.Inspector inspector = Outlook.ActiveInspector();
        ADXRibbonButton button = (inspector != null ? Module.FindButton(caption, ADXRibbons.msrOutlookMailCompose) : null)
            ?? Module.FindButton(caption, ADXRibbons.msrOutlookExplorer);
        if (button == null || !button.Shown)
            Console.WriteLine("No button shown: " + caption);
        else
            Module.Click(button, (button.Ribbons & ADXRibbons.msrOutlookMailCompose) != 0 ? (object)inspector : Outlook.Explorer);
    }

    private void Compose(string[] words)
    {
        Outlook.MailItem item = new Outlook.MailItem(Outlook);
        item.SendUsingAccount = Outlook.Session.FindAccount(words[1]);
        bool inline = false;
        int i = 2;
        for (; i < words.Length; i++)
        {
            string[] pair = words[i].Split(new[] { '=' }, 2);
            if (pair.Length == 2 && (pair[0] == "to" || pair[0] == "cc" || pair[0] == "bcc"))
            {
                foreach (string address in pair[1].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    item.Recipients.Add(address).Type = pair[0] == "to" ? 1 : pair[0] == "cc" ? 2 : 3;
            }
            else if (pair.Length == 2 && pair[0] == "attach")
                pair[1].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(f => item.Attachments.Add(f));
            else if (words[i] == "inline")
                inline = true;
            else
                break;
        }
        item.Subject = string.Join(" ", words.Skip(i));
        item.Body = "Message: " + item.Subject;
        if (inline)
            Outlook.Explorer.ActiveInlineResponse = item;
        else
            item.GetInspector.Display(false);
        Console.WriteLine("Draft: " + item.Subject + (inline ? " (inline reply)" : " (compose window)"));
    }

    /// <summary>Calls the add-in's static methods marked with that attribute, then prints the add-in's key.</summary>
    private void Register(Type attribute)
    {
        // Each static method marked with the attribute, in any type, is called with the module
        // type. The registration tool would first write the COM class entries and would pass each
        // method the type being registered; neither is done here.
        foreach (MethodInfo method in moduleType.Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (method.IsDefined(attribute, false))
                method.Invoke(null, new object[] { moduleType });
        string name = ADXAddinModule.AddinsKey + ADXAddinModule.ProgId(moduleType);
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(name))
        {
            Console.WriteLine(@"HKEY_CURRENT_USER\" + name + (key == null ? ": absent" : ""));
            if (key != null)
                foreach (string value in key.GetValueNames())
                    Console.WriteLine("  {0} = {1}", value, key.GetValue(value));
        }
    }

    /// <summary>The account's folder of that name: Inbox, Sent Items, Drafts, Deleted Items or Outbox.</summary>
    public Outlook.MAPIFolder Folder(string account, string folderName)
    {
        Outlook.Folders folders = Outlook.Session.FindAccount(account).DeliveryStore.GetRootFolder().Folders;
        return Enumerable.Range(1, folders.Count).Select(i => folders[i]).Single(f => f.Name == folderName);
    }

    private void Show(string account, string folderName)
    {
        Outlook.MAPIFolder folder = Folder(account, folderName);
        Console.WriteLine(folderName + " of " + account + ": " + folder.Items.Count + " item(s)");
        for (int i = 1; i <= folder.Items.Count; i++)
            Console.Write(folder.Items[i]);
    }

    [STAThread]
    public static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: Host.exe <add-in assembly> <account address>...");
            return;
        }
        string addinPath = Path.IsPathRooted(args[0]) || File.Exists(args[0]) ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[0]);
        Host host = new Host(addinPath, args.Skip(1).ToArray());
        Control invoker = new Control();
        invoker.CreateControl();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.StartsWith("wait "))
                    Thread.Sleep((int)(double.Parse(line.Substring(5)) * 1000));
                else
                    invoker.Invoke((Action)(() =>
                    {
                        try { host.Execute(line); }
                        catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
                    }));
            }
            invoker.Invoke((Action)(() => { host.Execute("quit"); System.Windows.Forms.Application.ExitThread(); }));
        }) { IsBackground = true }.Start();
        System.Windows.Forms.Application.Run();
    }
}
