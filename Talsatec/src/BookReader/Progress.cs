/*
 * Small fixed tool window with a single progress bar that a parent form owns and updates while a
 * lengthy task runs. The owner passed in is what Shown centres it on. The task reports through
 * UpdateProgress within MinProgress and MaxProgress, or switches to a marquee with
 * SetDeterminate(false) when progress cannot be measured.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
namespace Talsatec.BookReader
{
    /// <summary>
    /// A small window showing the progress of a lengthy operation.
    /// </summary>
    public class Progress : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        System.Windows.Forms.ProgressBar progressBar1;

        public Progress(Form parent)
        {
            InitializeComponent();
            this.Owner = parent;
        }

        /// <summary>
        /// The designer leaves the range unset, so these give the ProgressBar defaults, 0 and 100.
        /// </summary>
        public int MinProgress
        {
            get { return this.progressBar1.Minimum; }
        }

        public int MaxProgress
        {
            get { return this.progressBar1.Maximum; }
        }

        /// <summary>
        /// The value must lie within the bar's Minimum and Maximum or ProgressBar throws
        /// ArgumentOutOfRangeException; the value is also echoed to the console.
        /// </summary>
        public void UpdateProgress(int value)
        {
            Console.WriteLine("Setting progress as: {0}", value.ToString());
            this.progressBar1.Value = value;
            //no need to call refresh as the act of increasing the progress value automatically calls refresh, but it does do asynchronous redraws, and that
            //isn't friendly when making and verifying changes.

        }

        public void SetDeterminate(Boolean determinate)
        {
            if(determinate)
                progressBar1.Style = ProgressBarStyle.Blocks;
            else
                progressBar1.Style = ProgressBarStyle.Marquee;
        }



        /// <summary>
        /// StartPosition is Manual, so the dialog is placed here on each showing, centred on its
        /// owner, with the bar reset to its minimum.
        /// </summary>
        private void Progress_Shown(object sender, EventArgs e)
        {
            this.progressBar1.Value = this.progressBar1.Minimum;
            this.CenterToParent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(32, 12);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(231, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // Progress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(298, 82);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new System.Drawing.Size(300, 84);
            this.Name = "Progress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Progress";
            this.Shown += new System.EventHandler(this.Progress_Shown);
            this.ResumeLayout(false);
        }
    } //end class 
}
