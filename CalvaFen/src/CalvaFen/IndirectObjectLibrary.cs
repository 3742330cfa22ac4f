/*
 * Keeps one process-wide list of indirect objects. IndirectReference.Resolve searches it by object
 * and generation number.
 */
namespace CalvaFen
{
	using System.Collections.Generic;

	/// <summary>
	/// Stores indirect objects that can directly be referenced
	/// </summary>
	internal static class IndirectObjectLibrary
	{
		#region Properties
		/// <summary>
		/// Gets set of indirect objects that can be directly referenced
		/// </summary>
		public static List<IndirectObject> ObjectList
		{
			get;
			private set;
		}
		#endregion
		
		static IndirectObjectLibrary()
		{
			// The list exists from first use and is never replaced, since the setter is private;
			// entries are added and removed through the list itself.
			ObjectList = new List<IndirectObject>();
		}
	}
}
