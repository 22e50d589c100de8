// Stand-in for Outlook (Microsoft.Office.Interop.Outlook): the application, its session, stores,
// folders, accounts and sync objects, kept in memory. Not the real Outlook: only the members that
// the add-in calls, plus the host side that the stand-in host program drives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderDrafts = 16 }
    public enum OlMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }
    public enum OlUserPropertyType { olText = 1, olInteger = 20 }
    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }
    public enum OlAddressEntryUserType { olExchangeUserAddressEntry = 0, olExchangeRemoteUserAddressEntry = 5, olSmtpAddressEntry = 30 }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void SyncObjectEvents_SyncEndEventHandler();

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        event ApplicationEvents_11_QuitEventHandler Quit;
    }

    public interface ItemsEvents_Event { event ItemsEvents_ItemAddEventHandler ItemAdd; }
    public interface SyncObjectEvents_Event { event SyncObjectEvents_SyncEndEventHandler SyncEnd; }

    public interface _Application
    {
        NameSpace Session { get; }
        Inspector ActiveInspector();
        Explorer ActiveExplorer();
    }

    /// <summary>
    /// The application with one store and one account for each address it is given.
    /// </summary>
    public class Application : _Application, ApplicationEvents_11_Event
    {
        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        public event ApplicationEvents_11_QuitEventHandler Quit;
        /// <summary>Host side, for the add-in framework: an inspector closed.</summary>
        public event Action<Inspector> InspectorClosed;
        /// <summary>Host side: the explorer's inline response was popped out into an inspector.</summary>
        public event Action<Explorer> InlineResponseClosed;
        /// <summary>Host side: a message left the Outbox.</summary>
        public event Action<MailItem> Transmitted;

        public NameSpace Session { get; private set; }
        public Explorer Explorer { get; private set; }
        private readonly List<Inspector> inspectors = new List<Inspector>();

        public Application(params string[] accounts)
        {
            Session = new NameSpace(this);
            Explorer = new Explorer();
            foreach (string address in accounts)
                Session.AddAccount(address);
        }

        /// <summary>
        /// Gives the inspector added last, not the one displayed last, because Display does not
        /// move an inspector already in the list; in Outlook this is the topmost inspector window.
        /// </summary>
        public Inspector ActiveInspector() { return inspectors.LastOrDefault(); }
        public Explorer ActiveExplorer() { return Explorer; }

        internal Inspector GetInspector(MailItem item)
        {
            return inspectors.FirstOrDefault(i => i.CurrentItem == item) ?? new Inspector(this, item);
        }

        internal void Display(Inspector inspector)
        {
            if (!inspectors.Contains(inspector))
                inspectors.Add(inspector);
            if (Explorer.ActiveInlineResponse == inspector.CurrentItem)
            {
                Explorer.ActiveInlineResponse = null;
                if (InlineResponseClosed != null) InlineResponseClosed(Explorer);
            }
        }

        internal void Close(MailItem item)
        {
            Inspector inspector = inspectors.FirstOrDefault(i => i.CurrentItem == item);
            if (inspector != null)
            {
                inspectors.Remove(inspector);
                if (InspectorClosed != null) InspectorClosed(inspector);
            }
            if (Explorer.ActiveInlineResponse == item)
                Explorer.ActiveInlineResponse = null;
        }

        /// <summary>Raises ItemSend; unless cancelled the message moves to its store's Outbox.</summary>
        internal void Submit(MailItem item)
        {
            bool cancel = false;
            if (ItemSend != null) ItemSend(item, ref cancel);
            if (cancel)
                return;
            Close(item);
            Store store = item.SendUsingAccount != null ? item.SendUsingAccount.DeliveryStore : item.Store ?? Session.DefaultStore;
            item.MoveTo(store.GetDefaultFolder(OlDefaultFolders.olFolderOutbox));
        }

        /// <summary>Host side: a message arrives in the account's Inbox, with NewMailEx or without it.</summary>
        public MailItem Deliver(string account, string sender, string subject, bool raiseNewMail)
        {
            Store store = Session.FindAccount(account).DeliveryStore;
            MailItem item = new MailItem(this) { Subject = subject, Body = subject, ReceivedTime = DateTime.Now, Sent = true };
            Recipient from = new Recipient(sender);
            item.SenderName = from.Name;
            item.SenderEmailAddress = from.Address;
            item.Recipients.Add(account);
            item.MoveTo(store.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            // Always a single entry ID, while Outlook's NewMailEx can pass several IDs separated
            // by commas.
            if (raiseNewMail && NewMailEx != null) NewMailEx(item.EntryID);
            return item;
        }

        /// <summary>
        /// Host side: Send/Receive. Each Outbox is transmitted and its messages put into Sent Items,
        /// then what arrives is received, then SyncEnd is raised.
        /// </summary>
        public void SendAndReceive(Action receive)
        {
            foreach (Store store in Session.Stores.List)
            {
                MAPIFolder outbox = store.GetDefaultFolder(OlDefaultFolders.olFolderOutbox);
                foreach (MailItem item in outbox.Items.List.ToList())
                {
                    item.Sent = true;
                    item.SenderEmailAddress = item.SendUsingAccount != null ? item.SendUsingAccount.SmtpAddress : store.DisplayName;
                    item.SenderName = item.SenderEmailAddress;
                    if (Transmitted != null) Transmitted(item);
                    item.MoveTo(store.GetDefaultFolder(OlDefaultFolders.olFolderSentMail));
                }
            }
            if (receive != null) receive();
            foreach (SyncObject sync in Session.SyncObjects.List)
                sync.End();
        }

        public void RaiseQuit()
        {
            if (Quit != null) Quit();
        }

        internal IEnumerable<MAPIFolder> AllFolders()
        {
            return Session.Stores.List.SelectMany(s => s.Root.Folders.List);
        }
    }

    public class NameSpace
    {
        public Application Application { get; private set; }
        public Stores Stores { get; private set; }
        public Accounts Accounts { get; private set; }
        public SyncObjects SyncObjects { get; private set; }
        public Store DefaultStore { get { return Stores.List.FirstOrDefault(); } }

        internal NameSpace(Application application)
        {
            Application = application;
            Stores = new Stores();
            Accounts = new Accounts();
            SyncObjects = new SyncObjects();
            SyncObjects.List.Add(new SyncObject());
        }

        internal void AddAccount(string address)
        {
            Store store = new Store(address);
            Stores.List.Add(store);
            Accounts.List.Add(new Account(this, address, store));
        }

        public Account FindAccount(string address)
        {
            return Accounts.List.First(a => string.Equals(a.SmtpAddress, address, StringComparison.OrdinalIgnoreCase));
        }

        public Store GetStoreFromID(string storeID)
        {
            return Stores.List.FirstOrDefault(s => s.StoreID == storeID);
        }

        public object GetItemFromID(string entryID, object entryIDStore)
        {
            // The entryIDStore argument is ignored, and only the stores' top-level folders are
            // searched, in store order; Outlook looks the item up in the store it is given.
            foreach (MAPIFolder folder in Application.AllFolders())
            {
                MailItem item = folder.Items.List.FirstOrDefault(i => i.EntryID == entryID);
                if (item != null)
                    return item;
            }
            throw new ArgumentException("The item with the ID " + entryID + " was not found.");
        }

        public Recipient CreateRecipient(string recipientName)
        {
            return new Recipient(recipientName);
        }
    }

    public class Collection<T>
    {
        internal readonly List<T> List = new List<T>();
        public int Count { get { return List.Count; } }
        /// <summary>
        /// Only a number works here, counting from 1. Outlook's collections also take a name, such
        /// as a folder's, and here a name throws in Convert.ToInt32.
        /// </summary>
        public T this[object index] { get { return List[Convert.ToInt32(index) - 1]; } }
    }

    public class Stores : Collection<Store> { }
    public class Accounts : Collection<Account> { }
    public class SyncObjects : Collection<SyncObject> { }
    public class Folders : Collection<MAPIFolder> { }

    public class SyncObject : SyncObjectEvents_Event
    {
        public event SyncObjectEvents_SyncEndEventHandler SyncEnd;
        internal void End() { if (SyncEnd != null) SyncEnd(); }
    }

    public class Account
    {
        public NameSpace Session { get; private set; }
        public string SmtpAddress { get; private set; }
        public Store DeliveryStore { get; private set; }

        internal Account(NameSpace session, string address, Store store)
        {
            Session = session;
            SmtpAddress = address;
            DeliveryStore = store;
        }
    }

    public class Store
    {
        private static int lastID = 0;
        public string StoreID { get; private set; }
        public string DisplayName { get; private set; }
        public PropertyAccessor PropertyAccessor { get; private set; }
        internal MAPIFolder Root { get; private set; }

        internal Store(string name)
        {
            StoreID = (++lastID).ToString("X8") + "0000000000000000000000000000000000";
            DisplayName = name;
            PropertyAccessor = new PropertyAccessor();
            Root = new MAPIFolder(this, name, "\\\\" + name);
            foreach (string folder in new[] { "Inbox", "Sent Items", "Drafts", "Deleted Items", "Outbox" })
                Root.Folders.List.Add(new MAPIFolder(this, folder, Root.FolderPath + "\\" + folder));
        }

        public MAPIFolder GetRootFolder() { return Root; }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType)
        {
            switch (folderType)
            {
                case OlDefaultFolders.olFolderInbox: return Root.Folders[1];
                case OlDefaultFolders.olFolderSentMail: return Root.Folders[2];
                case OlDefaultFolders.olFolderDrafts: return Root.Folders[3];
                case OlDefaultFolders.olFolderDeletedItems: return Root.Folders[4];
                // Any value other than the four cases above gives the Outbox here, while Outlook
                // returns the folder of the type asked for.
                default: return Root.Folders[5];
            }
        }

        /// <summary>
        /// Always a new, empty list here; Outlook returns the rules defined for the store.
        /// </summary>
        public Rules GetRules() { return new Rules(); }
    }

    public class MAPIFolder
    {
        public string Name { get; private set; }
        public string EntryID { get; private set; }
        public string FolderPath { get; private set; }
        public Store Store { get; private set; }
        public Folders Folders { get; private set; }
        public Items Items { get; private set; }

        internal MAPIFolder(Store store, string name, string path)
        {
            Store = store;
            Name = name;
            FolderPath = path;
            EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            Folders = new Folders();
            Items = new Items();
        }
    }

    public class Items : ItemsEvents_Event
    {
        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        internal readonly List<MailItem> List = new List<MailItem>();
        public int Count { get { return List.Count; } }
        public object this[object Index] { get { return List[Convert.ToInt32(Index) - 1]; } }

        internal void Add(MailItem item)
        {
            List.Add(item);
            if (ItemAdd != null) ItemAdd(item);
        }

        /// <summary>
        /// Filters such as "[ReceivedTime] > '12/14/2026 10:30'", the date in the current culture.
        /// </summary>
        public Items Restrict(string Filter)
        {
            // Only a single comparison of one DateTime property of MailItem with a quoted date is
            // understood. Outlook's Restrict also takes AND, OR, other property types and DASL
            // queries, and here those throw.
            Match match = Regex.Match(Filter, @"^\[(\w+)\]\s*(>=|>|<=|<|=)\s*'([^']*)'$");
            if (!match.Success)
                throw new ArgumentException("Cannot parse the condition " + Filter);
            DateTime bound = DateTime.Parse(match.Groups[3].Value, CultureInfo.CurrentCulture);
            string op = match.Groups[2].Value;
            Items result = new Items();
            foreach (MailItem item in List)
            {
                int order = ((DateTime)typeof(MailItem).GetProperty(match.Groups[1].Value).GetValue(item, null)).CompareTo(bound);
                if (op.Contains("=") && order == 0 || op.Contains(">") && order > 0 || op.Contains("<") && order < 0)
                    result.List.Add(item);
            }
            return result;
        }
    }

    public class Explorer
    {
        public Selection Selection { get; private set; }
        /// <summary>The mail being written inline in the reading pane, or null.</summary>
        public object ActiveInlineResponse { get; set; }

        internal Explorer()
        {
            // Nothing here adds to the selection, so it is always empty; Outlook's holds the items
            // selected in the explorer.
            Selection = new Selection();
        }
    }

    public class Selection : Collection<object> { }

    public class Inspector
    {
        private readonly Application application;
        public object CurrentItem { get; private set; }
        /// <summary>
        /// Always null here; for a mail item that is being edited, Outlook returns the Word
        /// document of the inspector.
        /// </summary>
        public object WordEditor { get { return null; } }

        internal Inspector(Application application, MailItem item)
        {
            this.application = application;
            CurrentItem = item;
        }

        /// <summary>
        /// Modal is ignored here; in Outlook, passing true opens the inspector as a modal window.
        /// </summary>
        public void Display(object Modal) { application.Display(this); }
    }

    public class Rules : Collection<Rule> { }
    public class Rule { public RuleActions Actions { get; private set; } }
    public class RuleActions : Collection<RuleAction> { }
    public class RuleAction { }
    public class ExchangeUser { public string PrimarySmtpAddress { get; private set; } }
}

namespace Microsoft.Office.Interop.Word
{
    /// <summary>Stand-in for Word's document, which no inspector here has.</summary>
    public interface Document { }
}
