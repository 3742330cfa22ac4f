/*
 * Combo box listing the highlight colours as swatches. Its item index is the index into
 * HighlightColours, which is how the speech settings dialog stores the choice.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Talsatec.BookReader
{
    public class ColourPickerComboBox : ComboBox
    {
        public static readonly Color[] HighlightColours = { Color.Yellow, Color.LimeGreen, Color.LightBlue, Color.Red, Color.Orange, Color.Violet };

        public ColourPickerComboBox()
        {
            foreach (Color colour in HighlightColours)
            {
                Items.Add(colour.Name);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                using (SolidBrush brush = new SolidBrush(HighlightColours[e.Index]))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Width - 4, e.Bounds.Height - 4);
                }
            }
            e.DrawFocusRectangle();
        }
    }
}
