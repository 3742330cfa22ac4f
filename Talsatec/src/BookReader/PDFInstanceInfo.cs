/*
 * Describes an opened PDF by its document ID, path, modified flag and protected flag. Because this
 * is a value type, setting a property changes only the copy it is set on.
 */
namespace Talsatec.BookReader
{
    internal struct PDFInstanceInfo
    {
        private string _concretePath;
        private int _docID;
        private bool _modified;
        private bool _isProtected;

        /// <summary>
        /// A struct constructor must assign every field before it returns, so both flags start as
        /// false.
        /// </summary>
        public PDFInstanceInfo(string concretePath, int docID)
        {
            _concretePath = concretePath;
            _docID = docID;
            _modified = false;
            _isProtected = false;
        }

        /// <summary>
        /// The type test runs before the cast, so null or an object of another type returns false
        /// instead of throwing.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is PDFInstanceInfo && this == (PDFInstanceInfo)obj;
        }
        /// <summary>
        /// Equality compares only DocID. Two instances with the same ID but different paths or
        /// flags are equal.
        /// </summary>
        public static bool operator ==(PDFInstanceInfo x, PDFInstanceInfo y)
        {
            return x._docID == y._docID;
        }
        public static bool operator !=(PDFInstanceInfo x, PDFInstanceInfo y)
        {
            return !(x == y);
        }
        public override int GetHashCode()
        {
            return _docID.GetHashCode();
        }

        public string ConcretePath
        {
            get { return _concretePath; }
            set { _concretePath = value; }
        }
        public int DocID
        {
            get { return _docID; }
            set { _docID = value; }
        }
        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }
        public bool IsProtected
        {
            get { return _isProtected; }
            set { _isProtected = value; }
        }
    }
}
