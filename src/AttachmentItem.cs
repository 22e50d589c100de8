/*
 * Models attachments a user can tick for signing and renders the ticked ones as XML.
 * AttachmentItem holds a file name, an optional display label and a check state, and
 * AttachmentsSet collects them.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace SecureMail
{
    internal class AttachmentItem
    {
        internal string FileName { get; set; }
        internal string DisplayName { get; set; }
        internal bool Checked { get; set; }

        public AttachmentItem(string fileName, string displayName = null)
        {
            FileName = fileName;
            DisplayName = displayName;
        }

        /// <summary>
        /// Copies all three properties into a new instance, so later changes to the source item do
        /// not reach the copy.
        /// </summary>
        public AttachmentItem(AttachmentItem item)
        {
            FileName = item.FileName;
            DisplayName = item.DisplayName;
            Checked = item.Checked;
        }

        public override string ToString()
        {
            // An empty or null display name falls back to the file name.
            return String.IsNullOrEmpty(DisplayName) ? FileName : DisplayName;
        }
    }

    /// <summary>
    /// Only checked attachments are emitted, one &lt;esign&gt; element per file name, XML-escaped;
    /// null when none are checked.
    /// </summary>
    internal class AttachmentsSet : List<AttachmentItem>
    {
        internal string ToXml()
        {
            string result = null;
            if (this.Count > 0)
            {
                this.ForEach(at =>
                    {
                        if (at.Checked) result += "<esign>" + SecurityElement.Escape(at.FileName) + "</esign>";
                    });
            }
            return result;
        }
    }
}
