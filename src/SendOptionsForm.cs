/*
 * Dialog for choosing how a message is sent: unencrypted, attachments only encrypted, or message
 * and attachments encrypted, exposed through SendType. When e-signing is allowed and attachments
 * exist, a collapsible list lets the user tick attachments. The expanded state and the ticks are
 * restored from, and written back to, the SendOptionsDlgState passed in. The window height is then
 * shrunk to the visible rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SecureMail {
  public partial class SendOptionsForm : Form {
    bool eSignAllowed = false;
    SendOptionsDlgState dialogState = null;
    SendMailOptions sendType = SendMailOptions.SendAsNormal;
    internal SendMailOptions SendType { get { return sendType; } }

    public SendOptionsForm() {
      InitializeComponent();
    }

    /// <summary>
    /// A state object of another type is treated as null. Saved ticks are matched by file name
    /// ignoring case, so a saved "Report.PDF" restores "report.pdf"; attachments without a match
    /// keep their own Checked value.
    /// </summary>
    internal SendOptionsForm(bool eSignAllowed, List<AttachmentItem> attachments, DialogState state)
      : this() {
      dialogState = state as SendOptionsDlgState;
      if (eSignAllowed && attachments != null && attachments.Count > 0) {
        this.eSignAllowed = true;
        attachments.ForEach((at) => listBoxAttachments.Items.Add(at));
        int selCount = 0;
        if (dialogState != null) {
          detailBox1.Expanded = dialogState.Expanded;

          for (int i = 0; i < listBoxAttachments.Items.Count; ++i) {
            var att = listBoxAttachments.Items[i] as AttachmentItem;
            if (att != null) {
              var found = dialogState.Attachments.FirstOrDefault((f) => {
                return string.Compare(att.FileName, f.FileName, true) == 0;
              });
              if (found != null)
                att.Checked = found.Checked;
              listBoxAttachments.SetItemChecked(i, att.Checked);
              if (att.Checked)
                ++selCount;
            }
          }
        }
        UpdateSelectedItems(selCount);
      }
    }

    void UpdateSelectedItems() {
      int count = 0;
      for (int i = 0; i < listBoxAttachments.Items.Count; ++i) {
        var att = listBoxAttachments.Items[i] as AttachmentItem;
        if (att != null && att.Checked)
          ++count;
      }
      UpdateSelectedItems(count);
    }

    void UpdateSelectedItems(int count) {
      // The assignment sets visibility and tests it at once: 0 hides the label, 1 gives "1 item
      // selected", 3 gives "3 items selected".
      if (lblItemsSelected.Visible = count > 0) {
        lblItemsSelected.Text = string.Format("{0} {1} selected", count, count > 1 ? "items" : "item");
      }
    }

    /// <summary>
    /// panel2 holds the e-sign toggle and count, panel3 the attachment list; the list shows only
    /// when e-signing is allowed and the toggle is expanded.
    /// </summary>
    void UpdatePanels() {
      panel2.Visible = eSignAllowed;
      if (eSignAllowed)
        panel3.Visible = detailBox1.Expanded;
      else
        panel3.Visible = false;
      UpdateSize();
    }

    /// <summary>
    /// base.OnLoad raises Load first, so SendOptionsForm_Load focuses rbSendNormal before it may be
    /// removed here. With UseSeparateSendButton the unencrypted choice is dropped, attachments-only
    /// becomes the default and the two remaining buttons move up.
    /// </summary>
    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      if (SecureAccountOptions.Instance.UseSeparateSendButton) {
        rbSendAttachments.Checked = true;
        rbSendNormal.Enabled = false;
        panel1.Controls.Remove(rbSendNormal);
        rbSendAttachments.Location = new Point(32, 32);
        rbSendAll.Location = new Point(32, 55);
      }

      UpdatePanels();
    }

    private void rbSendNormal_CheckedChanged(object sender, EventArgs e) {
      sendType = SendMailOptions.SendAsNormal;
    }

    private void rbSendAttachments_CheckedChanged(object sender, EventArgs e) {
      sendType = SendMailOptions.SendAttachmentsSecurely;
    }

    private void rbSendAll_CheckedChanged(object sender, EventArgs e) {
      sendType = SendMailOptions.SendAllSecurely;
    }

    private void SendOptionsForm_Load(object sender, EventArgs e) {
      this.ActiveControl = this.rbSendNormal;
    }

    /// <summary>
    /// The table is auto-sized and hidden panels take no row space, so matching the client height
    /// to it removes the room left by collapsed rows.
    /// </summary>
    void UpdateSize() {
      var clientSize = ClientSize;
      ClientSize = new Size(clientSize.Width, this.tableLayout.Height);
    }

    private void detailBox1_StateChanged(object sender, EventArgs e) {
      UpdatePanels();
      if (dialogState != null)
        dialogState.Expanded = detailBox1.Expanded;
    }

    /// <summary>
    /// ItemCheck fires before the list box records the new state, so att.Checked is set from
    /// e.NewValue and the count is taken from the items rather than from CheckedItems.
    /// </summary>
    private void listBoxAttachments_ItemCheck(object sender, ItemCheckEventArgs e) {
      var att = listBoxAttachments.Items[e.Index] as AttachmentItem;
      if (att != null) {
        att.Checked = e.NewValue == CheckState.Checked;
        if (dialogState != null)
          dialogState.UpdateAttachment(att);
      }
      UpdateSelectedItems();
    }
  }
}
