/*
 * Keeps per-dialog state objects alive between openings of a dialog, keyed by a string ID, in one
 * process-wide DialogStates registry. Callers fetch or create state through GetState and discard
 * it with RemoveState. SendOptionsDlgState adds the remembered attachment choices and an expanded
 * flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace SecureMail
{
    internal class DialogState
    {
        internal string ID { get; private set; }

        public DialogState(string id)
        {
            ID = id;
        }
    }

    internal class DialogStates
    {
        private List<DialogState> states = new List<DialogState>();

        private DialogStates()
        {
        }

        public DialogState GetState(string id, Func<DialogState> getNewInstance)
        {
            // IDs are compared with ordinal, case-sensitive string equality. The factory runs only
            // on a miss, and its result is cached for later calls.
            DialogState result = states.FirstOrDefault(s => s.ID == id);
            if (result == null)
            {
                result = getNewInstance != null ? getNewInstance() : null;
                states.Add(result);
            }
            return result;
        }

        public void RemoveState(string id)
        {
            // Rebuilds the list without every entry whose ID matches, so duplicates are all
            // dropped and an unknown ID leaves the contents unchanged.
            List<DialogState> newItems = new List<DialogState>(states.Count);
            states.ForEach(item =>
                {
                    if (item.ID != id) newItems.Add(item);
                });
            states = newItems;
        }

        public static DialogStates Instance = new DialogStates();
    }

    internal class SendOptionsDlgState : DialogState
    {
        internal List<AttachmentItem> Attachments { get; private set; }
        internal bool Expanded { get; set; }

        public SendOptionsDlgState(string id)
            : base(id)
        {
            Attachments = new List<AttachmentItem>();
        }

        public void UpdateAttachment(AttachmentItem attachment)
        {
            // File names match case-insensitively. For a known file only the check state is
            // updated, and its display name is kept.
            AttachmentItem item = Attachments.FirstOrDefault(i => String.Compare(i.FileName, attachment.FileName, true) == 0);
            if (item != null)
                item.Checked = attachment.Checked;
            else
                Attachments.Add(new AttachmentItem(attachment));
        }
    }
}
