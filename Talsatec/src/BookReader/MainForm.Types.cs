/*
 * Adds static state and nested data types to MainForm for reading documents: a float rectangle
 * that measures its distance to a point, a rectangle held as strings, point and message structs
 * laid out like Win32's, and enums and structs that record where reading starts, the speech state
 * and the document state.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace Talsatec.BookReader
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// These fields are static, so every MainForm instance shares the cached text and the file
        /// path and name.
        /// </summary>
        private static StringBuilder echoWordCache = new StringBuilder();
        private static string concreteFilePath = string.Empty;
        private static string concreteFileName = string.Empty;

        /// <summary>
        /// Rectangle in float coordinates. All four edges start at -1, so an unset Quad has zero
        /// width and zero height.
        /// </summary>
        private class Quad
        {
            public float Left { get; set; }
            public float Top { get; set; }
            public float Right { get; set; }
            public float Bottom { get; set; }

            /// <summary>
            /// Setting Width keeps Left fixed and moves Right. Setting Height likewise keeps Top
            /// fixed and moves Bottom.
            /// </summary>
            public float Width
            {
                get { return Right - Left; }
                set { Right = Left + value; }
            }

            public float Height
            {
                get { return Bottom - Top; }
                set { Bottom = Top + value; }
            }

            public Point Center
            {
                // The int cast truncates the midpoint. For example, Left 0 and Right 5 give X 2.
                get { return new Point((int)((Left + Right) / 2f), (int)((Top + Bottom) / 2f)); }
            }

            public Quad()
            {
                Left = -1f;
                Right = -1f;
                Top = -1f;
                Bottom = -1f;
            }

            /// <summary>
            /// Returns the shortest distance from the point to the rectangle. If the point lies
            /// diagonally outside, this is the straight line to the nearest corner; if it lies
            /// beside one side, it is the gap to that edge; inside or on the border it is 0. For
            /// example, with Left 10, Top 10, Right 20 and Bottom 20, point (5,25) is left of and
            /// below the box, giving sqrt(25+25) ≈ 7.07, and point (15,5) is above it, giving 5.
            /// </summary>
            public double Distance(Point point)
            {
                if (point.X < Left)
                {
                    if (point.Y < Top)
                        return Math.Sqrt(Math.Pow(point.X - Left, 2d) + Math.Pow(point.Y - Top, 2d));
                    if (point.Y > Bottom)
                        return Math.Sqrt(Math.Pow(point.X - Left, 2d) + Math.Pow(point.Y - Bottom, 2d));
                    return Left - point.X;
                }
                if (point.X > Right)
                {
                    if (point.Y < Top)
                        return Math.Sqrt(Math.Pow(point.X - Right, 2d) + Math.Pow(point.Y - Top, 2d));
                    if (point.Y > Bottom)
                        return Math.Sqrt(Math.Pow(point.X - Right, 2d) + Math.Pow(point.Y - Bottom, 2d));
                    return point.X - Right;
                }
                if (point.Y < Top)
                    return Top - point.Y;
                if (point.Y > Bottom)
                    return point.Y - Bottom;
                return 0d;
            }
        }

        private struct StringQuad
        {
            public string Left;
            public string Right;
            public string Top;
            public string Bottom;

            /// <summary>
            /// The parameters come in the order left, bottom, right, top, which differs from the
            /// field order, so callers must follow this signature.
            /// </summary>
            public StringQuad(string left, string bottom, string right, string top)
            {
                Left = left;
                Bottom = bottom;
                Right = right;
                Top = top;
            }

            /// <summary>
            /// The text lists Left, Right, Top and Bottom in that order, separated by single
            /// spaces.
            /// </summary>
            public override string ToString()
            {
                return Left + " " + Right + " " + Top + " " + Bottom;
            }
        }

        /// <summary>
        /// The fields follow the order of the Win32 POINT structure, and MSG embeds it at the end
        /// in the same way the native MSG does.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        private enum IncludeNewLines
        {
            Include = 0,
            Exclude = 1
        }

        public struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public POINT pt;
        }

        private enum OperationsGranted
        {
            All = 1,
            Create = 2,
            Delete = 3,
            Modify = 4,
            Copy = 5,
            UseAccessibility = 6,
            Select = 7,
            Open = 8,
            ChangeSecuritySettings = 9,
            HighQualityPrinting = 10,
            LowQualityPrinting = 11,
            FormFillIn = 12,
            RotatePages = 13,
            CropPages = 14,
            SummarizeAnnotations = 15,
            InsertPages = 16,
            ReplacePages = 17,
            ReorderPages = 18,
            FullDocumentSave = 19,
            Import = 20,
            Export = 21
        }

        private struct PDFLine
        {
            public int Offset;
            public int Length;
            public string Text;
            public double FontSize;
            public string FontName;
            /// <summary>
            /// Quad is a class, so copying a PDFLine copies only the reference, and both copies
            /// share one rectangle.
            /// </summary>
            public Quad LineQuads;
        }

        private enum PDFState
        {
            Undefined = 0,
            NoPages = 1,
            PageWithNoText = 2,
            Normal = 3
        }

        /// <summary>
        /// If these fields are not set, they take their enums' zero members: Unintialised, Playing
        /// and Undefined.
        /// </summary>
        private struct ProgramState
        {
            public ReadFrom ReadingStart;
            public int StartReadingAt;
            public TTSState SpeechState;
            public PDFState PDF;
        }

        private enum ReadFrom
        {
            Unintialised = 0,
            NoSelectionMade = 1,
            SelectionMade = 2,
            ContinueReading = 3
        }

        private struct Sentence
        {
            public int Offset;
            public int Length;
        }

        private enum TTSState
        {
            Playing = 0,
            Stopped = 1,
            Uninitialised = 2
        }

        private enum ZoomMode
        {
            Automatic = 0,
            ActualSize = 100,
            FitWidth = -2,
            FitPage = -1,
            FitVisible = -3
        }
    }
}
