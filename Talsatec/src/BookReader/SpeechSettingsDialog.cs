/*
 * Shows and applies text-to-speech choices: a voice combo filled from the supplied AcaSpeak voices
 * and the installed SAPI voices, a rate track bar, echo and highlight options, and one selector
 * per secondary language. A static list of VoiceLanguageEntry objects, built once from both voice
 * sources, is shared by every dialog instance and by VoiceLanguageEntries. Each Show or ShowDialog
 * first resets the controls from Properties.Settings.Default. OK copies values into settings and
 * raises events so the host can apply them, while Cancel or closing reverts the controls. The
 * user's own close is cancelled and the form hidden, so one instance and its filled controls are
 * reused, and Load runs only on its first show.
 */
using AcaSpeakNet;
using Newtonsoft.Json;
using SpeechLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Talsatec.BookReader
{
    public class SpeechSettingsDialog : Form
    {
        private ErrorLogger mErrorLogger;
        /// <summary>
        /// Static, so every constructor call replaces the list for all instances, and
        /// BuildVoiceEntries reads whatever the latest constructor stored, including null.
        /// </summary>
        private static Voice[] mAcaSpeakVoiceList;

        /// <summary>
        /// Combo indexes of SAPI items added without a " - language" suffix; btnOK_Click uses it to
        /// decide whether to strip a suffix from the chosen item.
        /// </summary>
        private List<int> mVoiceIndexes;

        /// <summary>
        /// Voice name matched by prefix against combo item text; taken from saved settings on each
        /// show and replaced on OK when custom settings are in use.
        /// </summary>
        private string selectedVoiceName;

        /// <summary>
        /// Evaluated once per instance when the field is initialised, so an ini file created or
        /// removed later is not noticed by this dialog.
        /// </summary>
        private bool mHasTalsatecReadIni = System.IO.File.Exists(Ini.IniFile.ProgramIni.path);

        /// <summary>
        /// Every value of the LocaleID enum as an int; voices whose locale is not in this set are
        /// never added to languageVoiceList.
        /// </summary>
        private static int[] SECONDARY_LANGUAGES = Enum.GetValues(typeof(LocaleID)).Cast<int>().ToArray();

        /// <summary>
        /// Rate passed out through SetVoiceSettings; the track bar is set from it in SetVoiceRate,
        /// so it must stay within the bar's -10 to 10 range.
        /// </summary>
        private int mDefaultVoiceRate;

        /// <summary>
        /// Echo state kept from Load or the last OK; UndoSettingsChanges restores the checkbox from
        /// this field rather than from saved settings.
        /// </summary>
        private bool mDefaultEchoWordsChecked;

        /// <summary>
        /// Set by Cancel so the FormClosing that Close triggers does not undo a second time;
        /// FormClosing clears it again.
        /// </summary>
        private bool mClickedCancelButton;

        /// <summary>
        /// Track bar step used by the speed shortcuts and the public speed methods.
        /// </summary>
        private const int SPEED_VALUE = 1;

        /// <summary>
        /// Shared across all instances and built lazily; it is rebuilt only while empty, so voices
        /// installed after the first build do not appear.
        /// </summary>
        private static List<VoiceLanguageEntry> languageVoiceList = new List<VoiceLanguageEntry>();

        private IContainer components;
        private Button btnOK;
        private Label lblVoice;
        private ComboBox cboVoice;
        private Label lblSpeed;
        private TrackBar trbVoiceRate;
        private Button btnCancel;
        private CheckBox chkUseTalsatecReadSettings;
        private CheckBox chkEchoWords;
        private Label lblHighlightBackgroundColour;
        private ColourPickerComboBox cboHighlightBackgroundColour;
        private TabControl tcSpeechSettings;
        private TabPage tpMain;
        private TabPage tpAdvanced;
        private CheckBox chkSecondLanguage;
        private FlowLayoutPanel pnlSecondaryLanguages;
        private Panel pnlHighlightColour;


        /// <summary>
        /// Raised from UpdateSettings and the speed methods; each is checked for null first, so the
        /// dialog works with no subscribers.
        /// </summary>
        public event SetTalsatecReadSettingsEventHandler SetTalsatecReadSettings;
        public event SetVoiceSettingsRateEventHandler SetVoiceSettingsRate;
        public event SetVoiceSettingsEventHandler SetVoiceSettings;
        public event SetSecondaryLanguagesEventHandler SetSecondaryLanguages;

        public SpeechSettingsDialog(ErrorLogger errorLoggerIn, Voice[] acaVoices = null)
        {
            // InitializeComponent leaves the companion checkbox checked, so without the ini file
            // it must be forced off here and in the saved setting.
            InitializeComponent();
            if (mHasTalsatecReadIni)
            {
                chkUseTalsatecReadSettings.Enabled = true;
            }
            else
            {
                chkUseTalsatecReadSettings.Checked = false;
                chkUseTalsatecReadSettings.Enabled = false;
                Properties.Settings.Default.UseTalsatecReadSettings = false;
            }
            mErrorLogger = errorLoggerIn;
            // Overwrites the shared static list, so the most recently constructed dialog decides
            // which AcaSpeak voices BuildVoiceEntries sees.
            mAcaSpeakVoiceList = acaVoices;
            mVoiceIndexes = new List<int>();
        }

        public new DialogResult ShowDialog()
        {
            // Each show starts from saved settings, discarding anything passed earlier through
            // SetCurrentSettings.
            mDefaultVoiceRate = Properties.Settings.Default.SelectedVoiceRate;
            selectedVoiceName = Properties.Settings.Default.SelectedVoiceName;

            try
            {
                // On the first show Load has not yet run, so the voice combo is empty and the
                // voice loop selects nothing; any exception, such as a saved rate outside the
                // track bar range, only skips the remaining resets.
                UndoSettingsChanges();
            }
            catch
            {

            }

            return (base.ShowDialog());
        }

        /// <summary>
        /// Same reset sequence as the parameterless overload; all four show methods must stay in
        /// step.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            mDefaultVoiceRate = Properties.Settings.Default.SelectedVoiceRate;
            selectedVoiceName = Properties.Settings.Default.SelectedVoiceName;


            try
            {
                UndoSettingsChanges();
            }
            catch
            {
            }

            return (base.ShowDialog(owner));
        }

        public new void Show()
        {
            mDefaultVoiceRate = Properties.Settings.Default.SelectedVoiceRate;
            selectedVoiceName = Properties.Settings.Default.SelectedVoiceName;

            try
            {
                UndoSettingsChanges();
            }
            catch
            {

            }

            base.Show();
        }

        public new void Show(IWin32Window owner)
        {
            mDefaultVoiceRate = Properties.Settings.Default.SelectedVoiceRate;
            selectedVoiceName = Properties.Settings.Default.SelectedVoiceName;

            try
            {
                UndoSettingsChanges();
            }
            catch
            {

            }

            base.Show(owner);
        }

        /// <summary>
        /// IndexOf returns -1 for a name not in the list, which clears the selection without
        /// throwing, so index 0 is chosen only when the assignment itself throws.
        /// </summary>
        public void SetDefaultVoiceName()
        {
            try
            {
                cboVoice.SelectedIndex = cboVoice.Items.IndexOf(selectedVoiceName);
            }
            catch
            {
                cboVoice.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The next Show or ShowDialog overwrites these fields from saved settings, so values set
        /// here last only until then.
        /// </summary>
        public void SetCurrentSettings(string currentVoiceName)
        {
            selectedVoiceName = currentVoiceName;
        }

        public void SetCurrentSettings(string currentVoiceName, int currentRate)
        {
            selectedVoiceName = currentVoiceName;
            mDefaultVoiceRate = currentRate;
        }

        /// <summary>
        /// Uses the same clamped one-step change as Ctrl+NumPad6, including the early return when
        /// companion settings are in use.
        /// </summary>
        public void IncreaseVoiceSpeed()
        {
            this.SpeechSettingsDialog_IncreaseVoiceSpeed();
        }

        public void DecreaseVoiceSpeed()
        {
            this.SpeechSettingsDialog_DecreaseVoiceSpeed();
        }

        #region controler

        /* Controller function to return the list of voices for the test speech panel */
        public static List<VoiceLanguageEntry> VoiceLanguageEntries()
        {
            // Builds on first use; if called before any dialog is constructed, mAcaSpeakVoiceList
            // is null and only SAPI voices are entered, and the list is not rebuilt later once it
            // has entries.
            if (languageVoiceList.Count == 0)
            {
                BuildVoiceEntries();
            }

            return languageVoiceList;
        }

        #endregion

        #region event handlers

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Process the OK button for the speech settings dialog.
            // Store the selected voice, volume, speed, and repeat time.
            //
            if (!chkUseTalsatecReadSettings.Enabled || !chkUseTalsatecReadSettings.Checked)
            {
                // When companion settings are in use the voice and rate are not read from the
                // controls, so the previous values are sent on.
                if (cboVoice.SelectedItem != null)
                {
                    string newVoiceName = cboVoice.SelectedItem.ToString();

                    // Items not recorded in mVoiceIndexes carry a language suffix; for example
                    // "Alpha - French (France)" becomes "Alpha" by cutting at the last " - ".
                    if (!mVoiceIndexes.Contains(cboVoice.SelectedIndex))
                    {
                        // This is an Aca Speak Voice, so strip off the language id
                        newVoiceName = newVoiceName.Substring(0, newVoiceName.LastIndexOf(" - "));
                    }
                    selectedVoiceName = newVoiceName;
                }

                // The rate is only copied here; it reaches the host through SetVoiceSettings
                // inside UpdateSettings.
                mDefaultVoiceRate = trbVoiceRate.Value;
            }

            // Set Echo speech here
            mDefaultEchoWordsChecked = chkEchoWords.Checked;

            // UpdateSettings also hides the dialog, ending ShowDialog.
            this.UpdateSettings();
        }
        private void SpeechSettingsDialog_Load(object sender, EventArgs e)
        {

            // Stays -1 if no item matches, leaving the combo selection unchanged.
            int selectedVoiceIndex = -1;

            // Add the list of voices to the dialog combo box.
            // First add the installed ACA Speak voices.

            /* First, build the list of additional voice entries that will be used in the voice selector panel (one/lang) */
            if (languageVoiceList.Count == 0)
            {
                BuildVoiceEntries();
            }

            // We want to add the cboVoice with the default voice to select.
            if (mAcaSpeakVoiceList != null)
            {
                // AcaSpeak voices are listed first, as "name - language"; a voice whose properties
                // throw is skipped.
                foreach (Voice voice in mAcaSpeakVoiceList)
                {
                    string voiceName = voice.Name;

                    try
                    {
                        string lang = voice.Language;

                        cboVoice.Items.Add(voiceName + " - " + lang);

                        // Every match overwrites the index, here and in the SAPI loop below, so
                        // the last item starting with the saved name wins.
                        if (voiceName.StartsWith(selectedVoiceName) == true)
                        {
                            selectedVoiceIndex = cboVoice.Items.Count - 1;
                        }
                    }
                    catch { }
                }
            }

            // GetVoices with empty filters returns every installed SAPI voice token.
            ISpeechObjectTokens microsoftVoices = (new SpVoiceClass()).GetVoices("", "");


            foreach (ISpeechObjectToken spObjTok in microsoftVoices)
            {
                string tmp = spObjTok.GetAttribute("Name");

                int langID = Convert.ToInt32(spObjTok.GetAttribute("Language").Split(';')[0], 16);

                // A token Id is a full registry path; removing the hive prefix leaves a subkey
                // path that the hive's own key can open.
                string key = spObjTok.Id.Replace(@"HKEY_LOCAL_MACHINE\", string.Empty).Replace(@"HKEY_CURRENT_USER\", string.Empty);
                Microsoft.Win32.RegistryKey r = spObjTok.Id.StartsWith(@"HKEY_CURRENT_USER\") ? Microsoft.Win32.Registry.CurrentUser : Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey rk = r.OpenSubKey(key);
                try
                {
                    // Tokens with a Language value on the voice key are listed with that raw
                    // value; otherwise the Attributes subkey is read and turned into a culture
                    // name.
                    if (rk.GetValue("Language") == null)
                    {
                        key = key + @"\Attributes";
                        rk.Dispose();
                        rk = r.OpenSubKey(key);
                        string tmpLanguage = rk.GetValue("Language").ToString();

                        // Only the text before the first ';' is used, so "409;9" gives "409".
                        int idx = tmpLanguage.IndexOf(";");
                        if (idx >= 0)
                        {
                            tmpLanguage = tmpLanguage.Substring(0, idx);
                        }

                        int number;
                        try
                        {
                            // The text is hexadecimal, so "409" becomes 1033 and "41D" 1053;
                            // text that is not falls back to 0.
                            number = Convert.ToInt32(tmpLanguage, 16);
                        }
                        catch
                        {
                            number = 0;
                        }

                        // A description that already contains the culture's display name is added
                        // as it is and its index recorded, so OK will not cut a suffix from it.
                        if (spObjTok.GetDescription(0).Contains(System.Globalization.CultureInfo.GetCultureInfo(number).DisplayName) == false)
                        {
                            cboVoice.Items.Add(spObjTok.GetDescription(0) + " - " + System.Globalization.CultureInfo.GetCultureInfo(number).DisplayName);
                        }
                        else
                        {
                            mVoiceIndexes.Add(cboVoice.Items.Add(spObjTok.GetDescription(0)));
                        }
                    }
                    else
                    {
                        cboVoice.Items.Add(spObjTok.GetDescription(0) + " - " + rk.GetValue("Language"));
                    }
                }
                catch { }
                finally
                {
                    // rk was reassigned if the Attributes subkey was opened, so only the last
                    // opened key is disposed here.
                    if (rk != null)
                    {
                        rk.Dispose();
                    }
                    r.Dispose();
                }

                try
                {
                    // Tested against the last item in the list, which is this token's item only if
                    // the block above added one.
                    if (spObjTok.GetDescription(0).StartsWith(selectedVoiceName) == true)
                    {
                        selectedVoiceIndex = cboVoice.Items.Count - 1;
                    }
                }
                catch { }
            }

            if (selectedVoiceIndex > -1)
            {
                System.Console.WriteLine("Setting selected index to: {0}", selectedVoiceIndex.ToString());
                cboVoice.SelectedIndex = selectedVoiceIndex;
            }

            cboHighlightBackgroundColour.SelectedIndexChanged += cboHighlightBackgroundColour_SelectedIndexChanged;

            // Translations are applied before the checkboxes are set, so later code sees the final
            // control state.
            this.InternationaliseForm();

            // UpdateUI runs before SetCheckBoxes; setting the companion checkbox raises
            // CheckedChanged, which runs UpdateUI again with the saved value.
            UpdateUI();

            /* Set the checkbox for whether to use TalsatecRead or not (Based on Application.Current settings) */
            SetCheckBoxes();
            SetVoiceName();
            SetVoiceRate();

            // Snapshot taken after SetCheckBoxes so that a later undo restores the saved echo
            // state.
            mDefaultEchoWordsChecked = chkEchoWords.Checked;

            /* Add the speech control per language */
            AddVoiceLanguageSelectors();
        }

        private static void BuildVoiceEntries()
        {

            // Adds a voice to the entry for its locale, creating the entry on first sight; the
            // selected flag makes that voice the entry's chosen and default voice.
            Action<string, int, bool> addLanguage = (aVoiceName, aLCID, aSelected) =>
            {
                // Locales outside the LocaleID enum are dropped silently.
                if (SECONDARY_LANGUAGES.ToList().Contains(aLCID))
                {
                    if (languageVoiceList.Any(entry => entry.LCID == aLCID))
                    {
                        VoiceLanguageEntry tempEntry = languageVoiceList.FirstOrDefault(entry => entry.LCID == aLCID);

                        if (tempEntry != null)
                        {
                            tempEntry.AddVoice(aVoiceName);

                            if (aSelected)
                            {
                                tempEntry.Selected = true;
                                tempEntry.SelectedVoiceName = aVoiceName;
                                tempEntry.SetDefaultSecondaryLanguage(aVoiceName);
                            }
                        }
                    }
                    else
                    {
                        List<string> voices = new List<string>();
                        voices.Add(aVoiceName);
                        VoiceLanguageEntry newEntry = new VoiceLanguageEntry(aLCID, voices);
                        if (aSelected)
                        {
                            newEntry.Selected = true;
                            newEntry.SelectedVoiceName = aVoiceName;
                            newEntry.SetDefaultSecondaryLanguage(aVoiceName);
                        }
                        languageVoiceList.Add(newEntry);
                    }
                }
            };

            if (mAcaSpeakVoiceList != null)
            {
                foreach (Voice voice in mAcaSpeakVoiceList)
                {

                    string acaVoiceName = voice.Name;
                    string acaLanguage = voice.Language;
                    bool isSelectedVoice = false;
                    // The language text is converted by VoiceLanguageEntry; voices whose result is
                    // NotPermitted are not added.
                    int acaLocaleID = (int)VoiceLanguageEntry.LocaleIDForLanguageString(acaLanguage);

                    // A voice counts as selected when the saved name equals it or starts with it,
                    // e.g. a saved "Alpha - French" selects "Alpha".
                    if (acaVoiceName.Equals(Properties.Settings.Default.SelectedVoiceName) || Properties.Settings.Default.SelectedVoiceName.StartsWith(acaVoiceName))
                    {
                        isSelectedVoice = true;
                    }

                    if (acaLocaleID != (int)LocaleID.NotPermitted)
                    {
                        addLanguage(acaVoiceName, acaLocaleID, isSelectedVoice);
                    }
                }
            }

            foreach (SpeechLib.ISpeechObjectToken spObjTok in (new SpVoiceClass()).GetVoices("", ""))
            {
                string speechVoiceName = spObjTok.GetAttribute("Name");
                // The " - Talsatec" suffix is removed so these names match the saved name and the
                // names used by AcaSpeak voices.
                speechVoiceName = speechVoiceName.Replace(" - Talsatec", "");
                // The SAPI Language attribute is hexadecimal, so "409" gives 1033; of a list such as
                // "409;9" the first is used.
                int speechLocaleID = Convert.ToInt32(spObjTok.GetAttribute("Language").Split(';')[0], 16);
                bool speechIsSelectedVoice = false;
                if (speechVoiceName.Equals(Properties.Settings.Default.SelectedVoiceName) || Properties.Settings.Default.SelectedVoiceName.StartsWith(speechVoiceName))
                {
                    speechIsSelectedVoice = true;
                }


                addLanguage(speechVoiceName, speechLocaleID, speechIsSelectedVoice);
            }
        }

        private void InternationaliseForm()
        {
            try
            {
                // Failures are logged and swallowed, leaving the designer's default English text
                // in place.
                MainForm.mI18N.Apply(this, true, this);
                this.Text = MainForm.mI18N["SpeechSettingsDialog.Text"];
                this.tcSpeechSettings.TabPages[0].Text = MainForm.mI18N["SpeechSettingsDialog.tcSpeechSettings.Main"];
                this.tcSpeechSettings.TabPages[1].Text = MainForm.mI18N["SpeechSettingsDialog.tcSpeechSettings.Advanced"];
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(false, ex);
            }
        }

        private void UpdateSettings()
        {
            // The colour is looked up by the combo's index, so HighlightColours and the combo's
            // items must be in the same order.
            Properties.Settings.Default.BackgroundHighlightColour = ColourPickerComboBox.HighlightColours[this.cboHighlightBackgroundColour.SelectedIndex];
            Properties.Settings.Default.BackgroundHighlightColourIdx = this.cboHighlightBackgroundColour.SelectedIndex;
            Properties.Settings.Default.EchoWords = this.chkEchoWords.Checked;
            Properties.Settings.Default.SecondaryLanguagesEnabled = this.chkSecondLanguage.Checked;

            // Each locale's chosen voice is written to its own setting; a locale with no entry
            // leaves its setting unchanged.
            VoiceLanguageEntry ukEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.English_UK).FirstOrDefault();

            if (ukEntry != null)
            {
                Properties.Settings.Default.EnglishUKCurrentVoice = ukEntry.SelectedVoiceName;
            }

            VoiceLanguageEntry usEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.English_US).FirstOrDefault();

            if (usEntry != null)
            {
                Properties.Settings.Default.EnglishUSCurrentVoice = usEntry.SelectedVoiceName;
            }

            VoiceLanguageEntry nlEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.Nederland_Dutch_NL).FirstOrDefault();

            if (nlEntry != null)
            {
                Properties.Settings.Default.DutchNLCurrentVoice = nlEntry.SelectedVoiceName;
            }

            VoiceLanguageEntry blEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.Belgie_Dutch_BE).FirstOrDefault();

            if (blEntry != null)
            {
                Properties.Settings.Default.DutchBLCurrentVoice = blEntry.SelectedVoiceName;
            }

            VoiceLanguageEntry svEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.Sweden_Swedish_SV).FirstOrDefault();

            if (svEntry != null)
            {
                Properties.Settings.Default.SwedishSVCurrentVoice = svEntry.SelectedVoiceName;
            }

            VoiceLanguageEntry fiEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.Finland_Swedish_FI).FirstOrDefault();

            if (fiEntry != null)
            {
                Properties.Settings.Default.SwedishFICurrentVoice = fiEntry.SelectedVoiceName;
            }

            VoiceLanguageEntry frfrEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.France_French_FR).FirstOrDefault();

            if (frfrEntry != null)
            {
                Properties.Settings.Default.FrenchFRCurrentVoice = frfrEntry.SelectedVoiceName;
            }

            VoiceLanguageEntry frblEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.Belgique_French_BE).FirstOrDefault();

            if (frblEntry != null)
            {
                Properties.Settings.Default.FrenchBLCurrentVoice = frblEntry.SelectedVoiceName;
            }
            
            VoiceLanguageEntry deEntry = languageVoiceList.Where(x => x.LCID == (int)LocaleID.Deutschland_German_DE).FirstOrDefault();

            if (deEntry != null)
            {
                Properties.Settings.Default.GermanDECurrentVoice = deEntry.SelectedVoiceName;
            }

            // Deferring to companion settings sends no voice or rate; otherwise the host receives
            // the rate, voice name and checkbox state.
            if (this.chkUseTalsatecReadSettings.Enabled && this.chkUseTalsatecReadSettings.Checked)
            {
                if (this.SetTalsatecReadSettings != null)
                {
                    this.SetTalsatecReadSettings();
                }

                /* Update voice settings */
                if (this.SetSecondaryLanguages != null)
                {
                    this.SetSecondaryLanguages(true);
                }
            }
            else
            {
                if (this.SetVoiceSettings != null)
                {
                    this.SetVoiceSettings(this.mDefaultVoiceRate, this.selectedVoiceName, this.chkUseTalsatecReadSettings.Checked);
                }

                /* If the languages are enabled, update the selector now */
                if (this.SetSecondaryLanguages != null)
                {
                    this.SetSecondaryLanguages(this.chkUseTalsatecReadSettings.Checked);
                }
            }

            // The dialog is hidden rather than closed so that the instance can be shown again.
            this.Hide();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Must be set before Close, because Close raises FormClosing, which would otherwise
            // undo again.
            mClickedCancelButton = true;
            try
            {
                UndoSettingsChanges();
                this.Close();
            }
            catch
            {
                this.Close();
            }
        }

        private void cboHighlightBackgroundColour_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void UndoSettingsChanges()
        {
            // Selects the first combo item starting with the saved name, leaving the selection
            // unchanged if none matches.
            string voiceName = Properties.Settings.Default.SelectedVoiceName;

            foreach (object item in cboVoice.Items)
            {
                if (item.ToString().StartsWith(voiceName))
                {
                    cboVoice.SelectedIndex = cboVoice.Items.IndexOf(item);
                    break;
                }
            }

            chkUseTalsatecReadSettings.Checked = Properties.Settings.Default.UseTalsatecReadSettings;
            // Assigning a value outside the track bar's Minimum to Maximum throws and skips every
            // later reset in this method.
            trbVoiceRate.Value = Properties.Settings.Default.SelectedVoiceRate;

            chkEchoWords.Checked = mDefaultEchoWordsChecked;

            /* Reset the language selectors to the last known values */
            chkSecondLanguage.Checked = Properties.Settings.Default.SecondaryLanguagesEnabled;

            cboHighlightBackgroundColour.SelectedIndex = Properties.Settings.Default.BackgroundHighlightColourIdx;

            // Per-language selections are reset to their defaults by VoiceLanguageEntry.
            VoiceLanguageEntry.LoadDefaultEntries(languageVoiceList);
        }

        private void chkUseTalsatecReadSettings_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Custom controls are disabled only when the companion checkbox is both enabled and
            // checked.
            EnableCustomSpeechControls(!(chkUseTalsatecReadSettings.Enabled && chkUseTalsatecReadSettings.Checked));

            // Without the ini file the companion option is forced off and the custom controls stay
            // usable whatever the checkbox held.
            if (!mHasTalsatecReadIni)
            {
                this.chkUseTalsatecReadSettings.Checked = false;
                this.chkUseTalsatecReadSettings.Enabled = false;
                this.EnableCustomSpeechControls(true);
            }
        }

        private void AddVoiceLanguageSelectors()
        {

            // One selector per entry, in list order; Load runs once per instance, so the panel is
            // filled only once.
            foreach (VoiceLanguageEntry entry in languageVoiceList)
            {
                VoiceLanguageSelector selector = new VoiceLanguageSelector(entry);
                this.pnlSecondaryLanguages.Controls.Add(selector);
            }
        }

        private void SetCheckBoxes()
        {
            this.SpeechSettingsDialog_SetTalsatecReadChecked(Properties.Settings.Default.UseTalsatecReadSettings);

            /* Set the Echo Words checkbox *///
            chkEchoWords.Checked = Properties.Settings.Default.EchoWords;

            /* Set the languages checkbox based on saved setting */
            chkSecondLanguage.Checked = Properties.Settings.Default.SecondaryLanguagesEnabled;
        }

        /// <summary>
        /// Also disables the whole Advanced tab, so per-language voices cannot be edited while
        /// companion settings are in use.
        /// </summary>
        private void EnableCustomSpeechControls(bool enable)
        {
            lblSpeed.Enabled = enable;
            lblVoice.Enabled = enable;
            cboVoice.Enabled = enable;
            trbVoiceRate.Enabled = enable;
            tpAdvanced.Enabled = enable;
        }

        private void ReloadAdvancedTab()
        {
            /* Determine the selected voice first by checking the languages */
            if (this.cboVoice.SelectedItem != null)
            {
                // Item text is split at the first " - "; an item without a suffix gives -1 and
                // leaves the entries unchanged.
                string selectedVoice = this.cboVoice.SelectedItem.ToString();

                int idx = selectedVoice.IndexOf(" - ");
                if (idx > 0 && idx < selectedVoice.Length)
                {
                    string mainVoiceName = this.cboVoice.SelectedItem.ToString().Substring(0, idx);

                    // Clears the currently selected entry, or failing that the entry holding this
                    // voice, so that at most one entry is marked before the new one is set.
                    VoiceLanguageEntry selectedEntry = languageVoiceList.Where(x => x.Selected == true).FirstOrDefault();
                    if (selectedEntry != null)
                    {
                        selectedEntry.Selected = false;
                    }
                    else
                    {
                        selectedEntry = languageVoiceList.Where(x => x.VoiceNames.Contains(mainVoiceName)).FirstOrDefault();
                        if (selectedEntry != null)
                        {
                            selectedEntry.Selected = false;
                        }
                    }

                    // The first entry whose voice list contains the main voice becomes the
                    // selected entry, with that voice as its choice.
                    VoiceLanguageEntry newSelectedEntry = languageVoiceList.Where(x => x.VoiceNames.Contains(mainVoiceName)).FirstOrDefault();

                    if (newSelectedEntry != null)
                    {
                        newSelectedEntry.Selected = true;
                        newSelectedEntry.SelectedVoiceName = mainVoiceName;
                    }
                }
            }

            /* Next, reload the voice entries with the first entry selected */
            VoiceLanguageEntry.LoadDefaultEntries(languageVoiceList.Where(x => x.Selected == false).ToList());
        }

        private void SpeechSettingsDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // After Cancel the controls were already reverted; any other close, such as Esc or
                // the title bar button, reverts them here.
                if (mClickedCancelButton == false)
                {
                    UndoSettingsChanges();
                }
                mClickedCancelButton = false;
            }
            catch
            {

            }
            // The user's own close is cancelled so the dialog is only hidden and keeps its filled
            // controls and handlers; closing with the owner, the application or Windows goes on.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            this.Hide();
        }

        private void SpeechSettingsDialog_IncreaseVoiceSpeed()
        {
            try
            {
                // When companion settings are used the rate belongs to them, so the track bar is
                // left alone.
                if (mHasTalsatecReadIni == true && this.chkUseTalsatecReadSettings.Checked == true)
                {
                    // Then we don't want to change the voice speed
                    return;
                }

                // Clamped at Maximum: with the default Maximum of 10, a value of 10 stays 10.
                if ((trbVoiceRate.Value + SPEED_VALUE) <= trbVoiceRate.Maximum)
                {
                    trbVoiceRate.Value += SPEED_VALUE;
                }
                else
                {
                    trbVoiceRate.Value = trbVoiceRate.Maximum;
                }

                // Sent to the host at once, so the new speed applies without OK.
                mDefaultVoiceRate = trbVoiceRate.Value;

                if (this.SetVoiceSettings != null)
                {
                    this.SetVoiceSettings(mDefaultVoiceRate, selectedVoiceName, chkUseTalsatecReadSettings.Checked);
                }
            }
            catch
            {

            }
        }

        private void SpeechSettingsDialog_DecreaseVoiceSpeed()
        {
            try
            {
                if (mHasTalsatecReadIni == true && this.chkUseTalsatecReadSettings.Checked == true)
                {
                    // Then we don't want to change the voice speed
                    return;
                }

                // Clamped at Minimum: a value of -10 stays -10.
                if ((trbVoiceRate.Value - SPEED_VALUE) >= trbVoiceRate.Minimum)
                {
                    trbVoiceRate.Value -= SPEED_VALUE;
                }
                else
                {
                    trbVoiceRate.Value = trbVoiceRate.Minimum;
                }

                mDefaultVoiceRate = trbVoiceRate.Value;

                if (this.SetVoiceSettings != null)
                {
                    this.SetVoiceSettings(mDefaultVoiceRate, selectedVoiceName, chkUseTalsatecReadSettings.Checked);
                }
            }
            catch
            {

            }
        }

        private void SpeechSettingsDialog_SetVoiceName(string voiceName)
        {
            selectedVoiceName = voiceName;
        }

        private void SpeechSettingsDialog_SetVoiceRate(int voiceRate)
        {
            mDefaultVoiceRate = voiceRate;
            if (this.SetVoiceSettingsRate != null)
            {
                this.SetVoiceSettingsRate(voiceRate);
            }
        }

        private void SetVoiceName()
        {
            try
            {
                // Selects the first item starting with the name, so "Alpha" also matches "Alphabet
                // - French" if that is listed first; a null name throws inside StartsWith and
                // leaves the selection unchanged.
                foreach (object item in cboVoice.Items)
                {
                    if (item is String)
                    {
                        if ((item as string).StartsWith(selectedVoiceName))
                        {
                            cboVoice.SelectedItem = item;
                            break;
                        }
                        
                    }
                }
            }
            catch
            {
            }
        }

        private void SetVoiceRate()
        {
            // Throws if mDefaultVoiceRate is outside -10 to 10.
            trbVoiceRate.Value = mDefaultVoiceRate;
        }

        private void SpeechSettingsDialog_SetTalsatecReadChecked(Boolean isChecked)
        {
            // Raises CheckedChanged when the value changes, which reruns UpdateUI.
            chkUseTalsatecReadSettings.Checked = isChecked;
        }

        private void SpeechSettingsDialog_KeyUp(object sender, KeyEventArgs e)
        {
            // Control Key is pressed
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    // Decrease voice speed
                    case Keys.NumPad4:
                        {
                            SpeechSettingsDialog_DecreaseVoiceSpeed();
                        }
                        break;
                    // Increase voice speed
                    case Keys.NumPad6:
                        {
                            SpeechSettingsDialog_IncreaseVoiceSpeed();
                        }
                        break;
                }
            }
        }

        private void SpeechSettingsDialog_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // Be sure that teh control states are updated. If the controls are incorrecly displayed, it can allow for incorrect values to be saved.
                if (mHasTalsatecReadIni && chkUseTalsatecReadSettings.Checked)
                {
                    EnableCustomSpeechControls(false);
                }

                this.SetVoiceName();

                // Runs on every show so the Advanced tab follows the current main voice.
                this.ReloadAdvancedTab();
            }
        }

        private void chkEchoCharacters_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkEchoWords_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void tcSpeechSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tcSpeechSettings.SelectedIndex == 1)
            {
                System.Console.WriteLine("mDefaultVoice = {0}", this.selectedVoiceName);
            }
        }

        private void chkSecondLanguage_CheckedChanged(object sender, EventArgs e)
        {
            // The per-language selectors can be used only while secondary languages are enabled;
            // the designer starts the panel disabled.
            pnlSecondaryLanguages.Enabled = chkSecondLanguage.Checked;
            VoiceLanguageEntry selectedEntry = languageVoiceList.Where(x => x.Selected == true).FirstOrDefault();
            if (selectedEntry != null)
            {
                selectedEntry.Selected = true;
            }
        }

        //When the user selects a voice from the drop list there was no change to the voice selected
        //until they restarted the reader. Now when we detect that the user has selected a voice we reload
        //the advanced tab -
        private void cboVoice_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// SelectionChangeCommitted fires only for user choices, not when code sets the selection,
        /// so programmatic changes rely on VisibleChanged to reload the tab.
        /// </summary>
        private void cboVoice_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ReloadAdvancedTab();
        }
        #endregion

        /// <summary>
        /// Disposes designer components; the form is normally hidden rather than closed, so this
        /// runs only when the owner disposes it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls: the rate bar spans -10 to the default maximum of 10, the companion
        /// checkbox starts checked, the language panel starts disabled, OK and Cancel are the
        /// accept and cancel buttons, and KeyPreview routes key presses to the form.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SpeechSettingsDialog));
            this.btnOK = new Button();
            this.lblVoice = new Label();
            this.cboVoice = new ComboBox();
            this.lblSpeed = new Label();
            this.trbVoiceRate = new TrackBar();
            this.btnCancel = new Button();
            this.chkEchoWords = new CheckBox();
            this.lblHighlightBackgroundColour = new Label();
            this.tcSpeechSettings = new TabControl();
            this.tpMain = new TabPage();
            this.pnlHighlightColour = new Panel();
            this.chkUseTalsatecReadSettings = new CheckBox();
            this.tpAdvanced = new TabPage();
            this.pnlSecondaryLanguages = new FlowLayoutPanel();
            this.chkSecondLanguage = new CheckBox();
            this.cboHighlightBackgroundColour = new ColourPickerComboBox();
            ((ISupportInitialize)(this.trbVoiceRate)).BeginInit();
            this.tcSpeechSettings.SuspendLayout();
            this.tpMain.SuspendLayout();
            this.pnlHighlightColour.SuspendLayout();
            this.tpAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.Location = new Point(195, 316);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // lblVoice
            // 
            this.lblVoice.AutoSize = true;
            this.lblVoice.Location = new Point(3, 93);
            this.lblVoice.Name = "lblVoice";
            this.lblVoice.Size = new Size(34, 13);
            this.lblVoice.TabIndex = 2;
            this.lblVoice.Text = "&Voice";
            // 
            // cboVoice
            // 
            this.cboVoice.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.cboVoice.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboVoice.FormattingEnabled = true;
            this.cboVoice.Location = new Point(3, 114);
            this.cboVoice.Name = "cboVoice";
            this.cboVoice.Size = new Size(320, 21);
            this.cboVoice.TabIndex = 3;
            this.cboVoice.SelectedIndexChanged += new EventHandler(this.cboVoice_SelectedIndexChanged);
            this.cboVoice.SelectionChangeCommitted += new EventHandler(this.cboVoice_SelectionChangeCommitted);
            // 
            // lblSpeed
            // 
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.Location = new Point(3, 164);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new Size(38, 13);
            this.lblSpeed.TabIndex = 4;
            this.lblSpeed.Text = "&Speed";
            // 
            // trbVoiceRate
            // 
            this.trbVoiceRate.Location = new Point(3, 182);
            this.trbVoiceRate.Minimum = -10;
            this.trbVoiceRate.Name = "trbVoiceRate";
            this.trbVoiceRate.Size = new Size(320, 45);
            this.trbVoiceRate.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(275, 316);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // chkEchoWords
            // 
            this.chkEchoWords.AutoSize = true;
            this.chkEchoWords.Location = new Point(6, 29);
            this.chkEchoWords.Name = "chkEchoWords";
            this.chkEchoWords.Size = new Size(82, 17);
            this.chkEchoWords.TabIndex = 9;
            this.chkEchoWords.Text = "Echo words";
            this.chkEchoWords.UseVisualStyleBackColor = true;
            this.chkEchoWords.CheckedChanged += new EventHandler(this.chkEchoWords_CheckedChanged);
            // 
            // lblHighlightBackgroundColour
            // 
            this.lblHighlightBackgroundColour.AutoSize = true;
            this.lblHighlightBackgroundColour.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblHighlightBackgroundColour.Location = new Point(38, 0);
            this.lblHighlightBackgroundColour.Name = "lblHighlightBackgroundColour";
            this.lblHighlightBackgroundColour.Size = new Size(140, 13);
            this.lblHighlightBackgroundColour.TabIndex = 10;
            this.lblHighlightBackgroundColour.Text = "&Highlight background colour";
            // 
            // tcSpeechSettings
            // 
            this.tcSpeechSettings.Controls.Add(this.tpMain);
            this.tcSpeechSettings.Controls.Add(this.tpAdvanced);
            this.tcSpeechSettings.Location = new Point(12, 12);
            this.tcSpeechSettings.Name = "tcSpeechSettings";
            this.tcSpeechSettings.SelectedIndex = 0;
            this.tcSpeechSettings.Size = new Size(340, 298);
            this.tcSpeechSettings.TabIndex = 12;
            this.tcSpeechSettings.SelectedIndexChanged += new EventHandler(this.tcSpeechSettings_SelectedIndexChanged);
            // 
            // tpMain
            // 
            this.tpMain.BackColor = SystemColors.Control;
            this.tpMain.Controls.Add(this.pnlHighlightColour);
            this.tpMain.Controls.Add(this.chkUseTalsatecReadSettings);
            this.tpMain.Controls.Add(this.lblVoice);
            this.tpMain.Controls.Add(this.cboVoice);
            this.tpMain.Controls.Add(this.chkEchoWords);
            this.tpMain.Controls.Add(this.lblSpeed);
            this.tpMain.Controls.Add(this.trbVoiceRate);
            this.tpMain.Location = new Point(4, 22);
            this.tpMain.Name = "tpMain";
            this.tpMain.Padding = new Padding(3);
            this.tpMain.Size = new Size(332, 272);
            this.tpMain.TabIndex = 0;
            this.tpMain.Text = "Main";
            // 
            // pnlHighlightColour
            // 
            this.pnlHighlightColour.BackColor = SystemColors.Control;
            this.pnlHighlightColour.Controls.Add(this.cboHighlightBackgroundColour);
            this.pnlHighlightColour.Controls.Add(this.lblHighlightBackgroundColour);
            this.pnlHighlightColour.Location = new Point(145, 6);
            this.pnlHighlightColour.Name = "pnlHighlightColour";
            this.pnlHighlightColour.Size = new Size(181, 50);
            this.pnlHighlightColour.TabIndex = 12;
            // 
            // chkUseTalsatecReadSettings
            // 
            this.chkUseTalsatecReadSettings.AutoSize = true;
            this.chkUseTalsatecReadSettings.Checked = true;
            this.chkUseTalsatecReadSettings.CheckState = CheckState.Checked;
            this.chkUseTalsatecReadSettings.Location = new Point(6, 6);
            this.chkUseTalsatecReadSettings.Name = "chkUseTalsatecReadSettings";
            this.chkUseTalsatecReadSettings.Size = new Size(137, 17);
            this.chkUseTalsatecReadSettings.TabIndex = 7;
            this.chkUseTalsatecReadSettings.Text = "Use TalsatecRead settings";
            this.chkUseTalsatecReadSettings.UseVisualStyleBackColor = true;
            this.chkUseTalsatecReadSettings.CheckedChanged += new EventHandler(this.chkUseTalsatecReadSettings_CheckedChanged);
            // 
            // tpAdvanced
            // 
            this.tpAdvanced.BackColor = SystemColors.Control;
            this.tpAdvanced.Controls.Add(this.pnlSecondaryLanguages);
            this.tpAdvanced.Controls.Add(this.chkSecondLanguage);
            this.tpAdvanced.Location = new Point(4, 22);
            this.tpAdvanced.Name = "tpAdvanced";
            this.tpAdvanced.Padding = new Padding(3);
            this.tpAdvanced.Size = new Size(332, 272);
            this.tpAdvanced.TabIndex = 1;
            this.tpAdvanced.Text = "Advanced";
            // 
            // pnlSecondaryLanguages
            // 
            this.pnlSecondaryLanguages.AutoScroll = true;
            this.pnlSecondaryLanguages.Enabled = false;
            this.pnlSecondaryLanguages.FlowDirection = FlowDirection.TopDown;
            this.pnlSecondaryLanguages.Location = new Point(6, 29);
            this.pnlSecondaryLanguages.Name = "pnlSecondaryLanguages";
            this.pnlSecondaryLanguages.Size = new Size(320, 237);
            this.pnlSecondaryLanguages.TabIndex = 5;
            this.pnlSecondaryLanguages.WrapContents = false;
            // 
            // chkSecondLanguage
            // 
            this.chkSecondLanguage.AutoSize = true;
            this.chkSecondLanguage.Location = new Point(6, 6);
            this.chkSecondLanguage.Name = "chkSecondLanguage";
            this.chkSecondLanguage.Size = new Size(163, 17);
            this.chkSecondLanguage.TabIndex = 4;
            this.chkSecondLanguage.Text = "Enable secondary languages";
            this.chkSecondLanguage.UseVisualStyleBackColor = true;
            this.chkSecondLanguage.CheckedChanged += new EventHandler(this.chkSecondLanguage_CheckedChanged);
            // 
            // cboHighlightBackgroundColour
            // 
            this.cboHighlightBackgroundColour.DrawMode = DrawMode.OwnerDrawFixed;
            this.cboHighlightBackgroundColour.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboHighlightBackgroundColour.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cboHighlightBackgroundColour.FormattingEnabled = true;
            this.cboHighlightBackgroundColour.IntegralHeight = false;
            this.cboHighlightBackgroundColour.Location = new Point(44, 21);
            this.cboHighlightBackgroundColour.Name = "cboHighlightBackgroundColour";
            this.cboHighlightBackgroundColour.Size = new Size(137, 23);
            this.cboHighlightBackgroundColour.TabIndex = 11;
            // 
            // SpeechSettingsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(362, 351);
            this.Controls.Add(this.tcSpeechSettings);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(500, 380);
            this.Name = "SpeechSettingsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Speech settings";
            this.FormClosing += new FormClosingEventHandler(this.SpeechSettingsDialog_FormClosing);
            this.Load += new EventHandler(this.SpeechSettingsDialog_Load);
            this.VisibleChanged += new EventHandler(this.SpeechSettingsDialog_VisibleChanged);
            this.KeyUp += new KeyEventHandler(this.SpeechSettingsDialog_KeyUp);
            ((ISupportInitialize)(this.trbVoiceRate)).EndInit();
            this.tcSpeechSettings.ResumeLayout(false);
            this.tpMain.ResumeLayout(false);
            this.tpMain.PerformLayout();
            this.pnlHighlightColour.ResumeLayout(false);
            this.pnlHighlightColour.PerformLayout();
            this.tpAdvanced.ResumeLayout(false);
            this.tpAdvanced.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
