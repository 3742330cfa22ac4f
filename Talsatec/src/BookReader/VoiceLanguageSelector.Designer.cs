namespace Talsatec.BookReader
{
    partial class VoiceLanguageSelector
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.cbVoiceName = new System.Windows.Forms.ComboBox();
            this.pbFlag = new System.Windows.Forms.PictureBox();
            this.lblLanguageName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbFlag)).BeginInit();
            this.SuspendLayout();
            // 
            // cbVoiceName
            // 
            this.cbVoiceName.FormattingEnabled = true;
            this.cbVoiceName.Location = new System.Drawing.Point(60, 24);
            this.cbVoiceName.Name = "cbVoiceName";
            this.cbVoiceName.Size = new System.Drawing.Size(227, 21);
            this.cbVoiceName.TabIndex = 0;
            this.cbVoiceName.SelectedIndexChanged += new System.EventHandler(this.cbVoiceName_SelectedIndexChanged);
            // 
            // pbFlag
            // 
            this.pbFlag.Location = new System.Drawing.Point(3, 13);
            this.pbFlag.Name = "pbFlag";
            this.pbFlag.Size = new System.Drawing.Size(51, 32);
            this.pbFlag.TabIndex = 1;
            this.pbFlag.TabStop = false;
            // 
            // lblLanguageName
            // 
            this.lblLanguageName.AutoSize = true;
            this.lblLanguageName.Location = new System.Drawing.Point(120, 8);
            this.lblLanguageName.Name = "lblLanguageName";
            this.lblLanguageName.Size = new System.Drawing.Size(93, 13);
            this.lblLanguageName.TabIndex = 2;
            this.lblLanguageName.Text = "lblLanguageName";
            this.lblLanguageName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // VoiceLanguageSelector
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblLanguageName);
            this.Controls.Add(this.pbFlag);
            this.Controls.Add(this.cbVoiceName);
            this.Name = "VoiceLanguageSelector";
            this.Size = new System.Drawing.Size(290, 58);
            this.Load += new System.EventHandler(this.VoiceLanguageSelector_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbFlag)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox cbVoiceName;
        private System.Windows.Forms.PictureBox pbFlag;
        private System.Windows.Forms.Label lblLanguageName;
    }
}
