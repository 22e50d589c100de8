using Microsoft.Office.Interop.Outlook;

namespace SecureMail
{
	partial class AddinManager
	{
		/// <summary>
		/// Joins Outlook: account options, the idle timer, the send and new-mail events, the
		/// folders to watch and the sync objects, then restores the sent items left from the last
		/// session.
		/// </summary>
		private void Initialize()
		{
			scAccounts = SecureAccountOptions.Instance;
			// Store IDs are not saved, so the accounts are matched with Outlook's again each start.
			scAccounts.Updated = false;

			idleTimer = new IdleTimer(5000);
			idleTimer.Idle += OnIdle;

			((ApplicationEvents_11_Event)outlookApp).ItemSend += OnItemSend;
			((ApplicationEvents_11_Event)outlookApp).NewMailEx += OnNewMailEx;
			module.outlookEvents.InspectorClose += OnInspectorClose;

			InitNewMailFolders();
			ConnectSyncEvents();

			// Each queued item is looked at once; one not found in Sent Items stays queued.
			for (int i = SentMailSettings.Instance.Items.Count; i > 0; i--)
			{
				ItemSet itemSet = SentMailSettings.Instance.Items.Dequeue();
				MailItem mailItem = FindItem(itemSet);
				if (mailItem != null)
				{
					RestoreSentItem(mailItem, itemSet);
					Marshal.ReleaseComObject(mailItem);
				}
				else SentMailSettings.Instance.Items.Enqueue(itemSet);
			}

			module.UpdateControls();
		}

		internal void Dispose()
		{
			((ApplicationEvents_11_Event)outlookApp).ItemSend -= OnItemSend;
			((ApplicationEvents_11_Event)outlookApp).NewMailEx -= OnNewMailEx;
			module.outlookEvents.InspectorClose -= OnInspectorClose;

			DisconnectSyncEvents();
			folderItems.ForEach(items => {
				((ItemsEvents_Event)items).ItemAdd -= OnFolderItemsAdd;
				Marshal.ReleaseComObject(items);
			});
			folderItems.Clear();
			restrictFolders.Clear();
			FreeNewMailFolders();

			idleTimer.Dispose();
			idleTimer = null;
			asyncDispather.Dispose();
			asyncDispather = null;
		}
	}
}
