namespace Talsatec.BookReader
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class AccessibilitySettingsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mOkBtn = new System.Windows.Forms.Button();
            this.mCancelBtn = new System.Windows.Forms.Button();
            this.mStrokeColourLbl = new System.Windows.Forms.Label();
            this.mFillColourLbl = new System.Windows.Forms.Label();
            this.mStrokeColourCbo = new System.Windows.Forms.ComboBox();
            this.mFillColourCbo = new System.Windows.Forms.ComboBox();
            this.mTextColourCbo = new System.Windows.Forms.ComboBox();
            this.mPageBackgroundCbo = new System.Windows.Forms.ComboBox();
            this.mPageBackgroundLbl = new System.Windows.Forms.Label();
            this.mUseCustomRdo = new System.Windows.Forms.RadioButton();
            this.mUseWindowsRdo = new System.Windows.Forms.RadioButton();
            this.mLineArtChk = new System.Windows.Forms.CheckBox();
            this.mTextColourChk = new System.Windows.Forms.CheckBox();
            this.mOverrideColoursChk = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // mOkBtn
            // 
            this.mOkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOkBtn.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mOkBtn.Location = new System.Drawing.Point(113, 222);
            this.mOkBtn.Name = "mOkBtn";
            this.mOkBtn.Size = new System.Drawing.Size(75, 23);
            this.mOkBtn.TabIndex = 17;
            this.mOkBtn.Text = "OK";
            this.mOkBtn.UseVisualStyleBackColor = true;
            this.mOkBtn.Click += new System.EventHandler(this.mOkBtn_Click);
            // 
            // mCancelBtn
            // 
            this.mCancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancelBtn.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCancelBtn.Location = new System.Drawing.Point(194, 222);
            this.mCancelBtn.Name = "mCancelBtn";
            this.mCancelBtn.Size = new System.Drawing.Size(75, 23);
            this.mCancelBtn.TabIndex = 18;
            this.mCancelBtn.Text = "Cancel";
            this.mCancelBtn.UseVisualStyleBackColor = true;
            this.mCancelBtn.Click += new System.EventHandler(this.mCancelBtn_Click);
            // 
            // mStrokeColourLbl
            // 
            this.mStrokeColourLbl.Enabled = false;
            this.mStrokeColourLbl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mStrokeColourLbl.Location = new System.Drawing.Point(12, 187);
            this.mStrokeColourLbl.Name = "mStrokeColourLbl";
            this.mStrokeColourLbl.Size = new System.Drawing.Size(132, 20);
            this.mStrokeColourLbl.TabIndex = 32;
            this.mStrokeColourLbl.Tag = "";
            this.mStrokeColourLbl.Text = "&Stroke colour";
            this.mStrokeColourLbl.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mFillColourLbl
            // 
            this.mFillColourLbl.Enabled = false;
            this.mFillColourLbl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mFillColourLbl.Location = new System.Drawing.Point(12, 163);
            this.mFillColourLbl.Name = "mFillColourLbl";
            this.mFillColourLbl.Size = new System.Drawing.Size(132, 20);
            this.mFillColourLbl.TabIndex = 30;
            this.mFillColourLbl.Tag = "";
            this.mFillColourLbl.Text = "&Fill colour";
            this.mFillColourLbl.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mStrokeColourCbo
            // 
            this.mStrokeColourCbo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mStrokeColourCbo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.mStrokeColourCbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mStrokeColourCbo.Enabled = false;
            this.mStrokeColourCbo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mStrokeColourCbo.FormattingEnabled = true;
            this.mStrokeColourCbo.IntegralHeight = false;
            this.mStrokeColourCbo.Location = new System.Drawing.Point(150, 187);
            this.mStrokeColourCbo.Name = "mStrokeColourCbo";
            this.mStrokeColourCbo.Size = new System.Drawing.Size(119, 23);
            this.mStrokeColourCbo.TabIndex = 33;
            this.mStrokeColourCbo.Tag = "";
            this.mStrokeColourCbo.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ColorCbo_DrawItem);
            this.mStrokeColourCbo.SelectedIndexChanged += new System.EventHandler(this.ColorCbo_SelectedIndexChanged);
            // 
            // mFillColourCbo
            // 
            this.mFillColourCbo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mFillColourCbo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.mFillColourCbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mFillColourCbo.Enabled = false;
            this.mFillColourCbo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mFillColourCbo.FormattingEnabled = true;
            this.mFillColourCbo.IntegralHeight = false;
            this.mFillColourCbo.Location = new System.Drawing.Point(150, 160);
            this.mFillColourCbo.Name = "mFillColourCbo";
            this.mFillColourCbo.Size = new System.Drawing.Size(119, 23);
            this.mFillColourCbo.TabIndex = 31;
            this.mFillColourCbo.Tag = "";
            this.mFillColourCbo.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ColorCbo_DrawItem);
            this.mFillColourCbo.SelectedIndexChanged += new System.EventHandler(this.ColorCbo_SelectedIndexChanged);
            // 
            // mTextColourCbo
            // 
            this.mTextColourCbo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mTextColourCbo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.mTextColourCbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mTextColourCbo.Enabled = false;
            this.mTextColourCbo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTextColourCbo.FormattingEnabled = true;
            this.mTextColourCbo.IntegralHeight = false;
            this.mTextColourCbo.Location = new System.Drawing.Point(150, 112);
            this.mTextColourCbo.Name = "mTextColourCbo";
            this.mTextColourCbo.Size = new System.Drawing.Size(119, 23);
            this.mTextColourCbo.TabIndex = 28;
            this.mTextColourCbo.Tag = "";
            this.mTextColourCbo.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ColorCbo_DrawItem);
            this.mTextColourCbo.SelectedIndexChanged += new System.EventHandler(this.ColorCbo_SelectedIndexChanged);
            // 
            // mPageBackgroundCbo
            // 
            this.mPageBackgroundCbo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mPageBackgroundCbo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.mPageBackgroundCbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mPageBackgroundCbo.Enabled = false;
            this.mPageBackgroundCbo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPageBackgroundCbo.FormattingEnabled = true;
            this.mPageBackgroundCbo.IntegralHeight = false;
            this.mPageBackgroundCbo.Location = new System.Drawing.Point(150, 87);
            this.mPageBackgroundCbo.Name = "mPageBackgroundCbo";
            this.mPageBackgroundCbo.Size = new System.Drawing.Size(119, 23);
            this.mPageBackgroundCbo.TabIndex = 26;
            this.mPageBackgroundCbo.Tag = "";
            this.mPageBackgroundCbo.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ColorCbo_DrawItem);
            this.mPageBackgroundCbo.SelectedIndexChanged += new System.EventHandler(this.ColorCbo_SelectedIndexChanged);
            // 
            // mPageBackgroundLbl
            // 
            this.mPageBackgroundLbl.Enabled = false;
            this.mPageBackgroundLbl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPageBackgroundLbl.Location = new System.Drawing.Point(12, 89);
            this.mPageBackgroundLbl.Name = "mPageBackgroundLbl";
            this.mPageBackgroundLbl.Size = new System.Drawing.Size(132, 22);
            this.mPageBackgroundLbl.TabIndex = 25;
            this.mPageBackgroundLbl.Tag = "";
            this.mPageBackgroundLbl.Text = "Page &background";
            this.mPageBackgroundLbl.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mUseCustomRdo
            // 
            this.mUseCustomRdo.AutoSize = true;
            this.mUseCustomRdo.Enabled = false;
            this.mUseCustomRdo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mUseCustomRdo.Location = new System.Drawing.Point(34, 62);
            this.mUseCustomRdo.Name = "mUseCustomRdo";
            this.mUseCustomRdo.Size = new System.Drawing.Size(141, 17);
            this.mUseCustomRdo.TabIndex = 24;
            this.mUseCustomRdo.Tag = "";
            this.mUseCustomRdo.Text = "&Custom colour scheme";
            this.mUseCustomRdo.UseVisualStyleBackColor = true;
            this.mUseCustomRdo.CheckedChanged += new System.EventHandler(this.mUseCustomRdo_CheckedChanged);
            // 
            // mUseWindowsRdo
            // 
            this.mUseWindowsRdo.AutoSize = true;
            this.mUseWindowsRdo.Checked = true;
            this.mUseWindowsRdo.Enabled = false;
            this.mUseWindowsRdo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mUseWindowsRdo.Location = new System.Drawing.Point(34, 39);
            this.mUseWindowsRdo.Name = "mUseWindowsRdo";
            this.mUseWindowsRdo.Size = new System.Drawing.Size(151, 17);
            this.mUseWindowsRdo.TabIndex = 20;
            this.mUseWindowsRdo.TabStop = true;
            this.mUseWindowsRdo.Tag = "";
            this.mUseWindowsRdo.Text = "&Windows colour scheme";
            this.mUseWindowsRdo.UseVisualStyleBackColor = true;
            this.mUseWindowsRdo.CheckedChanged += new System.EventHandler(this.mUseWindowsRdo_CheckedChanged);
            // 
            // mLineArtChk
            // 
            this.mLineArtChk.AutoSize = true;
            this.mLineArtChk.Checked = global::Talsatec.BookReader.Properties.Settings.Default.SetLineArtColour;
            this.mLineArtChk.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mLineArtChk.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::Talsatec.BookReader.Properties.Settings.Default, "SetLineArtColour", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.mLineArtChk.Enabled = false;
            this.mLineArtChk.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLineArtChk.Location = new System.Drawing.Point(51, 137);
            this.mLineArtChk.Name = "mLineArtChk";
            this.mLineArtChk.Size = new System.Drawing.Size(64, 17);
            this.mLineArtChk.TabIndex = 29;
            this.mLineArtChk.Tag = "";
            this.mLineArtChk.Text = "&Line art";
            this.mLineArtChk.UseVisualStyleBackColor = true;
            this.mLineArtChk.CheckedChanged += new System.EventHandler(this.mLineArtChk_CheckedChanged);
            // 
            // mTextColourChk
            // 
            this.mTextColourChk.AutoSize = true;
            this.mTextColourChk.Checked = global::Talsatec.BookReader.Properties.Settings.Default.SetTextColour;
            this.mTextColourChk.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::Talsatec.BookReader.Properties.Settings.Default, "SetTextColour", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.mTextColourChk.Enabled = false;
            this.mTextColourChk.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTextColourChk.Location = new System.Drawing.Point(51, 114);
            this.mTextColourChk.Name = "mTextColourChk";
            this.mTextColourChk.Size = new System.Drawing.Size(82, 17);
            this.mTextColourChk.TabIndex = 27;
            this.mTextColourChk.Tag = "";
            this.mTextColourChk.Text = "&Text colour";
            this.mTextColourChk.UseVisualStyleBackColor = true;
            this.mTextColourChk.CheckedChanged += new System.EventHandler(this.mTextColourChk_CheckedChanged);
            // 
            // mOverrideColoursChk
            // 
            this.mOverrideColoursChk.AutoSize = true;
            this.mOverrideColoursChk.Checked = global::Talsatec.BookReader.Properties.Settings.Default.OverrideDocumentColours;
            this.mOverrideColoursChk.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::Talsatec.BookReader.Properties.Settings.Default, "OverrideDocumentColours", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.mOverrideColoursChk.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mOverrideColoursChk.Location = new System.Drawing.Point(16, 16);
            this.mOverrideColoursChk.Name = "mOverrideColoursChk";
            this.mOverrideColoursChk.Size = new System.Drawing.Size(166, 17);
            this.mOverrideColoursChk.TabIndex = 19;
            this.mOverrideColoursChk.Tag = "";
            this.mOverrideColoursChk.Text = "Override &document colours";
            this.mOverrideColoursChk.UseVisualStyleBackColor = true;
            this.mOverrideColoursChk.CheckedChanged += new System.EventHandler(this.mOverrideColoursChk_CheckedChanged);
            // 
            // AccessibilitySettingsDialog
            // 
            this.AcceptButton = this.mOkBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mCancelBtn;
            this.ClientSize = new System.Drawing.Size(281, 257);
            this.Controls.Add(this.mStrokeColourLbl);
            this.Controls.Add(this.mFillColourLbl);
            this.Controls.Add(this.mStrokeColourCbo);
            this.Controls.Add(this.mFillColourCbo);
            this.Controls.Add(this.mTextColourCbo);
            this.Controls.Add(this.mPageBackgroundCbo);
            this.Controls.Add(this.mLineArtChk);
            this.Controls.Add(this.mTextColourChk);
            this.Controls.Add(this.mPageBackgroundLbl);
            this.Controls.Add(this.mUseCustomRdo);
            this.Controls.Add(this.mUseWindowsRdo);
            this.Controls.Add(this.mOverrideColoursChk);
            this.Controls.Add(this.mCancelBtn);
            this.Controls.Add(this.mOkBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessibilitySettingsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Accessibility Options";
            this.Load += new System.EventHandler(this.AccessibilitySettingsDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button mOkBtn;
        private Button mCancelBtn;
        private CheckBox mOverrideColoursChk;
        private RadioButton mUseWindowsRdo;
        private RadioButton mUseCustomRdo;
        private Label mPageBackgroundLbl;
        private ComboBox mPageBackgroundCbo;
        private CheckBox mTextColourChk;
        private CheckBox mLineArtChk;
        private ComboBox mTextColourCbo;
        private ComboBox mFillColourCbo;
        private ComboBox mStrokeColourCbo;
        private Label mFillColourLbl;
        private Label mStrokeColourLbl;
    }
}
