/*
 * The speech control's events on the .NET side: the event interface implemented by the provider and
 * the control class, the coclass interface, the provider's explicit events and its clean-up, and
 * the control class's events.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("Tests")]

namespace DradeRex
{
    /// <summary>
    /// The control's callbacks as .NET events; the runtime serves them through
    /// _IAASpeechCtrlEvents_EventProvider, so each handler added becomes one advised sink helper.
    /// </summary>
    [ComEventInterface(typeof(_IAASpeechCtrlEvents), typeof(_IAASpeechCtrlEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IAASpeechCtrlEvents_Event
    {
        event _IAASpeechCtrlEvents_AudioOpenEventHandler AudioOpen;

        event _IAASpeechCtrlEvents_AudioCloseEventHandler AudioClose;

        event _IAASpeechCtrlEvents_TextStartEventHandler TextStart;

        event _IAASpeechCtrlEvents_TextEndEventHandler TextEnd;

        event _IAASpeechCtrlEvents_WordPositionEventHandler WordPosition;

        event _IAASpeechCtrlEvents_PhonemeEventHandler Phoneme;

        event _IAASpeechCtrlEvents_AudioDataEventHandler AudioData;

        event _IAASpeechCtrlEvents_LastErrorEventHandler LastError;

        event _IAASpeechCtrlEvents_AcaPhonemeEventHandler AcaPhoneme;

        event _IAASpeechCtrlEvents_MouthPositionEventHandler MouthPosition;
    }

    /// <summary>
    /// The coclass view of the control: the default interface plus its events, and
    /// new AASpeechCtrl() creates an AASpeechCtrlClass.
    /// </summary>
    [ComImport]
    [Guid("543BD792-CB83-4E88-8868-FC8392ABD9D6")]
    [CoClass(typeof(AASpeechCtrlClass))]
    public interface AASpeechCtrl : IAASpeechCtrl, _IAASpeechCtrlEvents_Event
    {
    }

    internal sealed partial class _IAASpeechCtrlEvents_EventProvider
    {
        event _IAASpeechCtrlEvents_AudioOpenEventHandler _IAASpeechCtrlEvents_Event.AudioOpen { add { add_AudioOpen(value); } remove { remove_AudioOpen(value); } }

        event _IAASpeechCtrlEvents_AudioCloseEventHandler _IAASpeechCtrlEvents_Event.AudioClose { add { add_AudioClose(value); } remove { remove_AudioClose(value); } }

        event _IAASpeechCtrlEvents_TextStartEventHandler _IAASpeechCtrlEvents_Event.TextStart { add { add_TextStart(value); } remove { remove_TextStart(value); } }

        event _IAASpeechCtrlEvents_TextEndEventHandler _IAASpeechCtrlEvents_Event.TextEnd { add { add_TextEnd(value); } remove { remove_TextEnd(value); } }

        event _IAASpeechCtrlEvents_WordPositionEventHandler _IAASpeechCtrlEvents_Event.WordPosition { add { add_WordPosition(value); } remove { remove_WordPosition(value); } }

        event _IAASpeechCtrlEvents_PhonemeEventHandler _IAASpeechCtrlEvents_Event.Phoneme { add { add_Phoneme(value); } remove { remove_Phoneme(value); } }

        event _IAASpeechCtrlEvents_AudioDataEventHandler _IAASpeechCtrlEvents_Event.AudioData { add { add_AudioData(value); } remove { remove_AudioData(value); } }

        event _IAASpeechCtrlEvents_LastErrorEventHandler _IAASpeechCtrlEvents_Event.LastError { add { add_LastError(value); } remove { remove_LastError(value); } }

        event _IAASpeechCtrlEvents_AcaPhonemeEventHandler _IAASpeechCtrlEvents_Event.AcaPhoneme { add { add_AcaPhoneme(value); } remove { remove_AcaPhoneme(value); } }

        event _IAASpeechCtrlEvents_MouthPositionEventHandler _IAASpeechCtrlEvents_Event.MouthPosition { add { add_MouthPosition(value); } remove { remove_MouthPosition(value); } }

        /// <summary>
        /// Run by Dispose: unadvises every helper still in the list and releases the connection
        /// point, leaving both fields null as the last remove does, so a later add runs Init again.
        /// </summary>
        private void Cleanup()
        {
            lock (this)
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IAASpeechCtrlEvents_SinkHelper _IAASpeechCtrlEvents_SinkHelper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(_IAASpeechCtrlEvents_SinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }

    /// <summary>
    /// The control's events; the runtime implements them through the event provider named by
    /// _IAASpeechCtrlEvents_Event.
    /// </summary>
    public partial class AASpeechCtrlClass
    {
        public virtual extern event _IAASpeechCtrlEvents_AudioOpenEventHandler AudioOpen;

        public virtual extern event _IAASpeechCtrlEvents_AudioCloseEventHandler AudioClose;

        public virtual extern event _IAASpeechCtrlEvents_TextStartEventHandler TextStart;

        public virtual extern event _IAASpeechCtrlEvents_TextEndEventHandler TextEnd;

        public virtual extern event _IAASpeechCtrlEvents_WordPositionEventHandler WordPosition;

        public virtual extern event _IAASpeechCtrlEvents_PhonemeEventHandler Phoneme;

        public virtual extern event _IAASpeechCtrlEvents_AudioDataEventHandler AudioData;

        public virtual extern event _IAASpeechCtrlEvents_LastErrorEventHandler LastError;

        public virtual extern event _IAASpeechCtrlEvents_AcaPhonemeEventHandler AcaPhoneme;

        public virtual extern event _IAASpeechCtrlEvents_MouthPositionEventHandler MouthPosition;
    }
}
