namespace SecureMail {
  partial class SendOptionsForm {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendOptionsForm));
      this.tableLayout = new System.Windows.Forms.TableLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.rbSendAll = new System.Windows.Forms.RadioButton();
      this.rbSendAttachments = new System.Windows.Forms.RadioButton();
      this.rbSendNormal = new System.Windows.Forms.RadioButton();
      this.panel2 = new System.Windows.Forms.Panel();
      this.lblItemsSelected = new System.Windows.Forms.Label();
      this.panel3 = new System.Windows.Forms.Panel();
      this.listBoxAttachments = new System.Windows.Forms.CheckedListBox();
      this.panel4 = new System.Windows.Forms.Panel();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.detailBox1 = new SecureMail.DetailBox();
      this.tableLayout.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.panel3.SuspendLayout();
      this.panel4.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayout
      // 
      this.tableLayout.AutoSize = true;
      this.tableLayout.ColumnCount = 1;
      this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayout.Controls.Add(this.panel1, 0, 0);
      this.tableLayout.Controls.Add(this.panel2, 0, 1);
      this.tableLayout.Controls.Add(this.panel3, 0, 2);
      this.tableLayout.Controls.Add(this.panel4, 0, 3);
      this.tableLayout.Dock = System.Windows.Forms.DockStyle.Top;
      this.tableLayout.Location = new System.Drawing.Point(0, 0);
      this.tableLayout.Name = "tableLayout";
      this.tableLayout.RowCount = 4;
      this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayout.Size = new System.Drawing.Size(304, 281);
      this.tableLayout.TabIndex = 16;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.rbSendAll);
      this.panel1.Controls.Add(this.rbSendAttachments);
      this.panel1.Controls.Add(this.rbSendNormal);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(3, 3);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(298, 93);
      this.panel1.TabIndex = 0;
      // 
      // rbSendAll
      // 
      this.rbSendAll.AutoSize = true;
      this.rbSendAll.Location = new System.Drawing.Point(32, 71);
      this.rbSendAll.Name = "rbSendAll";
      this.rbSendAll.Size = new System.Drawing.Size(190, 17);
      this.rbSendAll.TabIndex = 17;
      this.rbSendAll.Text = "Encrypt Message and Attachments";
      this.rbSendAll.UseVisualStyleBackColor = true;
      this.rbSendAll.CheckedChanged += new System.EventHandler(this.rbSendAll_CheckedChanged);
      // 
      // rbSendAttachments
      // 
      this.rbSendAttachments.AutoSize = true;
      this.rbSendAttachments.Location = new System.Drawing.Point(32, 48);
      this.rbSendAttachments.Name = "rbSendAttachments";
      this.rbSendAttachments.Size = new System.Drawing.Size(147, 17);
      this.rbSendAttachments.TabIndex = 16;
      this.rbSendAttachments.Text = "Encrypt Attachments Only";
      this.rbSendAttachments.UseVisualStyleBackColor = true;
      this.rbSendAttachments.CheckedChanged += new System.EventHandler(this.rbSendAttachments_CheckedChanged);
      // 
      // rbSendNormal
      // 
      this.rbSendNormal.AutoSize = true;
      this.rbSendNormal.Checked = true;
      this.rbSendNormal.Location = new System.Drawing.Point(32, 25);
      this.rbSendNormal.Name = "rbSendNormal";
      this.rbSendNormal.Size = new System.Drawing.Size(114, 17);
      this.rbSendNormal.TabIndex = 15;
      this.rbSendNormal.TabStop = true;
      this.rbSendNormal.Text = "Send Unencrypted";
      this.rbSendNormal.UseVisualStyleBackColor = true;
      this.rbSendNormal.CheckedChanged += new System.EventHandler(this.rbSendNormal_CheckedChanged);
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.lblItemsSelected);
      this.panel2.Controls.Add(this.detailBox1);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel2.Location = new System.Drawing.Point(3, 102);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(298, 20);
      this.panel2.TabIndex = 1;
      this.panel2.Visible = false;
      // 
      // lblItemsSelected
      // 
      this.lblItemsSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblItemsSelected.ForeColor = System.Drawing.Color.RoyalBlue;
      this.lblItemsSelected.Location = new System.Drawing.Point(171, 6);
      this.lblItemsSelected.Name = "lblItemsSelected";
      this.lblItemsSelected.Size = new System.Drawing.Size(100, 11);
      this.lblItemsSelected.TabIndex = 17;
      this.lblItemsSelected.Text = "2 Items Selected";
      this.lblItemsSelected.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // panel3
      // 
      this.panel3.Controls.Add(this.listBoxAttachments);
      this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel3.Location = new System.Drawing.Point(3, 128);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(298, 98);
      this.panel3.TabIndex = 2;
      this.panel3.Visible = false;
      // 
      // listBoxAttachments
      // 
      this.listBoxAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listBoxAttachments.CheckOnClick = true;
      this.listBoxAttachments.FormattingEnabled = true;
      this.listBoxAttachments.Location = new System.Drawing.Point(32, 2);
      this.listBoxAttachments.Name = "listBoxAttachments";
      this.listBoxAttachments.Size = new System.Drawing.Size(239, 94);
      this.listBoxAttachments.TabIndex = 0;
      this.listBoxAttachments.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listBoxAttachments_ItemCheck);
      // 
      // panel4
      // 
      this.panel4.Controls.Add(this.btnCancel);
      this.panel4.Controls.Add(this.btnOK);
      this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel4.Location = new System.Drawing.Point(3, 232);
      this.panel4.Name = "panel4";
      this.panel4.Size = new System.Drawing.Size(298, 46);
      this.panel4.TabIndex = 3;
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(115, 9);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 13;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(196, 9);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 12;
      this.btnOK.Text = "Send";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // detailBox1
      // 
      this.detailBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.detailBox1.Location = new System.Drawing.Point(32, 4);
      this.detailBox1.Name = "detailBox1";
      this.detailBox1.Size = new System.Drawing.Size(99, 14);
      this.detailBox1.TabIndex = 16;
      this.detailBox1.Text = "Add E-Sign";
      this.detailBox1.StateChanged += new System.EventHandler(this.detailBox1_StateChanged);
      // 
      // SendOptionsForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(304, 286);
      this.Controls.Add(this.tableLayout);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SendOptionsForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Choose Email Security Level";
      this.Load += new System.EventHandler(this.SendOptionsForm_Load);
      this.tableLayout.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel3.ResumeLayout(false);
      this.panel4.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel tableLayout;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.Panel panel4;
    private System.Windows.Forms.RadioButton rbSendAll;
    private System.Windows.Forms.RadioButton rbSendAttachments;
    private System.Windows.Forms.RadioButton rbSendNormal;
    private DetailBox detailBox1;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.CheckedListBox listBoxAttachments;
    private System.Windows.Forms.Label lblItemsSelected;
  }
}
