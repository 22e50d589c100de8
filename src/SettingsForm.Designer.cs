namespace SecureMail {
	partial class SettingsForm {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lbAccounts = new System.Windows.Forms.ListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.lblAccountAddress = new System.Windows.Forms.Label();
			this.lblSecureAddress = new System.Windows.Forms.Label();
			this.linkAddItem = new System.Windows.Forms.LinkLabel();
			this.linkDeleteItem = new System.Windows.Forms.LinkLabel();
			this.cbProcessIncoming = new System.Windows.Forms.CheckBox();
			this.cbCopyToSecureEmail = new System.Windows.Forms.CheckBox();
			this.cbEnableSecureEmail = new System.Windows.Forms.CheckBox();
			this.cbEnableEsignAttachments = new System.Windows.Forms.CheckBox();
			this.cbIgnoreIntraEmails = new System.Windows.Forms.CheckBox();
			this.cbForwardIncoming = new System.Windows.Forms.CheckBox();
			this.cbUseSeparateSendButton = new System.Windows.Forms.CheckBox();
			this.cbServerCompatibilityMode = new System.Windows.Forms.CheckBox();
			this.tbAccountAddress = new SecureMail.ExTextBox();
			this.tbSecureAddress = new SecureMail.ExTextBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(395, 336);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(314, 336);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// lbAccounts
			// 
			this.lbAccounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.lbAccounts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbAccounts.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbAccounts.FormattingEnabled = true;
			this.lbAccounts.IntegralHeight = false;
			this.lbAccounts.ItemHeight = 15;
			this.lbAccounts.Items.AddRange(new object[] {
            "first.user@mail.example",
            "second.user@mail.example"});
			this.lbAccounts.Location = new System.Drawing.Point(12, 27);
			this.lbAccounts.Name = "lbAccounts";
			this.lbAccounts.Size = new System.Drawing.Size(178, 234);
			this.lbAccounts.TabIndex = 1;
			this.lbAccounts.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox1_DrawItem);
			this.lbAccounts.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.listBox1_MeasureItem);
			this.lbAccounts.SelectedIndexChanged += new System.EventHandler(this.lbAccounts_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(9, 9);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(102, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Outlook accounts:";
			// 
			// lblAccountAddress
			// 
			this.lblAccountAddress.AutoSize = true;
			this.lblAccountAddress.Location = new System.Drawing.Point(213, 9);
			this.lblAccountAddress.Name = "lblAccountAddress";
			this.lblAccountAddress.Size = new System.Drawing.Size(125, 13);
			this.lblAccountAddress.TabIndex = 2;
			this.lblAccountAddress.Text = "Account email address:";
			// 
			// lblSecureAddress
			// 
			this.lblSecureAddress.AutoSize = true;
			this.lblSecureAddress.Location = new System.Drawing.Point(213, 55);
			this.lblSecureAddress.Name = "lblSecureAddress";
			this.lblSecureAddress.Size = new System.Drawing.Size(117, 13);
			this.lblSecureAddress.TabIndex = 4;
			this.lblSecureAddress.Text = "Secure email address:";
			// 
			// linkAddItem
			// 
			this.linkAddItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.linkAddItem.AutoSize = true;
			this.linkAddItem.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.linkAddItem.LinkArea = new System.Windows.Forms.LinkArea(2, 14);
			this.linkAddItem.LinkColor = System.Drawing.SystemColors.WindowText;
			this.linkAddItem.Location = new System.Drawing.Point(10, 265);
			this.linkAddItem.Name = "linkAddItem";
			this.linkAddItem.Size = new System.Drawing.Size(59, 20);
			this.linkAddItem.TabIndex = 6;
			this.linkAddItem.TabStop = true;
			this.linkAddItem.Text = "+ Add new";
			this.linkAddItem.UseCompatibleTextRendering = true;
			this.linkAddItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// linkDeleteItem
			// 
			this.linkDeleteItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.linkDeleteItem.AutoSize = true;
			this.linkDeleteItem.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.linkDeleteItem.LinkArea = new System.Windows.Forms.LinkArea(2, 14);
			this.linkDeleteItem.LinkColor = System.Drawing.SystemColors.WindowText;
			this.linkDeleteItem.Location = new System.Drawing.Point(145, 265);
			this.linkDeleteItem.Name = "linkDeleteItem";
			this.linkDeleteItem.Size = new System.Drawing.Size(44, 20);
			this.linkDeleteItem.TabIndex = 7;
			this.linkDeleteItem.TabStop = true;
			this.linkDeleteItem.Text = "- Delete";
			this.linkDeleteItem.UseCompatibleTextRendering = true;
			this.linkDeleteItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
			// 
			// cbProcessIncoming
			// 
			this.cbProcessIncoming.AutoSize = true;
			this.cbProcessIncoming.Checked = true;
			this.cbProcessIncoming.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbProcessIncoming.Location = new System.Drawing.Point(216, 221);
			this.cbProcessIncoming.Name = "cbProcessIncoming";
			this.cbProcessIncoming.Size = new System.Drawing.Size(261, 17);
			this.cbProcessIncoming.TabIndex = 10;
			this.cbProcessIncoming.Text = "Process incoming copies of sent secure emails";
			this.cbProcessIncoming.UseVisualStyleBackColor = true;
			this.cbProcessIncoming.CheckedChanged += new System.EventHandler(this.cbProcessIncoming_CheckedChanged);
			// 
			// cbCopyToSecureEmail
			// 
			this.cbCopyToSecureEmail.AutoSize = true;
			this.cbCopyToSecureEmail.Checked = true;
			this.cbCopyToSecureEmail.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCopyToSecureEmail.Location = new System.Drawing.Point(216, 196);
			this.cbCopyToSecureEmail.Name = "cbCopyToSecureEmail";
			this.cbCopyToSecureEmail.Size = new System.Drawing.Size(234, 17);
			this.cbCopyToSecureEmail.TabIndex = 11;
			this.cbCopyToSecureEmail.Text = "Copy all outgoing emails to secure email";
			this.cbCopyToSecureEmail.UseVisualStyleBackColor = true;
			this.cbCopyToSecureEmail.CheckedChanged += new System.EventHandler(this.cbCopyToSecureEmail_CheckedChanged);
			// 
			// cbEnableSecureEmail
			// 
			this.cbEnableSecureEmail.AutoSize = true;
			this.cbEnableSecureEmail.Checked = true;
			this.cbEnableSecureEmail.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbEnableSecureEmail.Location = new System.Drawing.Point(216, 110);
			this.cbEnableSecureEmail.Name = "cbEnableSecureEmail";
			this.cbEnableSecureEmail.Size = new System.Drawing.Size(127, 17);
			this.cbEnableSecureEmail.TabIndex = 12;
			this.cbEnableSecureEmail.Text = "Enable this account";
			this.cbEnableSecureEmail.UseVisualStyleBackColor = true;
			this.cbEnableSecureEmail.CheckedChanged += new System.EventHandler(this.cbEnableSecureEmail_CheckedChanged);
			// 
			// cbEnableEsignAttachments
			// 
			this.cbEnableEsignAttachments.AutoSize = true;
			this.cbEnableEsignAttachments.Enabled = false;
			this.cbEnableEsignAttachments.Location = new System.Drawing.Point(246, 156);
			this.cbEnableEsignAttachments.Name = "cbEnableEsignAttachments";
			this.cbEnableEsignAttachments.Size = new System.Drawing.Size(162, 17);
			this.cbEnableEsignAttachments.TabIndex = 13;
			this.cbEnableEsignAttachments.Text = "Enable e-sign attachments";
			this.cbEnableEsignAttachments.UseVisualStyleBackColor = true;
			this.cbEnableEsignAttachments.CheckedChanged += new System.EventHandler(this.cbEnableEsign_CheckedChanged);
			// 
			// cbIgnoreIntraEmails
			// 
			this.cbIgnoreIntraEmails.AutoSize = true;
			this.cbIgnoreIntraEmails.Checked = true;
			this.cbIgnoreIntraEmails.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbIgnoreIntraEmails.Enabled = false;
			this.cbIgnoreIntraEmails.Location = new System.Drawing.Point(246, 133);
			this.cbIgnoreIntraEmails.Name = "cbIgnoreIntraEmails";
			this.cbIgnoreIntraEmails.Size = new System.Drawing.Size(172, 17);
			this.cbIgnoreIntraEmails.TabIndex = 14;
			this.cbIgnoreIntraEmails.Text = "Ignore intra-company emails";
			this.cbIgnoreIntraEmails.UseVisualStyleBackColor = true;
			this.cbIgnoreIntraEmails.CheckedChanged += new System.EventHandler(this.cbIgnoreIntraEmails_CheckedChanged);
			// 
			// cbForwardIncoming
			// 
			this.cbForwardIncoming.AutoSize = true;
			this.cbForwardIncoming.Checked = true;
			this.cbForwardIncoming.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbForwardIncoming.Location = new System.Drawing.Point(216, 244);
			this.cbForwardIncoming.Name = "cbForwardIncoming";
			this.cbForwardIncoming.Size = new System.Drawing.Size(275, 17);
			this.cbForwardIncoming.TabIndex = 15;
			this.cbForwardIncoming.Text = "Copy associated incoming emails to secure email";
			this.cbForwardIncoming.UseVisualStyleBackColor = true;
			this.cbForwardIncoming.CheckedChanged += new System.EventHandler(this.cbForwardIncoming_CheckedChanged);
			// 
			// cbUseSeparateSendButton
			// 
			this.cbUseSeparateSendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbUseSeparateSendButton.AutoSize = true;
			this.cbUseSeparateSendButton.Location = new System.Drawing.Point(12, 313);
			this.cbUseSeparateSendButton.Name = "cbUseSeparateSendButton";
			this.cbUseSeparateSendButton.Size = new System.Drawing.Size(195, 17);
			this.cbUseSeparateSendButton.TabIndex = 16;
			this.cbUseSeparateSendButton.Text = "Use separate secure send button";
			this.cbUseSeparateSendButton.UseVisualStyleBackColor = true;
			this.cbUseSeparateSendButton.CheckedChanged += new System.EventHandler(this.cbUseSeparateSendButton_CheckedChanged);
			// 
			// cbServerCompatibilityMode
			// 
			this.cbServerCompatibilityMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbServerCompatibilityMode.AutoSize = true;
			this.cbServerCompatibilityMode.Location = new System.Drawing.Point(12, 336);
			this.cbServerCompatibilityMode.Name = "cbServerCompatibilityMode";
			this.cbServerCompatibilityMode.Size = new System.Drawing.Size(158, 17);
			this.cbServerCompatibilityMode.TabIndex = 18;
			this.cbServerCompatibilityMode.Text = "Server compatibility mode";
			this.cbServerCompatibilityMode.UseVisualStyleBackColor = true;
			this.cbServerCompatibilityMode.CheckedChanged += new System.EventHandler(this.cbServerCompatibilityMode_CheckedChanged);
			// 
			// tbAccountAddress
			// 
			this.tbAccountAddress.BackColor = System.Drawing.Color.White;
			this.tbAccountAddress.BorderColor = System.Drawing.Color.DarkGray;
			this.tbAccountAddress.DefaultText = "";
			this.tbAccountAddress.EnableBorder = true;
			this.tbAccountAddress.ErrorState = false;
			this.tbAccountAddress.Location = new System.Drawing.Point(216, 27);
			this.tbAccountAddress.Name = "tbAccountAddress";
			this.tbAccountAddress.Padding = new System.Windows.Forms.Padding(4);
			this.tbAccountAddress.Size = new System.Drawing.Size(253, 22);
			this.tbAccountAddress.TabIndex = 3;
			this.tbAccountAddress.TextChanged += new System.EventHandler(this.tbAccountAddress_TextChanged);
			// 
			// tbSecureAddress
			// 
			this.tbSecureAddress.BackColor = System.Drawing.Color.White;
			this.tbSecureAddress.BorderColor = System.Drawing.Color.DarkGray;
			this.tbSecureAddress.DefaultText = "";
			this.tbSecureAddress.EnableBorder = true;
			this.tbSecureAddress.ErrorState = false;
			this.tbSecureAddress.Location = new System.Drawing.Point(216, 71);
			this.tbSecureAddress.Name = "tbSecureAddress";
			this.tbSecureAddress.Padding = new System.Windows.Forms.Padding(4);
			this.tbSecureAddress.Size = new System.Drawing.Size(253, 22);
			this.tbSecureAddress.TabIndex = 5;
			this.tbSecureAddress.TextChanged += new System.EventHandler(this.tbSecureAddress_TextChanged);
			// 
			// SettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(494, 373);
			this.Controls.Add(this.cbServerCompatibilityMode);
			this.Controls.Add(this.cbUseSeparateSendButton);
			this.Controls.Add(this.cbForwardIncoming);
			this.Controls.Add(this.cbIgnoreIntraEmails);
			this.Controls.Add(this.cbEnableEsignAttachments);
			this.Controls.Add(this.cbEnableSecureEmail);
			this.Controls.Add(this.cbCopyToSecureEmail);
			this.Controls.Add(this.cbProcessIncoming);
			this.Controls.Add(this.linkDeleteItem);
			this.Controls.Add(this.linkAddItem);
			this.Controls.Add(this.tbAccountAddress);
			this.Controls.Add(this.lbAccounts);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tbSecureAddress);
			this.Controls.Add(this.lblAccountAddress);
			this.Controls.Add(this.lblSecureAddress);
			this.Controls.Add(this.label3);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Secure Email Configuration";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SettingsForm_FormClosed);
			this.Load += new System.EventHandler(this.SettingsForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private ExTextBox tbSecureAddress;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ListBox lbAccounts;
		private ExTextBox tbAccountAddress;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblAccountAddress;
		private System.Windows.Forms.Label lblSecureAddress;
		private System.Windows.Forms.LinkLabel linkAddItem;
		private System.Windows.Forms.LinkLabel linkDeleteItem;
		private System.Windows.Forms.CheckBox cbProcessIncoming;
		private System.Windows.Forms.CheckBox cbCopyToSecureEmail;
		private System.Windows.Forms.CheckBox cbEnableSecureEmail;
		private System.Windows.Forms.CheckBox cbEnableEsignAttachments;
		private System.Windows.Forms.CheckBox cbIgnoreIntraEmails;
		private System.Windows.Forms.CheckBox cbForwardIncoming;
		private System.Windows.Forms.CheckBox cbUseSeparateSendButton;
		private System.Windows.Forms.CheckBox cbServerCompatibilityMode;
	}
}
