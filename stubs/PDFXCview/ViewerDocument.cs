// Stand-in for the documents the ActiveX PDF viewer control keeps open (part of the viewer
// control stand-in, see AxCoPDFXCview.cs). Reading the PDF is handed on to PdfPig; the page text
// model is built from PdfPig's words: words grouped by baseline into lines, each word followed by
// one space, the page text being the lines joined directly. Coordinates are page points measured
// from the top left corner of the page, y growing downwards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace AxPDFXCviewAxLib
{
    internal class ViewerDocument : IDisposable
    {
        private PdfDocument mPdf;
        private Dictionary<int, PageText> mPages = new Dictionary<int, PageText>();

        public ViewerDocument(int id, string path, byte[] bytes, PdfDocument pdf)
        {
            Id = id;
            Path = path;
            Bytes = bytes;
            mPdf = pdf;
            Zoom = 100;
            ZoomMode = 3;
            Highlights = new List<object[]>();
        }

        public int Id { get; private set; }
        public string Path { get; set; }
        public byte[] Bytes { get; private set; }
        public int PageCount { get { return mPdf.NumberOfPages; } }
        public int CurrentPage { get; set; }
        public int Modified { get; set; }
        public double Zoom { get; set; }
        public int ZoomMode { get; set; }
        public int SelectionOffset { get; set; }
        public int SelectionLength { get; set; }
        public List<object[]> Highlights { get; private set; }

        /// <summary>
        /// Text model of a zero-based page, built on first use and kept while the document is open.
        /// </summary>
        public PageText GetPage(int index)
        {
            if (index < 0 || index >= PageCount)
                throw new ArgumentOutOfRangeException("index", "No page " + index);
            PageText page;
            if (!mPages.TryGetValue(index, out page))
            {
                page = new PageText(mPdf.GetPage(index + 1));
                mPages[index] = page;
            }
            return page;
        }

        public void Dispose()
        {
            mPdf.Dispose();
        }
    }

    internal class PageText
    {
        public double Width;
        public double Height;
        public string Text;
        public List<int[]> Lines = new List<int[]>();       // offset, length
        public List<int[]> Words = new List<int[]>();       // offset, length
        private List<double[]> mBoxes = new List<double[]>(); // per char: left, top, right, bottom
        private List<Letter> mLetters = new List<Letter>();   // per char: the letter it came from

        public PageText(Page page)
        {
            Width = page.Width;
            Height = page.Height;
            StringBuilder sb = new StringBuilder();
            List<Word> words = page.GetWords().Where(w => w.Letters.Count > 0 && w.Text.Trim().Length > 0)
                .OrderByDescending(w => w.Letters[0].StartBaseLine.Y).ToList();
            int start = 0;
            while (start < words.Count)
            {
                double baseline = words[start].Letters[0].StartBaseLine.Y;
                double tolerance = Math.Max(1, words[start].Letters[0].PointSize * 0.3);
                int end = start;
                while (end < words.Count && Math.Abs(words[end].Letters[0].StartBaseLine.Y - baseline) <= tolerance)
                    end++;
                int lineOffset = sb.Length;
                foreach (Word word in words.Skip(start).Take(end - start).OrderBy(w => w.Letters[0].StartBaseLine.X))
                {
                    int wordOffset = sb.Length;
                    Letter last = null;
                    foreach (Letter letter in word.Letters)
                    {
                        foreach (char c in letter.Value)
                        {
                            sb.Append(c);
                            AddChar(letter, letter.StartBaseLine.X, letter.EndBaseLine.X);
                        }
                        last = letter;
                    }
                    Words.Add(new[] { wordOffset, sb.Length - wordOffset });
                    sb.Append(' ');
                    AddChar(last, last.EndBaseLine.X, last.EndBaseLine.X + last.PointSize * 0.25);
                }
                Lines.Add(new[] { lineOffset, sb.Length - lineOffset });
                start = end;
            }
            Text = sb.ToString();
        }

        private void AddChar(Letter letter, double left, double right)
        {
            double y = Height - letter.StartBaseLine.Y;
            mBoxes.Add(new[] { left, y - letter.PointSize * 0.8, right, y + letter.PointSize * 0.2 });
            mLetters.Add(letter);
        }

        public void CheckRange(int offset, int length)
        {
            if (offset < 0 || length < 0 || offset + length > Text.Length)
                throw new ArgumentOutOfRangeException("offset", "Range " + offset + "+" + length + " outside the page text");
        }

        public double FontSize(int offset)
        {
            CheckRange(offset, 1);
            return mLetters[offset].PointSize;
        }

        public string FontName(int offset)
        {
            CheckRange(offset, 1);
            return mLetters[offset].FontName;
        }

        public double[] Box(int offset)
        {
            return mBoxes[offset];
        }

        /// <summary>
        /// One quad per line the range touches, eight values each: left top, right top, right
        /// bottom, left bottom.
        /// </summary>
        public double[] GetQuads(int offset, int length)
        {
            CheckRange(offset, length);
            List<double> quads = new List<double>();
            foreach (int[] line in Lines)
            {
                int from = Math.Max(offset, line[0]);
                int to = Math.Min(offset + length, line[0] + line[1]);
                if (from >= to)
                    continue;
                double l = double.MaxValue, t = double.MaxValue, r = double.MinValue, b = double.MinValue;
                for (int i = from; i < to; i++)
                {
                    l = Math.Min(l, mBoxes[i][0]);
                    t = Math.Min(t, mBoxes[i][1]);
                    r = Math.Max(r, mBoxes[i][2]);
                    b = Math.Max(b, mBoxes[i][3]);
                }
                quads.AddRange(new[] { l, t, r, t, r, b, l, b });
            }
            return quads.ToArray();
        }
    }
}
