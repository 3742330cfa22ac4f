/*
 * Lets the user choose whether and how document colours are overridden, and writes each choice
 * into the user settings as soon as it is made. Four owner-drawn combo boxes share one palette of
 * fixed colours, a trailing "More colours..." entry and, after a colour-picker choice, one extra
 * custom entry. A shared draw handler paints the swatches, and a shared selection handler stores
 * both the index and the resulting colour for the box that raised it. Load restores the saved mode
 * and indices, then sets mHasLoaded, then refreshes enabling and localised texts; every checkbox
 * or radio change reruns EnableControls so dependent controls follow their parents.
 */
namespace Talsatec.BookReader
{
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public partial class AccessibilitySettingsDialog : Form
    {
        /// <summary>
        /// An item's index in every colour box is its position in this array, so indices 0 to 39
        /// are palette swatches, index Length (40) is "More colours..." and index 41 is the custom
        /// entry. Reordering or resizing the array changes the meaning of indices already stored in
        /// the settings.
        /// </summary>
        public static readonly Color[] ButtonColors =
            {
                Color.FromArgb(0, 0, 0),
                Color.FromArgb(165, 42, 0),
                Color.FromArgb(0, 64, 64),
                Color.FromArgb(0, 85, 0),
                Color.FromArgb(0, 0, 94),
                Color.FromArgb(0, 0, 139),
                Color.FromArgb(75, 0, 130),
                Color.FromArgb(40, 40, 40),
                Color.FromArgb(139, 0, 0),
                Color.FromArgb(255, 104, 32),
                Color.FromArgb(139, 139, 0),
                Color.FromArgb(0, 147, 0),
                Color.FromArgb(56, 142, 142),
                Color.FromArgb(0, 0, 255),
                Color.FromArgb(123, 123, 192),
                Color.FromArgb(102, 102, 102),
                Color.FromArgb(255, 0, 0),
                Color.FromArgb(255, 173, 91),
                Color.FromArgb(50, 205, 50),
                Color.FromArgb(60, 179, 113),
                Color.FromArgb(127, 255, 212),
                Color.FromArgb(125, 158, 192),
                Color.FromArgb(128, 0, 128),
                Color.FromArgb(128, 128, 128),
                Color.FromArgb(255, 192, 203),
                Color.FromArgb(255, 215, 0),
                Color.FromArgb(255, 255, 0),
                Color.FromArgb(0, 255, 0),
                Color.FromArgb(64, 224, 208),
                Color.FromArgb(192, 255, 255),
                Color.FromArgb(72, 0, 72),
                Color.FromArgb(192, 192, 192),
                Color.FromArgb(255, 228, 255),
                Color.FromArgb(210, 180, 140),
                Color.FromArgb(255, 255, 224),
                Color.FromArgb(152, 251, 152),
                Color.FromArgb(175, 238, 238),
                Color.FromArgb(104, 131, 139),
                Color.FromArgb(230, 230, 250),
                Color.FromArgb(255, 255, 255)
            };

        /// <summary>
        /// Flag values for the dwFlags argument of the mouse_event import below.
        /// </summary>
        private const int MOUSEEVENTF_LEFTDOWN = 0x02;
        private const int MOUSEEVENTF_LEFTUP = 0x04;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x08;
        private const int MOUSEEVENTF_RIGHTUP = 0x10;

        /// <summary>
        /// Stays false while Load restores the saved mode, so the radio buttons it checks do not
        /// write ColourMode back to the settings.
        /// </summary>
        private bool mHasLoaded = false;

        private Color mBackgroundColour = Color.White;
        private Color mTextColour = Color.Empty;
        private Color mFillColour = Color.Empty;
        private Color mStrokeColour = Color.Empty;

        public AccessibilitySettingsDialog()
        {
            this.InitializeComponent();

            // Uses <= so each box gets Length + 1 items, 0 to 40; each item's value is its own
            // index, and only the index is used when drawing and selecting.
            for (int i = 0; i <= AccessibilitySettingsDialog.ButtonColors.Length; i++)
            {
                this.mPageBackgroundCbo.Items.Add(i);
                this.mTextColourCbo.Items.Add(i);
                this.mFillColourCbo.Items.Add(i);
                this.mStrokeColourCbo.Items.Add(i);
            }
        }

        /// <summary>
        /// Win32 mouse_event from user32, taking button flags such as the constants above.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "mouse_event", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]

        public static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, uint dwExtraInfo);

        /// <summary>
        /// Applies the dependency chain among the controls. Everything below the override checkbox
        /// is disabled while it is unchecked. With it checked, both radio buttons are enabled, and
        /// the page, text and line art controls also need the custom scheme; the text colour box
        /// also needs its checkbox, and the fill and stroke rows need the line art checkbox.
        /// Example: override on, custom on, line art off leaves fill and stroke disabled while the
        /// page background box is enabled.
        /// </summary>
        private void EnableControls()
        {
            if (this.mOverrideColoursChk.Checked)
            {
                this.mUseWindowsRdo.Enabled = true;
                this.mUseCustomRdo.Enabled = true;

                this.mPageBackgroundLbl.Enabled = this.mUseCustomRdo.Checked;
                this.mPageBackgroundCbo.Enabled = this.mUseCustomRdo.Checked;

                this.mTextColourChk.Enabled = this.mUseCustomRdo.Checked;
                this.mTextColourCbo.Enabled = this.mTextColourChk.Checked && this.mUseCustomRdo.Checked;

                this.mLineArtChk.Enabled = this.mUseCustomRdo.Checked;

                this.mFillColourLbl.Enabled = this.mLineArtChk.Checked && this.mUseCustomRdo.Checked;
                this.mFillColourCbo.Enabled = this.mLineArtChk.Checked && this.mUseCustomRdo.Checked;

                this.mStrokeColourLbl.Enabled = this.mLineArtChk.Checked && this.mUseCustomRdo.Checked;
                this.mStrokeColourCbo.Enabled = this.mLineArtChk.Checked && this.mUseCustomRdo.Checked;
            }
            else
            {
                this.mUseWindowsRdo.Enabled = false;
                this.mUseCustomRdo.Enabled = false;

                this.mPageBackgroundLbl.Enabled = false;
                this.mPageBackgroundCbo.Enabled = false;

                this.mTextColourChk.Enabled = false;
                this.mTextColourCbo.Enabled = false;

                this.mLineArtChk.Enabled = false;

                this.mFillColourLbl.Enabled = false;
                this.mFillColourCbo.Enabled = false;

                this.mStrokeColourLbl.Enabled = false;
                this.mStrokeColourCbo.Enabled = false;
            }
        }

        /// <summary>
        /// Replaces the caption and each control's text with strings from MainForm.mI18N, keyed by
        /// form name plus control name, for example "AccessibilitySettingsDialog.mOkBtn.Text". Only
        /// this.Controls is walked, so a control placed inside another container would keep its
        /// designer text.
        /// </summary>
        private void InternationaliseForm()
        {
            this.Text = MainForm.mI18N["AccessibilitySettingsDialog.Text"];

            foreach (Control c in this.Controls)
            {
                c.Text = MainForm.mI18N["AccessibilitySettingsDialog." + c.Name + ".Text"];
            }
        }

        /// <summary>
        /// Paints one item for any of the four colour boxes. Index Length is drawn as centred text,
        /// indices above it as a swatch of the colour saved in the settings for that box, and lower
        /// indices as a palette swatch. A negative index, which has no item, is skipped entirely.
        /// </summary>
        private void ColorCbo_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                e.DrawBackground();

                if (e.Index == AccessibilitySettingsDialog.ButtonColors.Length)
                {
                    var stringFormatCentred = new StringFormat
                                                  {
                                                      Alignment = StringAlignment.Center,
                                                      LineAlignment = StringAlignment.Center
                                                  };

                    e.Graphics.DrawString(
                        "More colours...",
                        SystemFonts.DefaultFont,
                        SystemBrushes.ControlText,
                        e.Bounds,
                        stringFormatCentred);
                }
                else
                {
                    // Only the custom entry at index 41 reaches this branch. It shows the per-box
                    // custom colour setting, which holds whatever colour the selection handler
                    // last stored for that box.
                    if (e.Index > AccessibilitySettingsDialog.ButtonColors.Length)
                    {
                        var cbo = sender as ComboBox;

                        Color colour;
                        if (Equals(cbo, this.mPageBackgroundCbo))
                        {
                            colour = Properties.Settings.Default.BackgroundCustomColour;
                        }
                        else if (Equals(cbo, this.mTextColourCbo))
                        {
                            colour = Properties.Settings.Default.TextCustomColour;
                        }
                        else if (Equals(cbo, this.mFillColourCbo))
                        {
                            colour = Properties.Settings.Default.FillCustomColour;
                        }
                        else
                        {
                            if (Equals(cbo, this.mStrokeColourCbo))
                            {
                                colour = Properties.Settings.Default.StrokeCustomColour;
                            }
                            else
                            {
                                colour = Color.Black;
                            }
                        }

                        // Insets the swatch 4 pixels left and right and 2 pixels top and bottom;
                        // for item bounds of 115 by 15 at (0,0) the swatch is 107 by 11 at (4,2),
                        // and the black outline is drawn on the same rectangle.
                        var rect = new Rectangle { X = e.Bounds.X + 4, Y = e.Bounds.Y + 2, Width = e.Bounds.Width - 8, Height = e.Bounds.Height - 4 };
                        using (Brush brush = new SolidBrush(colour))
                        {
                            e.Graphics.FillRectangle(brush, rect);
                        }

                        e.Graphics.DrawRectangle(Pens.Black, rect);
                    }
                    else
                    {
                        var rect = new Rectangle { X = e.Bounds.X + 4, Y = e.Bounds.Y + 2, Width = e.Bounds.Width - 8, Height = e.Bounds.Height - 4 };
                        using (Brush brush = new SolidBrush(AccessibilitySettingsDialog.ButtonColors[e.Index]))
                        {
                            e.Graphics.FillRectangle(brush, rect);
                        }

                        e.Graphics.DrawRectangle(Pens.Black, rect);
                    }
                }

                // Drawn last so the focus cue sits on top of the swatch.
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Resolves the new selection of any of the four boxes to a colour and stores the index and
        /// colour in the settings pair that matches the sender. It also runs when code sets
        /// SelectedIndex, including in Load and from inside this method.
        /// </summary>
        private void ColorCbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cbo = sender as ComboBox;
            var colour = Color.Black;
            if (cbo != null)
            {
                // "More colours..." opens the colour picker. On OK, any earlier custom item is
                // removed and a fresh one is appended at index 41, so a box never holds more than
                // 42 items.
                if (cbo.SelectedIndex == AccessibilitySettingsDialog.ButtonColors.Length)
                {
                    var dlg = new ColorDialog();
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        if (cbo.Items.Count > AccessibilitySettingsDialog.ButtonColors.Length + 1)
                        {
                            cbo.Items.RemoveAt(cbo.Items.Count - 1);
                        }

                        cbo.Items.Add(999);
                        // Selecting the new item re-enters this handler with index 41, which
                        // returns at once through the last branch; this call then continues and
                        // stores index 41 with the picked colour.
                        cbo.SelectedIndex = cbo.Items.Count - 1;
                        colour = dlg.Color;
                        dlg.Dispose();
                    }
                    else
                    {
                        dlg.Dispose();

                        // User cancelled the color dialog box
                        if (Equals(cbo, this.mPageBackgroundCbo))
                        {
                            // Reselecting the stored index re-enters this handler, which stores
                            // that selection again; the return below keeps this call from storing
                            // index 40.
                            cbo.SelectedIndex = Properties.Settings.Default.BackgroundColourIdx;
                        }
                        else if (Equals(cbo, this.mTextColourCbo))
                        {
                            cbo.SelectedIndex = Properties.Settings.Default.TextColourIdx;
                        }
                        else if (Equals(cbo, this.mFillColourCbo))
                        {
                            cbo.SelectedIndex = Properties.Settings.Default.FillColourIdx;
                        }
                        else if (Equals(cbo, this.mStrokeColourCbo))
                        {
                            cbo.SelectedIndex = Properties.Settings.Default.StrokeColourIdx;
                        }

                        return;
                    }
                }
                else if (cbo.SelectedIndex < AccessibilitySettingsDialog.ButtonColors.Length)
                {
                    // A palette pick drops any custom item, so the list returns to 41 entries.
                    if (cbo.Items.Count > AccessibilitySettingsDialog.ButtonColors.Length + 1)
                    {
                        cbo.Items.RemoveAt(cbo.Items.Count - 1);
                    }

                    // Palette picks also store their colour in the CustomColour setting, so after
                    // each stored selection that setting holds the colour in effect. For example,
                    // choosing index 13 in the page background box stores BackgroundColourIdx 13
                    // and BackgroundCustomColour (0, 0, 255).
                    colour = AccessibilitySettingsDialog.ButtonColors[cbo.SelectedIndex];
                }
                else
                {
                    // Do nothing! This occurs whenever the custom colour item that was added at the end
                    // of the combo box is selected.
                    return;
                }

                if (Equals(cbo, this.mPageBackgroundCbo))
                {
                    Properties.Settings.Default.BackgroundColourIdx = cbo.SelectedIndex;
                    Properties.Settings.Default.BackgroundCustomColour = colour;
                }
                else if (Equals(cbo, this.mTextColourCbo))
                {
                    Properties.Settings.Default.TextColourIdx = cbo.SelectedIndex;
                    Properties.Settings.Default.TextCustomColour = colour;
                }
                else if (Equals(cbo, this.mFillColourCbo))
                {
                    Properties.Settings.Default.FillColourIdx = cbo.SelectedIndex;
                    Properties.Settings.Default.FillCustomColour = colour;
                }
                else if (Equals(cbo, this.mStrokeColourCbo))
                {
                    Properties.Settings.Default.StrokeColourIdx = cbo.SelectedIndex;
                    Properties.Settings.Default.StrokeCustomColour = colour;
                }
            }
        }

        /// <summary>
        /// Sets the result that the caller of ShowDialog receives. The settings were already
        /// changed while the dialog was open.
        /// </summary>
        private void mOkBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// The designer also gives this button DialogResult.Cancel and makes it the form's
        /// CancelButton, so Escape closes the dialog the same way.
        /// </summary>
        private void mCancelBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            this.Close();
        }

        private void mOverrideColoursChk_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls();
        }

        /// <summary>
        /// The mHasLoaded guard keeps the radio changes made during Load from rewriting the saved
        /// mode; after Load, each change records the mode name as a string.
        /// </summary>
        private void mUseWindowsRdo_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls();

            if (this.mHasLoaded)
            {
                Properties.Settings.Default.ColourMode = ColorOverrideMode.Windows.ToString();
            }
        }

        /// <summary>
        /// Same pattern as the other mode handlers, storing the Predefined mode name.
        /// </summary>
        private void mUsePredefinedRdo_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls();

            if (this.mHasLoaded)
            {
                Properties.Settings.Default.ColourMode = ColorOverrideMode.Predefined.ToString();
            }
        }

        private void mUseCustomRdo_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls();

            if (this.mHasLoaded)
            {
                Properties.Settings.Default.ColourMode = ColorOverrideMode.Custom.ToString();
            }
        }

        private void mChangeLineArtChk_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void mTextColourChk_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls();
        }

        private void mLineArtChk_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls();
        }

        private void AccessibilitySettingsDialog_Load(object sender, EventArgs e)
        {
            // Parses the saved mode string back to ColorOverrideMode. A value other than Windows
            // or Custom leaves the radio buttons as the designer set them, with the Windows scheme
            // checked.
            switch ((ColorOverrideMode)Enum.Parse(typeof(ColorOverrideMode), Properties.Settings.Default.ColourMode))
            {
                case ColorOverrideMode.Windows:
                    this.mUseWindowsRdo.Checked = true;
                    break;

                case ColorOverrideMode.Custom:
                    this.mUseCustomRdo.Checked = true;
                    break;
            }


            // A saved index past "More colours..." is the custom entry (41), which this new dialog
            // adds first so that it can be selected and shows the saved custom colour.
            // Setting SelectedIndex raises the selection handler, which writes the same palette
            // index back and refreshes the stored colour, and leaves the custom entry's colour as
            // saved. Any other index outside the list throws and is swallowed, leaving that box
            // with no selection.
            try
            {
                if (Properties.Settings.Default.BackgroundColourIdx > AccessibilitySettingsDialog.ButtonColors.Length)
                {
                    this.mPageBackgroundCbo.Items.Add(999);
                }

                this.mPageBackgroundCbo.SelectedIndex = Properties.Settings.Default.BackgroundColourIdx;
            }
            catch
            {
            }

            try
            {
                if (Properties.Settings.Default.TextColourIdx > AccessibilitySettingsDialog.ButtonColors.Length)
                {
                    this.mTextColourCbo.Items.Add(999);
                }

                this.mTextColourCbo.SelectedIndex = Properties.Settings.Default.TextColourIdx;
            }
            catch
            {
            }

            try
            {
                if (Properties.Settings.Default.FillColourIdx > AccessibilitySettingsDialog.ButtonColors.Length)
                {
                    this.mFillColourCbo.Items.Add(999);
                }

                this.mFillColourCbo.SelectedIndex = Properties.Settings.Default.FillColourIdx;
            }
            catch
            {
            }

            try
            {
                if (Properties.Settings.Default.StrokeColourIdx > AccessibilitySettingsDialog.ButtonColors.Length)
                {
                    this.mStrokeColourCbo.Items.Add(999);
                }

                this.mStrokeColourCbo.SelectedIndex = Properties.Settings.Default.StrokeColourIdx;
            }
            catch
            {
            }

            // Set only after the restores above, so the radio events they raised did not rewrite
            // ColourMode.
            this.mHasLoaded = true;

            // Needed here because the data-bound checkbox values and the restored radio state may
            // differ from the designer's disabled defaults.
            this.EnableControls();

            // Runs last, so the visible control texts come from the localisation table rather than
            // from the designer.
            this.InternationaliseForm();
        }

        private void mColourSchemeCbo_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
