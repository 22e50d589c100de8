/*
 * Persists a queue of ItemSet records for sent messages between sessions, using BinaryFormatter
 * with the restricted binder, through the single Instance. Load replaces the in-memory queue with
 * the file's contents. Save writes the queue, or removes the file when the queue is empty so no
 * stale entries are reloaded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace SecureMail
{
    internal class SentMailSettings
    {
        internal Queue<ItemSet> Items
        {
            get { return items; }
        } 
        internal string FileName
        {
            get
            {
                if (String.IsNullOrEmpty(fileName)) fileName = Utils.GetUserDataLocation(new[] { Consts.CompanyName, Consts.ProductName }) + Consts.SentMailSerializeFile;
                return fileName;
            }
        }

        private string fileName = string.Empty;
        private SentMailSettings()
        {
            items = new Queue<ItemSet>();
        }

        internal void Load()
        {
            if (File.Exists(FileName))
            {
                using (Stream openFileStream = File.Open(FileName, FileMode.Open))
                {
                    if (openFileStream != null)
                    {
                        BinaryFormatter deserializer = new BinaryFormatter();
                        deserializer.Binder = new SettingsSerializationBinder();
                        // The deserialized queue replaces the current one entirely. Attachment
                        // sets are not stored, so loaded items have empty ones.
                        items = (Queue<ItemSet>)deserializer.Deserialize(openFileStream);
                    }
                }
                // The count is logged only when a file existed.
                Log.AddMessage(String.Format("SentMailSettings. Load {0} items", Items.Count));
            }
        }

        internal void Save()
        {
            if (Items.Count > 0)
            {
                using (Stream saveFileStream = File.Open(FileName, FileMode.Create))
                {
                    BinaryFormatter serializer = new BinaryFormatter();
                    serializer.Serialize(saveFileStream, items);
                }
            }
            else
            {
                // A failed delete is logged and swallowed, so Save does not throw on this path.
                try { if (File.Exists(FileName)) File.Delete(FileName); }
                catch (Exception ex) { Log.AddMessage(String.Format("Error: Delete file <{0}>. {1}", FileName, ex.Message)); }
            }
        }

        private Queue<ItemSet> items = null;
        internal static SentMailSettings Instance = new SentMailSettings();
    }
}
