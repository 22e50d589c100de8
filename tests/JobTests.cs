using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SecureMail;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

/// <summary>
/// Each job as Outlook runs it: the add-in loaded by the Add-in Express stand-in into a stand-in
/// Outlook, driven through the host's commands, its dialogs answered in-process.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// Alice is the one configured account and Vault its secure address. Mail sent privately is
    /// addressed to Vault, and mail arriving from Vault counts as the relay's copy.
    /// </summary>
    const string Alice = "alice@corp.example", Vault = "vault@relay.example";
    Host host;
    readonly List<string> transmitted = new List<string>();

    /// <summary>Saves the options that the add-in finds at its start, then loads it.</summary>
    void Start(bool separateButton = false, bool serverMode = false, bool eSign = false)
    {
        UI.Run(() =>
        {
            SecureAccountOptions options = SecureAccountOptions.Instance;
            // SecureAccountOptions.Instance is one shared object, so it is cleared first;
            // otherwise accounts and flags from an earlier test would carry into this one.
            options.Clear();
            options.UseSeparateSendButton = separateButton;
            options.ServerCompatibilityMode = serverMode;
            // Every feature of the account is on except e-signing, which follows the eSign
            // argument.
            options.Add(new SecureAccountItem(Alice, Vault)
            {
                EnableSecureEmail = true, CopyToSecureAddress = true, ProcessIncomingMail = true,
                ForwardIncomingEmail = true, EnableESignAttachments = eSign
            });
            options.Save();
            // The host lists two accounts, Alice then bob. The settings test relies on that order
            // and on bob having no saved options.
            host = new Host(typeof(AddinModule).Assembly.Location, new[] { Alice, "bob@home.example" });
            // ToString runs at transmission, so the text records the message as it left, before
            // later changes to the item.
            host.Outlook.Transmitted += item => transmitted.Add(item.ToString());
        });
    }

    public void Dispose()
    {
        // Quits only while a module is loaded. StartJoins calls Dispose itself mid-test and starts
        // again, and xUnit calls Dispose once more when the test ends.
        if (host != null)
            UI.Run(() => { if (host.Module != null) host.Execute("quit"); });
    }

    void Do(string command) { UI.Run(() => host.Execute(command)); }

    /// <summary>A command that opens a dialog, and the dialog.</summary>
    T Open<T>(string command, string caption = null) where T : System.Windows.Forms.Form
    {
        // Posted rather than run: a command that opens a dialog does not return while the dialog
        // is open, so the test finds the form with UI.Form instead of waiting for the command.
        UI.Post(() => host.Execute(command));
        return UI.Form<T>(caption);
    }

    string[] Folder(string name, string account = Alice)
    {
        return UI.Run(() =>
        {
            Outlook.Items items = host.Folder(account, name).Items;
            // Outlook collections are 1-based, so the indexes run from 1 to Count.
            return Enumerable.Range(1, items.Count).Select(i => items[i].ToString()).ToArray();
        });
    }

    string Log()
    {
        string folder = Path.Combine(UI.DataFolder, "config", Consts.CompanyName, Consts.ProductName, "Logs");
        // Single fails the test unless the Logs folder holds exactly one file.
        return File.ReadAllText(Directory.GetFiles(folder).Single());
    }

    /// <summary>Composes and sends with Outlook's Send, answering the security dialog with that choice.</summary>
    void SendSecure(string choice, string compose = "compose alice@corp.example to=carol@else.example;Dan<dan@corp.example> cc=erin@else.example Report")
    {
        // The default compose sends from Alice to carol and to Dan with a display name, CC erin,
        // subject Report. Several addresses in one field are separated by ";".
        Do(compose);
        SendOptionsForm dialog = Open<SendOptionsForm>("send");
        // choice is the radio button's name, for example rbSendNormal or rbSendAll.
        UI.Run(() => dialog.Find<System.Windows.Forms.RadioButton>(choice).Checked = true);
        dialog.Press("btnOK");
    }

    [Fact]
    public void StartJoinsOutlookAndTheGroupsFollowTheSavedOption()
    {
        Start();
        Assert.False(UI.Run(() => host.Module.Buttons.First(b => b.Caption == "Send As Private").Shown));
        // Quitting first lets the log be read whole; Start then loads the add-in again with the
        // option turned on.
        Dispose();
        Assert.Contains("Start new session", Log());

        Start(separateButton: true);
        // All, not First: every button with that caption must be shown.
        Assert.True(UI.Run(() => host.Module.Buttons.Where(b => b.Caption == "Send As Private").All(b => b.Shown)));
    }

    [Fact]
    public void SettingsOkSavesTheAccountsAndOptionsAndCancelKeepsNothing()
    {
        Start();
        SettingsForm dialog = Open<SettingsForm>("click Settings");
        UI.Run(() =>
        {
            Assert.Equal(new[] { Alice, "bob@home.example" }, dialog.Items.Cast<object>().Select(i => i.ToString()));
            // Selecting bob (index 1) first makes the secure address typed next belong to bob, as
            // the assertion on the saved options checks.
            dialog.Find<System.Windows.Forms.ListBox>("lbAccounts").SelectedIndex = 1;
            dialog.Find<ExTextBox>("tbSecureAddress").Text = "safe@relay.example";
            dialog.Find<System.Windows.Forms.CheckBox>("cbUseSeparateSendButton").Checked = true;
        });
        dialog.Press("OK");
        SecureAccountOptions saved = SecureAccountOptions.Load();
        Assert.Equal("safe@relay.example", saved.FindItem(a => a.AccountEmail == "bob@home.example").SecureEmail);
        Assert.True(saved.UseSeparateSendButton);
        // OK takes effect in the running add-in, with no restart.
        Assert.True(UI.Run(() => host.Module.Buttons.First(b => b.Caption == "Send As Private").Shown));

        dialog = Open<SettingsForm>("click Settings");
        UI.Run(() =>
        {
            dialog.Find<ExTextBox>("tbSecureAddress").Text = "other@relay.example";
            dialog.Find<System.Windows.Forms.CheckBox>("cbUseSeparateSendButton").Checked = false;
        });
        dialog.Press("Cancel");
        // Cancel leaves Instance as the first OK saved it: Vault for Alice and the separate button
        // on.
        Assert.Equal(Vault, SecureAccountOptions.Instance.FindItem(a => a.AccountEmail == Alice).SecureEmail);
        Assert.True(SecureAccountOptions.Instance.UseSeparateSendButton);
    }

    [Fact]
    public void SettingsAddsAnAccountAndDeletesOneOnlyWhenConfirmed()
    {
        Start();
        SettingsForm dialog = Open<SettingsForm>("click Settings");
        UI.Run(() =>
        {
            // After the add, the list holds Alice, bob and carol, and selecting index 1 marks bob
            // for deletion.
            ClickLink(dialog.Find<System.Windows.Forms.LinkLabel>("linkAddItem"));
            dialog.Find<ExTextBox>("tbAccountAddress").Text = "carol@else.example";
            dialog.Find<System.Windows.Forms.ListBox>("lbAccounts").SelectedIndex = 1;
        });
        // "No" must keep bob, then "Yes" removes him, so the saved list ends as Alice and carol.
        foreach (string answer in new[] { "No", "Yes" })
        {
            UI.Post(() => ClickLink(dialog.Find<System.Windows.Forms.LinkLabel>("linkDeleteItem")));
            // The confirmation box is found by its caption, Consts.CompanyName.
            UI.Form<System.Windows.Forms.Form>(Consts.CompanyName).Press(answer);
        }
        // The message box hides before its handler goes on to delete.
        UI.Until(() => dialog.Find<System.Windows.Forms.ListBox>("lbAccounts").SelectedIndex == 0);
        dialog.Press("OK");
        Assert.Equal(new[] { Alice, "carol@else.example" }, SecureAccountOptions.Load().Items.Select(a => a.AccountEmail));
    }

    static void ClickLink(System.Windows.Forms.LinkLabel link)
    {
        // LinkClicked is raised through the protected OnLinkClicked, since LinkLabel has no public
        // way to click; Links[0] is the label's one link.
        typeof(System.Windows.Forms.LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(link, new object[] { new System.Windows.Forms.LinkLabelLinkClickedEventArgs(link.Links[0]) });
    }

    [Fact]
    public void AboutOpensAndCloses()
    {
        Start();
        Open<AboutForm>("click About").Press("OK");
    }

    [Fact]
    public void SendUnencryptedCopiesTheSecureAddress()
    {
        Start();
        // Sending normally keeps the real recipients, adds Vault to CC (CopyToSecureAddress) and
        // adds no X-LORBERA header.
        SendSecure("rbSendNormal");
        // Nothing is transmitted before "sync"; until then the mail waits in the Outbox.
        Do("sync");
        string mail = transmitted.Single();
        Assert.Contains("CC: erin@else.example; " + Vault, mail);
        Assert.DoesNotContain("X-LORBERA", mail);
    }

    [Fact]
    public void EncryptedSendGoesToTheSecureAddressWithTheRecipientsInTheHeader()
    {
        Start();
        SendSecure("rbSendAll");
        Do("sync");
        string mail = transmitted.Single();
        // The newline after Vault shows it is the only To recipient. The original To and CC move
        // into the header, keeping Dan's name.
        Assert.Contains("To: " + Vault + Environment.NewLine, mail);
        Assert.DoesNotContain("CC:", mail);
        Assert.Contains("X-LORBERA: <fields><to><email>carol@else.example</email>;<email>dan@corp.example</email><name>Dan</name></to>"
            + "<cc><email>erin@else.example</email></cc><private>yes</private></fields>", mail);
    }

    [Fact]
    public void EncryptAttachmentsOnlySendsTheCheckedESignAttachmentsAndNoPrivateFlag()
    {
        Start(eSign: true);
        Do("compose alice@corp.example to=carol@else.example attach=/tmp/a.pdf;/tmp/b.doc Contract");
        SendOptionsForm dialog = Open<SendOptionsForm>("send");
        UI.Run(() =>
        {
            dialog.Find<System.Windows.Forms.RadioButton>("rbSendAttachments").Checked = true;
            // Index 1 is b.doc, the second file attached. Only checked files appear as esign
            // elements, and this choice adds no private element.
            dialog.Find<System.Windows.Forms.CheckedListBox>("listBoxAttachments").SetItemChecked(1, true);
        });
        dialog.Press("btnOK");
        Do("sync");
        Assert.Contains("X-LORBERA: <fields><to><email>carol@else.example</email></to><esign>b.doc</esign></fields>", transmitted.Single());
    }

    [Fact]
    public void ServerCompatibilityModeRewritesTheAddressesAndTagsTheSubject()
    {
        Start(serverMode: true, eSign: true);
        Do("compose alice@corp.example to=carol@else.example attach=/tmp/a.pdf Contract");
        SendOptionsForm dialog = Open<SendOptionsForm>("send");
        UI.Run(() => dialog.Find<System.Windows.Forms.RadioButton>("rbSendAttachments").Checked = true);
        dialog.Press("btnOK");
        Do("sync");
        string mail = transmitted.Single();
        Assert.Contains("To: carol.at.else.example@relay.example", mail);
        Assert.Contains("Subject: Contract #allow #esign a.pdf", mail);
        Assert.DoesNotContain("X-LORBERA", mail);
    }

    [Fact]
    public void CancelKeepsTheDraftAndIntraCompanyMailGoesWithoutTheDialog()
    {
        Start();
        Do("compose alice@corp.example to=carol@else.example Draft");
        Open<SendOptionsForm>("send").Press("btnCancel");
        // Cancel leaves the mail as the open draft with its subject, and nothing goes to the
        // Outbox.
        Assert.Equal("Draft", UI.Run(() => host.Draft.Subject));
        Assert.Empty(Folder("Outbox"));

        Do("compose alice@corp.example to=dan@corp.example Lunch");
        // Do waits for the command, so this send must finish without opening the dialog, or the
        // test would hang.
        Do("send");
        Do("sync");
        Assert.Contains("CC: " + Vault, transmitted.Single());
    }

    [Fact]
    public void SendAsPrivateGoesThroughTheDialogAndOutlooksSendIsLeftAlone()
    {
        Start(separateButton: true);
        Do("compose alice@corp.example to=carol@else.example Plain");
        Do("send");
        Do("compose alice@corp.example to=carol@else.example inline Private");
        // With the separate button, Outlook's own Send above transmitted the plain mail unchanged
        // to carol. Only this button goes through the dialog and to Vault.
        SendOptionsForm dialog = Open<SendOptionsForm>("click Send As Private");
        dialog.Press("btnOK");
        Do("sync");
        Assert.Equal(2, transmitted.Count);
        Assert.Contains("To: carol@else.example" + Environment.NewLine, transmitted[0]);
        Assert.Contains("To: " + Vault + Environment.NewLine, transmitted[1]);
        Assert.Contains("Subject: Private", transmitted[1]);
    }

    [Fact]
    public void SendAsPrivateWithNoRecipientsWarnsAndSendsNothing()
    {
        Start(separateButton: true);
        Do("compose alice@corp.example Nobody");
        // With no recipients a warning captioned Consts.CompanyName opens instead of the send
        // dialog.
        Open<System.Windows.Forms.Form>("click Send As Private", Consts.CompanyName).Press("OK");
        Assert.Empty(Folder("Outbox"));
    }

    [Fact]
    public void IncomingMailFromTheRelayMovesToSentItemsAndOtherMailIsForwarded()
    {
        Start();
        // Mail from Vault is taken as the relay's copy and moved to Sent Items. Other mail is
        // forwarded with a header holding its sender and its original To.
        Do("deliver alice@corp.example vault@relay.example Copy");
        Do("deliver alice@corp.example Frank<frank@else.example> Hello");
        Assert.Contains("Subject: Copy", Folder("Sent Items").Single());
        Do("sync");
        Assert.Contains("X-LORBERA: <forwarded><sender><email>frank@else.example</email><name>Frank</name></sender>"
            + "<to><email>alice@corp.example</email></to></forwarded>", transmitted.Single());
        Assert.Contains("Subject: FW: Hello", transmitted.Single());
    }

    [Fact]
    public void MailThatArrivesWithoutTheNewMailEventIsForwardedAfterSendReceive()
    {
        Start();
        DateTime synced = DateTime.Now;
        Do("sync alice@corp.example frank@else.example Missed");
        // "sync" with account, sender and subject brings mail in without the new-mail event; the
        // test waits until the forward reaches the Outbox.
        UI.Until(() => Folder("Outbox").Length == 1);
        // 5 s after Send/Receive, then the idle timer's whole 5 s delay
        Assert.True(DateTime.Now - synced >= TimeSpan.FromSeconds(8), "Caught up after " + (DateTime.Now - synced));
        Assert.Contains("Subject: FW: Missed", Folder("Outbox").Single());
    }

    [Fact]
    public void TheSentCopyGetsItsRecipientsBackAndForwardsVanish()
    {
        Start();
        SendSecure("rbSendAll");
        Do("deliver alice@corp.example frank@else.example Hello");
        Do("sync");
        string copy = Folder("Sent Items").Single();
        // The copy in Sent Items gets carol, dan and erin back in place of Vault, and its body
        // becomes a note naming the secure address.
        Assert.Contains("To: carol@else.example; dan@corp.example" + Environment.NewLine, copy);
        Assert.Contains("CC: erin@else.example", copy);
        Assert.Contains("Body: Sent as private via " + Vault + ".", copy);
        // The forward of Hello has already gone and ends in Deleted Items.
        Assert.Contains("Subject: FW: Hello", Folder("Deleted Items").Single());

        // A private mail that has not gone yet, put in Sent Items by hand, waits for its sent copy.
        SendSecure("rbSendAll");
        // Items[1] is the private mail just sent, still in the Outbox since no sync has run.
        Outlook.MailItem unsent = UI.Run(() => (Outlook.MailItem)host.Folder(Alice, "Outbox").Items[1]);
        int queued = SentMailSettings.Instance.Items.Count;
        // Moved on its own thread so a blocked watcher fails the test after 10 s instead of
        // stopping it; IsBackground keeps a stuck thread from holding the process open.
        System.Threading.Thread move = new System.Threading.Thread(() => unsent.Move(host.Folder(Alice, "Sent Items"))) { IsBackground = true };
        move.Start();
        Assert.True(move.Join(10000), "Sent Items' watcher hangs");
        // The queue of sent private mails keeps its count: a mail that has not gone yet is not
        // taken as its own sent copy.
        Assert.Equal(queued, SentMailSettings.Instance.Items.Count);
    }

    [Fact]
    public void APrivateMailSentWhileUnloadedIsRestoredAtTheNextLoad()
    {
        Start();
        SendSecure("rbSendAll");
        Do("unload");
        Do("sync");
        // While unloaded, the copy arrives and stays addressed to Vault.
        Assert.Contains("To: " + Vault, Folder("Sent Items").Single());
        Do("load");
        // At the next load the add-in finds that copy and puts the original recipients back.
        Assert.Contains("To: carol@else.example; dan@corp.example", Folder("Sent Items").Single());
    }

    [Fact]
    public void QuitShutsDownAndWritesTheSettingsFiles()
    {
        Start();
        Do("quit");
        // After quit the log's last line is "Shutdown", and the new-mail settings file has been
        // written.
        Assert.EndsWith("Shutdown" + Environment.NewLine, Log());
        Assert.True(File.Exists(NewMailSettings.Instance.FileName));
    }

    [Fact]
    public void RegistrationAddsAndRemovesTheOutlookAddinKey()
    {
        const string key = @"Software\Microsoft\Office\Outlook\Addins\SecureMail.AddinModule";
        Start();
        Do("register");
        using (RegistryKey added = Registry.CurrentUser.OpenSubKey(key))
        {
            Assert.Equal("SecureMail", added.GetValue("FriendlyName"));
            // 3 is Office's LoadBehavior for an add-in loaded at startup.
            Assert.Equal(3, added.GetValue("LoadBehavior"));
        }
        Do("unregister");
        Assert.Null(Registry.CurrentUser.OpenSubKey(key));
    }
}
