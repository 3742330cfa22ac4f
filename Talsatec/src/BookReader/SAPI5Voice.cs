/*
 * Lists the speech voices installed through SAPI 5 and wraps each with a name, volume and speed
 * for speaking text. The static constructor starts one background thread that runs a dispatcher
 * loop, and all SAPI COM calls are sent to it. Callers wait until that dispatcher exists and then
 * use synchronous Invoke, so the COM objects are created and used on that one thread.
 * GetAllSAPIVoices is the entry point; it builds each wrapper on the voice thread from the token
 * list.
 */
namespace Talsatec.BookReader
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Threading;
    using SpeechLib;

    /// <summary>
    /// The SAPI5 voices available; In effect a SAPI4 to SAPI 5 wrapper.
    /// </summary>
    public class SAPI5Voice
    {
        private double mSpeed;
        private static Mutex mSpeakMutex = new Mutex();
        private static Thread mVoiceThread;
        /// <summary>
        /// Set by the voice thread once its dispatcher exists and null until then, which is why
        /// callers poll it.
        /// </summary>
        private static Dispatcher mDispatcher = null;
        SpVoice mVoice;

        static SAPI5Voice()
        {
            mVoiceThread = new Thread(() =>
            {
                // Captures the thread's own dispatcher before running its loop; Dispatcher.Run
                // blocks for the life of the thread.
                mDispatcher = Dispatcher.CurrentDispatcher;
                Dispatcher.Run();
            });

            // A background thread, so it does not keep the process alive once the foreground
            // threads end.
            mVoiceThread.IsBackground = true;

            mVoiceThread.Start();
        }

        /// <summary>
        /// Builds a voice object from an SAPI5 voice.
        /// </summary>
        /// <param name="voice">The SAPI5 voice</param>
        public SAPI5Voice(ISpeechObjectToken voice, int index)
        {
            string language = "";

            // Busy-waits in 10 ms steps until the static thread publishes its dispatcher.
            while (mDispatcher == null)
                Thread.Sleep(10);

            // From GetAllSAPIVoices this already runs on the voice thread, and Dispatcher.Invoke
            // from its own thread runs the delegate directly instead of waiting on the queue.
            RunOnVoiceThread(() => language = voice.GetAttribute("Language"));

            int language_ID;
            if (int.TryParse(language, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out language_ID))
            {
                ;
            }
            
            // GetDescription with 0 asks for the description in the default locale.
            RunOnVoiceThread(() => mName = voice.GetDescription(0));
            // Each wrapper speaks through its own SAPI voice object set to this token.
            RunOnVoiceThread(() => { mVoice = new SpVoiceClass(); mVoice.Voice = voice; });
            mIndex = index;
        }

        string mName = "";
        double mVolume = 100.0;
        bool mTtsEnabled = true; //This can only be done via marking these voices as inactive in the registry, so this serves no purpouse.
        private int mIndex = -1;

        static void RunOnVoiceThread(ThreadStart f)
        {
            // Blocks the calling thread until the delegate has run on the voice thread.
            mDispatcher.Invoke(f);
        }

        static T RunOnVoiceThread<T>(Func<T> f)
        {
            return mDispatcher.Invoke(f);
        }

        static void RunOnVoiceThreadASync(ThreadStart f)
        {
            // Queues the delegate and returns at once; exceptions it throws surface on the voice
            // thread, not in the caller.
            mDispatcher.BeginInvoke(f);
        }

        static void RunOnVoiceThreadASync(ParameterizedThreadStart f, params object[] args)
        {
            mDispatcher.BeginInvoke(f, args);
        }

        /// <summary>
        /// Get all the SAPI5 voices installed on this system.
        /// </summary>
        /// <returns>The voice on success, null if failed.</returns>
        public static SAPI5Voice[] GetAllSAPIVoices()
        {
            List<SAPI5Voice> voiceList = new List<SAPI5Voice>();

            SpVoice synth = null;
            ISpeechObjectTokens voices = null;
            ISpeechObjectToken voice = null;
            SAPI5Voice sapiVoice = null;

            // A failure anywhere ends the loop. The voices built so far are returned, or an empty
            // array, never null.
            try
            {
                while (mDispatcher == null)
                    Thread.Sleep(10);

                // Creates the synthesiser and fetches its voice tokens on the voice thread; empty
                // attribute strings ask for all voices.
                RunOnVoiceThread(() =>
                {
                    synth = new SpVoiceClass();
                    if (synth == null)
                        return;
                    voices = synth.GetVoices("", "");
                });
                // The loop variable captured by the lambda is read correctly because Invoke
                // finishes before i changes.
                for (int i = 0; i < voices.Count; ++i)
                {
                    RunOnVoiceThread(() =>
                    {
                        voice = voices.Item(i);
                        sapiVoice = new SAPI5Voice(voice, i);
                    });

                    voiceList.Add(sapiVoice);
                }
            }
            catch
            {
                //Nothing, failed to create the SAPI5 voice list.
            }

            //Return the final list
            return voiceList.ToArray();
        }

        /// <summary>
        /// The name of the voice.
        /// </summary>
        public string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// Whether the TTS is enabled or not. (CURRENTLY UNSUPPORTED)
        /// </summary>
        public bool TTSEnabled
        {
            get { return mTtsEnabled; }
        }

        /// <summary>
        /// Gets the current speed of the voice.
        /// </summary>
        public double Speed
        {
            get {return mSpeed;}
        }

        /// <summary>
        /// Gets and sets the volume of the voice
        /// </summary>
        public double Volume
        {
            get { return mVolume; }
            set { mVolume = value; }
        }

        /// <summary>
        /// Speak a piece of text
        /// </summary>
        /// <param name="text">The text to speak.</param>
        public void SpeakText(string text)
        {
            //Create a new voice speaking
            mVoice.AudioOutput = mVoice.GetAudioOutputs("", "").Item(0);
            // SAPI volume runs from 0 to 100; the cast drops any fraction, e.g. 75.9 becomes 75.
            mVoice.Volume = (int) mVolume;
            mVoice.Voice.GetDescription(0);            
            // The cast truncates toward zero, e.g. a speed of 55 gives rate 5 and -25 gives -2.
            mVoice.Rate = (int) (mSpeed / 10); //Support between -8 (slowest) and 6 (fasted).
            
            try
            {
                // SVSFIsXML makes SAPI read XML tags in the text as speech markup; any exception
                // thrown by Speak is passed on to the caller.
                mVoice.Speak(text, SpeechVoiceSpeakFlags.SVSFlagsAsync | SpeechVoiceSpeakFlags.SVSFIsXML); //Speak Async
            }
            catch
            {
                throw;
            }
            
        }

        void mVoice_Word(int StreamNumber, object StreamPosition, int CharacterPosition, int Length)
        {
        }

        void mVoice_StartStream(int StreamNumber, object StreamPosition)
        {
        }

        void mVoice_EndStream(int StreamNumber, object StreamPosition)
        {
        }
    }
}
