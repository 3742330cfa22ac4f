/*
 * Holds one language's voice choice and maps it to user settings, flag images and speech locale
 * IDs. An entry is built from an LCID and a list of voice names. LoadDefaultEntries then fills
 * each entry's SelectedVoiceName from settings, and SetDefaultSecondaryLanguage writes a choice
 * back. Setting SelectedVoiceName or Selected raises the matching event, which is how a
 * VoiceLanguageSelector bound to the entry keeps its combo box and enabled state in step. The same
 * nine LCIDs appear in every switch here and in the selector, so a new language needs a case in
 * each of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
namespace Talsatec.BookReader
{
    public class VoiceLanguageEntry
    {
        private string _language;
        private int _LCID;
        /// <summary>
        /// This is the caller's list itself, not a copy, so AddVoice also changes the caller's
        /// list.
        /// </summary>
        private List<string> _voiceNames;
        /// <summary>
        /// Stays null until set; it then holds a voice name or the "NONE" placeholder that
        /// LoadDefaultEntries stores for an empty setting.
        /// </summary>
        private string _selectedVoiceName;
        private bool _selected;

        public event VoiceLanguageEntrySelectionChanged SelectionChanged;
        public event VoiceLanguageEntrySelectedVoiceChanged SelectedVoiceChanged;

        /// <summary>
        /// CultureInfo.GetCultureInfo throws CultureNotFoundException for an LCID the framework
        /// does not know, so no entry can be built for such a value.
        /// </summary>
        public VoiceLanguageEntry(int LCID, List<string> voiceNames)
        {
            _LCID = LCID;
            _language = CultureInfo.GetCultureInfo(LCID).DisplayName;
            _voiceNames = voiceNames;
            _selected = false;
        }
        public int LCID
        {
            get { return _LCID; }
        }
        public string Language
        {
            get { return _language; }
        }
        public string SelectedVoiceName
        {
            get 
            {
                return _selectedVoiceName;
            }
            set 
            { 
                // Raises SelectedVoiceChanged on every assignment, even when the value is
                // unchanged, and passes the new name, which may be null or "NONE".
                _selectedVoiceName = value;
                if (SelectedVoiceChanged != null)
                {
                    SelectedVoiceChanged(_selectedVoiceName);
                }
            }
        }
        public List<string> VoiceNames
        {
            get { return _voiceNames; }
        }
        public bool Selected
        {
            get { return _selected; }
            set 
            { 
                // Raised on every assignment; a bound selector disables itself while this is true.
                _selected = value;
                if (SelectionChanged != null)
                {
                    SelectionChanged(value);
                }
            }
        }
        /// <summary>
        /// A selector that has already loaded does not show the added voice, because it copies the
        /// names into its combo box once, at load.
        /// </summary>
        public void AddVoice(string voiceName)
        {
            _voiceNames.Add(voiceName);
        }

        /// <summary>
        /// Both events carry only the new value, not the entry that raised it.
        /// </summary>
        public delegate void VoiceLanguageEntrySelectionChanged(bool selected);
        public delegate void VoiceLanguageEntrySelectedVoiceChanged(string selectedVoice);
        /// <summary>
        /// Both Swedish codes share flag_sv and both French codes share flag_fr. Any LCID not
        /// listed falls back to flag_en_gb.
        /// </summary>
        public static Bitmap FlagImage(int LCID) 
        {
            switch (LCID)
            {
                case (int)LocaleID.English_UK: return Properties.Resources.flag_en_gb;
                case (int)LocaleID.English_US: return Properties.Resources.flag_en_us;
                case (int)LocaleID.Nederland_Dutch_NL: return Properties.Resources.flag_nl;
                case (int)LocaleID.Belgie_Dutch_BE: return Properties.Resources.flag_nl_be;
                case (int)LocaleID.Sweden_Swedish_SV: return Properties.Resources.flag_sv;
                case (int)LocaleID.Finland_Swedish_FI: return Properties.Resources.flag_sv;
                case (int)LocaleID.France_French_FR: return Properties.Resources.flag_fr;
                case (int)LocaleID.Belgique_French_BE: return Properties.Resources.flag_fr;
                case (int)LocaleID.Deutschland_German_DE: return Properties.Resources.flag_de;
                default: return Properties.Resources.flag_en_gb;
            }
        }
        /// <summary>
        /// Copies the stored voice for each known LCID into its entry, which raises
        /// SelectedVoiceChanged for each one. An empty setting becomes "NONE", which the selector
        /// shows as no selection; for example, an empty EnglishUKCurrentVoice gives entry 2057 the
        /// name "NONE". Entries with an LCID outside the switch are left untouched, so their
        /// SelectedVoiceName stays null.
        /// </summary>
        public static void LoadDefaultEntries(List<VoiceLanguageEntry> entries)
        {
            foreach (VoiceLanguageEntry voiceLanguageEntry in entries)
            {
                switch (voiceLanguageEntry.LCID)
                { 
                    case (int)LocaleID.English_UK:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.EnglishUKCurrentVoice) ? "NONE" : Properties.Settings.Default.EnglishUKCurrentVoice;
                        break;
                    case (int)LocaleID.English_US:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.EnglishUSCurrentVoice) ? "NONE" : Properties.Settings.Default.EnglishUSCurrentVoice;
                        break;
                    case (int)LocaleID.Nederland_Dutch_NL:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.DutchNLCurrentVoice) ? "NONE" : Properties.Settings.Default.DutchNLCurrentVoice;
                        break;
                    case (int)LocaleID.Belgie_Dutch_BE:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.DutchBLCurrentVoice) ? "NONE" : Properties.Settings.Default.DutchBLCurrentVoice;
                        break;
                    case (int)LocaleID.France_French_FR:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.FrenchFRCurrentVoice) ? "NONE" : Properties.Settings.Default.FrenchFRCurrentVoice;
                        break;
                    case (int)LocaleID.Belgique_French_BE:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.FrenchBLCurrentVoice) ? "NONE" : Properties.Settings.Default.FrenchBLCurrentVoice;
                        break;
                    case (int)LocaleID.Sweden_Swedish_SV:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.SwedishSVCurrentVoice) ? "NONE" : Properties.Settings.Default.SwedishSVCurrentVoice;
                        break;
                    case (int)LocaleID.Finland_Swedish_FI:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.SwedishFICurrentVoice) ? "NONE" : Properties.Settings.Default.SwedishFICurrentVoice;
                        break;
                    case (int)LocaleID.Deutschland_German_DE:
                        voiceLanguageEntry.SelectedVoiceName = String.IsNullOrEmpty(Properties.Settings.Default.GermanDECurrentVoice) ? "NONE" : Properties.Settings.Default.GermanDECurrentVoice;
                        break;
                }
            }
        }
        /// <summary>
        /// Stores the voice in the settings property for this entry's LCID; an LCID outside the
        /// switch changes nothing. It only assigns the in-memory value, which reaches disk only
        /// when the settings are saved.
        /// </summary>
        public void SetDefaultSecondaryLanguage(string voice)
        {
            switch (_LCID)
            {
                case (int)LocaleID.English_UK:
                    Properties.Settings.Default.EnglishUKCurrentVoice = voice;
                    break;
                case (int)LocaleID.English_US:
                    Properties.Settings.Default.EnglishUSCurrentVoice = voice;
                    break;
                case (int)LocaleID.Nederland_Dutch_NL:
                    Properties.Settings.Default.DutchNLCurrentVoice = voice;
                    break;
                case (int)LocaleID.Belgie_Dutch_BE:
                    Properties.Settings.Default.DutchBLCurrentVoice = voice;
                    break;
                case (int)LocaleID.France_French_FR:
                    Properties.Settings.Default.FrenchFRCurrentVoice = voice;
                    break;
                case (int)LocaleID.Belgique_French_BE:
                    Properties.Settings.Default.FrenchBLCurrentVoice = voice;
                    break;
                case (int)LocaleID.Sweden_Swedish_SV:
                    Properties.Settings.Default.SwedishSVCurrentVoice = voice;
                    break;
                case (int)LocaleID.Finland_Swedish_FI:
                    Properties.Settings.Default.SwedishFICurrentVoice = voice;
                    break;
                case (int)LocaleID.Deutschland_German_DE:
                    Properties.Settings.Default.GermanDECurrentVoice = voice;
                    break;
            }

        }
        
        /// <summary>
        /// Turns a language keyword into a SpeechLib LocaleID, ignoring case through ToLower, so
        /// "British" and "BRITISH" both give EnglishUnitedKingdom. Only six keywords are known,
        /// with no Belgian or Finnish variants; anything else returns LocaleID.NotPermitted.
        /// </summary>
        public static LocaleID LocaleIDForLanguageString(string language) 
        {
            if (language.ToLower().Equals("british"))
            {
                return LocaleID.English_UK;
            }
            else if (language.ToLower().Equals("usenglish"))
            {
                return LocaleID.English_US;
            }
            else if (language.ToLower().Equals("dutch"))
            {
                return LocaleID.Nederland_Dutch_NL;
            }
            else if (language.ToLower().Equals("swedish"))
            {
                return LocaleID.Sweden_Swedish_SV;
            }
            else if (language.ToLower().Equals("french"))
            {
                return LocaleID.France_French_FR;
            }
            else if (language.ToLower().Equals("german"))
            {
                return LocaleID.Deutschland_German_DE;
            }
            return LocaleID.NotPermitted;
        }
    }
}
