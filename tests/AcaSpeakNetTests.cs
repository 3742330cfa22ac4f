/*
 * Tests for the AcaSpeak engine reached through GetRef: voice lookup and selection, a failed
 * start, the begin, word and end events, Stop, volume and speed, and saving speech to a WAV file.
 * Most event tests go through SpeakAndWait, which attaches three handlers to the shared engine,
 * speaks, optionally acts while speech runs, waits up to five seconds for EndStream and detaches
 * the handlers again. Tests that change the voice, volume or speed put them back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using AcaSpeakNet;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine is one shared instance, so each test leaves voice 0 open and volume and speed as
    /// it found them. Events arrive on the engine's own thread.
    /// </summary>
    public class AcaSpeakNetTests
    {
        static AcaSpeak Engine { get { return AcaSpeak.GetRef("voices", null); } }

        // Speaks text and returns what it raised once EndStream has come: "begin", each word as
        // cut from the text at its reported position, and "end"
        static List<string> SpeakAndWait(string text, Action whileSpeaking = null)
        {
            var events = new List<string>();
            var ended = new ManualResetEvent(false);
            AcaSpeak.BeginStreamEventHandler begin = () => { lock (events) events.Add("begin"); };
            // The handler takes length first, then position.
            AcaSpeak.WordBoundaryEventHandler word = (len, pos) =>
            {
                // The lock is needed because this runs on the engine's thread while the test
                // thread reads the list. A range outside the text is recorded as "pos:len" rather
                // than throwing inside the handler, so a wrong position shows up in the assertion
                // message.
                lock (events) events.Add(pos >= 0 && len >= 0 && pos + len <= text.Length ? text.Substring(pos, len) : pos + ":" + len);
            };
            AcaSpeak.EndStreamEventHandler end = () => { lock (events) events.Add("end"); ended.Set(); };
            Engine.BeginStream += begin;
            Engine.WordBoundary += word;
            Engine.EndStream += end;
            try
            {
                Engine.Speak(text);
                whileSpeaking?.Invoke();
                Assert.True(ended.WaitOne(5000), "no EndStream");
                // A copy is returned, so the assertions never read the list while a late handler
                // call is still adding to it.
                lock (events) return new List<string>(events);
            }
            finally
            {
                // Detaching in finally, even after a failed wait, keeps this test's handlers from
                // adding events to later tests on the same engine.
                Engine.BeginStream -= begin;
                Engine.WordBoundary -= word;
                Engine.EndStream -= end;
            }
        }

        [Fact]
        public void GetRef_ReadsTheVoices_AndSetVoiceSelectsByIndexAndByName()
        {
            AcaSpeak engine = Engine;
            // Other arguments still give the same instance once the engine exists.
            Assert.Same(engine, AcaSpeak.GetRef("elsewhere", "another key"));
            Assert.True(engine.VoiceCount > 2);
            Assert.Equal(engine.VoiceCount, engine.Voices.Length);
            Assert.All(engine.Voices, v => Assert.False(string.IsNullOrEmpty(v.Name) || string.IsNullOrEmpty(v.Language)));
            try
            {
                engine.SetVoice(1);
                Assert.Same(engine.Voices[1], engine.CurrentVoice);
                engine.SetVoice(engine.Voices[2].Name);
                Assert.Same(engine.Voices[2], engine.CurrentVoice);
                Assert.Throws<ArgumentOutOfRangeException>(() => engine.SetVoice("no such voice"));
            }
            finally
            {
                // Restores the voice the other tests expect.
                engine.SetVoice(0);
            }
        }

        // GetRef starts the engine once per domain, so the failed start is made in a domain of its
        // own; the stand-in refuses an empty voice folder
        [Fact]
        public void GetRef_ThrowsWhenTheEngineFailsToStart()
        {
            AppDomain domain = AppDomain.CreateDomain("AcaSpeak", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The static method runs inside the new domain, and the exception it throws there
                // comes back through DoCallBack.
                Assert.Throws<ExternalException>(() => domain.DoCallBack(StartWithoutVoiceFolder));
            }
            finally
            {
                // Unloading throws away that domain's engine, so the shared one is never touched.
                AppDomain.Unload(domain);
            }
        }

        static void StartWithoutVoiceFolder()
        {
            AcaSpeak.GetRef("", "");
        }

        [Fact]
        public void Speak_RaisesBeginStream_WordBoundaryForEachWord_AndEndStream()
        {
            Assert.Equal(new[] { "begin", "Read", "this", "aloud", "end" }, SpeakAndWait("Read this aloud"));
        }

        [Fact]
        public void Stop_EndsThePendingUtterance()
        {
            // Two hundred words make the utterance long enough for Stop to land in the middle of
            // it.
            string text = string.Join(" ", Enumerable.Repeat("word", 200));
            var firstWord = new ManualResetEvent(false);
            // Stop is held back until the first word arrives, so speech has surely begun.
            AcaSpeak.WordBoundaryEventHandler onWord = (len, pos) => firstWord.Set();
            Engine.WordBoundary += onWord;
            try
            {
                List<string> events = SpeakAndWait(text, () => { Assert.True(firstWord.WaitOne(5000)); Engine.Stop(); });
                Assert.Equal("begin", events.First());
                Assert.Equal("end", events.Last());
                // Each "word" in the list is a word that was reported before Stop. At least one
                // and fewer than all 200 shows the speech began and was then cut short.
                Assert.InRange(events.Count(e => e == "word"), 1, 199);
            }
            finally
            {
                Engine.WordBoundary -= onWord;
            }
        }

        // Values go to the engine as short, so only their low 16 bits come back
        [Theory]
        [InlineData(4200, 4200)]
        [InlineData(40000, -25536)]
        public void VolumeAndSpeed_RoundTripThroughTheEngine(int value, int expected)
        {
            AcaSpeak engine = Engine;
            int volume = engine.Volume, speed = engine.Speed;
            try
            {
                // For 40000 the low 16 bits read as a signed short give 40000 - 65536 = -25536.
                engine.Volume = value;
                engine.Speed = value;
                Assert.Equal(expected, engine.Volume);
                Assert.Equal(expected, engine.Speed);
            }
            finally
            {
                engine.Volume = volume;
                engine.Speed = speed;
            }
        }

        [Fact]
        public void SaveToAudio_WritesAWavFile()
        {
            // A GUID name keeps runs that happen at the same time from writing to the same file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            try
            {
                Engine.SaveToAudio("Read this aloud", path, AudioFileType.WAV);
                byte[] wav = File.ReadAllBytes(path);
                Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
                Assert.Equal("WAVE", Encoding.ASCII.GetString(wav, 8, 4));
                // The RIFF size field at offset 4 counts every byte after the 8-byte chunk header.
                Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
                // A canonical PCM header is 44 bytes long, so more than that means some sample
                // data was written.
                Assert.True(wav.Length > 44);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Positions and lengths are in UTF-16 units of the text, so each cuts out exactly its word
        [Theory]
        [InlineData("  Hello,   world!  ", new[] { "Hello", "world" })]
        [InlineData("one\ttwo\r\n(three)", new[] { "one", "two", "three" })]
        [InlineData("Ça va? Très bien… don't ask.", new[] { "Ça", "va", "Très", "bien", "don't", "ask" })]
        [InlineData("\U0002000B and more", new[] { "\U0002000B", "and", "more" })]
        [InlineData(" ... !? ", new string[0])]
        public void WordBoundary_GivesEachWordsPositionAndLength(string text, string[] words)
        {
            // Punctuation and blanks fall outside the words, the apostrophe stays inside "don't",
            // and the supplementary character counts as two UTF-16 units. Text with no words still
            // gives begin and end.
            Assert.Equal(new[] { "begin" }.Concat(words).Concat(new[] { "end" }), SpeakAndWait(text));
        }

        // SetVoice registers the listener and the interest in every event again: each still comes,
        // and only once
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SetVoice_KeepsEveryEventComingOnce(bool byName)
        {
            AcaSpeak engine = Engine;
            try
            {
                // Selecting the same voice twice checks that registering again adds no second copy
                // of any event.
                for (int i = 0; i < 2; ++i)
                {
                    if (byName)
                        engine.SetVoice(engine.Voices[3].Name);
                    else
                        engine.SetVoice(3);
                }
                Assert.Equal(new[] { "begin", "one", "two", "end" }, SpeakAndWait("one two"));
            }
            finally
            {
                engine.SetVoice(0);
            }
        }
    }
}
