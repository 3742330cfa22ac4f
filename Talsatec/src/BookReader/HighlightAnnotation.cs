/*
 * Holds highlight annotations in two forms that share a page, contents and a name. One form keeps
 * colour and quads as plain strings, the same four fields SerialAnnotation carries for JSON. The
 * other keeps a Color, an offset, a length and an opacity, which PDFObjectArray packs into an
 * object array. Each concrete constructor calls SetDefaults before assigning its arguments, so
 * every new annotation gets a fresh GUID name and default colour that explicit arguments then
 * overwrite.
 */
using System;
using System.Drawing;

using AxPDFXCviewAxLib;
using PDFXCviewAxLib;
using AcaSpeakNet;

namespace Talsatec.BookReader
{
    abstract class HighlightAnnotation
    {
        protected string _page;
        protected string _contents;
        protected string _name;
        public string Page { get { return _page; } }
        public string Contents { get { return _contents; } set { _contents = value; } }
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Subclasses assign a new name and their default colour here; constructors call it first
        /// so that values passed in take precedence.
        /// </summary>
        public abstract void SetDefaults();
    }
    /// <summary>Used for serializing highlights into JSON.</summary>
    class SerialAnnotation
    {
        public string page { get; set; }
        public string colour { get; set; }
        public string quads { get; set; }
        public string contents { get; set; }
    }
    class JSHighlightAnnotation: HighlightAnnotation
    {
        private string _colour;
        private string _quads;

        public JSHighlightAnnotation()
            : base()
        {
            SetDefaults();
        }

        /// <summary>
        /// Does not chain to the parameterless constructor; it calls SetDefaults itself, and the
        /// colour assigned after that replaces the default hex string.
        /// </summary>
        public JSHighlightAnnotation(string page, string colour, string quads)
        {
            SetDefaults();
            _page = page;
            _colour = colour;
            _quads = quads;
        }

        public string Colour { get { return _colour; } set { _colour = value; } }
        public string Quads { get { return _quads; } set { _quads = value; } }

        public override void SetDefaults()
        {
            // A new GUID string on each call, so calling SetDefaults again also renames the
            // annotation.
            _name = Guid.NewGuid().ToString();
            _colour = "#800080";
        }

    }
    class TrackerHighlightAnnotation: HighlightAnnotation
    {
        private Color _colour;
        private int _offset;
        private int _length;

        private double _opacity;

        public TrackerHighlightAnnotation()
            : base()
        {
            SetDefaults();
        }
        public TrackerHighlightAnnotation(string page, Color colour, int offset, int length)
        {
            SetDefaults();
            _page = page;
            _colour = colour;
            _offset  = offset;
            _length = length;
        }

        public double Opacity { get { return _opacity; } set { _opacity = value; } }
        public int Offset { get { return _offset; } set { _offset = value; } }
        public int Length { get { return _length; } set { _length = value; } }
        public Color Colour { get { return _colour; } }

        public object[] PDFObjectArray()
        {
            // Callers index this array by position: offset, length, colour, opacity, then name.
            // ColorTranslator.ToWin32 puts red in the low byte, so the default Color.Yellow (255,
            // 255, 0) becomes 0x0000FFFF.
            object[] arr = { _offset, _length, ColorTranslator.ToWin32(_colour), _opacity, _name };
            return arr;
        }

        public override void SetDefaults()
        {
            _name = Guid.NewGuid().ToString();
            _colour = Color.Yellow;
            _opacity = 0.65;
        }
    }
}
