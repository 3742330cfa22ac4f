// Stand-in for the interop types of the ActiveX PDF viewer control (its event delegate, the
// event's argument and the smart-pointer interface of a viewer object); part of the viewer control
// stand-in, see AxCoPDFXCview.cs.
namespace AxPDFXCviewAxLib
{
    public delegate void _IPDFXCviewEvents_OnEventEventHandler(object sender, _IPDFXCviewEvents_OnEventEvent e);

    /// <summary>
    /// type 1: a property changed (name is its full name); 3: a prompt that waits for a
    /// UserChoice; 4: a notification whose details are properties under its name.
    /// </summary>
    public class _IPDFXCviewEvents_OnEventEvent
    {
        public int type;
        public string name;

        public _IPDFXCviewEvents_OnEventEvent(int type, string name)
        {
            this.type = type;
            this.name = name;
        }
    }

    /// <summary>
    /// A viewer object handed out by the ".SP" verb: its properties are read by names relative
    /// to the object, e.g. "Words[3].String" under "Documents[#1].Pages[0].Text".
    /// </summary>
    internal class SmartPointer : PDFXCviewAxLib.IPDFXCsmartp
    {
        private AxCoPDFXCview mOwner;
        private string mPath;

        public SmartPointer(AxCoPDFXCview owner, string path)
        {
            mOwner = owner;
            mPath = path;
        }

        public void GetProperty(string name, out object value, int flags = 0)
        {
            mOwner.GetProperty(mPath + "." + name, out value, flags);
        }
    }
}

namespace PDFXCviewAxLib
{
    public interface IPDFXCsmartp
    {
        void GetProperty(string name, out object value, int flags = 0);
    }
}
