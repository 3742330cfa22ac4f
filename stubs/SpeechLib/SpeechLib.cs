/*
 * Stand-in for the SAPI 5 speech type library (Interop.SpeechLib) on machines without Windows
 * speech: the voice object, its token lists, speak flags and events as the reader calls them.
 * A few voices and one audio output are registered as SAPI registers them, under
 * HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\<category>\Tokens\<id> (the default value is the
 * description, the Attributes subkey holds Name and Language as a hex LCID), and are read back from
 * there. Speaking produces no sound: the text goes to standard output as one line, then a Word event
 * per word and EndStream follow, posted to the thread that created the voice when asynchronous.
 */
namespace SpeechLib
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Microsoft.Win32;

    [Flags]
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0,
        SVSFlagsAsync = 1,
        SVSFPurgeBeforeSpeak = 2,
        SVSFIsXML = 8
    }

    public delegate void _ISpeechVoiceEvents_EndStreamEventHandler(int StreamNumber, object StreamPosition);
    public delegate void _ISpeechVoiceEvents_WordEventHandler(int StreamNumber, object StreamPosition, int CharacterPosition, int Length);

    public interface ISpeechObjectToken
    {
        string Id { get; }
        string GetAttribute(string AttributeName);
        string GetDescription(int Locale);
    }

    public interface ISpeechObjectTokens : IEnumerable
    {
        int Count { get; }
        ISpeechObjectToken Item(int Index);
    }

    public interface SpVoice
    {
        int Volume { get; set; }
        int Rate { get; set; }
        ISpeechObjectToken Voice { get; set; }
        ISpeechObjectToken AudioOutput { get; set; }
        ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes);
        ISpeechObjectTokens GetAudioOutputs(string RequiredAttributes, string OptionalAttributes);
        int Speak(string Text, SpeechVoiceSpeakFlags Flags);
        event _ISpeechVoiceEvents_EndStreamEventHandler EndStream;
        event _ISpeechVoiceEvents_WordEventHandler Word;
    }

    /// <summary>
    /// A token read from its registry key, given as the path below HKEY_LOCAL_MACHINE.
    /// </summary>
    class ObjectToken : ISpeechObjectToken
    {
        private string mKey;

        public ObjectToken(string key)
        {
            mKey = key;
        }

        public string Id
        {
            get { return @"HKEY_LOCAL_MACHINE\" + mKey; }
        }

        public string GetAttribute(string AttributeName)
        {
            return Read(mKey + @"\Attributes", AttributeName);
        }

        /// <summary>
        /// The description for a locale is the value named by its hex LCID; 0, or a locale without
        /// one, gives the default value.
        /// </summary>
        public string GetDescription(int Locale)
        {
            return (Locale != 0 ? Read(mKey, Locale.ToString("X")) : null) ?? Read(mKey, "");
        }

        /// <summary>
        /// The key is left open: under Mono, closing one handle of a key empties every other open
        /// handle of it, such as one a caller opened from Id.
        /// </summary>
        private static string Read(string key, string name)
        {
            RegistryKey k = Registry.LocalMachine.OpenSubKey(key);
            return k == null ? null : k.GetValue(name) as string;
        }
    }

    /// <summary>
    /// The tokens of one category in key order. The reader asks for all of them; selecting by
    /// attributes is not supported.
    /// </summary>
    class ObjectTokens : List<ISpeechObjectToken>, ISpeechObjectTokens
    {
        public ObjectTokens(string category, string requiredAttributes)
        {
            if (!string.IsNullOrEmpty(requiredAttributes))
                throw new NotSupportedException("Selecting tokens by attributes is not supported.");
            using (RegistryKey tokens = Registry.LocalMachine.OpenSubKey(category))
            {
                string[] names = tokens == null ? new string[0] : tokens.GetSubKeyNames();
                Array.Sort(names, StringComparer.OrdinalIgnoreCase);
                foreach (string name in names)
                    Add(new ObjectToken(category + @"\" + name));
            }
        }

        public ISpeechObjectToken Item(int Index)
        {
            return this[Index];
        }
    }

    public class SpVoiceClass : SpVoice
    {
        private const string VoicesKey = @"SOFTWARE\Microsoft\Speech\Voices\Tokens";
        private const string AudioOutputsKey = @"SOFTWARE\Microsoft\Speech\AudioOutput\Tokens";

        /// <summary>
        /// Category key, token id, name, language (hex LCID; none for an audio output).
        /// </summary>
        private static readonly string[,] mInstalled =
        {
            { VoicesKey, "StandInEmma", "Emma", "809" },
            { VoicesKey, "StandInJack", "Jack", "409" },
            { VoicesKey, "StandInSanne", "Sanne", "413" },
            { VoicesKey, "StandInLukas", "Lukas", "407" },
            { AudioOutputsKey, "StandardOutput", "Standard output (text only)", null }
        };

        private SynchronizationContext mContext;
        private ISpeechObjectToken mVoice;
        private ISpeechObjectToken mAudioOutput;
        private int mVolume = 100;
        private int mRate = 0;
        private int mStreamCount = 0;
        private volatile int mPurgeCount = 0;

        public event _ISpeechVoiceEvents_EndStreamEventHandler EndStream;
        public event _ISpeechVoiceEvents_WordEventHandler Word;

        static SpVoiceClass()
        {
            try
            {
                for (int i = 0; i < mInstalled.GetLength(0); i++)
                    Install(mInstalled[i, 0] + @"\" + mInstalled[i, 1], mInstalled[i, 2], mInstalled[i, 3]);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("SAPI: cannot register the voices: " + ex.Message);
            }
        }

        /// <summary>
        /// Without a synchronisation context on the creating thread (no form yet), asynchronous
        /// events arrive on a pool thread.
        /// </summary>
        public SpVoiceClass()
        {
            mContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        private static void Install(string key, string name, string language)
        {
            using (RegistryKey existing = Registry.LocalMachine.OpenSubKey(key))
            {
                if (existing != null)
                    return;
            }
            using (RegistryKey token = Registry.LocalMachine.CreateSubKey(key))
            {
                if (language == null)
                {
                    token.SetValue("", name);
                    return;
                }
                token.SetValue("", name + " - " + CultureInfo.GetCultureInfo(Convert.ToInt32(language, 16)).EnglishName);
                using (RegistryKey attributes = token.CreateSubKey("Attributes"))
                {
                    attributes.SetValue("Name", name);
                    attributes.SetValue("Language", language);
                }
            }
        }

        public int Volume
        {
            get { return mVolume; }
            set { mVolume = Check(value, 0, 100); }
        }

        public int Rate
        {
            get { return mRate; }
            set { mRate = Check(value, -10, 10); }
        }

        /// <summary>
        /// The first installed voice until one is set; setting null goes back to it.
        /// </summary>
        public ISpeechObjectToken Voice
        {
            get { return mVoice ?? (mVoice = GetVoices("", "").Item(0)); }
            set { mVoice = value; }
        }

        public ISpeechObjectToken AudioOutput
        {
            get { return mAudioOutput ?? (mAudioOutput = GetAudioOutputs("", "").Item(0)); }
            set { mAudioOutput = value; }
        }

        public ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes)
        {
            return new ObjectTokens(VoicesKey, RequiredAttributes);
        }

        public ISpeechObjectTokens GetAudioOutputs(string RequiredAttributes, string OptionalAttributes)
        {
            return new ObjectTokens(AudioOutputsKey, RequiredAttributes);
        }

        /// <summary>
        /// Purging drops every utterance not yet spoken and the events still due; null text only
        /// purges. Returns the stream number of the utterance, 0 when there is none.
        /// </summary>
        public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
        {
            if ((Flags & SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak) != 0)
                mPurgeCount++;
            if (Text == null)
                return 0;

            int stream = Interlocked.Increment(ref mStreamCount);
            int purgeCount = mPurgeCount;
            string voiceName = Voice.GetAttribute("Name");
            bool xml = (Flags & SpeechVoiceSpeakFlags.SVSFIsXML) != 0;
            SendOrPostCallback say = state => Say(stream, purgeCount, voiceName, Text, xml);

            if ((Flags & SpeechVoiceSpeakFlags.SVSFlagsAsync) != 0)
                mContext.Post(say, null);
            else
                say(null);
            return stream;
        }

        /// <summary>
        /// A word is a run of non-blank characters outside XML tags; its position is that in the
        /// text passed to Speak, which also serves as the stream position, there being no audio.
        /// </summary>
        private void Say(int stream, int purgeCount, string voiceName, string text, bool xml)
        {
            if (purgeCount != mPurgeCount)
                return;
            Console.WriteLine("SAPI: " + voiceName + ": " + text);

            string words = xml ? Regex.Replace(text, "<[^>]*>", tag => new string(' ', tag.Length)) : text;
            foreach (Match word in Regex.Matches(words, @"\S+"))
            {
                if (purgeCount != mPurgeCount)
                    return;
                if (Word != null)
                    Word(stream, word.Index, word.Index, word.Length);
            }
            if (purgeCount == mPurgeCount && EndStream != null)
                EndStream(stream, text.Length);
        }

        private static int Check(int value, int min, int max)
        {
            if (value < min || value > max)
                throw new ArgumentOutOfRangeException("value", value, "Must be from " + min + " to " + max + ".");
            return value;
        }
    }
}
