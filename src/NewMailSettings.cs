/*
 * Remembers across sessions when each watched folder was last scanned and which received messages
 * were already handled, using a semicolon-separated text file under the user's data location. The
 * single Instance is filled by Load, queried and extended during processing through
 * CheckIsProcessed, AddProcessedItem and GetFolderSettings, and written back by Save. Each line
 * holds a tag (F for a folder, M for a message), a tick count and an entry ID.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace SecureMail
{
    internal class NewMailSettings
    {
        private NewMailSettings()
        {
            newMailFolders = new List<FolderSet>();
            processedItems = new List<ItemSet>();
        }

        internal void Load()
        {
            if (File.Exists(FileName))
            {
                string line;
                using (StreamReader file = new StreamReader(FileName))
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        // Lines with an unknown tag are ignored, and loaded entries are appended
                        // to whatever the lists already hold.
                        ParseLine(line, (tag, timeTicks, entryId) =>
                            {
                                switch (tag)
                                {
                                    case "F":
                                        {
                                            newMailFolders.Add(new FolderSet(Utils.ParseLong(timeTicks, 0), entryId));
                                            break;
                                        }
                                    case "M":
                                        {
                                            processedItems.Add(new ItemSet(Utils.ParseLong(timeTicks, 0), entryId));
                                            break;
                                        }
                                }
                            });
                    }
                    file.Close();
                }
            }
        }

        internal void Save()
        {
            using (StreamWriter outFile = new StreamWriter(FileName, false))
            {
                if (newMailFolders.Count > 0) newMailFolders.ForEach(f => outFile.WriteLine(String.Format("F;{0};{1}", f.LastReceived.Ticks.ToString(), f.EntryID)));
                if (processedItems.Count > 0)
                {
                    // Only messages received after midnight seven days before today are written,
                    // so older entries are dropped from the file on each save. They stay in memory
                    // until the next reload.
                    DateTime weekAgo = DateTime.Today - new TimeSpan(7, 0, 0, 0);
                    processedItems.ForEach(m =>
                    {
                        if (m.Received > weekAgo) outFile.WriteLine(String.Format("M;{0};{1}", m.Received.Ticks.ToString(), m.EntryID));
                    });
                }

                outFile.Flush();
                outFile.Close();
            }
        }

        internal bool CheckIsProcessed(string mailItemID)
        {
            return processedItems.FirstOrDefault(item => item.EntryID == mailItemID) != null;
        }

        internal bool AddProcessedItem(string mailItemID, DateTime receivedTime)
        {
            bool result = false;
            // Returns false without adding when the ID is already recorded, so each entry ID
            // appears once.
            if (processedItems.FirstOrDefault(item => item.EntryID == mailItemID) == null)
            {
                processedItems.Add(new ItemSet(receivedTime.Ticks, mailItemID));
                result = true;
            }
            return result;
        }

        internal FolderSet GetFolderSettings(string folderID)
        {
            FolderSet result = newMailFolders.FirstOrDefault(folder => folder.EntryID == folderID);
            // An unseen folder starts with the time captured when the singleton was constructed,
            // not the time of this call.
            if (result == null) newMailFolders.Add(result = new FolderSet(now.Ticks, folderID));
            return result;
        }

        #region Private
        private void ParseLine(string line, Action<string, string, string> getLine)
        {
            if (!String.IsNullOrEmpty(line))
            {
                string[] items = line.Split(new[] { ';' });
                // Lines with fewer than three parts are skipped, and parts after the third are
                // ignored.
                if (items.Length >= 3) getLine(items[0], items[1], items[2]);
            }
        }
        #endregion

        internal static NewMailSettings Instance = new NewMailSettings();
        private List<FolderSet> newMailFolders = null;
        private List<ItemSet> processedItems = null;

        internal string FileName
        {
            get
            {
                // Built once on first use and then cached in the field.
                if (String.IsNullOrEmpty(fileName)) fileName = Utils.GetUserDataLocation(new[] { Consts.CompanyName, Consts.ProductName }) + Consts.ScanFoldersSerializeFile;
                return fileName;
            }
        }

        private string fileName = string.Empty;
        private DateTime now = DateTime.Now;
    }
}
