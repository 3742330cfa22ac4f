/*
 * Signatures of the events SpeechSettingsDialog raises towards the main window.
 */
namespace Talsatec.BookReader
{
    public delegate void SetTalsatecReadSettingsEventHandler();
    public delegate void SetVoiceSettingsRateEventHandler(int rate);
    public delegate void SetVoiceSettingsEventHandler(int rate, string voiceName, bool useTalsatecRead);
    public delegate void SetSecondaryLanguagesEventHandler(bool enabled);
}
