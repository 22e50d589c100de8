/*
 * Checks the behaviour that the add-in's jobs depend on: the header XML of an item set, how
 * addresses are rewritten into the relay's domain, the settings binder, and how settings files
 * round-trip. It also covers the shared dialog states, the send dialog and log flushing. Saving,
 * loading and forms go through UI.Run so they execute on the message-loop thread. Settings objects
 * come from Fresh, and the dialog-state test removes its entry from the shared singleton when it
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using SecureMail;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void TheHeaderXmlHoldsTheRecipientFieldsThePrivateFlagAndTheCheckedESignAttachments()
    {
        // Each entry is passed to add with a type number. The expected XML puts the type-1 entries
        // in <to>, joined by ";", and the type-3 entry in <bcc> with its email only. The type-4
        // entry does not appear at all.
        ItemSet set = new ItemSet("id", add =>
        {
            add(1, new AddressEntry("Carol", "carol@else.example", 1));
            add(3, new AddressEntry("bob@corp.example", "bob@corp.example", 3));
            add(1, new AddressEntry("Dan", "dan@corp.example", 1));
            add(4, new AddressEntry("Ignored", "ignored@corp.example", 4));
        });
        set.AsPrivate = true;
        // Setting the flag twice must still give only one <private> element.
        set.AsPrivate = true;
        set.Attachments.Add(new AttachmentItem("a.pdf") { Checked = true });
        // b.doc is left unchecked, so only a.pdf is expected in <esign>.
        set.Attachments.Add(new AttachmentItem("b.doc"));
        Assert.Equal("<to><email>carol@else.example</email><name>Carol</name>;<email>dan@corp.example</email><name>Dan</name></to>"
            + "<bcc><email>bob@corp.example</email></bcc><private>yes</private><esign>a.pdf</esign>", set.ToXml());

        // With the flag and the check both cleared, the <private> and <esign> parts must vanish.
        set.AsPrivate = false;
        set.Attachments[0].Checked = false;
        Assert.Equal("<to><email>carol@else.example</email><name>Carol</name>;<email>dan@corp.example</email><name>Dan</name></to>"
            + "<bcc><email>bob@corp.example</email></bcc>", set.ToXml());

        // The file name has to be XML-escaped, so & becomes &amp; and the angle brackets become
        // &lt; and &gt;.
        set.Attachments.Add(new AttachmentItem("R&D <draft>.pdf") { Checked = true });
        Assert.EndsWith("<esign>R&amp;D &lt;draft&gt;.pdf</esign>", set.ToXml());
    }

    [Fact]
    public void AnAddressOutsideTheRelaysDomainIsRewrittenIntoIt()
    {
        // An address outside the relay's domain turns "@" into ".at." and takes the relay's
        // domain. An address already in that domain, an address with no "@", or a null secure
        // account all pass through unchanged.
        Assert.Equal("carol.at.else.example@relay.example", Utils.ConvertToSecure("carol@else.example", "vault@relay.example"));
        Assert.Equal("dan@relay.example", Utils.ConvertToSecure("dan@relay.example", "vault@relay.example"));
        Assert.Equal("carol", Utils.ConvertToSecure("carol", "vault@relay.example"));
        Assert.Equal("carol@else.example", Utils.ConvertToSecure("carol@else.example", null));
    }

    [Fact]
    public void DomainsCompareWithoutCaseAndNeedAnAddressBeforeTheAt()
    {
        Assert.True(Utils.IsDomainEqual("alice@Corp.Example", "dan@corp.example"));
        Assert.False(Utils.IsDomainEqual("alice@corp.example", "carol@else.example"));
        // An empty part before the "@" counts as not equal, and so does a null address.
        Assert.False(Utils.IsDomainEqual("@corp.example", "dan@corp.example"));
        Assert.False(Utils.IsDomainEqual(null, "dan@corp.example"));
    }

    [Fact]
    public void AnAddressEntryKeepsANameOnlyWhereItDiffersFromTheAddress()
    {
        // When the name equals the address, ToString shows the address alone. Otherwise it shows
        // "name <address>", and a name that is itself an address is shown only up to its "@".
        Assert.Equal("carol@else.example", new AddressEntry("carol@else.example", "carol@else.example", 1).ToString());
        Assert.Equal("carol <carol.at.else.example@relay.example>", new AddressEntry("carol@else.example", "carol.at.else.example@relay.example", 1).ToString());
        Assert.Equal("<email>dan@corp.example</email><name>Dan Brown</name>", new AddressEntry("Dan Brown", "dan@corp.example", 1).ToXml());
        Assert.Equal("<email>tj@else.example</email><name>Tom &amp; Jerry</name>", new AddressEntry("Tom & Jerry", "tj@else.example", 1).ToXml());
    }

    [Fact]
    public void SettingsFilesRefuseTypesOutsideTheirList()
    {
        // The binder on this formatter decides which types may be read back: the dictionary must
        // be refused and the account list accepted.
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SettingsSerializationBinder() };
        MemoryStream stream = new MemoryStream();
        formatter.Serialize(stream, new Dictionary<string, string> { { "key", "value" } });
        // The stream has to be rewound before reading, or deserialization would start at its end.
        stream.Position = 0;
        Assert.Throws<SerializationException>(() => formatter.Deserialize(stream));

        stream = new MemoryStream();
        formatter.Serialize(stream, new List<SecureAccountItem> { new SecureAccountItem("alice@corp.example", "vault@relay.example") });
        stream.Position = 0;
        Assert.Equal("vault@relay.example", ((List<SecureAccountItem>)formatter.Deserialize(stream)).Single().SecureEmail);
    }

    /// <summary>
    /// Passing true lets Activator call a non-public parameterless constructor.
    /// </summary>
    static T Fresh<T>() { return (T)Activator.CreateInstance(typeof(T), true); }

    [Fact]
    public void NewMailSettingsKeepAWeekOfHandledMailAndTheFolders()
    {
        NewMailSettings settings = Fresh<NewMailSettings>();
        DateTime received = new DateTime(2026, 1, 2, 3, 4, 5);
        settings.GetFolderSettings("INBOX").LastReceived = received;
        // The first add returns true, and the same ID added again returns false.
        Assert.True(settings.AddProcessedItem("new", DateTime.Now));
        Assert.False(settings.AddProcessedItem("new", DateTime.Now));
        // This entry is dated seven days back, so after reload the test expects it to be
        // forgotten.
        settings.AddProcessedItem("old", DateTime.Today.AddDays(-7));
        UI.Run(() => settings.Save());

        NewMailSettings loaded = Fresh<NewMailSettings>();
        UI.Run(() => loaded.Load());
        Assert.True(loaded.CheckIsProcessed("new"));
        Assert.False(loaded.CheckIsProcessed("old"));
        Assert.Equal(received, loaded.GetFolderSettings("INBOX").LastReceived);
        // An empty string falls back to the given default, 7.
        Assert.Equal(7, Utils.ParseLong("", 7));
    }

    [Fact]
    public void SentMailSettingsRoundTripAndAnEmptyQueueDeletesTheFile()
    {
        SentMailSettings settings = Fresh<SentMailSettings>();
        ItemSet set = new ItemSet("search", add => add(2, new AddressEntry("Carol", "carol@else.example", 2)))
        {
            StoreID = "STORE", SecureEmail = "vault@relay.example", LastModify = new DateTime(2026, 1, 2), AsPrivate = true
        };
        settings.Items.Enqueue(set);
        UI.Run(() => settings.Save());

        SentMailSettings loaded = Fresh<SentMailSettings>();
        UI.Run(() => loaded.Load());
        ItemSet back = loaded.Items.Single();
        // Comparing two arrays checks every field round-tripped, including the XML, in a single
        // assertion.
        Assert.Equal(new object[] { "search", "STORE", "vault@relay.example", set.LastModify, set.ToXml() },
            new object[] { back.EntryID, back.StoreID, back.SecureEmail, back.LastModify, back.ToXml() });

        // Saving an empty queue is expected to delete the file rather than write an empty one.
        loaded.Items.Clear();
        UI.Run(() => loaded.Save());
        Assert.False(File.Exists(loaded.FileName));
    }

    [Fact]
    public void DialogStatesKeepOneStatePerIDUntilItIsRemoved()
    {
        // The factory only runs when no state exists under "rule"; the second call must return the
        // same object.
        DialogState state = DialogStates.Instance.GetState("rule", () => new SendOptionsDlgState("rule"));
        Assert.Same(state, DialogStates.Instance.GetState("rule", () => new SendOptionsDlgState("rule")));
        DialogStates.Instance.RemoveState("rule");
        Assert.NotSame(state, DialogStates.Instance.GetState("rule", () => new SendOptionsDlgState("rule")));
        // DialogStates.Instance outlives this test, so the entry is removed to keep other tests
        // from seeing it.
        DialogStates.Instance.RemoveState("rule");
    }

    [Fact]
    public void TheSendDialogTakesItsPicksFromTheDraftsStateAndCountsThem()
    {
        SendOptionsDlgState state = new SendOptionsDlgState("form") { Expanded = true };
        // The state holds "B.DOC", and the form must match it to "b.doc" regardless of case and
        // check it.
        state.UpdateAttachment(new AttachmentItem("B.DOC") { Checked = true });
        List<AttachmentItem> attachments = new List<AttachmentItem> { new AttachmentItem("a.pdf"), new AttachmentItem("b.doc") };
        UI.Run(() =>
        {
            using (SendOptionsForm form = new SendOptionsForm(true, attachments, state))
            {
                Label count = form.Find<Label>("lblItemsSelected");
                Assert.True(attachments[1].Checked);
                Assert.Equal("1 item selected", count.Text);
                // Checking a row must update both the count label and the state's own entry for
                // a.pdf.
                form.Find<CheckedListBox>("listBoxAttachments").SetItemChecked(0, true);
                Assert.Equal("2 items selected", count.Text);
                Assert.True(state.Attachments.Single(a => a.FileName == "a.pdf").Checked);
                Assert.True(form.Find<DetailBox>("detailBox1").Expanded);
            }
        });
    }

    [Fact]
    public void TheLogKeepsEveryLineWhileAnotherThreadFlushes()
    {
        // This folder sits under the XDG_CONFIG_HOME that UI's static constructor points into the
        // run's data folder.
        string folder = Path.Combine(UI.DataFolder, "config", Consts.CompanyName, Consts.ProductName, "Logs");
        Exception error = null;
        Thread writer = new Thread(() =>
        {
            try { for (int i = 0; i < 1000; i++) Log.AddMessage("Line " + i + "."); }
            catch (Exception e) { error = e; }
        });
        writer.Start();
        // Flushing keeps running while the writer adds lines, so that flushes and additions
        // interleave.
        while (writer.IsAlive)
            Log.Flush();
        // One last flush after the writer ends writes out whatever lines are still pending.
        Log.Flush();
        Assert.Null(error);
        // Single expects all 1000 lines to land in exactly one log file.
        string log = File.ReadAllText(Directory.GetFiles(folder).Single());
        Assert.All(Enumerable.Range(0, 1000), i => Assert.Contains(" Line " + i + ".", log));
    }
}
