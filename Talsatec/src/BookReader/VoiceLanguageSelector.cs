/*
 * Shows one VoiceLanguageEntry as a bordered row with a flag, a language label and a drop-down
 * list of voice names, and keeps the drop-down and the entry in step in both directions. The
 * constructor subscribes to the entry's events, the Load event fills the controls, and picking a
 * voice writes it back to the entry. The designer class lets the three child controls be edited at
 * design time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
namespace Talsatec.BookReader
{
    [Designer(typeof(VoiceLanguageSelectorDesigner))]
    public partial class VoiceLanguageSelector : UserControl
    {
        /// <summary>
        /// Set once by the constructor; every handler below reads or writes it.
        /// </summary>
        private VoiceLanguageEntry _entry;
        // Constructor
        public VoiceLanguageSelector(VoiceLanguageEntry entry)
        {
            InitializeComponent();
            _entry = entry;
            _entry.SelectionChanged += _entry_SelectionChanged;
            _entry.SelectedVoiceChanged += _entry_SelectedVoiceChanged;
        }

        // Accessor properties
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public PictureBox Flag
        {
            get { return pbFlag; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public ComboBox VoiceName
        {
            get { return cbVoiceName; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public Label LanguageName
        {
            get { return lblLanguageName; }
        }

        private void VoiceLanguageSelector_Load(object sender, EventArgs e)
        {
            LoadUI();
        }
        private void LoadUI()
        {
            pbFlag.Image = VoiceLanguageEntry.FlagImage(_entry.LCID);
            // DropDownList stops free typing, so the selection can only be one of the entry's
            // voice names or nothing.
            cbVoiceName.DropDownStyle = ComboBoxStyle.DropDownList;
            cbVoiceName.Items.AddRange(_entry.VoiceNames.ToArray());
            // When the name matches an item, this raises SelectedIndexChanged, which writes the
            // same name back into the entry. A null or "NONE" name matches no item, so the freshly
            // filled list keeps nothing picked.
            cbVoiceName.SelectedItem = _entry.SelectedVoiceName;
            
            // The nine known LCIDs get a label from MainForm.mI18N. When the LCID is unknown or
            // the lookup gives an empty string, the entry's culture display name is shown instead.
            string languageLabel = string.Empty;
            switch (_entry.LCID)
            {
                case (int)LocaleID.English_UK:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.EnglishUK"];
                    break;
                case (int)LocaleID.English_US:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.EnglishUS"];
                    break;
                case (int)LocaleID.Nederland_Dutch_NL:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.DutchNetherlands"];
                    break;
                case (int)LocaleID.Belgie_Dutch_BE:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.DutchBelgium"];
                    break;
                case (int)LocaleID.France_French_FR:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.FrenchFrance"];
                    break;
                case (int)LocaleID.Belgique_French_BE:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.FrenchBelgium"];
                    break;
                case (int)LocaleID.Sweden_Swedish_SV:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.SwedishSweden"];
                    break;
                case (int)LocaleID.Finland_Swedish_FI:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.SwedishFinland"];
                    break;
                case (int)LocaleID.Deutschland_German_DE:
                    languageLabel = MainForm.mI18N["SpeechSettingsDialog.SecondaryLanguage.GermanGermany"];
                    break;
            }
            if (!String.IsNullOrEmpty(languageLabel))
            {
                lblLanguageName.Text = languageLabel;
            }
            else 
            {
                lblLanguageName.Text = _entry.Language;
            }
        }

        // Events
        void _entry_SelectionChanged(bool selected)
        {
            // A selected entry disables the whole row, including its combo box; clearing Selected
            // enables it again.
            this.Enabled = !selected;
        }

        void _entry_SelectedVoiceChanged(string selectedVoice)
        {
            // Null and the "NONE" placeholder both clear the drop-down. The SelectedIndexChanged
            // that follows finds no item, so the entry's value is left as it was.
            if (String.IsNullOrEmpty(selectedVoice) || selectedVoice.Equals("NONE"))
            {
                cbVoiceName.SelectedIndex  = -1;
            }
            else 
            {
                cbVoiceName.SelectedItem = selectedVoice;
            }
        }

        private void cbVoiceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the event raised by clearing the list, so clearing never writes into the entry
            // and never calls ToString on null.
            if (cbVoiceName.SelectedItem != null)
            {
                _entry.SelectedVoiceName = cbVoiceName.SelectedItem.ToString();
            }
        }
    }

    /// <summary>
    /// EnableDesignMode on each child lets the forms designer select and edit it inside this
    /// control. Each name passed matches the public property that exposes that child.
    /// </summary>
    internal class VoiceLanguageSelectorDesigner : ControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            VoiceLanguageSelector selector = (VoiceLanguageSelector)component;
            base.EnableDesignMode(selector.Flag, "Flag");
            base.EnableDesignMode(selector.VoiceName, "VoiceName");
			base.EnableDesignMode(selector.LanguageName, "LanguageName");
        }
    }
}
