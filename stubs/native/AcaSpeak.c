/*
 * Stands in for the native AcaSpeak speech engine (AcaSpeak.dll), which can't be had here. It
 * exports exactly the functions AcaSpeakNet imports. It holds five installed voices, each a name
 * and a language word, and keeps the open voice, volume, rate, event interest and listener. Speak
 * writes the text to standard output as one line and then reports BEGIN, one WORD per word of the
 * text and END to the listener on a thread of its own; SaveToAudio writes a silent 16-bit mono WAV
 * whose length follows the text. Strings cross as Mono BSTRs: UTF-16 units, with their length in
 * bytes in the 4 bytes before the first unit. No key is checked; an empty voice folder fails.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define BOUNDARY_WORD 1
#define BOUNDARY_BEGIN 3
#define BOUNDARY_END 4
#define LISTEN_WORD 1
#define LISTEN_BEGIN 4
#define LISTEN_END 8
#define FORMAT_WAV 1
#define VOICE_COUNT 5
#define SAMPLE_RATE 22050
/* A tenth of a second of silence for each UTF-16 unit of the text */
#define SAMPLES_PER_UNIT 2205
/* How long a word lasts at rate 100; a higher rate speaks faster */
#define WORD_MS 30

typedef uint16_t Unit;
typedef void (*EventProc)(short msg, int32_t len, int32_t pos);
typedef struct { unsigned id; int len; Unit text[]; } Utterance;

static const char *mVoiceNames[VOICE_COUNT] = { "Alice", "Bill", "Daan", "Claire", "Jonas" };
static const char *mVoiceLanguages[VOICE_COUNT] = { "british", "usenglish", "dutch", "french", "german" };

static pthread_mutex_t mLock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t mChanged = PTHREAD_COND_INITIALIZER;
/* Held by an utterance while it reports, so one utterance's END comes before the next's BEGIN */
static pthread_mutex_t mReportLock = PTHREAD_MUTEX_INITIALIZER;
static int mOpenVoice = -1;
static short mVolume = 100, mRate = 100, mInterest;
static EventProc mListener;
/* Raised by every Speak, Stop and Uninit; an utterance goes on only while its id is the latest */
static unsigned mLatest;

static int BstrLength(const Unit *s) { return s ? (int)(((const uint32_t *)s)[-1] / 2) : 0; }

static Unit *NewBstr(const char *ascii)
{
    uint32_t n = (uint32_t)strlen(ascii), *block = malloc(4 + 2 * n + 2);
    Unit *s = (Unit *)(block + 1);
    block[0] = 2 * n;
    for (uint32_t i = 0; i <= n; ++i)
        s[i] = (unsigned char)ascii[i];
    return s;
}

static const unsigned char mUtf8Lead[] = { 0, 0xC0, 0xE0, 0xF0 };

/* Control characters become spaces, so a spoken text stays on one output line */
static char *ToUtf8(const Unit *s, int len)
{
    char *out = malloc(3 * (size_t)len + 1), *p = out;
    for (int i = 0; i < len; ++i)
    {
        uint32_t c = s[i] < 0x20 ? ' ' : s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        int more = c < 0x80 ? 0 : c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
        *p++ = (char)(mUtf8Lead[more] | c >> 6 * more);
        while (more--)
            *p++ = (char)(0x80 | (c >> 6 * more & 0x3F));
    }
    *p = 0;
    return out;
}

static int FindVoice(const Unit *name)
{
    int len = BstrLength(name);
    for (int v = 0; v < VOICE_COUNT; ++v)
    {
        int i = 0;
        while (i < len && mVoiceNames[v][i] && name[i] == (unsigned char)mVoiceNames[v][i])
            ++i;
        if (i == len && !mVoiceNames[v][i])
            return v;
    }
    return -1;
}

/* Letters and digits, including those beyond ASCII; spaces, punctuation and symbols part words */
static int IsWordUnit(Unit c)
{
    if (c < 0x80)
        return (c >= '0' && c <= '9') || ((c | 0x20) >= 'a' && (c | 0x20) <= 'z');
    return c >= 0xC0 && c != 0xD7 && c != 0xF7 && !(c >= 0x2000 && c <= 0x206F) && !(c >= 0x3000 && c <= 0x303F);
}

/* Moves *pos to the next word and returns its length, 0 when none is left; an apostrophe between
   two word units belongs to the word ("don't") */
static int NextWord(const Unit *s, int len, int *pos)
{
    int start = *pos, end;
    while (start < len && !IsWordUnit(s[start]))
        ++start;
    for (end = start; end < len; ++end)
        if (!IsWordUnit(s[end]) && !((s[end] == '\'' || s[end] == 0x2019) && end + 1 < len && IsWordUnit(s[end + 1])))
            break;
    *pos = start;
    return end - start;
}

static int IsLatest(unsigned id)
{
    pthread_mutex_lock(&mLock);
    int latest = id == mLatest;
    pthread_mutex_unlock(&mLock);
    return latest;
}

/* The listener is called with no lock held, so it may call back into the engine */
static void Report(short msg, short interest, int len, int pos)
{
    pthread_mutex_lock(&mLock);
    EventProc listener = (mInterest & interest) ? mListener : NULL;
    pthread_mutex_unlock(&mLock);
    if (listener)
        listener(msg, len, pos);
}

/* Waits as long as a word lasts at the current rate, or less when the utterance is ended */
static void WaitWord(unsigned id)
{
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    pthread_mutex_lock(&mLock);
    long ns = until.tv_nsec + WORD_MS * 100L / (mRate < 10 ? 10 : mRate) * 1000000L;
    until.tv_sec += ns / 1000000000L;
    until.tv_nsec = ns % 1000000000L;
    while (id == mLatest && pthread_cond_timedwait(&mChanged, &mLock, &until) == 0)
        ;
    pthread_mutex_unlock(&mLock);
}

/* An utterance ended by Stop, by a later Speak or by Uninit reports no further WORD, but END
   still follows its BEGIN, so a listener always learns that the stream is over. One ended before
   it began reports nothing. */
static void *SpeakThread(void *arg)
{
    Utterance *u = arg;
    int pos = 0, len;
    pthread_mutex_lock(&mReportLock);
    if (IsLatest(u->id))
    {
        Report(BOUNDARY_BEGIN, LISTEN_BEGIN, 0, 0);
        while ((len = NextWord(u->text, u->len, &pos)) > 0 && IsLatest(u->id))
        {
            Report(BOUNDARY_WORD, LISTEN_WORD, len, pos);
            pos += len;
            WaitWord(u->id);
        }
        Report(BOUNDARY_END, LISTEN_END, 0, 0);
    }
    pthread_mutex_unlock(&mReportLock);
    free(u);
    return NULL;
}

/* Called with mLock held */
static void EndUtterance(void)
{
    ++mLatest;
    pthread_cond_broadcast(&mChanged);
}

/* The voices are built in and no key is checked; only a voice folder left empty fails, status 1 */
short AcaSpeak_Initialise(const Unit *voiceDir, const Unit *key) { return BstrLength(voiceDir) > 0 ? 0 : 1; }

void AcaSpeak_Uninit(void)
{
    pthread_mutex_lock(&mLock);
    EndUtterance();
    mListener = NULL;
    mOpenVoice = -1;
    pthread_mutex_unlock(&mLock);
}

short AcaSpeak_GetVoiceCount(void) { return VOICE_COUNT; }

Unit *AcaSpeak_GetVoiceName(short index)
{
    return index >= 0 && index < VOICE_COUNT ? NewBstr(mVoiceNames[index]) : NULL;
}

Unit *AcaSpeak_GetVoiceLanguage(const Unit *name)
{
    int v = FindVoice(name);
    return v >= 0 ? NewBstr(mVoiceLanguages[v]) : NULL;
}

/* An unknown name leaves the open voice as it was */
void AcaSpeak_OpenVoice(const Unit *name)
{
    int v = FindVoice(name);
    pthread_mutex_lock(&mLock);
    if (v >= 0)
        mOpenVoice = v;
    pthread_mutex_unlock(&mLock);
}

void AcaSpeak_Speak(const Unit *text)
{
    int len = BstrLength(text);
    Utterance *u = malloc(sizeof(Utterance) + 2 * (size_t)len);
    char *line = ToUtf8(text, len);
    pthread_t thread;
    u->len = len;
    memcpy(u->text, text, 2 * (size_t)len);
    pthread_mutex_lock(&mLock);
    EndUtterance();
    u->id = mLatest;
    printf("AcaSpeak: %s: %s\n", mOpenVoice < 0 ? "(no voice)" : mVoiceNames[mOpenVoice], line);
    fflush(stdout);
    pthread_mutex_unlock(&mLock);
    free(line);
    if (pthread_create(&thread, NULL, SpeakThread, u) == 0)
        pthread_detach(thread);
    else
        free(u);
}

void AcaSpeak_SetEventListener(EventProc eventProc)
{
    pthread_mutex_lock(&mLock);
    mListener = eventProc;
    pthread_mutex_unlock(&mLock);
}

void AcaSpeak_SetEventInterest(short interest)
{
    pthread_mutex_lock(&mLock);
    mInterest = interest;
    pthread_mutex_unlock(&mLock);
}

void AcaSpeak_Stop(void)
{
    pthread_mutex_lock(&mLock);
    EndUtterance();
    pthread_mutex_unlock(&mLock);
}

/* Volume and rate are kept as given; the rate paces the words, the volume changes nothing here */
void AcaSpeak_SetVolume(short volume) { mVolume = volume; }
short AcaSpeak_GetVolume(void) { return mVolume; }
void AcaSpeak_SetRate(short rate) { mRate = rate; }
short AcaSpeak_GetRate(void) { return mRate; }

static void Put(unsigned char *at, uint32_t value, int bytes)
{
    for (int i = 0; i < bytes; ++i)
        at[i] = (unsigned char)(value >> 8 * i);
}

/* Only WAV can be written here; for WMA, OGG or any other format no file is made */
void AcaSpeak_SaveToAudio(const Unit *text, const Unit *file, short format)
{
    static const unsigned char silence[2 * SAMPLES_PER_UNIT];
    int len = BstrLength(text);
    uint32_t dataBytes = (uint32_t)sizeof silence * len;
    unsigned char header[44] = "RIFF....WAVEfmt ....................data";
    char *path = ToUtf8(file, BstrLength(file)), *line = ToUtf8(text, len);
    FILE *f = format == FORMAT_WAV ? fopen(path, "wb") : NULL;
    printf("AcaSpeak: %s -> %s: %s\n", mOpenVoice < 0 ? "(no voice)" : mVoiceNames[mOpenVoice], f ? path : "(not saved)", line);
    fflush(stdout);
    if (f)
    {
        Put(header + 4, 36 + dataBytes, 4);
        Put(header + 16, 16, 4);                /* fmt chunk size */
        Put(header + 20, 1, 2);                 /* PCM */
        Put(header + 22, 1, 2);                 /* mono */
        Put(header + 24, SAMPLE_RATE, 4);
        Put(header + 28, 2 * SAMPLE_RATE, 4);   /* bytes per second */
        Put(header + 32, 2, 2);                 /* bytes per sample */
        Put(header + 34, 16, 2);                /* bits per sample */
        Put(header + 40, dataBytes, 4);
        fwrite(header, 1, sizeof header, f);
        for (int i = 0; i < len; ++i)
            fwrite(silence, 1, sizeof silence, f);
        fclose(f);
    }
    free(path);
    free(line);
}
