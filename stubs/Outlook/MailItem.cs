// Stand-in for Outlook's mail items (Microsoft.Office.Interop.Outlook): a message with its
// recipients, attachments, user properties and MAPI properties, kept in memory. Not the real
// Outlook: only the members that the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public interface _MailItem
    {
        Application Application { get; }
        NameSpace Session { get; }
        object Parent { get; }
        string EntryID { get; }
        string Subject { get; set; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        OlBodyFormat BodyFormat { get; set; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        Account SendUsingAccount { get; set; }
        bool Sent { get; }
        bool Saved { get; }
        DateTime LastModificationTime { get; }
        DateTime ReceivedTime { get; }
        string SenderName { get; }
        string SenderEmailAddress { get; }
        string SenderEmailType { get; }
        PropertyAccessor PropertyAccessor { get; }
        UserProperties UserProperties { get; }
        Inspector GetInspector { get; }
        void Save();
        void Send();
        MailItem Forward();
        object Move(MAPIFolder DestFldr);
        void Delete();
    }

    public class MailItem : _MailItem
    {
        /// <summary>The namespace of the internet headers among the MAPI string properties.</summary>
        public const string HeaderNamespace = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/";

        public Application Application { get; private set; }
        public NameSpace Session { get { return Application.Session; } }
        public object Parent { get; private set; }
        public string EntryID { get; private set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public OlBodyFormat BodyFormat { get; set; }
        public Recipients Recipients { get; private set; }
        public Attachments Attachments { get; private set; }
        public Account SendUsingAccount { get; set; }
        public bool Sent { get; internal set; }
        public bool Saved { get; private set; }
        public DateTime LastModificationTime { get; private set; }
        public DateTime ReceivedTime { get; internal set; }
        public string SenderName { get; internal set; }
        public string SenderEmailAddress { get; internal set; }
        /// <summary>
        /// Always "SMTP" in this stub; Outlook gives "EX" for a sender on Exchange.
        /// </summary>
        public string SenderEmailType { get { return "SMTP"; } }
        public PropertyAccessor PropertyAccessor { get; private set; }
        public UserProperties UserProperties { get; private set; }
        public Inspector GetInspector { get { return Application.GetInspector(this); } }
        internal Store Store { get { return Parent is MAPIFolder ? ((MAPIFolder)Parent).Store : null; } }

        public MailItem(Application application)
        {
            Application = application;
            Body = string.Empty;
            BodyFormat = OlBodyFormat.olFormatPlain;
            Recipients = new Recipients();
            Attachments = new Attachments();
            PropertyAccessor = new PropertyAccessor();
            UserProperties = new UserProperties();
            LastModificationTime = DateTime.Now;
        }

        /// <summary>A draft that is saved the first time goes to its account's Drafts and gets an EntryID.</summary>
        public void Save()
        {
            if (Parent == null)
            {
                Store store = SendUsingAccount != null ? SendUsingAccount.DeliveryStore : Session.DefaultStore;
                MoveTo(store.GetDefaultFolder(OlDefaultFolders.olFolderDrafts));
            }
            Saved = true;
            LastModificationTime = DateTime.Now;
        }

        public void Send()
        {
            Application.Submit(this);
        }

        public MailItem Forward()
        {
            MailItem forward = new MailItem(Application) { Subject = "FW: " + Subject, Body = Body, HTMLBody = HTMLBody, BodyFormat = BodyFormat };
            if (Store != null)
                forward.SendUsingAccount = Session.Accounts.List.FirstOrDefault(a => a.DeliveryStore == Store);
            Attachments.List.ForEach(a => forward.Attachments.List.Add(a));
            return forward;
        }

        public object Move(MAPIFolder DestFldr)
        {
            MoveTo(DestFldr);
            return this;
        }

        public void Delete()
        {
            Store store = Store;
            if (store != null && Parent != store.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems))
                MoveTo(store.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems));
            else if (Parent != null)
                ((MAPIFolder)Parent).Items.List.Remove(this);
        }

        /// <summary>Each move gives the item a new EntryID, as a move between folders does in a store.</summary>
        internal void MoveTo(MAPIFolder folder)
        {
            if (Parent != null)
                ((MAPIFolder)Parent).Items.List.Remove(this);
            Parent = folder;
            EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            Saved = true;
            LastModificationTime = DateTime.Now;
            folder.Items.Add(this);
        }

        /// <summary>The message as the host prints it: recipients, subject, headers, attachments, body.</summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            if (SenderEmailAddress != null)
                text.AppendLine("  From: " + SenderEmailAddress);
            foreach (OlMailRecipientType type in new[] { OlMailRecipientType.olTo, OlMailRecipientType.olCC, OlMailRecipientType.olBCC })
            {
                string[] addresses = Recipients.List.Where(r => r.Type == (int)type).Select(r => r.ToString()).ToArray();
                if (addresses.Length > 0)
                    text.AppendLine("  " + type.ToString().Substring(2) + ": " + string.Join("; ", addresses));
            }
            text.AppendLine("  Subject: " + Subject);
            foreach (KeyValuePair<string, object> header in PropertyAccessor.Values.Where(p => p.Key.StartsWith(HeaderNamespace)))
                text.AppendLine("  " + header.Key.Substring(HeaderNamespace.Length) + ": " + header.Value);
            foreach (Attachment attachment in Attachments.List)
                text.AppendLine("  Attachment: " + attachment.FileName);
            string body = BodyFormat == OlBodyFormat.olFormatHTML ? HTMLBody : Body;
            text.AppendLine("  Body: " + (body ?? string.Empty).Split('\n')[0].TrimEnd('\r'));
            return text.ToString();
        }
    }

    public class Recipients : Collection<Recipient>
    {
        public Recipient Add(string Name)
        {
            Recipient recipient = new Recipient(Name);
            List.Add(recipient);
            return recipient;
        }

        public void Remove(int Index) { List.RemoveAt(Index - 1); }

        public bool ResolveAll()
        {
            List.ForEach(r => r.Resolve());
            // Returns true even when a Resolve fails; Outlook's ResolveAll returns false when any
            // recipient cannot be resolved.
            return true;
        }
    }

    public class Recipient
    {
        public string Name { get; private set; }
        public string Address { get; private set; }
        public int Type { get; set; }
        public AddressEntry AddressEntry { get { return new AddressEntry(Name, Address); } }

        /// <summary>"Name &lt;address&gt;" gives both parts; a bare address is its own name.</summary>
        internal Recipient(string text)
        {
            Match match = Regex.Match(text ?? string.Empty, @"^\s*(.*?)\s*<([^>]*)>\s*$");
            Address = match.Success ? match.Groups[2].Value : (text ?? string.Empty).Trim();
            Name = match.Success && match.Groups[1].Value.Length > 0 ? match.Groups[1].Value.Trim('"') : Address;
            Type = (int)OlMailRecipientType.olTo;
        }

        public bool Resolve()
        {
            // An address counts as resolved just when it contains "@"; Outlook looks the recipient
            // up in its address books.
            return Address.Contains("@");
        }

        public override string ToString()
        {
            return Name == Address ? Address : Name + " <" + Address + ">";
        }
    }

    public class AddressEntry
    {
        public string Name { get; private set; }
        public string Address { get; private set; }
        public string Type { get { return "SMTP"; } }
        public OlAddressEntryUserType AddressEntryUserType { get { return OlAddressEntryUserType.olSmtpAddressEntry; } }
        public PropertyAccessor PropertyAccessor { get; private set; }

        internal AddressEntry(string name, string address)
        {
            Name = name;
            Address = address;
            PropertyAccessor = new PropertyAccessor();
        }

        public ExchangeUser GetExchangeUser() { return null; }
    }

    public class Attachments : Collection<Attachment>
    {
        public Attachment Add(object Source)
        {
            // Keeps only the file name of Source.ToString() and never opens the file; Outlook
            // reads the file in and fails when it cannot be found.
            Attachment attachment = new Attachment(Source.ToString());
            List.Add(attachment);
            return attachment;
        }
    }

    public class Attachment
    {
        public string FileName { get; private set; }
        public string DisplayName { get; private set; }

        internal Attachment(string path)
        {
            FileName = System.IO.Path.GetFileName(path);
            DisplayName = FileName;
        }
    }

    public class PropertyAccessor
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public object GetProperty(string SchemaName)
        {
            object value;
            if (!Values.TryGetValue(SchemaName, out value))
                throw new ArgumentException("The property " + SchemaName + " is unknown or cannot be found.");
            return value;
        }

        public void SetProperty(string SchemaName, object Value) { Values[SchemaName] = Value; }

        public string BinaryToString(object Value)
        {
            return BitConverter.ToString((byte[])Value).Replace("-", string.Empty);
        }
    }

    public class UserProperties : Collection<UserProperty>
    {
        /// <summary>
        /// Type, AddToFolderFields and DisplayFormat are ignored here; Outlook creates the property
        /// with the given type.
        /// </summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            UserProperty property = new UserProperty(Name);
            List.Add(property);
            return property;
        }

        public UserProperty Find(string Name, object Custom)
        {
            return List.FirstOrDefault(p => p.Name == Name);
        }
    }

    public class UserProperty
    {
        public string Name { get; private set; }
        public object Value { get; set; }

        internal UserProperty(string name)
        {
            Name = name;
        }
    }
}
