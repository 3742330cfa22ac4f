/*
 * The kinds of book file PDFParser.CheckPDFForType tells apart.
 */
namespace CalvaFen
{
	/// <summary>
	/// Kind of book file
	/// </summary>
	public enum PDFType
	{
		Normal,
		Talsatec,
		ESDNow,
		Dedidcon,
		Valletec
	}
}
