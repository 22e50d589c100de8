/*
 * Edits the SecureAccountItem entries held in the accounts list box, plus two options stored on
 * the shared SecureAccountOptions.Instance. Selecting an entry stores it in selectedItem, and
 * UpdateFields copies its values into the text boxes and check boxes. From then on each control's
 * change handler writes straight back into that item, so edits reach the objects as they are made.
 * The add and delete links change the list and its selection. UpdateControls enables the address
 * boxes and the delete link only while the list has entries.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OL = Microsoft.Office.Interop.Outlook;

namespace SecureMail {
	public partial class SettingsForm : Form {
		/// <summary>
		/// The entry whose values the edit controls show and write to; null until something is
		/// selected.
		/// </summary>
		private SecureAccountItem selectedItem = null;
        public ListBox.ObjectCollection Items { 
            get { return lbAccounts != null ? lbAccounts.Items : null;}
        }

		public SettingsForm() {
			InitializeComponent();
		}

		private void listBox1_MeasureItem(object sender, MeasureItemEventArgs e) {
            // Every entry gets the same height, taken from Utils.GetDPISize(20).
            e.ItemHeight = Utils.GetDPISize(20);
		}

        /// <summary>
        /// While the list has focus, entries use the system highlight. Without focus, every entry
        /// sits on white and the selected one gets a dotted black frame instead, so the selection
        /// stays visible after focus moves to the edit controls.
        /// </summary>
        private void listBox1_DrawItem(object sender, DrawItemEventArgs e) {
            bool focused = lbAccounts.Focused;
            Color textColor = focused ? e.ForeColor : lbAccounts.ForeColor;
            Color backColor = focused ? e.BackColor : Color.White;
            if (focused)
                e.DrawBackground();
            else {
                SolidBrush br = new SolidBrush(Color.White);
                e.Graphics.FillRectangle(br, e.Bounds);
                br.Dispose();
            }
            // The index is -1 when there is nothing to draw, for example in an empty list; then
            // only the background is painted.
            object item = e.Index >= 0 ? lbAccounts.Items[e.Index] : null;
            if (item != null)
                TextRenderer.DrawText(e.Graphics, item.ToString(), lbAccounts.Font, e.Bounds, textColor, backColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
            if (!focused) {
                if ((e.State & DrawItemState.Selected) > 0) {
                    Pen p = new Pen(Color.Black);
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    // The frame is one pixel narrower and shorter than the bounds, so its right
                    // and bottom edges stay inside the entry.
                    Rectangle r = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
                    e.Graphics.DrawRectangle(p, r);
                    p.Dispose();
                }
            }
        }

		private void SettingsForm_Load(object sender, EventArgs e) {
			// Selecting index 0 raises SelectedIndexChanged, which fills the fields from the first
			// entry before the controls are enabled.
			if (lbAccounts.Items.Count > 0)
                lbAccounts.SelectedIndex = 0;
            lbAccounts.Focus();
            UpdateControls();
		}

		private void SettingsForm_FormClosed(object sender, FormClosedEventArgs e) {
		}

        private void UpdateControls() {
			int cnt = lbAccounts.Items.Count;
			tbSecureAddress.Enabled = tbAccountAddress.Enabled = linkDeleteItem.Enabled = (cnt > 0);
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Items.Add returns the new index; selecting it loads the new entry into the fields
			// through SelectedIndexChanged.
			int i = lbAccounts.Items.Add(new SecureAccountItem(null, null));
            lbAccounts.SelectedIndex = i;
            UpdateControls();
		}

		private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			int i = lbAccounts.SelectedIndex;
            if (i >= 0) {
                if (MessageBox.Show("Do you want to delete the secure account?", Consts.CompanyName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    lbAccounts.Items.RemoveAt(i);
                    // Selection moves to the entry above the deleted one, or stays at 0. For
                    // example, deleting index 2 of 4 selects 1, and deleting index 0 selects the
                    // new first entry.
                    if (lbAccounts.Items.Count > 0)
                        lbAccounts.SelectedIndex = i > 0 ? i - 1 : 0;
                }
            }
            UpdateControls();
		}

        /// <summary>
        /// Setting Text and Checked raises the change handlers, which write the same values back
        /// into selectedItem. That is why selectedItem must be set before this runs.
        /// </summary>
        private void UpdateFields() {
            if (selectedItem != null) {
				tbAccountAddress.Text = selectedItem.AccountEmail;
				tbSecureAddress.Text = selectedItem.SecureEmail;
				cbProcessIncoming.Checked = selectedItem.ProcessIncomingMail;
				cbForwardIncoming.Checked = selectedItem.ForwardIncomingEmail;
				cbIgnoreIntraEmails.Checked = selectedItem.IgnoreIntraCompanyEmails;
				cbEnableEsignAttachments.Checked = selectedItem.EnableESignAttachments;
				cbEnableSecureEmail.Checked = selectedItem.EnableSecureEmail;
				cbCopyToSecureEmail.Checked = selectedItem.CopyToSecureAddress;
     
				// The sub-options can only be used while the account itself is enabled;
				// cbEnableSecureEmail_CheckedChanged keeps this in step.
				cbIgnoreIntraEmails.Enabled = cbEnableEsignAttachments.Enabled = cbEnableSecureEmail.Checked;
                // These two options are global, not per account, but they are refreshed here only
                // when an entry is selected.
                cbUseSeparateSendButton.Checked = SecureAccountOptions.Instance.UseSeparateSendButton;
                cbServerCompatibilityMode.Checked = SecureAccountOptions.Instance.ServerCompatibilityMode;
			}
        }

        private void lbAccounts_SelectedIndexChanged(object sender, EventArgs e) {
            selectedItem = lbAccounts.SelectedItem as SecureAccountItem;
            UpdateFields();
		}

		private void tbAccountAddress_TextChanged(object sender, EventArgs e) {
            if (selectedItem != null) {
                selectedItem.AccountEmail = tbAccountAddress.Text;
                // Forces the owner-drawn list to repaint so the entry is drawn again from its
                // current ToString.
                lbAccounts.Invalidate();
            }
		}

		private void tbSecureAddress_TextChanged(object sender, EventArgs e) {
			if (selectedItem != null) {
				selectedItem.SecureEmail = tbSecureAddress.Text;
			}
        }

		private void cbProcessIncoming_CheckedChanged(object sender, EventArgs e) {
			if (selectedItem != null)
                selectedItem.ProcessIncomingMail = cbProcessIncoming.Checked;
		}

		private void cbForwardIncoming_CheckedChanged(object sender, EventArgs e) {
			if (selectedItem != null)
                selectedItem.ForwardIncomingEmail = cbForwardIncoming.Checked;
        }

		private void cbCopyToSecureEmail_CheckedChanged(object sender, EventArgs e) {
			if (selectedItem != null)
                selectedItem.CopyToSecureAddress = cbCopyToSecureEmail.Checked;
        }

		private void cbEnableSecureEmail_CheckedChanged(object sender, EventArgs e) {
            if (selectedItem != null)
                selectedItem.EnableSecureEmail = cbEnableSecureEmail.Checked;
			// Runs even with no entry selected, so the enabled state of the sub-options always
			// follows this box.
			cbIgnoreIntraEmails.Enabled = cbEnableEsignAttachments.Enabled = cbEnableSecureEmail.Checked;
        }

		private void cbIgnoreIntraEmails_CheckedChanged(object sender, EventArgs e) {
			if (selectedItem != null)
                selectedItem.IgnoreIntraCompanyEmails = cbIgnoreIntraEmails.Checked;
		}

		private void cbEnableEsign_CheckedChanged(object sender, EventArgs e) {
			if (selectedItem != null)
                selectedItem.EnableESignAttachments = cbEnableEsignAttachments.Checked;
        }

        /// <summary>
        /// Writes to the shared options object regardless of which entry is selected.
        /// </summary>
        private void cbUseSeparateSendButton_CheckedChanged(object sender, EventArgs e) {
            SecureAccountOptions.Instance.UseSeparateSendButton = cbUseSeparateSendButton.Checked;
        }

        private void cbServerCompatibilityMode_CheckedChanged(object sender, EventArgs e) {
            SecureAccountOptions.Instance.ServerCompatibilityMode = cbServerCompatibilityMode.Checked;
        }
	}
}
