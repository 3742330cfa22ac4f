/*
 * Reads the current page of the open PDF through the viewer's verb interface and turns it into a
 * list of sentence spans for reading aloud. SplitIntoLines queries the viewer once per property of
 * each text line and returns null on any failure. SplitIntoSentences walks those lines,
 * accumulating text in a buffer and closing a sentence on a font change, a leading bullet or
 * symbol, a capitalised line start or a terminator followed by a space. Each sentence starts where
 * the previous one ended, so the spans tile the page text as if all lines were joined end to end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AcaSpeakNet;
using AxPDFXCviewAxLib;
using System.Text;
using Microsoft.Win32;
using Newtonsoft.Json;
using Media = System.Windows.Media;
using System.Speech.Synthesis;

namespace Talsatec.BookReader
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gets each line's offset and length first, because the text and box queries take that
        /// pair as their argument. Any failed query makes the whole method return null rather than
        /// a partial array, and a page with no lines also returns null.
        /// </summary>
        PDFLine[] SplitIntoLines()
        {
            object x = null; object n = null;

            int c;

            try
            {
                // The page index is evaluated again in every query string, so every line should be
                // read while the same page stays current.
                mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text.Lines.Count", "Get", x, out n);
            }
            catch
            {
                return null;
            }
            c = (int)n;
            if (c == 0) { return null; }

            PDFLine[] l = new PDFLine[c];

            for (int r = 0; r < c; r++)
            {
                x = null; n = null;
                try
                {
                    mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text.Lines[" + r + "].Offset", "Get", x, out n);
                    l[r].Offset = (int)n;
                }
                catch
                {
                    return null;
                }

                x = null; n = null;
                try
                {
                    mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text.Lines[" + r + "].Length", "Get", x, out n);
                    l[r].Length = (int)n;
                }
                catch
                {
                    return null;
                }
                // A zero-length line ends the whole read with an exception instead of returning
                // null.
                if (l[r].Length == 0) { throw new Exception("Not done 0-length lines logic"); }

                // The same offset and length pair is passed as the argument to both the text query
                // and the quads query.
                object[] m = new object[2];
                m[0] = l[r].Offset;
                m[1] = l[r].Length;

                x = null; n = null;
                try
                {
                    mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text", "Get", m, out n);
                    l[r].Text = (string)n;
                }
                catch
                {
                    // Only a failure to read the text clears mHavePermission. The other failed
                    // queries return null and leave the flag unchanged.
                    string v = String.Empty;
                    mPdfView.GetTextFromResult(-2112674026, out v);
                    mHavePermission = false;
                    return null;
                }

                x = null; n = null;
                try
                {
                    // Font size and name are read from the line's first character only, so a style
                    // change inside a line is not seen.
                    mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text.Chars[" + l[r].Offset + "].Style.FontSize", "Get", x, out n);
                    l[r].FontSize = (double)n;
                }
                catch
                {
                    return null;
                }

                x = null; n = null;
                try
                {
                    mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text.Chars[" + l[r].Offset + "].Style.Font.Name", "Get", x, out n);
                    l[r].FontName = (string)n;
                }
                catch
                {
                    return null;
                }

                try
                {
                    // The box keeps two corners of the first quad, truncated from double to int.
                    mPdfView.DoVerb("Documents[#" + mDocId + "].Pages[" + CurrentPageIndex() + "].Text", "GetQuads", m, out n);
                    var q = (System.Array)n;
                    l[r].LineQuads = new Quad();
                    l[r].LineQuads.Left = (int)(double)q.GetValue(0);     //X1
                    l[r].LineQuads.Top = (int)(double)q.GetValue(1);      //Y1
                    l[r].LineQuads.Right = (int)(double)q.GetValue(4);    //X3
                    l[r].LineQuads.Bottom = (int)(double)q.GetValue(5);   //Y3
                }
                catch
                {
                    return null;
                }
            }

            return l;
        }

        /// <summary>
        /// Returns null when the lines can't be read. A span can have length zero. For example,
        /// when the first line starts with a bullet, the empty buffer is flushed as offset 0,
        /// length 0.
        /// </summary>
        private Sentence[] SplitIntoSentences()
        {
            int i;
            int u;

            List<Sentence> list = new List<Sentence>();
            StringBuilder sb = new StringBuilder();
            PDFLine[] l = SplitIntoLines();
            if (l==null) { return null; }
            for (i = 0; i < l.Length; i++)
            {
                if (i > 0)
                {
                    //start new utterance when the font name or size changes
                    if (l[i].FontName != l[i - 1].FontName || l[i].FontSize != l[i - 1].FontSize)
                    {
                        // Font values are compared exactly, so a size of 11.99 against 12.0 still
                        // starts a new sentence.
                        list.Add(new Sentence
                            {
                                Offset = list.Count > 0 ? list[list.Count - 1].Offset + list[list.Count - 1].Length : 0, 
                                Length = sb.Length
                            }
                        );
                        sb.Clear();
                    }
                }

                //FIX abbreviations
                l[i].Text = l[i].Text.Replace("e.g.", "e_g_")
                    .Replace("i.e.", "i_e_");

                // The abbreviation replacements above keep the line length unchanged, so later
                // offsets still line up with the page text. A line that opens with a bullet or
                // symbol closes the pending text as its own sentence before this line is added.
                if (StringStartsWithSentenceBreak(l[i].Text))
                {
                    list.Add(new Sentence
                        {
                            Offset = list.Count > 0 ? list[list.Count - 1].Offset + list[list.Count - 1].Length : 0,
                            Length = sb.Length
                        }
                    );
                    Console.WriteLine("Added [1]: {0}", sb);
                    sb.Clear();
                }
                else if (l[i].Text.Trim().Length > 0 && char.IsUpper(l[i].Text.Trim()[0]))
                {
                    // Only the first space-delimited word is checked, with its punctuation
                    // attached. A line starting with "Mr. Smith" is therefore looked up as "Mr.".
                    string x = l[i].Text.Trim().Split(new[] { ' ' })[0];

                    bool allow = true;
                    // The word list is chosen by the first two letters of the language code and is
                    // read from disk again for every capitalised line. If the file is missing,
                    // every capitalised line start breaks.
                    string dp = AppDomain.CurrentDomain.BaseDirectory + "\\WordsStartingWithCapitals-" + (mLanguageCode.Length >= 2 ? mLanguageCode.Substring(0, 2) : "") + ".txt";
                    if (File.Exists(dp))
                    {
                        using (StreamReader r = new StreamReader(File.Open(dp, FileMode.Open, FileAccess.Read, FileShare.Read)))
                        {
                            while (!r.EndOfStream)
                            {
                                // The match is exact and case-sensitive against whole lines of the
                                // file.
                                if (r.ReadLine() == x)
                                {
                                    allow = false;
                                    break;
                                }
                            }
                            r.Close();
                        }
                    }
                    if (allow)
                    {
                        list.Add(new Sentence
                            {
                                Offset = list.Count > 0 ? list[list.Count - 1].Offset + list[list.Count - 1].Length : 0,
                                Length = sb.Length
                            }
                        );
                        sb.Clear();
                    }
                }

                // Each character is tested on its own as a possible terminator.
                for (u = 0; u < l[i].Text.Length; u++)
                {
                    if (StringEndsWithSentenceBreak(l[i].Text[u].ToString()))
                    {
                        // A terminator only counts when it ends the line or is followed by a
                        // space. For example, "3.5" stays whole, while in "Hi. Go." the first full
                        // stop splits after "Hi.".
                        if ((l[i].Text.Length == u + 1) || (l[i].Text[u+1] == ' '))
                        {
                            sb.Append(l[i].Text.Substring(0, u + 1));
                            list.Add(new Sentence
                                {
                                    Offset =
                                        list.Count > 0 ? list[list.Count - 1].Offset + list[list.Count - 1].Length : 0,
                                    Length = sb.Length
                                }
                            );
                            sb.Clear();
                            l[i].Text = l[i].Text.Substring(u + 1);
                            // After the sentence is flushed, the line is cut after the terminator
                            // and scanning restarts from index 0 of the remainder. For "Hi. Go.",
                            // "Hi." is flushed, the text becomes " Go.", and the final full stop
                            // then flushes " Go.".
                            u = -1;
                        }
                    }
                }

                // Whatever text is left after the last terminator carries into the next line with
                // no separator added. Offsets count the lines as joined directly.
                sb.Append(l[i].Text);
            }
            // Flushes the remainder after the last line, so the result always ends with one extra
            // span, which may be empty.
            list.Add(new Sentence
                {
                    Offset = list.Count > 0 ? list[list.Count - 1].Offset + list[list.Count - 1].Length : 0,
                    Length = sb.Length
                }
            );
            sb.Clear();
            return list.ToArray();
        }

        /// <summary>
        /// Skips leading punctuation and decides on the first other character. If that character is
        /// uppercase, the text that follows is checked against mWordsStartingWithCapitals and a
        /// match returns false. Any other character, or an exception, which is logged, also returns
        /// false.
        /// </summary>
        bool StringStartsWithSentenceStart(string text)
        {
            char[] ch = text.ToCharArray();

            try
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (!Char.IsPunctuation(ch[i]))
                    {
                        if (Char.IsUpper(ch[i]))
                        {
                            int t = i;

                            if (t < ch.Length)
                            {
                                // Advances t to the next separator, or stops at the last
                                // character. The word taken ends before that separator, or
                                // with that last character.
                                while (!Char.IsSeparator(ch[t]))
                                {
                                    if (t == ch.Length - 1)
                                        break;
                                    t++;
                                }
                            }
                            string x = text.Substring(i, Char.IsSeparator(ch[t]) ? t - i : t - i + 1);

                            foreach (string s in mWordsStartingWithCapitals)
                            {
                                if (x.Equals(s))
                                    return false;
                            }
                            return true;
                        }
                        return false;
                    }
                }
            }
            catch (Exception ex) {
                ErrorLogger.LogError(false, ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Tests the raw first character, not the trimmed one. A line with leading spaces therefore
        /// never counts as a break, and a whitespace-only line returns false.
        /// </summary>
        bool StringStartsWithSentenceBreak(string text)
        {
            if (text.TrimStart().Length <= 0) { return false; }

            char c = text[0];
            int x = (int)c;

            // current value list as of 5/2016
            if (c == '•') { return true; }
            if (c == '#') { return true; }
            if (c == '+') { return true; }
            if (c == '-') { return true; }
            if (c == '>') { return true; }
            if (c == '@') { return true; }
            if (c == '*') { return true; }
            if (c == '§') { return true; }
            if (c == '¹') { return true; }
            if (c == '¤') { return true; }
            if (c == '\u2012') { return true; }
            if (c == '›') { return true; }
            if (c == '⁰') { return true; }
            if (c == '²') { return true; }
            if (c == '³') { return true; }
            if (c == '⁴') { return true; }
            if (c == '⁵') { return true; }
            if (c == '⁶') { return true; }
            if (c == '⁷') { return true; }
            if (c == '⁸') { return true; }
            if (c == '⁹') { return true; }
            // The char bounds are widened to int, so each check is an inclusive code-point range.
            if (x >= '←' && x <= '⇿') { return true; } // Unicode Range: Arrows
            if (x >= '⌀' && x <= '\u23F3') { return true; } // Unicode Range: Miscellaneous Technical
            // more complete list as of 5/2016
            if (x >= '①' && x <= '⓿') { return true; } // Unicode Range: Enclosed Alphanumerics
            if (x >= '☀' && x <= '⛿') { return true; } // Unicode Range: Miscellaneous Symbols
            if (x >= '✁' && x <= '➿') { return true; } // Unicode Range: Dingbats

            return false;
        }

        /// <summary>
        /// Called with one character at a time. A space trims to empty and returns false.
        /// </summary>
        bool StringEndsWithSentenceBreak(string text)
        {
            string t = text.TrimEnd();
            if (t.Length <= 0) { return false; }

            char c = t[t.Length - 1];

            // current value list as of 5/2016
            if (c == '.') { return true; }
            if (c == '?') { return true; }
            if (c == '!') { return true; }
            if (c == '…') { return true; }
            if (c == '\u037E') { return true; }
            if (c == '؟') { return true; }
            if (c == '۔') { return true; }
            if (c == '‽') { return true; }

            return false;
        }
    }
}
