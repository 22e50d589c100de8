/*
 * Wraps Outlook object-model calls and releases the COM objects they fetch with
 * Marshal.ReleaseComObject. The enumerators walk 1-based collections and hand each element to a
 * callback. With the Func-based ones, a true return lets the helper release the element, while
 * false leaves it alive for the caller to release. Lookup helpers return a found folder, item or
 * account unreleased and release what they passed over. Several calls are late-bound through
 * reflection, and their failures fall back to null, the session's default store or a recipient
 * lookup.
 */
using System;

using Outlook = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;

using System.Runtime.InteropServices;

namespace SecureMail
{
    internal class OutlookUtils
    {
        #region Constant

        /// <summary>
        /// The first two are bare hex tags that GetDefaultFolderEntryID appends to NS_PROPTAG;
        /// PR_SMTP_ADDRESS is already a full schema name.
        /// </summary>
        internal static string PR_CE_IPM_INBOX_ENTRYID = "0x81060102";
        internal static string PR_IPM_SENTMAIL_ENTRYID = "0x35E40102";
        internal static string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        /// <summary>
        /// Schema prefixes for PropertyAccessor names: NS_PROPTAG takes a hex tag, and
        /// NS_PROPSTRING takes a property-set ID, a slash and a name, as SetMAPIProperty and
        /// SetHeaderProperty build them.
        /// </summary>
        internal static string NS_PROPTAG = "http://schemas.microsoft.com/mapi/proptag/";
        internal static string NS_PROPSTRING = "http://schemas.microsoft.com/mapi/string/";

        #endregion Constant

        /// <summary>
        /// Reads a binary entry-ID property from the store and converts it with BinaryToString into
        /// the hex form that GetDefaultFolder compares with MAPIFolder.EntryID. Returns null when
        /// the store has no PropertyAccessor.
        /// </summary>
        internal static string GetDefaultFolderEntryID(Outlook.Store store, string mapiObjectID)
        {
            string entryID = null;

            Outlook.PropertyAccessor pa = store.PropertyAccessor;
            if (pa != null)
            {
                // GetProperty throws when the store lacks the property; this method does not catch
                // it, but still releases the accessor.
                try
                {
                    object prop = pa.GetProperty(NS_PROPTAG + mapiObjectID);
                    entryID = pa.BinaryToString(prop);
                }
                finally
                {
                    Marshal.ReleaseComObject(pa);
                }
            }

            return entryID;
        }

        /// <summary>
        /// Writes a named property under a fixed property set, with the name placed after the set
        /// ID and a slash. The accessor is released only if SetProperty returns without throwing.
        /// </summary>
        internal static void SetMAPIProperty(Outlook._MailItem item, string name, object value)
        {
            Outlook.PropertyAccessor pa = item.PropertyAccessor;
            if (pa != null)
            {
                pa.SetProperty(NS_PROPSTRING + "{00062008-0000-0000-C000-000000000046}/" + name, value);
                Marshal.ReleaseComObject(pa);
            }
        }

        /// <summary>
        /// Scans only the root folder's direct children for a matching EntryID; nested folders are
        /// not searched. The match is returned unreleased for the caller. Every non-matching folder
        /// visited, the Folders collection and the root are released. A null or empty entry ID
        /// returns null without touching the store.
        /// </summary>
        internal static Outlook.MAPIFolder GetDefaultFolder(Outlook.Store store, string folderEntryID)
        {
            Outlook.MAPIFolder mapiFolder = null;
            
            if (!string.IsNullOrEmpty(folderEntryID))
            {
                Outlook.MAPIFolder root = store.GetRootFolder();
                if (root != null)
                {
                    Outlook.Folders folders = root.Folders;
                    if (folders != null)
                    {
                        // Outlook collections are 1-based, so the loop runs from 1 to Count
                        // inclusive.
                        for (int i = 1; i <= folders.Count; i++)
                        {
                            Outlook.MAPIFolder folder = folders[i];
                            if (folder != null)
                            {
                                if (folder.EntryID == folderEntryID)
                                {
                                    mapiFolder = folder;
                                    break;
                                }
                                else
                                {
                                    Marshal.ReleaseComObject(folder);
                                }
                            }
                        }
                        Marshal.ReleaseComObject(folders);
                    }
                    Marshal.ReleaseComObject(root);
                }
            }
            
            return mapiFolder;
        }

        internal static Outlook.MAPIFolder GetDefaultFolder(Outlook.Store store, Outlook.OlDefaultFolders folderType)
        {
            Outlook.MAPIFolder defFolder;

            try
            {
                // Late-bound call through reflection; any exception, including a store that lacks
                // the member, gives null.
                defFolder = store.GetType().InvokeMember("GetDefaultFolder",
                    System.Reflection.BindingFlags.InvokeMethod
                    | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public,
                    null, store, new object[] { folderType })
                    as Outlook.MAPIFolder;
            }
            catch (Exception)
            {
                defFolder = null;
            }

            return defFolder;
        }

        /// <summary>
        /// Version 14 or later asks the store for its Sent Mail default folder. Earlier versions,
        /// such as 12, read PR_IPM_SENTMAIL_ENTRYID and scan the root's children. The caller owns a
        /// non-null result.
        /// </summary>
        internal static Outlook.MAPIFolder GetSentItemFolder(Outlook.Store store, int version)
        {
            if (version >= 14)
            {
                return GetDefaultFolder(store, Outlook.OlDefaultFolders.olFolderSentMail);
            }
            else
            {
                string entryID = GetDefaultFolderEntryID(store, PR_IPM_SENTMAIL_ENTRYID);
                return GetDefaultFolder(store, entryID);
            }
        }

        /// <summary>
        /// Hands the inspector's Word editor document to the callback. A true return releases the
        /// document here, and false leaves it with the caller. A null item or an editor that is not
        /// a Word document skips the callback. The inspector is released afterwards.
        /// </summary>
        internal static void GetWordDocument(Outlook.MailItem item, Func<Word.Document, bool> getDocument)
        {
            Outlook.Inspector inspector = (item != null) ? item.GetInspector : null;
            if (inspector != null)
            {
                Word.Document edtDocument = inspector.WordEditor as Word.Document;
                if (edtDocument != null)
                {
                    if (getDocument(edtDocument))
                    {
                        Marshal.ReleaseComObject(edtDocument);
                    }
                }
                Marshal.ReleaseComObject(inspector);
            }
        }

        /// <summary>
        /// Passes each reachable store to getStore; a store whose index lookup throws is logged and
        /// skipped. Returning true releases the store, and false keeps it for the caller. A null
        /// getStore skips the loop but still releases the Stores collection.
        /// </summary>
        internal static void EnumStores(Outlook._Application outlook, Func<Outlook.Store, bool> getStore)
        {
            Outlook.Stores stores = outlook.Session.Stores;
            if (stores != null)
            {
                if (stores.Count > 0 && getStore != null)
                {
                    for (int i = 1; i <= stores.Count; i++)
                    {
                        Outlook.Store store = null;
                        try
                        {
                            store = stores[i];
                        }
                        catch (Exception e)
                        {
                            store = null;
                            Log.AddMessage("Get Outlook.Store error: " + e.Message, false);
                        }
                        if (store != null)
                        {
                            if (getStore(store))
                            {
                                Marshal.ReleaseComObject(store);
                            }
                        }
                    }
                }
                Marshal.ReleaseComObject(stores);
            }
        }

        /// <summary>
        /// Reads Account.DeliveryStore late-bound and falls back to the session's default store if
        /// that throws. Only the StoreID string leaves this method, and the store is released.
        /// </summary>
        internal static string GetAccountStoreID(Outlook.Account account)
        {
            string storeID = null;

            Outlook.Store store;
            try
            {
                store = account.GetType().InvokeMember("DeliveryStore",
                    System.Reflection.BindingFlags.GetProperty
                    | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public,
                    null, account, null) as Outlook.Store;
            }
            catch (Exception)
            {
                store = account.Session.DefaultStore;
            }

            if (store != null)
            {
                storeID = store.StoreID;

                Marshal.ReleaseComObject(store);
            }

            return storeID;
        }

        /// <summary>
        /// Same release contract as EnumStores. A failure reading Session.Accounts is logged, and
        /// the method returns without calling getAcount.
        /// </summary>
        internal static void EnumAccounts(Outlook._Application outlook, Func<Outlook.Account, bool> getAcount)
        {
            Outlook.Accounts accounts = null;
            try
            {
                accounts = outlook.Session.Accounts;
            }
            catch (Exception e)
            {
                Log.AddMessage("Get Outlook.Session.Accounts error: " + e.Message, false);
                accounts = null;
            }

            if (accounts != null)
            {
                if (accounts.Count > 0)
                {
                    for (int i = 1; i <= accounts.Count; i++)
                    {
                        Outlook.Account account = accounts[i];
                        if (getAcount(account))
                        {
                            Marshal.ReleaseComObject(account);
                        }
                    }
                }
                Marshal.ReleaseComObject(accounts);
            }
        }

        /// <summary>
        /// Same release contract as EnumStores for sync objects; a null getObject visits nothing.
        /// </summary>
        internal static void EnumSyncObjects(Outlook._Application outlook, Func<Outlook.SyncObject, bool> getObject)
        {
            Outlook.SyncObjects objects = outlook.Session.SyncObjects;
            if (objects != null)
            {
                if (objects.Count > 0 && getObject != null)
                {
                    for (int i = 1; i <= objects.Count; i++)
                    {
                        Outlook.SyncObject obj = objects[i];
                        if (getObject(obj))
                        {
                            Marshal.ReleaseComObject(obj);
                        }
                    }
                }
                Marshal.ReleaseComObject(objects);
            }
        }

        /// <summary>
        /// Returns true when GetRules succeeded, even with zero rules or a null getRule, and false
        /// when it threw. A rule whose index lookup throws is skipped silently, and a true return
        /// from getRule releases the rule.
        /// </summary>
        internal static bool EnumRules(Outlook.Store store, Func<Outlook.Rule, bool> getRule)
        {
            bool result = false;

            Outlook.Rules rules = null;
            try
            {
                rules = store.GetRules();
                result = true;
            }
            catch (Exception)
            {
            }
            if (rules != null)
            {
                if (rules.Count > 0 && getRule != null)
                {
                    for (int i = 1; i <= rules.Count; i++)
                    {
                        Outlook.Rule rule = null;
                        try
                        {
                            rule = rules[i];
                        }
                        catch
                        {
                            rule = null;
                        }
                        if (rule != null)
                        {
                            if (getRule(rule))
                            {
                                Marshal.ReleaseComObject(rule);
                            }
                        }
                    }
                }
                Marshal.ReleaseComObject(rules);
            }

            return result;
        }

        /// <summary>
        /// With no getRecipient, every recipient is simply released; with one, its return value
        /// decides release as in EnumStores.
        /// </summary>
        internal static void EnumRecipients(Outlook._MailItem item, Func<Outlook.Recipient, bool> getRecipient)
        {
            Outlook.Recipients recipients = item.Recipients;
            if (recipients != null)
            {
                if (recipients.Count > 0)
                {
                    for (int i = 1; i <= recipients.Count; i++)
                    {
                        Outlook.Recipient recipient = recipients[i];
                        if (recipient != null)
                        {
                            bool releaseFlag = true;
                            if (getRecipient != null)
                            {
                                releaseFlag = getRecipient(recipient);
                            }
                            if (releaseFlag)
                            {
                                Marshal.ReleaseComObject(recipient);
                            }
                        }
                    }
                }
                Marshal.ReleaseComObject(recipients);
            }
        }

        /// <summary>
        /// Same contract for a rule's actions; a null getAction visits nothing.
        /// </summary>
        internal static void EnumRuleActions(Outlook.Rule rule, Func<Outlook.RuleAction, bool> getAction)
        {
            Outlook.RuleActions actions = rule.Actions;
            if (actions != null)
            {
                if (actions.Count > 0 && getAction != null)
                {
                    for (int i = 1; i <= actions.Count; i++)
                    {
                        Outlook.RuleAction action = actions[i];
                        if (action != null)
                        {
                            if (getAction(action))
                            {
                                Marshal.ReleaseComObject(action);
                            }
                        }
                    }
                }
                Marshal.ReleaseComObject(actions);
            }
        }

        /// <summary>
        /// Each attachment is released as soon as getAttachment returns, so the callback must not
        /// keep a reference to it. A null item does nothing, and a null callback still walks and
        /// releases the attachments.
        /// </summary>
        internal static void EnumAttachments(Outlook._MailItem item, Action<Outlook.Attachment> getAttachment)
        {
            if (item != null)
            {
                Outlook.Attachments attachments = item.Attachments;
                if (attachments != null)
                {
                    for (int i = 1; i <= attachments.Count; i++)
                    {
                        Outlook.Attachment attachment = attachments[i];
                        if (attachment != null)
                        {
                            if (getAttachment != null)
                            {
                                getAttachment(attachment);
                            }
                            Marshal.ReleaseComObject(attachment);
                        }
                    }
                    Marshal.ReleaseComObject(attachments);
                }
            }
        }

        /// <summary>
        /// getMailItem receives the item and the count of the whole selection, which includes
        /// non-mail entries. For example, with 3 selected entries of which one is not a MailItem,
        /// it runs twice, each time with 3. Non-mail objects are released, and a mail item is kept
        /// when the callback returns false.
        /// </summary>
        internal static void EnumSelection(Outlook._Application outlook, Func<Outlook.MailItem, int, bool> getMailItem)
        {
            Outlook.Explorer explorer = outlook.ActiveExplorer();
            if (explorer != null)
            {
                Outlook.Selection selection = explorer.Selection;
                if (selection != null)
                {
                    int count = selection.Count;
                    if (count > 0)
                    {
                        for (int i = 1; i <= count; i++)
                        {
                            bool releaseFlag = true;
                            object obj = selection[i];
                            if (obj != null)
                            {
                                Outlook.MailItem item = obj as Outlook.MailItem;
                                if (item != null)
                                {
                                    releaseFlag = getMailItem(item, count);
                                }
                                if (releaseFlag)
                                {
                                    Marshal.ReleaseComObject(obj);
                                }
                            }
                        }
                    }
                    Marshal.ReleaseComObject(selection);
                }
                Marshal.ReleaseComObject(explorer);
            }
        }

        /// <summary>
        /// The filtered Items from Restrict are released when getItems returns, so the callback
        /// must finish with them within the call. The folder stays with the caller.
        /// </summary>
        internal static void Restrict(Outlook.MAPIFolder folder, string query, Action<Outlook.Items> getItems)
        {
            Outlook.Items items = folder.Items;
            if (items != null)
            {
                Outlook.Items restrictedItems = items.Restrict(query);
                if (restrictedItems != null)
                {
                    if (getItems != null)
                    {
                        getItems(restrictedItems);
                    }
                    Marshal.ReleaseComObject(restrictedItems);
                }
                Marshal.ReleaseComObject(items);
            }
        }

        /// <summary>
        /// Count is read before the null check, so a null items throws inside the try and count
        /// becomes 0, which makes the call a no-op. Entries that fail to load are skipped, non-mail
        /// entries are released, and the items collection itself is not released here.
        /// </summary>
        internal static void EnumMessages(Outlook.Items items, Func<Outlook.MailItem, bool> getItem)
        {
            int count = 0;
            try
            {
                count = items.Count;
            }
            catch (Exception)
            {
                count = 0;
            }

            if (items != null && count > 0 && getItem != null)
            {
                for (int i = 1; i <= count; i++)
                {
                    object obj = null;
                    try
                    {
                        obj = items[i];
                    }
                    catch (Exception)
                    {
                        obj = null;
                    }
                    if (obj != null)
                    {
                        bool releaseFlag = true;
                        Outlook.MailItem item = obj as Outlook.MailItem;
                        if (item != null)
                        {
                            releaseFlag = getItem(item);
                        }
                        if (releaseFlag)
                        {
                            Marshal.ReleaseComObject(obj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item only if it is a MailItem, which the caller then owns. Any other item is
        /// released, and any exception yields null.
        /// </summary>
        internal static Outlook.MailItem GetMessageByID(Outlook._Application outlook, string entryID)
        {
            try
            {
                object item = outlook.Session.GetItemFromID(entryID, Type.Missing);
                if (item != null)
                {
                    Outlook.MailItem mailItem = item as Outlook.MailItem;
                    if (mailItem != null)
                    {
                        return mailItem;
                    }
                    Marshal.ReleaseComObject(item);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// If the item's Parent is not a MAPIFolder, the callback never runs. The folder and store
        /// are released after getStore returns, so the callback must not keep either.
        /// </summary>
        internal static void GetItemStore(Outlook.MailItem item, Action<Outlook.MAPIFolder, Outlook.Store> getStore)
        {
            Outlook.MAPIFolder folder = item.Parent as Outlook.MAPIFolder;
            if (folder != null)
            {
                Outlook.Store store = folder.Store;
                if (store != null)
                {
                    if (getStore != null)
                    {
                        getStore(folder, store);
                    }
                    Marshal.ReleaseComObject(store);
                }
                Marshal.ReleaseComObject(folder);
            }
        }

        /// <summary>
        /// Same pattern as SetMAPIProperty under a different property-set ID.
        /// </summary>
        internal static void SetHeaderProperty(Outlook.MailItem item, string name, object value)
        {
            Outlook.PropertyAccessor pa = item.PropertyAccessor;
            if (pa != null)
            {
                pa.SetProperty(NS_PROPSTRING + "{00020386-0000-0000-C000-000000000046}/" + name, value);
                Marshal.ReleaseComObject(pa);
            }
        }

        /// <summary>
        /// Always calls Add, unlike SetCustomProperty, which first reuses a property found by name.
        /// The folder-fields and format arguments are left out.
        /// </summary>
        internal static void SetUserProperty(Outlook.MailItem item, Outlook.OlUserPropertyType propType, string name, object value)
        {
            Outlook.UserProperties properties = item.UserProperties;
            if (properties != null)
            {
                Outlook.UserProperty property = properties.Add(name, propType, Type.Missing, Type.Missing);
                if (property != null)
                {
                    property.Value = value;
                    Marshal.ReleaseComObject(property);
                }
                Marshal.ReleaseComObject(properties);
            }
        }

        /// <summary>
        /// Finds with the second argument true and returns null when no property of that name
        /// exists.
        /// </summary>
        internal static object GetUserProperty(Outlook.MailItem item, string name)
        {
            object value = null;

            Outlook.UserProperties properties = item.UserProperties;
            if (properties != null)
            {
                Outlook.UserProperty property = properties.Find(name, true);
                if (property != null)
                {
                    value = property.Value;
                    Marshal.ReleaseComObject(property);
                }
                Marshal.ReleaseComObject(properties);
            }
            return value;
        }

        /// <summary>
        /// Returns false when the property is missing. Otherwise it compares through
        /// value.CompareTo against the stored value, so a string "yes" checked against a stored
        /// "yes" gives true.
        /// </summary>
        internal static bool CheckUserProperty<T>(Outlook.MailItem item, string name, T value) where T : IComparable
        {
            bool result = false;

            Outlook.UserProperties properties = item.UserProperties;
            if (properties != null)
            {
                Outlook.UserProperty property = properties.Find(name, true);
                if (property != null)
                {
                    result = (value.CompareTo(property.Value) == 0);
                    Marshal.ReleaseComObject(property);
                }
                Marshal.ReleaseComObject(properties);
            }
            return result;
        }

        internal static object GetCustomProperty(Outlook.MailItem mailItem, string propName)
        {
            object propValue = null;

            Outlook.UserProperties properties = mailItem.UserProperties;
            if (properties != null)
            {
                Outlook.UserProperty property = properties.Find(propName, true);
                if (property != null)
                {
                    propValue = property.Value;
                    Marshal.ReleaseComObject(property);
                }
                Marshal.ReleaseComObject(properties);
            }

            return propValue;
        }

        /// <summary>
        /// Updates the property found by name, or adds one with false for the folder-fields
        /// argument, then sets its value. A property that already exists keeps its original type,
        /// because propType is used only on Add.
        /// </summary>
        internal static void SetCustomProperty(
            Outlook.MailItem mailItem, string propName,
            Outlook.OlUserPropertyType propType, object value)
        {
            Outlook.UserProperties properties = mailItem.UserProperties;
            if (properties != null)
            {
                Outlook.UserProperty property = properties.Find(propName, true);
                if (property == null)
                {
                    property = properties.Add(propName, propType, false, Type.Missing);
                }
                if (property != null)
                {
                    property.Value = value;
                    Marshal.ReleaseComObject(property);
                }
                Marshal.ReleaseComObject(properties);
            }
        }

        /// <summary>
        /// Finds the account whose delivery store ID matches the item's store, compared
        /// case-insensitively. The matched account is returned unreleased. The result is null when
        /// the item is null, its parent is not a folder, or no account matches.
        /// </summary>
        internal static Outlook.Account GetItemAccount(Outlook.MailItem item)
        {
            Outlook.Account result = null;
            if (item != null)
            {
                GetItemStore(item, (folder, store) =>
                {
                    EnumAccounts(item.Application, account =>
                    {
                        string id = GetAccountStoreID(account);
                        if (string.Compare(id, store.StoreID, true) == 0)
                        {
                            // Every later account is still visited and released; if two accounts
                            // share the store, the last match wins and the earlier one is released.
                            if (result != null)
                                Marshal.ReleaseComObject(result);
                            result = account;
                            return false;
                        }
                        return true;
                    });
                });
            }
            return result;
        }

        /// <summary>
        /// Exchange ("EX") senders are resolved to SMTP. Sender is read late-bound, and if that
        /// fails, a recipient is created from SenderEmailAddress to reach its AddressEntry. The
        /// Exchange user's PrimarySmtpAddress is tried first, then PR_SMTP_ADDRESS, whose failure
        /// is swallowed. Any other sender type returns SenderEmailAddress as it is.
        /// </summary>
        internal static string GetSenderSMTPAddress(Outlook.MailItem mail)
        {
            string senderEmail = string.Empty;
            if (mail.SenderEmailType == "EX")
            {
                Outlook.Recipient rec = null;
                Outlook.AddressEntry sender = null;
                try
                {
                    sender = (Outlook.AddressEntry)mail.GetType().InvokeMember("Sender",
                        System.Reflection.BindingFlags.GetProperty
                        | System.Reflection.BindingFlags.Instance,
                        null, mail, null);
                }
                catch (Exception)
                {
                    sender = null;
                }
                if (sender == null)
                {
                    rec = mail.Session.CreateRecipient(mail.SenderEmailAddress);
                    sender = rec.AddressEntry;
                }
                if (sender != null)
                {
                    Outlook.ExchangeUser exUser = sender.GetExchangeUser();
                    if (exUser != null)
                    {
                        senderEmail = exUser.PrimarySmtpAddress;

                        Marshal.ReleaseComObject(exUser);
                    }
                    if (string.IsNullOrEmpty(senderEmail))
                    {
                        try
                        {
                            senderEmail = sender.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS) as string;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    Marshal.ReleaseComObject(sender);
                }
                if (rec != null)
                    Marshal.ReleaseComObject(rec);
            }
            else
            {
                senderEmail = mail.SenderEmailAddress;
            }

            return senderEmail;
        }

        /// <summary>
        /// An Exchange ("EX") entry is resolved to SMTP; any other returns Address directly. The
        /// entry is not released: the caller owns it.
        /// </summary>
        internal static string GetSMTPAddress(Outlook.AddressEntry addressEntry)
        {
            string smtpAddress = null;

            if (addressEntry == null)
                return smtpAddress;

            // Only Exchange user and remote user entries go through GetExchangeUser. Other EX
            // entries read PR_SMTP_ADDRESS, and a failure there propagates to the caller.
            if (addressEntry.Type == "EX")
            {
                if (addressEntry.AddressEntryUserType == Outlook.OlAddressEntryUserType.olExchangeUserAddressEntry
                    || addressEntry.AddressEntryUserType == Outlook.OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
                {
                    Outlook.ExchangeUser exUser = addressEntry.GetExchangeUser();
                    if (exUser != null)
                    {
                        smtpAddress = exUser.PrimarySmtpAddress;
                        Marshal.ReleaseComObject(exUser);
                    }
                }
                else
                {
                    smtpAddress = addressEntry.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS) as string;
                }
            }
            else
            {
                return addressEntry.Address;
            }

            return smtpAddress;
        }

        /// <summary>
        /// getEntry runs before the SMTP lookup; addressEntry is released after both.
        /// </summary>
        internal static string GetSMTPAddress(Outlook.Recipient recipient, Action<Outlook.AddressEntry> getEntry = null)
        {
            string smtpAddress = null;

            // A recipient without an AddressEntry returns null and getEntry is not called; the
            // recipient itself is left to the caller.
            Outlook.AddressEntry addressEntry = recipient.AddressEntry;
            if (addressEntry != null)
            {
                if (getEntry != null) getEntry(addressEntry);
                smtpAddress = GetSMTPAddress(addressEntry);
                Marshal.ReleaseComObject(addressEntry);
            }

            return smtpAddress;
        }
    }
}
