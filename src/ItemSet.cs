/*
 * Describes a mail item's recipient and signing data and serializes it in two ways: binary
 * serialization of the object graph for persistence, and a flat XML fragment through ToXml. An
 * ItemSet holds named FieldSets (TO, CC, BCC and an optional Private flag), and each FieldSet is a
 * list of FieldEntry values, where AddressEntry values carry an email and a name. ToXml walks the
 * fields, then their entries, then the attachment set. FolderSet and the ticks-based ItemSet
 * constructor keep only a timestamp and an entry ID for tracking.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security;

namespace SecureMail
{
    [Serializable]
    internal class FolderSet
    {
        internal DateTime LastReceived { get; set; }
        internal string EntryID { get; private set; }

        internal FolderSet(long lastReceived, string id)
        {
            // The long is a tick count, as produced by DateTime.Ticks.
            LastReceived = new DateTime(lastReceived);
            EntryID = id;
        }
    }

    [Serializable]
    internal class ItemSet
    {
        internal string StoreID { get; set; }
        internal DateTime LastModify { get; set; }
        internal DateTime Received { get; private set; }
        internal string EntryID { get; set; }
        internal int Timeout { get; set; }
        internal string SecureEmail { get; set; }
        internal bool AsPrivate
        {
            get { return asPrivate; }

            set
            {
                asPrivate = value;
                // Setting true adds a single Private field holding yes if none exists, and setting
                // false removes it. The flag therefore appears in ToXml as <private>yes</private>
                // only while it is set.
                FieldSet item = Fields.FirstOrDefault(f => f.Name == "Private");
                if (asPrivate)
                {
                    if (item == null) Fields.Add(new FieldSet("Private", new FieldEntry(asPrivate ? "yes" : "no")));
                }
                else { if (item != null) Fields.Remove(item); }
            }
        }
        internal List<FieldSet> Fields
        {
            get
            {
                if (fields == null) fields = new List<FieldSet>();
                return fields;
            }
        }
        internal AttachmentsSet Attachments
        {
            get
            {
                if (attachments == null) attachments = new AttachmentsSet();
                return attachments;
            }
        }

        private bool asPrivate = false;
        private List<FieldSet> fields = null;
        /// <summary>
        /// Attachments are left out of binary serialization, and after a load the getter supplies a
        /// new empty set.
        /// </summary>
        [NonSerialized] private AttachmentsSet attachments = null;

        internal ItemSet(long received, string id)
        {
            Received = new DateTime(received);
            EntryID = id;
        }

        internal ItemSet(string id, Action<Action<int, AddressEntry>> getRecipients)
        {
            EntryID = id;

            // The order matters: the recipient callback indexes Fields by type minus one, so type
            // 1 goes to TO, type 2 to CC and type 3 to BCC.
            Fields.Add(new FieldSet("TO"));
            Fields.Add(new FieldSet("CC"));
            Fields.Add(new FieldSet("BCC"));

            if (getRecipients != null)
            {
                // Recipient types above 3 are ignored.
                getRecipients(new Action<int, AddressEntry>((rType, value) => { if (rType <= 3) Fields[rType - 1].Values.Add(value); }));
            }
        }

        internal void EnumRecipients(Action<AddressEntry> action)
        {
            Fields.ForEach(f =>
            {
                if (f.Values != null)
                {
                    for (int i = 0; i < f.Values.Count; i++)
                    {
                        // Only AddressEntry values are passed on, so a plain FieldEntry such as
                        // the Private flag is skipped.
                        AddressEntry item = f.Values[i] as AddressEntry;
                        if (item != null && action != null) action(item);
                    }
                }
            });
        }

        /// <summary>
        /// Fields with no values contribute null, which concatenates as nothing; a message with no
        /// recipients, flag or checked attachments yields an empty string. Addresses, names and
        /// file names are XML-escaped.
        /// </summary>
        internal string ToXml()
        {
            string result = null;
            Fields.ForEach(f => result += f.ToXml(";"));

            return result + Attachments.ToXml();
        }
    }

    [Serializable]
    internal class FieldSet
    {
        internal string Name { get; private set; }
        internal List<FieldEntry> Values { get; private set; }

        internal FieldSet(string name, FieldEntry value = null)
        {
            Name = name;
            Values = new List<FieldEntry>();
            if (value != null) Values.Add(value);
        }

        private string ToString(string separator)
        {
            string sep = null;
            string result = null;
            // Joins values with the separator placed only between items. For entries A and B with
            // "; " the result is "A; B", and with no values it is null.
            if (Values.Count > 0) { Values.ForEach(s => { result += sep + s; sep = separator; }); }
            return result;
        }

        public override string ToString()
        {
            return Name + ": " + ToString("; ");
        }

        internal string ToXml(string separator = ";")
        {
            if (Values.Count > 0)
            {
                string sep = null;
                string result = null;
                Values.ForEach(s => { result += sep + s.ToXml(); sep = separator; });
                // The tag is the lower-cased field name. For example, TO with two addresses gives
                // <to><email>a@x</email>;<email>b@y</email></to>.
                return String.Format("<{0}>{1}</{0}>", Name.ToLower(), result);
            }
            return null;
        }
    }

    [Serializable]
    internal class FieldEntry
    {
        internal string Text { get; private set; }

        internal FieldEntry(string text)
        {
            Text = text;
        }

        internal FieldEntry() { }
        
        internal virtual string ToXml()
        {
            // Plain text is returned unescaped, unlike AddressEntry values.
            return Text;
        }
    }

    [Serializable]
    internal class AddressEntry : FieldEntry
    {
        internal int EntryType { get; private set; }
        internal string Email { get; private set; }
        internal string Name { get; private set; }

        internal AddressEntry(string name, string email, int entryType)
        {
            EntryType = entryType;
            Email = email;
            Name = null;

            if (name != email)
            {
                int index = name.IndexOf("@");
                if (index > 0)
                    Name = name.Substring(0, index);
                else
                    Name = name;
            }
        }

        public override string ToString()
        {
            bool hasName = !String.IsNullOrEmpty(Name);
            string result = hasName ? Name : String.Empty;

            if (!String.IsNullOrEmpty(Email))
            {
                // Yields "Name <email>" when both exist, the bare email or name when only one
                // does, and an empty string when neither does.
                result += hasName ? " <" + Email + ">" : Email;
            }

            return result;
        }

        internal override string ToXml()
        {
            string result = String.Empty;
 
            if (!String.IsNullOrEmpty(Email)) result += String.Format("<email>{0}</email>", SecurityElement.Escape(Email));
            if (!String.IsNullOrEmpty(Name)) result += String.Format("<name>{0}</name>", SecurityElement.Escape(Name));

            return result;
        }
    }
}
