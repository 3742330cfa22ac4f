/*
 * Carries one progress report of a PDFFile operation: the fraction done and whether the operation
 * has finished.
 */
namespace CalvaFen
{
	using System;

	/// <summary>
	/// Progress of a PDFFile operation
	/// </summary>
	public class TaskEventArgs : EventArgs
	{
		internal TaskEventArgs(double progress, bool complete)
		{
			Progress = progress;
			Complete = complete;
		}

		/// <summary>
		/// Gets the fraction done, from 0 to 1
		/// </summary>
		public double Progress
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets whether the operation has finished
		/// </summary>
		public bool Complete
		{
			get;
			private set;
		}
	}
}
