/*
 * Combo box on the main window listing the secondary-language entries by their flags. Choosing
 * another entry raises VoiceEntrySelectionWasChanged with the entry left and the entry chosen.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Talsatec.BookReader
{
    /// <summary>
    /// Shows one flag per entry and reports a change of entry through
    /// VoiceEntrySelectionWasChanged; the items are the VoiceLanguageEntry objects themselves, not
    /// strings.
    /// </summary>
    public class LanguagePickerComboBox : ComboBox
    {
        /// <summary>
        /// oldEntry is null the first time an entry is chosen, because mCurrentEntry starts unset.
        /// </summary>
        public delegate void VoiceEntrySelectionChangedEventHandler(VoiceLanguageEntry oldEntry, VoiceLanguageEntry newEntry);

        public event VoiceEntrySelectionChangedEventHandler VoiceEntrySelectionWasChanged;

        /// <summary>
        /// The entry chosen before the latest change; comparing it with the new one keeps the event
        /// from firing when the same entry is chosen again.
        /// </summary>
        private VoiceLanguageEntry mCurrentEntry;

        /// <summary>
        /// Write-only; replaces every item with the given entries in list order, and leaves
        /// mCurrentEntry as it was.
        /// </summary>
        public List<VoiceLanguageEntry> VoiceLanguageEntries
        {
            set
            {
                Items.Clear();
                foreach (VoiceLanguageEntry entry in value)
                {
                    Items.Add(entry);
                }
            }
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            VoiceLanguageEntry oldEntry = mCurrentEntry;
            mCurrentEntry = SelectedItem as VoiceLanguageEntry;
            // Raised only when a VoiceLanguageEntry is selected, it differs from the previous one,
            // and a handler is attached. Clearing the selection sets mCurrentEntry to null without
            // raising.
            if (mCurrentEntry != null && oldEntry != mCurrentEntry && VoiceEntrySelectionWasChanged != null)
            {
                VoiceEntrySelectionWasChanged(oldEntry, mCurrentEntry);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                // The flag is drawn 2 pixels in from the corner at a 4:3 width, so a bounds height
                // of 18 gives a flag 24 wide and 14 high.
                e.Graphics.DrawImage(VoiceLanguageEntry.FlagImage(((VoiceLanguageEntry)Items[e.Index]).LCID), e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Height * 4 / 3, e.Bounds.Height - 4);
            }
            e.DrawFocusRectangle();
        }
    }
}
