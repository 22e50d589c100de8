/*
 * Stores per-account secure mail settings and a few global flags, persisted with BinaryFormatter
 * to a file under the user's data location. SecureAccountOptions is a lazily loaded singleton:
 * Instance calls Load once, Load deserializes through SettingsSerializationBinder and guarantees a
 * non-null item list, and Save writes the whole object back. Accounts are SecureAccountItem
 * entries that AddItem and FindItem find or create by email.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace SecureMail
{
    [Serializable]
    internal class SecureAccountItem
    {
        internal SecureAccountItem(string acEmail, string scEmail)
        {
            AccountEmail = acEmail;
            SecureEmail = scEmail;
            // The DefaultValue attributes below do not assign anything. Apart from this line, the
            // boolean options start as false when an item is constructed.
            IgnoreIntraCompanyEmails = true;
        }

        public override string ToString()
        {
            return String.IsNullOrEmpty(AccountEmail) ? "<empty>" : AccountEmail;
        }

        internal string AccountEmail { get; set; }
        internal string SecureEmail { get; set; }
        [DefaultValue(true)]
        internal bool ProcessIncomingMail { get; set; }
        [DefaultValue(false)]
        internal bool ForwardIncomingEmail { get; set; }
        [DefaultValue(true)]
        internal bool CopyToSecureAddress { get; set; }
        [DefaultValue(true)]
        internal bool EnableSecureEmail { get; set; }
        [DefaultValue(true)]
        internal bool IgnoreIntraCompanyEmails { get; set; }
        [DefaultValue(false)]
        internal bool EnableESignAttachments { get; set; }
        internal string StoreID
        {
            get { return storeID; }
            set { storeID = value; }
        }

        /// <summary>
        /// The store ID is excluded from the file, so it is null after every load until it is set
        /// again.
        /// </summary>
        [NonSerialized]
        private string storeID = null;
    }

    [Serializable]
    internal class SecureAccountOptions
    {
        private SecureAccountOptions() { }

        [NonSerialized] private static string fileName = string.Empty;
        internal static string FileName
        {
            get
            {
                if (String.IsNullOrEmpty(fileName)) fileName = Utils.GetUserDataLocation(new[] {Consts.CompanyName, Consts.ProductName}) + Consts.OptionsSerializeFile;
                return fileName;
            }
        }

        public static SecureAccountOptions Instance
        {
            get
            {
                if (instance == null) instance = Load();
                return instance;
            }
        }

        private static SecureAccountOptions instance = null;
        public static SecureAccountOptions Load()
        {
            // Clearing first means a later call replaces the cached singleton instead of returning
            // it.
            instance = null;
            if (File.Exists(FileName))
            {
                using (Stream deserializeStream = File.Open(FileName, FileMode.Open))
                {
                    if (deserializeStream != null)
                    {
                        BinaryFormatter deserializer = new BinaryFormatter();
                        deserializer.Binder = new SettingsSerializationBinder();
                        object deserializedObject = deserializer.Deserialize(deserializeStream);
                        // Two shapes are accepted: a whole options object, or a bare
                        // List<SecureAccountItem>, which is wrapped in new options with the global
                        // flags at false. Any other root type leaves instance null.
                        if (deserializedObject.GetType() == typeof(SecureAccountOptions)) instance = deserializedObject as SecureAccountOptions;
                        if (deserializedObject.GetType() == typeof(List<SecureAccountItem>))
                        {
                            instance = new SecureAccountOptions();
                            instance.items = (List<SecureAccountItem>) deserializedObject;
                        }
                    }
                }
            }

            // These fallbacks give an empty set of accounts when the file is missing, holds
            // neither shape, or holds options without an item list.
            if (instance == null) instance = new SecureAccountOptions();
            if (instance.items == null) instance.items = new List<SecureAccountItem>();

            return instance;
        }

        internal void Save()
        {
            // FileMode.Create truncates an existing file, so each save replaces the previous
            // contents with this object and all its items.
            using (Stream serializeStream = File.Open(FileName, FileMode.Create))
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Serialize(serializeStream, this);
            }
        }

        internal SecureAccountItem AddItem(string acEmail)
        {
            string email = acEmail.ToLower();
            // Matching lower-cases both sides, so an email in different case finds the same
            // account. A new account has no secure address yet.
            SecureAccountItem result = items.FirstOrDefault(ac => ac.AccountEmail.ToLower() == email);
            if (result == null)
            {
                items.Add(result = new SecureAccountItem(acEmail, null));
            }
            
            return result;
        }

        internal SecureAccountItem FindItem(Func<SecureAccountItem, bool> predicate)
        {
            return items.FirstOrDefault(predicate);
        }

        internal void Add(SecureAccountItem item)
        {
            // Appends without a duplicate check, unlike AddItem.
            items.Add(item);
        }

        internal void Clear()
        {
            items.Clear();
        }

        internal List<SecureAccountItem> Items { get { return items; } }
        private List<SecureAccountItem> items = null;

        [DefaultValue(false)] internal bool UseSeparateSendButton { get; set; }
        [DefaultValue(false)] internal bool ServerCompatibilityMode { get; set; }
        [DefaultValue(false)] internal bool Updated { get; set; }
    }
}
