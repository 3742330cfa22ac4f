/*
 * Holds a page, an index and a result object. All three are set once by the constructor and are
 * exposed only as read-only properties.
 */
using System;

namespace Talsatec.BookReader
{
    internal class SelectedAnnotationData
    {
        private int _page;
        private int _index;
        private object _result;
        public SelectedAnnotationData(int page, int index, object result)
        {
            _page = page;
            _index = index;
            _result = result;
        }

        public int Page { get { return _page; } }
        public int Index { get { return _index; } }
        public object Result { get { return _result; } }
    }
}
