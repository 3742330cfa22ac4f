namespace Talsatec.BookReader
{
	partial class KeyInputForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mActivatingPanel = new System.Windows.Forms.Panel();
			this.mEnterKeyPanel = new System.Windows.Forms.Panel();
			this.mEnterKeyLabel = new System.Windows.Forms.Label();
			this.mKeyTextBox = new System.Windows.Forms.TextBox();
			this.mOkButton = new System.Windows.Forms.Button();
			this.mCancelButton = new System.Windows.Forms.Button();
			this.mActivatingLabel = new System.Windows.Forms.Label();
			this.mActivationProgress = new System.Windows.Forms.ProgressBar();
			this.mCancelActivationButton = new System.Windows.Forms.Button();
			this.mActivatingPanel.SuspendLayout();
			this.mEnterKeyPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mActivatingPanel
			// 
			this.mActivatingPanel.Controls.Add(this.mCancelActivationButton);
			this.mActivatingPanel.Controls.Add(this.mActivationProgress);
			this.mActivatingPanel.Controls.Add(this.mActivatingLabel);
			this.mActivatingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mActivatingPanel.Location = new System.Drawing.Point(0, 0);
			this.mActivatingPanel.Name = "mActivatingPanel";
			this.mActivatingPanel.Size = new System.Drawing.Size(310, 93);
			this.mActivatingPanel.TabIndex = 0;
			// 
			// mEnterKeyPanel
			// 
			this.mEnterKeyPanel.Controls.Add(this.mCancelButton);
			this.mEnterKeyPanel.Controls.Add(this.mOkButton);
			this.mEnterKeyPanel.Controls.Add(this.mKeyTextBox);
			this.mEnterKeyPanel.Controls.Add(this.mEnterKeyLabel);
			this.mEnterKeyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mEnterKeyPanel.Location = new System.Drawing.Point(0, 0);
			this.mEnterKeyPanel.Name = "mEnterKeyPanel";
			this.mEnterKeyPanel.Size = new System.Drawing.Size(310, 93);
			this.mEnterKeyPanel.TabIndex = 1;
			// 
			// mEnterKeyLabel
			// 
			this.mEnterKeyLabel.AutoSize = true;
			this.mEnterKeyLabel.Location = new System.Drawing.Point(12, 9);
			this.mEnterKeyLabel.Name = "mEnterKeyLabel";
			this.mEnterKeyLabel.Size = new System.Drawing.Size(52, 13);
			this.mEnterKeyLabel.TabIndex = 0;
			this.mEnterKeyLabel.Text = "Enter key";
			// 
			// mKeyTextBox
			// 
			this.mKeyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mKeyTextBox.Location = new System.Drawing.Point(12, 25);
			this.mKeyTextBox.Name = "mKeyTextBox";
			this.mKeyTextBox.Size = new System.Drawing.Size(286, 20);
			this.mKeyTextBox.TabIndex = 1;
			// 
			// mOkButton
			// 
			this.mOkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.mOkButton.Location = new System.Drawing.Point(77, 58);
			this.mOkButton.Name = "mOkButton";
			this.mOkButton.Size = new System.Drawing.Size(75, 23);
			this.mOkButton.TabIndex = 2;
			this.mOkButton.Text = "&OK";
			this.mOkButton.UseVisualStyleBackColor = true;
			this.mOkButton.Click += new System.EventHandler(this.mOkButton_Click);
			// 
			// mCancelButton
			// 
			this.mCancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelButton.Location = new System.Drawing.Point(158, 58);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.Size = new System.Drawing.Size(75, 23);
			this.mCancelButton.TabIndex = 3;
			this.mCancelButton.Text = "&Cancel";
			this.mCancelButton.UseVisualStyleBackColor = true;
			this.mCancelButton.Click += new System.EventHandler(this.mCancelButton_Click);
			// 
			// mActivatingLabel
			// 
			this.mActivatingLabel.AutoSize = true;
			this.mActivatingLabel.Location = new System.Drawing.Point(12, 9);
			this.mActivatingLabel.Name = "mActivatingLabel";
			this.mActivatingLabel.Size = new System.Drawing.Size(54, 13);
			this.mActivatingLabel.TabIndex = 0;
			this.mActivatingLabel.Text = "Activating";
			// 
			// mActivationProgress
			// 
			this.mActivationProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mActivationProgress.Location = new System.Drawing.Point(15, 29);
			this.mActivationProgress.Name = "mActivationProgress";
			this.mActivationProgress.Size = new System.Drawing.Size(283, 23);
			this.mActivationProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.mActivationProgress.TabIndex = 1;
			// 
			// mCancelActivationButton
			// 
			this.mCancelActivationButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.mCancelActivationButton.Location = new System.Drawing.Point(118, 58);
			this.mCancelActivationButton.Name = "mCancelActivationButton";
			this.mCancelActivationButton.Size = new System.Drawing.Size(75, 23);
			this.mCancelActivationButton.TabIndex = 2;
			this.mCancelActivationButton.Text = "&Cancel";
			this.mCancelActivationButton.UseVisualStyleBackColor = true;
			this.mCancelActivationButton.Click += new System.EventHandler(this.mCancelButton_Click);
			// 
			// KeyInputForm
			// 
			this.AcceptButton = this.mOkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.mCancelButton;
			this.ClientSize = new System.Drawing.Size(310, 93);
			this.Controls.Add(this.mEnterKeyPanel);
			this.Controls.Add(this.mActivatingPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KeyInputForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Enter Key";
			this.mActivatingPanel.ResumeLayout(false);
			this.mActivatingPanel.PerformLayout();
			this.mEnterKeyPanel.ResumeLayout(false);
			this.mEnterKeyPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Panel mActivatingPanel;
		private System.Windows.Forms.Panel mEnterKeyPanel;
		private System.Windows.Forms.Button mCancelButton;
		private System.Windows.Forms.Button mOkButton;
		private System.Windows.Forms.TextBox mKeyTextBox;
		private System.Windows.Forms.Label mEnterKeyLabel;
		private System.Windows.Forms.Button mCancelActivationButton;
		private System.Windows.Forms.ProgressBar mActivationProgress;
		private System.Windows.Forms.Label mActivatingLabel;
	}
}
