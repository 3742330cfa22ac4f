/*
 * Windows locale ids of the languages the reader has voices for. NotPermitted marks a language
 * that has none.
 */
namespace Talsatec.BookReader
{
    public enum LocaleID
    {
        NotPermitted = 1,
        Deutschland_German_DE = 1031,
        English_US = 1033,
        France_French_FR = 1036,
        Nederland_Dutch_NL = 1043,
        Sweden_Swedish_SV = 1053,
        English_UK = 2057,
        Belgique_French_BE = 2060,
        Belgie_Dutch_BE = 2067,
        Finland_Swedish_FI = 2077
    }

    /// <summary>
    /// The three ways the accessibility dialog can override the document's colours.
    /// </summary>
    public enum ColorOverrideMode
    {
        Windows,
        Predefined,
        Custom
    }

    /// <summary>
    /// Annotation kinds counted through the viewer.
    /// </summary>
    static class UnmanagedFunctions
    {
        public enum AnnotationType
        {
            AnnotationTypeTextBox,
            AnnotationTypeHighlight
        }
    }
}
