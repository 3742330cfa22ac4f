/*
 * Bridges a COM speech control into .NET events and calls: AASpeechCtrlClass exposes the control's
 * methods, _IAASpeechCtrlEvents_EventProvider turns each .NET event subscription into a COM
 * connection-point advisory, and _IAASpeechCtrlEvents_SinkHelper receives the engine's callbacks
 * and forwards them to one .NET delegate. Every added handler gets its own sink helper and its own
 * Advise call, and the returned cookie is kept so the matching remove can Unadvise exactly that
 * connection. The connection point is looked up lazily on the first add and released when the last
 * sink is removed, so a later add looks it up again. All adds and removes lock the provider, which
 * serializes changes to the shared sink list and connection point.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace DradeRex
{
    /// <summary>
    /// Callback object handed to the engine through Advise; the engine calls its methods for every
    /// event, and each method forwards only if its own delegate field is set.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IAASpeechCtrlEvents_SinkHelper : _IAASpeechCtrlEvents
    {
        /// <summary>
        /// The provider fills exactly one of these delegate fields per helper, so a helper created
        /// for one event ignores the callbacks for all the others.
        /// </summary>
        public _IAASpeechCtrlEvents_AudioOpenEventHandler m_AudioOpenDelegate;

        public _IAASpeechCtrlEvents_AudioCloseEventHandler m_AudioCloseDelegate;

        public _IAASpeechCtrlEvents_TextStartEventHandler m_TextStartDelegate;

        public _IAASpeechCtrlEvents_TextEndEventHandler m_TextEndDelegate;

        public _IAASpeechCtrlEvents_WordPositionEventHandler m_WordPositionDelegate;

        public _IAASpeechCtrlEvents_PhonemeEventHandler m_PhonemeDelegate;

        public _IAASpeechCtrlEvents_AudioDataEventHandler m_AudioDataDelegate;

        public _IAASpeechCtrlEvents_LastErrorEventHandler m_LastErrorDelegate;

        public _IAASpeechCtrlEvents_AcaPhonemeEventHandler m_AcaPhonemeDelegate;

        public _IAASpeechCtrlEvents_MouthPositionEventHandler m_MouthPositionDelegate;

        /// <summary>
        /// Cookie returned by Advise for this helper; remove passes it to Unadvise to detach this
        /// one connection and no other.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Every advised helper receives this callback, so with several subscriptions to different
        /// events most helpers fall through the null check and do nothing.
        /// </summary>
        public void AudioOpen()
        {
            if (m_AudioOpenDelegate != null)
            {
                m_AudioOpenDelegate();
            }
        }

        public void AudioClose()
        {
            if (m_AudioCloseDelegate != null)
            {
                m_AudioCloseDelegate();
            }
        }

        /// <summary>
        /// lTextId is forwarded unchanged; no lookup or validation happens here.
        /// </summary>
        public void TextStart(int lTextId)
        {
            if (m_TextStartDelegate != null)
            {
                m_TextStartDelegate(lTextId);
            }
        }

        public void TextEnd(int lTextId)
        {
            if (m_TextEndDelegate != null)
            {
                m_TextEndDelegate(lTextId);
            }
        }

        /// <summary>
        /// The word position and byte count are passed through as ints exactly as the engine supplies
        /// them.
        /// </summary>
        public void WordPosition(int lTextId, int lWordPos, int lByteCount)
        {
            if (m_WordPositionDelegate != null)
            {
                m_WordPositionDelegate(lTextId, lWordPos, lByteCount);
            }
        }

        /// <summary>
        /// The seven values reach the delegate in the same order as they arrive from the engine.
        /// </summary>
        public void Phoneme(int lTextId, short sEnginePhoneme1, short sEnginePhoneme2, short sIPAPhoneme1, short sIPAPhoneme2, int lDuration, int lByteCount)
        {
            if (m_PhonemeDelegate != null)
            {
                m_PhonemeDelegate(lTextId, sEnginePhoneme1, sEnginePhoneme2, sIPAPhoneme1, sIPAPhoneme2, lDuration, lByteCount);
            }
        }

        /// <summary>
        /// lDataCount and lDataSize are plain ints handed straight to the delegate; this method does not
        /// read any memory.
        /// </summary>
        public void AudioData(int lTextId, int lDataCount, int lDataSize)
        {
            if (m_AudioDataDelegate != null)
            {
                m_AudioDataDelegate(lTextId, lDataCount, lDataSize);
            }
        }

        /// <summary>
        /// The error code is forwarded as received, with no mapping or exception.
        /// </summary>
        public void LastError(int lErrorCode)
        {
            if (m_LastErrorDelegate != null)
            {
                m_LastErrorDelegate(lErrorCode);
            }
        }

        /// <summary>
        /// Same pass-through pattern as Phoneme but with four engine codes and one IPA code.
        /// </summary>
        public void AcaPhoneme(int lTextId, short sEnginePhoneme1, short sEnginePhoneme2, short sEnginePhoneme3, short sEnginePhoneme4, short sIPAPhoneme1, int lDuration, int lByteCount)
        {
            if (m_AcaPhonemeDelegate != null)
            {
                m_AcaPhonemeDelegate(lTextId, sEnginePhoneme1, sEnginePhoneme2, sEnginePhoneme3, sEnginePhoneme4, sIPAPhoneme1, lDuration, lByteCount);
            }
        }

        /// <summary>
        /// All twelve values are handed on in arrival order, so a handler must match this parameter
        /// order exactly.
        /// </summary>
        public void MouthPosition(int lTextId, short sIPAPhoneme1, short sMouthPos1, short sMouthPos2, short sMouthPos3, short sMouthPos4, short sMouthPos5, short sMouthPos6, short sMouthPos7, short sMouthPos8, int lDuration, int lByteCount)
        {
            if (m_MouthPositionDelegate != null)
            {
                m_MouthPositionDelegate(lTextId, sIPAPhoneme1, sMouthPos1, sMouthPos2, sMouthPos3, sMouthPos4, sMouthPos5, sMouthPos6, sMouthPos7, sMouthPos8, lDuration, lByteCount);
            }
        }

        /// <summary>
        /// Starts with a zero cookie and no delegates; the provider sets the cookie right after
        /// Advise and then a single delegate.
        /// </summary>
        internal _IAASpeechCtrlEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_AudioOpenDelegate = null;
            m_AudioCloseDelegate = null;
            m_TextStartDelegate = null;
            m_TextEndDelegate = null;
            m_WordPositionDelegate = null;
            m_PhonemeDelegate = null;
            m_AudioDataDelegate = null;
            m_LastErrorDelegate = null;
            m_AcaPhonemeDelegate = null;
            m_MouthPositionDelegate = null;
        }
    }

    internal sealed partial class _IAASpeechCtrlEvents_EventProvider : _IAASpeechCtrlEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor from the runtime wrapper; it is the only source for the
        /// connection point that Init looks up.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one helper per subscribed handler, in subscription order; null before the first
        /// add and again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means not yet initialised or released after the last removal; every add checks it
        /// to decide whether Init must run.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called only from the add methods while holding the lock and only when m_ConnectionPoint
        /// is null.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // Interface identifier of the event source interface, built from a fixed 16-byte
            // array.
            System.Guid g = new System.Guid(new byte[] { 0x3C, 0xD7, 0xC6, 0x68, 0xEB, 0xA7, 0x99, 0x48, 0xBF, 0xA7, 0x96, 0x7, 0x93, 0xCF, 0xE, 0xF6 });
            // A failing lookup surfaces as an exception before the assignment below, so
            // m_ConnectionPoint stays null and the next add tries again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out pCP);
            this.m_ConnectionPoint = pCP;
            // A fresh empty list; at this point the old one is always null, since removal clears
            // both fields together.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Subscribes a handler by creating a new sink helper, advising it on the connection point,
        /// storing the cookie, setting the delegate and recording the helper in the list.
        /// </summary>
        public void add_AudioOpen(_IAASpeechCtrlEvents_AudioOpenEventHandler value)
        {
            // Locking the provider keeps the lazy Init, the Advise and the list update together,
            // so concurrent adds and removes cannot interleave.
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                // From this call on the engine may call the helper; a callback arriving before the
                // delegate is set below finds it null and is ignored.
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                // Combine with a null first argument returns value itself, so the helper holds
                // exactly this handler; with a null value it stays advised but holds nothing, and
                // no remove can find it.
                _IAASpeechCtrlEvents_SinkHelper.m_AudioOpenDelegate = (_IAASpeechCtrlEvents_AudioOpenEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_AudioOpenDelegate, value);
                // Added last, so if Advise throws the list never contains a helper without a valid
                // cookie.
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Unsubscribes by finding the first helper whose delegate equals value, unadvising its
        /// cookie and removing it from the list, releasing the connection point when it was the
        /// last one.
        /// </summary>
        public void remove_AudioOpen(_IAASpeechCtrlEvents_AudioOpenEventHandler value)
        {
            lock (this)
            {
                // Null when nothing was ever added or after the last removal, so removing then is
                // a no-op.
                if (this.m_aEventSinkHelpers != null)
                {
                    // Count is taken before removal; the loop breaks right after RemoveAt, so the
                    // stale bound is never used to index the shortened list.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        // Delegate equality compares target and method, so an equal delegate built
                        // separately also matches; only the first match goes, so a handler added
                        // twice needs two removes.
                        if (_IAASpeechCtrlEvents_SinkHelper.m_AudioOpenDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_AudioOpenDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            // count is the size before removal, so 1 means the list is now empty;
                            // with two handlers the first remove only unadvises and the second
                            // also releases.
                            if (count <= 1)
                            {
                                // Drops the wrapper's reference and nulls both fields, so the next
                                // add runs Init and builds a new list.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in
        /// m_AudioCloseDelegate.
        /// </summary>
        public void add_AudioClose(_IAASpeechCtrlEvents_AudioCloseEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_AudioCloseDelegate = (_IAASpeechCtrlEvents_AudioCloseEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_AudioCloseDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_AudioCloseDelegate; helpers
        /// for other events are skipped because their field here is null.
        /// </summary>
        public void remove_AudioClose(_IAASpeechCtrlEvents_AudioCloseEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_AudioCloseDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_AudioCloseDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in
        /// m_TextStartDelegate.
        /// </summary>
        public void add_TextStart(_IAASpeechCtrlEvents_TextStartEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_TextStartDelegate = (_IAASpeechCtrlEvents_TextStartEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_TextStartDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_TextStartDelegate.
        /// </summary>
        public void remove_TextStart(_IAASpeechCtrlEvents_TextStartEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_TextStartDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_TextStartDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in m_TextEndDelegate.
        /// </summary>
        public void add_TextEnd(_IAASpeechCtrlEvents_TextEndEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_TextEndDelegate = (_IAASpeechCtrlEvents_TextEndEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_TextEndDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_TextEndDelegate.
        /// </summary>
        public void remove_TextEnd(_IAASpeechCtrlEvents_TextEndEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_TextEndDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_TextEndDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in
        /// m_WordPositionDelegate.
        /// </summary>
        public void add_WordPosition(_IAASpeechCtrlEvents_WordPositionEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_WordPositionDelegate = (_IAASpeechCtrlEvents_WordPositionEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_WordPositionDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_WordPositionDelegate.
        /// </summary>
        public void remove_WordPosition(_IAASpeechCtrlEvents_WordPositionEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_WordPositionDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_WordPositionDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in m_PhonemeDelegate.
        /// </summary>
        public void add_Phoneme(_IAASpeechCtrlEvents_PhonemeEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_PhonemeDelegate = (_IAASpeechCtrlEvents_PhonemeEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_PhonemeDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_PhonemeDelegate.
        /// </summary>
        public void remove_Phoneme(_IAASpeechCtrlEvents_PhonemeEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_PhonemeDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_PhonemeDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in
        /// m_AudioDataDelegate.
        /// </summary>
        public void add_AudioData(_IAASpeechCtrlEvents_AudioDataEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_AudioDataDelegate = (_IAASpeechCtrlEvents_AudioDataEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_AudioDataDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_AudioDataDelegate.
        /// </summary>
        public void remove_AudioData(_IAASpeechCtrlEvents_AudioDataEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_AudioDataDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_AudioDataDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in
        /// m_LastErrorDelegate.
        /// </summary>
        public void add_LastError(_IAASpeechCtrlEvents_LastErrorEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_LastErrorDelegate = (_IAASpeechCtrlEvents_LastErrorEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_LastErrorDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_LastErrorDelegate.
        /// </summary>
        public void remove_LastError(_IAASpeechCtrlEvents_LastErrorEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_LastErrorDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_LastErrorDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in
        /// m_AcaPhonemeDelegate.
        /// </summary>
        public void add_AcaPhoneme(_IAASpeechCtrlEvents_AcaPhonemeEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_AcaPhonemeDelegate = (_IAASpeechCtrlEvents_AcaPhonemeEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_AcaPhonemeDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_AcaPhonemeDelegate.
        /// </summary>
        public void remove_AcaPhoneme(_IAASpeechCtrlEvents_AcaPhonemeEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_AcaPhonemeDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_AcaPhonemeDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription steps as add_AudioOpen, with the handler stored in
        /// m_MouthPositionDelegate.
        /// </summary>
        public void add_MouthPosition(_IAASpeechCtrlEvents_MouthPositionEventHandler value)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = new _IAASpeechCtrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_IAASpeechCtrlEvents_SinkHelper, out cookie);
                _IAASpeechCtrlEvents_SinkHelper.m_dwCookie = cookie;
                _IAASpeechCtrlEvents_SinkHelper.m_MouthPositionDelegate = (_IAASpeechCtrlEvents_MouthPositionEventHandler)System.Delegate.Combine(_IAASpeechCtrlEvents_SinkHelper.m_MouthPositionDelegate, value);
                this.m_aEventSinkHelpers.Add(_IAASpeechCtrlEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Same removal steps as remove_AudioOpen, matching against m_MouthPositionDelegate.
        /// </summary>
        public void remove_MouthPosition(_IAASpeechCtrlEvents_MouthPositionEventHandler value)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper = (_IAASpeechCtrlEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (_IAASpeechCtrlEvents_SinkHelper.m_MouthPositionDelegate != null && _IAASpeechCtrlEvents_SinkHelper.m_MouthPositionDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the container; no connection point is looked up and nothing is advised until
        /// the first add. The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _IAASpeechCtrlEvents_EventProvider(object RCWObject)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWObject;
        }

        /// <summary>
        /// Unadvises every helper and releases the connection point now; the class has no finalizer,
        /// as under Mono one may run after the connection point's wrapper was finalized and abort.
        /// </summary>
        public void Dispose()
        {
            this.Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Runtime-created wrapper for the COM class with this Guid; constructing it creates the COM
    /// object, and each extern method below is routed by the runtime to the COM method with the
    /// given DispId.
    /// </summary>
    [Guid("62D734B4-3A0A-484A-BA71-ABF084F0EA2E")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("DradeRex._IAASpeechCtrlEvents\0\0")]
    [ComImport]
    public partial class AASpeechCtrlClass : IAASpeechCtrl, AASpeechCtrl, _IAASpeechCtrlEvents_Event
    {
        /// <summary>
        /// Passes the mode, port and address to the engine; the address string is marshalled as a
        /// BSTR and the int result is returned unchanged.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ConnectEngine([In] int nConnectionMode, [In] int nPort, [In][MarshalAs(UnmanagedType.BStr)] string bstrServerAddress);

        /// <summary>
        /// Takes no arguments and returns the engine's int result directly.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DisconnectEngine();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Enumerate();

        /// <summary>
        /// The command string is marshalled as a BSTR; its content is not checked on the managed
        /// side.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Load([In][MarshalAs(UnmanagedType.BStr)] string bstrCmd);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Unload();

        /// <summary>
        /// Sends the text as a BSTR together with the caller's lTextId; the event callbacks above
        /// each carry a text id parameter of their own.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Speak([In][MarshalAs(UnmanagedType.BStr)] string bstrText, [In] int lTextId);

        /// <summary>
        /// Stop, Pause and Resume take no arguments and each return the engine's int result
        /// unchanged.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Stop();

        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Pause();

        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Resume();

        /// <summary>
        /// The int mask is passed through unchanged to the engine.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int EventMask([In] int ulEvtMask);

        /// <summary>
        /// The object argument is marshalled as a VARIANT because of UnmanagedType.Struct, so it
        /// must be a type the runtime can convert to one.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetVarAudioData([In][MarshalAs(UnmanagedType.Struct)] object vData);

        /// <summary>
        /// pData is passed by reference in both directions together with lDataSize, so the engine
        /// can write back into the caller's int.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetAudioData([In][Out] ref int pData, [In] int lDataSize);

        /// <summary>
        /// Unlike the other members it returns nothing, so the engine gives no status for this
        /// call.
        /// </summary>
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ServerShutdown(int nState);
    }
}
