/*
 * Connects an Outlook add-in to incoming and outgoing mail. New mail arrives by two routes.
 * OnNewMailEx passes entry IDs straight to QueryItems. A sync-end event schedules CheckNewMail,
 * which queues the folders in newMailFolders so that OnIdle can scan one folder per tick with a
 * ReceivedTime restriction. DoNewMessage either moves or forwards each unseen message, depending
 * on the sender and the account options. On send, SendItem adds the secure address as CC or
 * rewrites the recipients, then queues an ItemSet in SentMailSettings; when the copy reaches Sent
 * Items, OnFolderItemsAdd matches it by a search ID and RestoreSentItem puts the original
 * recipients back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using ApplicationClass = Microsoft.Office.Interop.Outlook.Application;
using Exception = System.Exception;
using Thread = System.Threading.Thread;

namespace SecureMail
{
	#region AddinManager class
	partial class AddinManager
	{
		#region Class MailFolder
		/// <summary>
		/// Pairs a folder's stored scan settings with its live COM folder. The COM reference is
		/// owned here and released by Dispose, so FolderObj is null afterwards and must not be
		/// used.
		/// </summary>
		internal class MailFolder
		{
			internal FolderSet Param { get; private set; }
			internal MAPIFolder FolderObj { get; private set; }
			/// <summary>
			/// Taken from the settings rather than the COM folder, so it still works after Dispose;
			/// AddNewMailFolder and AddToRestrict use it as the duplicate key, and a missing Param
			/// yields an empty string.
			/// </summary>
			internal string EntryID { get { return (Param != null) ? Param.EntryID : string.Empty; } }
			internal string FullName
			{
				get
				{
					// An empty or null cached value counts as not cached, so a failed read or a
					// null FolderObj is retried on the next access; Trim removes the leading
					// backslashes Outlook puts before the store name.
					if (string.IsNullOrEmpty(fullName))
					{
						try
						{
							fullName = (FolderObj != null) ? FolderObj.FolderPath.Trim('\\') : null;
						}
						catch (Exception)
						{
							fullName = string.Empty;
							Log.AddMessage("  MailFolder.get_FullName error");
						}
					}
					return fullName;
				}
			}
			private string fullName = null;

			internal MailFolder(FolderSet param, MAPIFolder obj)
			{
				Param = param;
				FolderObj = obj;
			}

			internal void Dispose()
			{
				if (FolderObj != null)
				{
					Marshal.ReleaseComObject(FolderObj);
					FolderObj = null;
				}
			}
		}
		#endregion Class MailFolder

		#region Public properties
		/// <summary>
		/// While Updated is false, every read re-runs InitAccountOptions; when no account is
		/// enumerated, Updated stays false and the enumeration repeats on each read.
		/// </summary>
		internal SecureAccountOptions SCAccounts
		{
			get
			{
				if (!scAccounts.Updated)
				{
					InitAccountOptions();
				}
				return scAccounts;
			}
		}
		#endregion Public properties

		#region Private properties
		private AddinModule module = AddinModule.CurrentInstance;
		private AsyncDispatcher asyncDispather = null;
		private _Application outlookApp = null;
		private IdleTimer idleTimer = null;
		private List<SyncObject> syncObjects = null;
		private List<MailFolder> newMailFolders = null;
		/// <summary>
		/// Folders waiting to be scanned; OnIdle dequeues one per tick, and AddToRestrict skips any
		/// folder whose EntryID is already queued.
		/// </summary>
		private Queue<MailFolder> restrictFolders = null;
		/// <summary>
		/// Captured once and paired with restrictDateTimeFormat, so every Restrict filter string is
		/// written in the same culture it is parsed with.
		/// </summary>
		private CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		private String restrictDateTimeFormat = String.Empty;
		private bool initCompleted = false;
		/// <summary>
		/// Holds the Sent Items Items collections so their ItemAdd handlers stay attached; an Items
		/// wrapper that nothing references can be collected and stop raising events.
		/// </summary>
		private List<Items> folderItems = new List<Items>();
		internal SecureAccountOptions scAccounts = null;
		#endregion Private properties

		#region Constructor
		internal AddinManager()
		{
			asyncDispather = new AsyncDispatcher();
			outlookApp = module.OutlookApp;
			syncObjects = new List<SyncObject>();
			newMailFolders = new List<MailFolder>();
			restrictFolders = new Queue<MailFolder>();
			// Restrict filters therefore carry only short date and short time, so comparisons are
			// at the time pattern's precision (usually minutes) rather than seconds.
			restrictDateTimeFormat = culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern;
			Initialize();
		}
		#endregion Constructor

		internal void PostCallback(AsyncHandler callBack, object param, int delay)
		{
			// Does nothing once the dispatcher is gone.
			if (asyncDispather != null)
			{
				asyncDispather.PostCallback(callBack, param, delay);
			}
		}

		#region Check new mails methods
		/// <summary>
		/// Fills the restrict queue from every watched folder and starts the idle timer, which
		/// OnIdle stops again when the queue empties.
		/// </summary>
		private void CheckNewMail()
		{
			Log.AddMessage("Check new mail", true);
			newMailFolders.ForEach(f => AddToRestrict(f));
			idleTimer.Start();
		}
		#endregion Check new mails methods

		#region Events subscribe methods
		private void ConnectSyncEvents()
		{
			// Each sync object is kept in syncObjects so its SyncEnd handler stays alive and can
			// be detached later.
			OutlookUtils.EnumSyncObjects(outlookApp, (syncObjSe) =>
			{
				((SyncObjectEvents_Event)syncObjSe).SyncEnd += OnSyncEnd;
				syncObjects.Add(syncObjSe);
				return false;
			});
		}

		private void DisconnectSyncEvents()
		{
			// The handler is detached before the object is released, because detaching needs the
			// live COM object.
			syncObjects.ForEach(syncObj => {
				((SyncObjectEvents_Event)syncObj).SyncEnd -= OnSyncEnd;
				Marshal.ReleaseComObject(syncObj);
			});
			// Emptied so a later ConnectSyncEvents does not detach or release the same objects
			// twice.
			syncObjects.Clear();
		}
		#endregion Events subscribe methods

		#region Mail handle methods
		private void InitAccountOptions()
		{
			// Nothing happens when no options object exists; otherwise each Outlook account is
			// added by SMTP address and tagged with its StoreID, which DoNewMessage later compares
			// against a message's store.
			if (scAccounts != null)
			{
				OutlookUtils.EnumAccounts(outlookApp, (account) =>
				{
					SecureAccountItem scAccount = scAccounts.AddItem(account.SmtpAddress);
					scAccount.StoreID = OutlookUtils.GetAccountStoreID(account);
					scAccounts.Updated = true;
					return true;
				});
			}
		}
		private void InitNewMailFolders()
		{
			// For each store, the inbox becomes a scanned folder and the Sent Items collection is
			// hooked for ItemAdd.
			OutlookUtils.EnumStores(outlookApp, (store) =>
			{
				// Hosts at major version 14 or later ask for the default inbox directly; older
				// hosts read the inbox entry ID property from the store and open the folder by
				// that ID.
				MAPIFolder inbox = (module.HostMajorVersion >= 14)
					? OutlookUtils.GetDefaultFolder(store, OlDefaultFolders.olFolderInbox)
					: OutlookUtils.GetDefaultFolder(store, OutlookUtils.GetDefaultFolderEntryID(store, OutlookUtils.PR_CE_IPM_INBOX_ENTRYID));
				if (inbox != null)
					AddNewMailFolder(new MailFolder(NewMailSettings.Instance.GetFolderSettings(inbox.EntryID), inbox));
				MAPIFolder sentItems = OutlookUtils.GetSentItemFolder(store, module.HostMajorVersion);
				if (sentItems != null)
				{
					Items items = sentItems.Items;
					((ItemsEvents_Event)items).ItemAdd += OnFolderItemsAdd;
					folderItems.Add(items);
					// Only the folder is released; its Items collection stays referenced in
					// folderItems for the event subscription.
					Marshal.ReleaseComObject(sentItems);
				}
				return true;
			});
		}

		private void QueryItems(MailFolder folder)
		{
			// A folder that has been disposed has a null FolderObj and is skipped without a scan.
			MAPIFolder mapiFolder = folder.FolderObj;
			if (mapiFolder != null)
			{
				DateTime lastReceivedTime = folder.Param.LastReceived;
				Log.AddMessage("Before restrict folder: " + folder.FullName);
				// The filter keeps only items received after the folder's LastReceived. Because
				// the string has the culture's short time precision, items close to that moment
				// can come back again, and the AddProcessedItem check below decides whether they
				// are handled a second time.
				string restrict = string.Format("[ReceivedTime] > '{0}'", lastReceivedTime.ToString(restrictDateTimeFormat, culture));
				OutlookUtils.Restrict(mapiFolder, restrict, (items) =>
				{
					OutlookUtils.EnumMessages(items, item =>
					{
						// Tracks the newest ReceivedTime seen so it becomes the folder's next
						// lower bound.
						if (item.ReceivedTime > lastReceivedTime)
							lastReceivedTime = item.ReceivedTime;
						if (NewMailSettings.Instance.AddProcessedItem(item.EntryID, item.ReceivedTime))
							DoNewMessage(item);
						return true;
					});
				});
				// Written back and saved even when no item matched, leaving the bound unchanged in
				// that case.
				folder.Param.LastReceived = lastReceivedTime;
				NewMailSettings.Instance.Save();
				Log.AddMessage("After restrict");
			}
		}

		private void QueryItems(String entryCollection)
		{
			// EntryIDCollection is a comma-separated list of message entry IDs.
			String[] entryIDs = entryCollection.Split(',');

			FolderSet prevFolder = null;
			for (int i = 0; i < entryIDs.Length; i++) {
				MailItem item = OutlookUtils.GetMessageByID(outlookApp, entryIDs[i]);

				if (item != null) {
					MAPIFolder folder = item.Parent as MAPIFolder;
					if (folder != null) {
						// Settings are looked up again only when the parent folder changes, so a
						// run of messages from one folder reuses a single FolderSet and advances
						// its LastReceived in place.
						if (prevFolder == null || prevFolder.EntryID != folder.EntryID) {
							prevFolder = NewMailSettings.Instance.GetFolderSettings(folder.EntryID);
						}
						if (prevFolder.LastReceived < item.ReceivedTime) {
							prevFolder.LastReceived = item.ReceivedTime;
						}
						Marshal.ReleaseComObject(folder);
					}
					// Handled only when AddProcessedItem returns true, which keeps a message seen
					// by both the event and the idle scan from being handled twice.
					if (NewMailSettings.Instance.AddProcessedItem(item.EntryID, item.ReceivedTime)) {
						DoNewMessage(item);
					}
					Marshal.ReleaseComObject(item);
				}
			}
			// Saved only when at least one message had a parent folder.
			if (prevFolder != null) {
				NewMailSettings.Instance.Save();
			}
		}

		private void AddNewMailFolder(MailFolder mailFolder)
		{
			// The first wrapper for an EntryID is kept; a later duplicate is disposed so that its
			// COM folder is released.
			MailFolder wasFolder = newMailFolders.FirstOrDefault(f => f.EntryID == mailFolder.EntryID);
			if (wasFolder == null)
			{
				Log.AddMessage(string.Format("Add <{0}> folder to scan new messages", mailFolder.FullName));
				newMailFolders.Add(mailFolder);
			}
			else mailFolder.Dispose();
		}

		private void AddToRestrict(MailFolder folder)
		{
			// Logs even when the folder is already queued and nothing is added.
			Log.AddMessage(string.Format("  Add <{0}> folder to restrict", folder.FullName));
			MailFolder wasFolder = restrictFolders.FirstOrDefault(f => f.EntryID == folder.EntryID);
			if (wasFolder == null)
			{
				restrictFolders.Enqueue(folder);
			}
		}

		private void FreeNewMailFolders()
		{
			// Releases every watched folder's COM object; the list is then cleared so no disposed
			// wrapper is scanned.
			newMailFolders.ForEach(folder => folder.Dispose());
			newMailFolders.Clear();
		}
		#endregion Mail handle methods

		#region Dialogs
		internal void ShowAboutForm()
		{
			AboutForm frm = new AboutForm();
			// Owned by the currently active window so the dialog stays modal over it.
			frm.ShowDialog(new Win32Wrapper(WinAPI.GetActiveWindow()));
			frm.Dispose();
		}

		internal void ShowSettingsForm()
		{
			var dlg = new SettingsForm();
			dlg.Items.Clear();
			// The dialog works on the same account objects, which is why Cancel has to reload them
			// from storage.
			foreach (var item in SCAccounts.Items)
				 dlg.Items.Add(item);
			if (dlg.ShowDialog(new Win32Wrapper(WinAPI.GetActiveWindow())) == System.Windows.Forms.DialogResult.OK)
			{
				// On OK the options are rebuilt from the dialog's list and saved, and each item's
				// StoreID is then reassigned from the Outlook account whose SMTP address matches
				// its AccountEmail, ignoring case.
				SCAccounts.Clear();
				foreach (object item in dlg.Items)
					SCAccounts.Add(item as SecureAccountItem);
				SCAccounts.Save();
				OutlookUtils.EnumAccounts(outlookApp, (account) =>
				{
					if (!string.IsNullOrEmpty(account.SmtpAddress))
					{
						string addr = account.SmtpAddress.ToLower();
						foreach (SecureAccountItem item in SCAccounts.Items) {
							if (item.AccountEmail.ToLower() == addr) {
								item.StoreID = OutlookUtils.GetAccountStoreID(account);
							}
						}
					}
					return true;
				});
				module.UpdateControls();
			}
			else
			{
				// The dialog edits the options in place, so Cancel reads them back from the file.
				scAccounts = SecureAccountOptions.Load();
				// Forces the next SCAccounts read to run InitAccountOptions over the reloaded
				// object.
				scAccounts.Updated = false;
			}
			dlg.Dispose();
		}
		#endregion Dialogs

		#region Handles items
		private void DoNewMessage(MailItem item)
		{
			if (item == null)
				return;
			Log.AddMessage("New Mail: Subject: " + item.Subject, true);

			// The rest runs inside the store callback, because both branches need the message's
			// store and folder.
			OutlookUtils.GetItemStore(item, (folder, store) =>
			{
				Log.AddMessage(" Item Folder: " + ((folder != null && folder.FolderPath != null) ? folder.FolderPath.Trim('\\') : String.Empty));
				Log.AddMessage(" Item BodyFormat: " + item.BodyFormat);

				string senderAddress = OutlookUtils.GetSenderSMTPAddress(item);
				Log.AddMessage(" Sender address: " + senderAddress);

				// Case one: the sender is this store's configured secure address, and with
				// ProcessIncomingMail on, the message is moved to the store's Sent Items unless it
				// is already there.
				SecureAccountItem scAccount = SCAccounts.FindItem(ac => !String.IsNullOrEmpty(ac.SecureEmail) && ac.StoreID == store.StoreID && ac.SecureEmail.ToLower() == senderAddress);
				if (scAccount != null) {
					if (scAccount.ProcessIncomingMail) {
						Log.AddMessage(" Process incoming mail");
						MAPIFolder sentItems = OutlookUtils.GetSentItemFolder(store, module.HostMajorVersion);
						if (sentItems != null) {
							if (sentItems.EntryID != folder.EntryID) {
								string name = (sentItems.FolderPath != null) ? sentItems.FolderPath.Trim('\\') : String.Empty;
								Log.AddMessage(" Try to moves the Item to folder: " + name);
								item.Move(sentItems);
								Log.AddMessage(" Item moves successfully");
							}
							else
								Log.AddMessage(" The Item already exists in this folder");
							Marshal.ReleaseComObject(sentItems);
						}
					}
				}
				else {
					// Case two: any other sender, and if the store has an account with a secure
					// address and ForwardIncomingEmail on, the message is forwarded to that
					// address.
					scAccount = SCAccounts.FindItem(ac => !String.IsNullOrEmpty(ac.SecureEmail) && ac.StoreID == store.StoreID);
					if (scAccount != null && scAccount.ForwardIncomingEmail)
						ForwardIncomingMessage(scAccount, item, senderAddress);
				}
			});
		}

		private void ForwardIncomingMessage(SecureAccountItem scAccount, _MailItem item, string senderAddress)
		{
			Log.AddMessage(" Forward Incoming mail");
			// Builds a forward addressed to the secure address, records the original sender and
			// recipients as XML in a header, tags the forward with a search ID and the forwarded
			// marker 100, sends it and queues the ItemSet.
			MailItem fwdItem = item.Forward();
			if (fwdItem != null)
			{
				Recipients recipients = fwdItem.Recipients;
				if (recipients != null)
				{
					Log.AddMessage("  Set <to> field: " + scAccount.SecureEmail);
					Recipient recip = recipients.Add(scAccount.SecureEmail);
					recip.Type = (int)OlMailRecipientType.olTo;
					recip.Resolve();
					Marshal.ReleaseComObject(recip);

					ItemSet itemSet = null;
					Log.AddMessage("  Extract recipients");
					// The lambda reports each recipient of the original message, with its type,
					// display name and SMTP address, to the delegate ItemSet supplies.
					itemSet = new ItemSet(item.EntryID, getRecipient => {
						OutlookUtils.EnumRecipients(item, r => {
							string recipientName = string.Empty;
							string recipientAddr = OutlookUtils.GetSMTPAddress(r, addrEntry => recipientName = addrEntry.Name);
							getRecipient.Invoke(r.Type, new AddressEntry(recipientName, recipientAddr, r.Type));
							return true;
						});
					});
					string senderName = null;
					// Reading SenderName can throw, and then the Sender entry is recorded with a
					// null name.
					try {
						senderName = item.SenderName;
					}
					catch {
						senderName = null;
					}
					// Inserted at index 0 so the Sender field comes before the recipient fields in
					// the XML.
					itemSet.Fields.Insert(0, new FieldSet("Sender", new AddressEntry(senderName, senderAddress, 0)));
					string xmlInfo = itemSet.ToXml();
					xmlInfo = String.Format("<forwarded>{0}</forwarded>", xmlInfo);

					Log.AddMessage("  Add forwarded xml info to the extra header area");
					OutlookUtils.SetHeaderProperty(fwdItem, "X-LORBERA", xmlInfo);

					// A new GUID in "N" form (32 hex digits, no dashes) serves as the key that
					// OnFolderItemsAdd and FindItem look for.
					string searchID = Guid.NewGuid().ToString("N");
					Log.AddMessage("  Save the <searchID> user property: " + itemSet.EntryID);
					OutlookUtils.SetUserProperty(fwdItem, OlUserPropertyType.olText, Consts.UserPropertyToSearch, searchID);
					// The value 100 is what OnFolderItemsAdd tests to recognise, and delete, the
					// sent copy of a forward.
					OutlookUtils.SetUserProperty(fwdItem, OlUserPropertyType.olInteger, Consts.UserPropertyForwarded, 100);
					// Saved first so the item has a store and a LastModificationTime to read
					// below.
					if (!fwdItem.Saved)
						fwdItem.Save();
					// From here on the ItemSet is keyed by the search ID, not the original entry
					// ID.
					itemSet.EntryID = searchID;
					OutlookUtils.GetItemStore(fwdItem, (folder, store) => itemSet.StoreID = store.StoreID);
					// One minute earlier gives FindItem's >= LastModificationTime filter a margin;
					// an item last modified at 10:15 is searched from 10:14.
					itemSet.LastModify = fwdItem.LastModificationTime - new TimeSpan(0, 1, 0);
					fwdItem.Send();
					SentMailSettings.Instance.Items.Enqueue(itemSet);

					Marshal.ReleaseComObject(recipients);
				}
				Marshal.ReleaseComObject(fwdItem);
			}
		}

		private bool CheckRecipients(MailItem item)
		{
			int recipientsCount = 0;
			Recipients reciplients = item.Recipients;
			if (reciplients != null)
			{
				recipientsCount = reciplients.Count;
				Marshal.ReleaseComObject(reciplients);
			}
			// A missing Recipients collection counts as zero, which shows the warning and stops
			// the send.
			if (recipientsCount <= 0)
			{
				System.Windows.Forms.MessageBox.Show("We need to know who to send this to. Make sure you enter at lest one name.", Consts.CompanyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when Outlook may send the item and false to cancel it. Unconfigured
		/// accounts, forwarded items and items sent as normal all return true; res turns false as
		/// soon as secure handling starts and turns true again only when a send method is chosen.
		/// </summary>
		private bool SendItem(MailItem item)
		{
			bool res = true;

			string saveID = null;

			if (item != null)
			{
				// The recipient check applies only in separate-send-button mode.
				if (SecureAccountOptions.Instance.UseSeparateSendButton && !CheckRecipients(item)) {
					return false;
				}
				Log.AddMessage("Send Mail: Subject: " + item.Subject);
				Log.AddMessage("Send Mail: BodyFormat 1: " + item.BodyFormat, true);
				OlBodyFormat bodyFormat = item.BodyFormat;

				// Items that carry the forwarded marker were built by ForwardIncomingMessage and
				// go out unchanged.
				if (OutlookUtils.GetUserProperty(item, Consts.UserPropertyForwarded) != null)
				{
					return res;
				}

				Account account = item.SendUsingAccount;
				if (account == null)
					account = OutlookUtils.GetItemAccount(item);
				if (account != null)
				{
					string senderAddress = account.SmtpAddress.ToLower();
					SecureAccountItem scAccount = SCAccounts.FindItem(ac => ac.AccountEmail.ToLower() == senderAddress);
					if (scAccount != null && !String.IsNullOrEmpty(scAccount.SecureEmail))
					{
						if (scAccount.CopyToSecureAddress || scAccount.EnableSecureEmail)
						{
							// Starts as the ignore option and is cleared by the recipient callback
							// when any recipient's domain differs from the sender's; for example,
							// a sender at x.com with recipients at x.com and y.com clears it and
							// the options dialog is shown.
							bool isIntraCompanyEmail = scAccount.IgnoreIntraCompanyEmails;
							ItemSet itemSet = null;
							if (scAccount.EnableSecureEmail)
							{
								Log.AddMessage("  Extract recipients.");
								itemSet = new ItemSet(item.EntryID, getRecipient => {
									OutlookUtils.EnumRecipients(item, recipient => {
										string recipientName = string.Empty;
										string recipientAddr = OutlookUtils.GetSMTPAddress(recipient, addrEntry => recipientName = addrEntry.Name);
										if (!Utils.IsDomainEqual(senderAddress, recipientAddr))
											isIntraCompanyEmail = false;
										getRecipient.Invoke(recipient.Type, new AddressEntry(recipientName, recipientAddr, recipient.Type));
										return true;
									});
								});
							}
							res = false;
							SendMailOptions sendType = SendMailOptions.Unknown;
							if (!isIntraCompanyEmail && scAccount.EnableSecureEmail)
							{
								// The dialog ID is stored on the item, so a cancelled send keeps
								// its dialog state for the next attempt on the same item.
								saveID = GetDialogID(item);
								DialogState state = DialogStates.Instance.GetState(saveID, () => new SendOptionsDlgState(saveID));
								if (scAccount.EnableESignAttachments)
									OutlookUtils.EnumAttachments(item, at => itemSet.Attachments.Add(new AttachmentItem(at.FileName, at.DisplayName)));
								SendOptionsForm sendOptionsForm = new SendOptionsForm(scAccount.EnableESignAttachments, itemSet.Attachments, state);
								if (sendOptionsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
									sendType = sendOptionsForm.SendType;
								sendOptionsForm.Dispose();
							}
							else sendType = SendMailOptions.SendAsNormal;
							if (sendType != SendMailOptions.Unknown)
							{
								Log.AddMessage(" Select send method: " + sendType);
								switch (sendType)
								{
									case SendMailOptions.SendAsNormal:
										if (scAccount.CopyToSecureAddress)
											SendItemNormal(item, scAccount);
										break;
									case SendMailOptions.SendAttachmentsSecurely:
										SendItemPrivate(item, itemSet, scAccount, false);
										break;
									case SendMailOptions.SendAllSecurely:
										SendItemPrivate(item, itemSet, scAccount, true);
										break;
								}
								res = true;
							}
						}
						else
						{
							Log.AddMessage(string.Format(" Secure options is turned off for <{0}> account", scAccount.AccountEmail));
						}
					}
					else
					{
						Log.AddMessage(string.Format(" Secure address for <{0}> not found", senderAddress));
					}
					Marshal.ReleaseComObject(account);
				}
				else
				{
					Log.AddMessage(" Item.SendUsingAccount is NULL");
				}
				// Dialog state is dropped only once a send method was taken; a cancelled dialog
				// keeps it.
				if (res && saveID != null)
				{
					DialogStates.Instance.RemoveState(saveID);
				}

				if (item.BodyFormat != bodyFormat)
					Log.AddMessage("Send Mail: BodyFormat 2: " + item.BodyFormat, true);
			}
			return res;
		}

		/// <summary>
		/// Set while SendByClick sends, so OnItemSend does not run SendItem on the same item a
		/// second time.
		/// </summary>
		private bool preventItemSendEvent = false;
		internal void SendByClick(_MailItem mailItem)
		{
			if (mailItem != null)
			{
				// Saved first so the item has an EntryID, which GetDialogID and the ItemSet rely
				// on.
				if (string.IsNullOrEmpty(mailItem.EntryID))
					mailItem.Save();
				try
				{
					Log.AddMessage(" Send by click separate Send button");
					preventItemSendEvent = true;
					if (SendItem(mailItem as MailItem))
					{
						try
						{
							OutlookUtils.SetMAPIProperty(mailItem, "UseTnef", false);
							mailItem.Send();
						}
						catch (Exception exc)
						{
							Log.AddMessage("  MailItem.Send error: " + exc.Message);
						}
					}
				}
				finally
				{
					// Reset in finally so an exception in SendItem does not leave OnItemSend
					// disabled.
					preventItemSendEvent = false;
				}
			}
		}

		internal void SendByClick(Inspector inspector)
		{
			if (inspector != null)
			{
				_MailItem item = inspector.CurrentItem as _MailItem;
				if (item != null)
				{
					SendByClick(item);
					// Releases the CurrentItem reference once the send attempt is over.
					Marshal.ReleaseComObject(item);
				}
			}
		}

		/// <summary>
		/// Per-manager counter for items that have no DialogID yet; the first such item gets 1001
		/// and the next gets 1002, while an item that already holds 1001 keeps returning "1001".
		/// </summary>
		private int dialogID = 1001;
		private string GetDialogID(MailItem item)
		{
			string udName = "DialogID";
			object dialogID = OutlookUtils.GetUserProperty(item, udName);
			if (dialogID == null)
			{
				dialogID = this.dialogID++;
				OutlookUtils.SetUserProperty(item, OlUserPropertyType.olInteger, udName, dialogID);
			}
			return dialogID.ToString();
		}

		/// <summary>
		/// Leaves the original recipients and adds the secure address as CC.
		/// </summary>
		private void SendItemNormal(MailItem item, SecureAccountItem scAccount)
		{
			Log.AddMessage(" Send Normal email");
			Recipients recipients = item.Recipients;

			if (recipients != null)
			{
				Recipient recipient = recipients.Add(scAccount.SecureEmail);
				recipient.Type = (int)OlMailRecipientType.olCC;
				recipient.Resolve();
				Marshal.ReleaseComObject(recipient);
				Marshal.ReleaseComObject(recipients);
			}
		}

		/// <summary>
		/// Removes every recipient. In compatibility mode each original recipient is re-added as
		/// its secure-converted address, with the same type and display name, and tags go into the
		/// subject. Otherwise the secure address becomes the only To, the originals travel as
		/// header XML, and an ItemSet is queued so they can be restored after sending.
		/// </summary>
		private void SendItemPrivate(MailItem item, ItemSet itemSet, SecureAccountItem scAccount, bool secure)
		{
			bool isServerCompatibilityMode = SecureAccountOptions.Instance.ServerCompatibilityMode;

			if (isServerCompatibilityMode)
				Log.AddMessage("  Sending in Server compatibility mode.");
			itemSet.SecureEmail = scAccount.SecureEmail;
			itemSet.AsPrivate = secure;
			Recipients recipients = item.Recipients;
			if (recipients != null) {
				Log.AddMessage("  Remove all recipients.");
				// Recipients are 1-based, so removing index 1 until the count reaches zero empties
				// the list.
				while (recipients.Count > 0)
					recipients.Remove(1);
				if (isServerCompatibilityMode)
				{
					Log.AddMessage("  Create recipient's secure addresses");
					itemSet.EnumRecipients(a => {
						string eaddr = null;
						if (string.IsNullOrEmpty(a.Name))
							eaddr = Utils.ConvertToSecure(a.Email, scAccount.SecureEmail);
						else
							eaddr = String.Format("{0} <{1}>", a.Name, Utils.ConvertToSecure(a.Email, scAccount.SecureEmail));
						Recipient recipient = recipients.Add(eaddr);
						recipient.Type = a.EntryType;
						recipient.Resolve();
						Marshal.ReleaseComObject(recipient);
					});
				}
				else
				{
					Log.AddMessage("  Set <to> field: " + scAccount.SecureEmail);
					Recipient recipient = recipients.Add(scAccount.SecureEmail);
					recipient.Type = (int)OlMailRecipientType.olTo;
					recipient.Resolve();
					Marshal.ReleaseComObject(recipient);
				}
				Marshal.ReleaseComObject(recipients);
			}

			if (isServerCompatibilityMode)
			{
				string exSubject = null;
				// Starts null; concatenating with null acts like an empty string, so a non-secure
				// send with attachment a.pdf gives " #allow #esign a.pdf".
				if (!secure)
					exSubject += " #allow";
				if (scAccount.EnableESignAttachments)
				{
					AttachmentsSet attachments = itemSet.Attachments;
					if (attachments != null && attachments.Count > 0)
						attachments.ForEach(a => exSubject += " #esign " + a.FileName);
				}
				// The subject changes only when a tag was added.
				if (exSubject != null)
					item.Subject += exSubject;
			}
			else
			{
				string xmlInfo = itemSet.ToXml();
				xmlInfo = String.Format("<fields>{0}</fields>", xmlInfo);
				Log.AddMessage("  Add recipients xml info to the extra header area.");
				OutlookUtils.SetHeaderProperty(item, "X-LORBERA", xmlInfo);

				string searchID = Guid.NewGuid().ToString("N");
				Log.AddMessage("  Save the <searchID> user property: " + itemSet.EntryID);
				OutlookUtils.SetUserProperty(item, OlUserPropertyType.olText, Consts.UserPropertyToSearch, searchID);

				// Saved before the store and LastModificationTime are read, as in
				// ForwardIncomingMessage.
				if (!item.Saved)
				    item.Save();
				itemSet.EntryID = searchID;
				OutlookUtils.GetItemStore(item, (folder, store) => itemSet.StoreID = store.StoreID);
				itemSet.LastModify = item.LastModificationTime - new TimeSpan(0, 1, 0);
				SentMailSettings.Instance.Items.Enqueue(itemSet);
			}
		}

		/// <summary>
		/// Runs only for an item that has actually been sent; an unsent item's ItemSet is queued
		/// again for a later ItemAdd. An ItemSet with no fields is dropped without any change to
		/// the item.
		/// </summary>
		private void RestoreSentItem(MailItem mailItem, ItemSet itemSet)
		{
			Log.AddMessage("Restore original email: " + itemSet.EntryID);
			if (mailItem.Sent)
			{
				bool changed = false;
				if (itemSet.Fields.Count > 0)
				{
					Recipients reciplients = mailItem.Recipients;
					if (reciplients != null)
					{
						// All recipients are cleared from the end first, then rebuilt from the
						// stored fields.
						while (reciplients.Count > 0)
							reciplients.Remove(reciplients.Count);
						foreach (FieldSet fs in itemSet.Fields)
						{
							OlMailRecipientType rt = OlMailRecipientType.olOriginator;
							// Fields named to, cc or bcc (case-insensitive) keep their type; any
							// other name, such as the Sender field of a forward, is added as
							// originator.
							switch (fs.Name.ToLower())
							{
								case "to": rt = OlMailRecipientType.olTo;	
								break;
								case "cc": rt = OlMailRecipientType.olCC;
								break;
								case "bcc": rt = OlMailRecipientType.olBCC;
								break;
							}
							if (fs.Values != null && fs.Values.Count > 0)
							{
								foreach (FieldEntry fv in fs.Values)
								{
									AddressEntry ae = fv as AddressEntry;
									if (ae != null)
									{
										if (!String.IsNullOrEmpty(ae.Email))
										{
											Recipient recipient = reciplients.Add(ae.Email);
											if (recipient != null)
											{
												changed = true;
												recipient.Type = (int)rt;
												Marshal.ReleaseComObject(recipient);
											}
										}
									}
								}
							}
						}
						if (InsertTextToBody(mailItem, (itemSet.AsPrivate ? "Sent as private" : "Sent") + String.Format(" via {0}.", itemSet.SecureEmail)))
							changed = true;
						// The item is resolved and saved only if a recipient was added or the
						// remark was inserted.
						if (changed)
						{
							reciplients.ResolveAll();
							mailItem.Save();
							Log.AddMessage("Original email restored succesfully");
						}
						Marshal.ReleaseComObject(reciplients);
					}
				}
			}
			else SentMailSettings.Instance.Items.Enqueue(itemSet);
		}

		private bool InsertTextToBody(MailItem mailIem, string text)
		{
			// Plain and RTF bodies get the text prepended; HTML gets a paragraph right after the
			// opening body tag. Any other format, HTML without a body tag, or an exception while
			// editing HTML returns false.
			bool inserted = false;
			OlBodyFormat saveBodyFormat = mailIem.BodyFormat;
			switch (mailIem.BodyFormat)
			{
				case OlBodyFormat.olFormatPlain:
				case OlBodyFormat.olFormatRichText:
					mailIem.Body = text + "\n\r" + mailIem.Body;
					inserted = true;
					break;
				case OlBodyFormat.olFormatHTML:
					Regex bodyBegin = new Regex("<body[^>]*>", RegexOptions.IgnoreCase);
					try
					{
						Match match = bodyBegin.Match(mailIem.HTMLBody);
						if (match.Success)
						{
							mailIem.HTMLBody = mailIem.HTMLBody.Insert(match.Index + match.Length,
								string.Format("<p class=MsoNormal>{0}</p><br/>", text));
							inserted = true;
						}
					}
					catch (Exception)
					{
					}
					break;
			}
			if (inserted)
			{
				Log.AddMessage("  Add the remark to the top of the email body.");
			}
			return inserted;
		}

		/// <summary>
		/// Looks in the Sent Items of the recorded store for items modified at or after
		/// itemSet.LastModify and returns the first whose search property equals itemSet.EntryID.
		/// The caller owns the returned COM object; non-matching items are released here, and null
		/// means no match.
		/// </summary>
		private MailItem FindItem(ItemSet itemSet)
		{
			MailItem result = null;
			
			Log.AddMessage("  Find item: LastModificationTime = " + itemSet.LastModify);
			Store store = outlookApp.Session.GetStoreFromID(itemSet.StoreID);
			if (store != null)
			{
				MAPIFolder sentItems = null;
				// Version 14 and later hosts use the default-folder call; older ones read the Sent
				// Mail entry ID property, as InitNewMailFolders does for the inbox.
				if (module.HostMajorVersion >= 14)
				{
					sentItems = OutlookUtils.GetDefaultFolder(store, OlDefaultFolders.olFolderSentMail);
				}
				else
				{
					string sentMailFolderID = OutlookUtils.GetDefaultFolderEntryID(store, OutlookUtils.PR_IPM_SENTMAIL_ENTRYID);
					sentItems = OutlookUtils.GetDefaultFolder(store, sentMailFolderID);
				}
				if (sentItems != null)
				{
					Items items = sentItems.Items;
					if (items != null)
					{
						string restrict = string.Format("[LastModificationTime] >= '{0}'", itemSet.LastModify.ToString(restrictDateTimeFormat, culture));
						OutlookUtils.Restrict(sentItems, restrict, itms =>
						{
							Log.AddMessage("  Resrict found " + ((itms != null) ? itms.Count.ToString() : "0") + " items.");

							for (int i = 1; i <= itms.Count; i++)
							{
								MailItem mItem = itms[i] as MailItem;
								if (mItem != null)
								{
									if (OutlookUtils.CheckUserProperty<string>(mItem, Consts.UserPropertyToSearch, itemSet.EntryID))
									{
										result = mItem;
										Log.AddMessage("  Item found");
									}
									else Marshal.ReleaseComObject(mItem);
									if (result != null)
										break;
								}
							}
						});
						Marshal.ReleaseComObject(items);
					}
					Marshal.ReleaseComObject(sentItems);
				}
				Marshal.ReleaseComObject(store);
			}
			return result;
		}
		#endregion Handles items

		#region Event handlers
		private void OnSyncEnd()
		{
			// Scanning is posted with a delay of 5000 instead of running inside the sync event.
			asyncDispather.PostCallback((p)=> CheckNewMail(), null, 5000);
			Log.AddMessage("OnSyncEnd event");
		}

		private void OnNewMailEx(string EntryIDCollection)
		{
			Log.AddMessage("OnNewMailEx event raised.");
			QueryItems(EntryIDCollection);
		}

		private void OnItemSend(object Item, ref bool Cancel)
		{
			// Skipped in separate-button mode and during SendByClick, where SendItem is already
			// called directly.
			if (preventItemSendEvent || SecureAccountOptions.Instance.UseSeparateSendButton)
				return;

			Log.AddMessage("OnItemSend event raised.");
			// A false result from SendItem cancels Outlook's send.
			if (!SendItem(Item as MailItem))
				Cancel = true;
		}

		private void OnInspectorClose(object sender, object inspector, string folderName)
		{

		}

		private void OnIdle(object sender, EventArgs e)
		{
			// Scans at most one folder per idle tick so the work is spread out; the timer stops
			// once the queue is empty and CheckNewMail starts it again.
			if (restrictFolders.Count > 0)
				QueryItems(restrictFolders.Dequeue());
			else
				idleTimer.Stop();
		}
		#endregion Event handlers

		#region Other event handlers
		/// <summary>
		/// Runs for items added to a hooked Sent Items folder. Sent copies of forwards, marked 100,
		/// are deleted; any other item with a search ID has the pending ItemSet with that ID
		/// applied by RestoreSentItem.
		/// </summary>
		void OnFolderItemsAdd(object Item)
		{
			Log.AddMessage("OnFolderItemsAdd event raised.");
			MailItem mailItem = Item as MailItem;
			if (mailItem != null)
			{
				if (OutlookUtils.CheckUserProperty<int>(mailItem, Consts.UserPropertyForwarded, 100))
				{
					mailItem.Delete();
				}
				else
				{
					object searchID = OutlookUtils.GetUserProperty(mailItem, Consts.UserPropertyToSearch);
					if (searchID != null)
					{
						string searchIDStr = searchID.ToString();
						List<ItemSet> queue = new List<ItemSet>();
						ItemSet item = null;
						// Each queued entry is looked at once and the entries that don't match are
						// re-enqueued in their original order. Queue has no remove-by-key, and
						// several pending entries may wait for different sent copies. A match that
						// is not sent yet is enqueued again by RestoreSentItem.
						for (int i = SentMailSettings.Instance.Items.Count; i > 0; i--)
						{
							item = SentMailSettings.Instance.Items.Dequeue();
							if (item.EntryID == searchIDStr)
								RestoreSentItem(mailItem, item);
							else
								queue.Add(item);
						}
						queue.ForEach(bi => SentMailSettings.Instance.Items.Enqueue(bi));
					}
					// Released only on this branch; the forwarded-copy branch deletes the item
					// without releasing it here.
					Marshal.ReleaseComObject(Item);
				}
			}
		}
		#endregion Other event handlers
	}
	#endregion AddinManager class
}
