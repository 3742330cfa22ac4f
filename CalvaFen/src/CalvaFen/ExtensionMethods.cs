/*
 * Searches a byte buffer for a string by direct comparison, treating each char of the string as a
 * byte.
 */
namespace CalvaFen
{
	using System;
	using System.Linq;

    /// <summary>
    /// Extension Methods
    /// </summary>
    internal static class ExtensionMethods
    {
		/// <summary>
		/// Gets the index of the string in the input buffer.
		/// </summary>
		public static int IndexOfString(this byte[] buffer, string str)
        {
            // A null str throws here, before the try block.
            int sLen = str.Length;

            try
            {
                // bLen is the last start index at which the string still fits. For example,
                // searching "xxobj" for "obj" gives bLen 2 and a match at 2.
                for (int i = 0, bLen = buffer.Count() - str.Length; i <= bLen; i++)
                {
                    if (buffer[i] == (byte)str[0])
                    {
                        bool matched = true;

                        for (int j = 1; j < sLen; j++)
                        {
                            if (buffer[i + j] != (byte)str[j])
                            {
                                matched = false;
                                break;
                            }
                        }

                        if (matched)
                        {
                            return i;
                        }
                    }
                }
            }
            catch
            {
            }

            return -1;
        }
    }
}
