/*
 * Wraps a native speech engine for managed callers through one shared instance. The first GetRef
 * call starts the engine, reads every installed voice's name and language into a list, opens voice
 * 0 and registers a callback. The engine then reports stream begin, stream end, word boundaries
 * and phoneme boundaries through that callback, and EventHandler turns each report into a public
 * event. Voice selection, speaking, stopping, volume, rate and saving to a file are direct calls
 * into the same native library, so they all act on the one engine state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace AcaSpeakNet
{
    /// <summary>
    /// Each value is passed unchanged as the native format code, so WAV goes across as 1, WMA as 2
    /// and OGG as 3.
    /// </summary>
    public enum AudioFileType
    {
        WAV = 1,
        WMA = 2,
        OGG = 3
    }

    /// <summary>
    /// Equality and ordering look only at Name, so two voices with the same name but different
    /// languages compare equal, and a voice can be compared directly with a plain string.
    /// </summary>
    public class Voice : IEquatable<string>, IEquatable<Voice>, IComparable<string>, IComparable<Voice>
    {
        public string Name { get; set; }
        public string Language { get; set; }

        #region IEquatable and IComparable members

        /// <summary>
        /// string.Equals is ordinal and case-sensitive, so "Anna" does not equal "anna".
        /// </summary>
        public bool Equals(string other)
        {
            return Name.Equals(other);
        }

        public bool Equals(Voice other)
        {
            return Name.Equals(other.Name);
        }

        /// <summary>
        /// string.CompareTo is culture-sensitive, so ordering can disagree with the ordinal test
        /// used by Equals.
        /// </summary>
        public int CompareTo(string other)
        {
            return Name.CompareTo(other);
        }

        public int CompareTo(Voice other)
        {
            return Name.CompareTo(other.Name);
        }

        #endregion

        #region Overloaded operators

        public static implicit operator string(Voice src)
        {
            return src.Name;
        }

        /// <summary>
        /// Builds a voice with only Name set and Language left null; SetVoice(string) uses this
        /// conversion to search the list by name.
        /// </summary>
        public static implicit operator Voice(string src)
        {
            Voice v = new Voice();
            v.Name = src;
            return v;
        }

        #endregion
    }


    /// <summary>
    /// The constructor is private, so instances come only from GetRef, which hands out one shared
    /// engine.
    /// </summary>
    public class AcaSpeak
    {

        #region Callbacks

        /// Event listener callback delegate
        private delegate void AcaSpeak_EventProc(short msg, Int32 len, Int32 pos);

        /// Begin stream callback
        public delegate void BeginStreamEventHandler();

        /// End stream callback
        public delegate void EndStreamEventHandler();

        /// Phoneme boundary callback
        public delegate void PhonemeBoundaryEventHandler();

        /// Word boundary callback
        public delegate void WordBoundaryEventHandler(int wordLength, int startPos);
        #endregion

        #region Global constants

        /// <summary>
        /// These are the codes the engine passes as msg to EventHandler; they run from 1 to 4 and
        /// are not bit flags.
        /// </summary>
        const int ACASPEAK_BOUNDARY_WORD = 1;
        const int ACASPEAK_BOUNDARY_PHONE = 2;
        const int ACASPEAK_BOUNDARY_BEGIN = 3;
        const int ACASPEAK_BOUNDARY_END = 4;

        /// <summary>
        /// These are bit flags for SetEventInterest; ORing all four gives 4|8|1|2 = 15, which
        /// requests every kind of message.
        /// </summary>
        const int ACASPEAK_LISTEN_WORD = 1;
        const int ACASPEAK_LISTEN_PHONE = 2;
        const int ACASPEAK_LISTEN_BEGIN = 4;
        const int ACASPEAK_LISTEN_END = 8;

        #endregion

        #region DLL import

        /// <summary>
        /// BStr marshalling turns each managed string into a BSTR for the call. For the imports
        /// below that return strings, the marshaller converts the returned BSTR back to a string
        /// and frees it.
        /// </summary>
        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern short AcaSpeak_Initialise([MarshalAs(UnmanagedType.BStr)] string voiceDir, [MarshalAs(UnmanagedType.BStr)] string key);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_Uninit();

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern short AcaSpeak_GetVoiceCount();

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern String AcaSpeak_GetVoiceName(short index);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern String AcaSpeak_GetVoiceLanguage([MarshalAs(UnmanagedType.BStr)] string name);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_OpenVoice([MarshalAs(UnmanagedType.BStr)] string name);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_Speak([MarshalAs(UnmanagedType.BStr)] string text);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_SetEventListener(AcaSpeak_EventProc eventProc);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_SetEventInterest(short interest);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_Stop();

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_SetVolume(short volume);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern short AcaSpeak_GetVolume();

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_SetRate(short rate);

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern short AcaSpeak_GetRate();

        [DllImport("AcaSpeak.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void AcaSpeak_SaveToAudio([MarshalAs(UnmanagedType.BStr)] string text, [MarshalAs(UnmanagedType.BStr)] string file, short format);

        #endregion

        #region Callbacks

        /// Begin stream callback
        public event BeginStreamEventHandler BeginStream;

        /// End stream callback
        public event EndStreamEventHandler EndStream;

        /// Phoneme boundary callback
        public event PhonemeBoundaryEventHandler PhonemeBoundary;

        /// Word boundary callback
        public event WordBoundaryEventHandler WordBoundary;
        
        #endregion

        #region Events

        // Dispatches the native engine's boundary messages to the public events
        private void EventHandler(short msg, Int32 len, Int32 pos)
        {
            // An event with no subscribers is null and is skipped; a msg outside the four codes is
            // ignored.
            switch (msg)
            {
            case ACASPEAK_BOUNDARY_BEGIN:
                if (BeginStream != null)
                    BeginStream();
                break;

            case ACASPEAK_BOUNDARY_END:
                if (EndStream != null)
                    EndStream();
                break;

            case ACASPEAK_BOUNDARY_PHONE:
                if (PhonemeBoundary != null)
                    PhonemeBoundary();
                break;

            // Only word boundaries carry data: len and pos are passed on as wordLength and
            // startPos.
            case ACASPEAK_BOUNDARY_WORD:
                if (WordBoundary != null)
                    WordBoundary(len, pos);
                break;
            }
        }
        #endregion

        // Number of instances of the object
        static int mInstanceCount = 0;
        /// <summary>
        /// Set by the first GetRef call whose engine starts and returned by every later one.
        /// </summary>
        static AcaSpeak mInstance;

        /// <summary>
        /// Filled once in the constructor, so VoiceCount and Voices show the voices that were
        /// installed at initialisation.
        /// </summary>
        private int mVoiceCount;
        private List<Voice> mVoices = new List<Voice>();

        /// <summary>
        /// Index into mVoices; it starts at 0, which matches the voice the constructor opens.
        /// </summary>
        private int mCurrentVoice;

        // Keeps the callback passed to the native engine alive
        private AcaSpeak_EventProc mEventProc;

        public int VoiceCount { get { return mVoiceCount; } }

        public Voice[] Voices { get { return mVoices.ToArray(); } }

        /// <summary>
        /// With no voices installed the list is empty, and this indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Voice CurrentVoice { get { return mVoices[mCurrentVoice]; } }

        public int Volume
        {
            get { return AcaSpeak_GetVolume(); }
            // In an unchecked context the cast keeps only the low 16 bits, so 40000 reaches the
            // engine as -25536; Speed behaves the same way.
            set { AcaSpeak_SetVolume((short)value); }
        }

        public int Speed
        {
            get { return AcaSpeak_GetRate(); }
            set { AcaSpeak_SetRate((short)value); }
        }


        #region Operational methods

        /// <summary>
        /// Order matters: the engine is initialised before voices are queried, each language is
        /// looked up by the name just read, and a voice is opened before the event interest and the
        /// listener are set.
        /// </summary>
        private AcaSpeak(string voiceDir, string key)
        {
            // The finalizer ends only an engine that was handed out: one that failed to start, or
            // whose library is missing, is neither ended later nor throws on the finalizer thread.
            GC.SuppressFinalize(this);
            short status = AcaSpeak_Initialise(voiceDir, key);
            if (0 != status)
            {
                throw new ExternalException("AcaSpeak_Initialise failed", status);
            }
            mVoiceCount = AcaSpeak_GetVoiceCount();
            for (int i = 0; i < mVoiceCount; ++i)
            {
                Voice v = new Voice();
                v.Name = AcaSpeak_GetVoiceName((short)i);
                v.Language = AcaSpeak_GetVoiceLanguage(v.Name);
                mVoices.Add(v);
            }

            // With zero voices, no voice is opened and no listener is registered, so none of the
            // events is ever raised.
            if (mVoiceCount > 0)
            {
                AcaSpeak_OpenVoice(mVoices[0].Name);
                AcaSpeak_SetEventInterest(ACASPEAK_LISTEN_BEGIN | ACASPEAK_LISTEN_END | ACASPEAK_LISTEN_WORD | ACASPEAK_LISTEN_PHONE);
                mEventProc = new AcaSpeak_EventProc(EventHandler);
                AcaSpeak_SetEventListener(mEventProc);
            }
            GC.ReRegisterForFinalize(this);
        }

        ~AcaSpeak()
        {
            AcaSpeak_Uninit();
        }

        /// <summary>
        /// Only the first call that starts the engine builds it; later calls return the same
        /// instance and ignore their own voiceDir and key. For example, a second call with a
        /// different key still gets the engine that was started with the first key. A call whose
        /// engine fails to start throws, and the next call tries again.
        /// </summary>
        public static AcaSpeak GetRef(string voiceDir, string key)
        {
            ++mInstanceCount;
            if (null == mInstance)
            {
                mInstance = new AcaSpeak(voiceDir, key);
            }
            return mInstance;
        }

        public void SetVoice(int index)
        {
            // The index is stored before it is used, so an index outside 0 to VoiceCount-1 leaves
            // mCurrentVoice changed when the indexer below throws.
            mCurrentVoice = index;
            AcaSpeak_OpenVoice(mVoices[mCurrentVoice].Name);
            // The interest and the listener are set again after each OpenVoice, in the same order
            // the constructor uses.
            AcaSpeak_SetEventInterest(ACASPEAK_LISTEN_BEGIN | ACASPEAK_LISTEN_END | ACASPEAK_LISTEN_WORD | ACASPEAK_LISTEN_PHONE);
            mEventProc = new AcaSpeak_EventProc(EventHandler);
            AcaSpeak_SetEventListener(mEventProc);
        }

        public void SetVoice(string name)
        {
            // The name is converted to a Voice, and List.IndexOf compares through
            // IEquatable<Voice>, that is, by Name. When no voice matches, IndexOf returns -1 and
            // the indexer below throws.
            mCurrentVoice = mVoices.IndexOf(name);
            AcaSpeak_OpenVoice(mVoices[mCurrentVoice].Name);
            AcaSpeak_SetEventInterest(ACASPEAK_LISTEN_BEGIN | ACASPEAK_LISTEN_END | ACASPEAK_LISTEN_WORD | ACASPEAK_LISTEN_PHONE);
            mEventProc = new AcaSpeak_EventProc(EventHandler);
            AcaSpeak_SetEventListener(mEventProc);
        }

        public void Speak(string text)
        {
            // Boundary and stream events for this text arrive through EventHandler, not as a
            // return value.
            AcaSpeak_Speak(text);
        }

        public void Stop()
        {
            AcaSpeak_Stop();
        }

        public void SaveToAudio(string text, string file, AudioFileType fileType)
        {
            // Only the numeric value of fileType reaches the engine, so an undefined value cast
            // from a number such as 7 is passed on unchanged.
            AcaSpeak_SaveToAudio(text, file, (short)fileType);
        }

        #endregion
    }
}
