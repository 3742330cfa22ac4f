/*
 * Rewrites a binary stream through a chain of byte-pattern substitutions. The reader is exposed as
 * a lazy byte sequence, and each (search, replacement) pair wraps that sequence in one more lazy
 * filter. Writing to the writer pulls every byte through the whole chain, so nothing is read
 * before that loop starts. Pairs apply in list order, so a later pair sees the output of the
 * earlier ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class BinaryUtility
{
    public static IEnumerable<byte> GetByteStream(BinaryReader reader)
    {
        byte[] buffer;

        do
        {
            // Reading stops after the first chunk shorter than 1024 bytes, so a 2048-byte stream
            // ends with one extra, empty read.
            buffer = reader.ReadBytes(1024);
            foreach (var value in buffer)
                yield return value;
        } while (1024 == buffer.Length);
    }

    public static void Replace(BinaryReader reader, BinaryWriter writer, IEnumerable<Tuple<byte[], byte[]>> searchAndReplace)
    {
        foreach (var value in Replace(GetByteStream(reader), searchAndReplace))
            writer.Write(value);
    }

    public static IEnumerable<byte> Replace(IEnumerable<byte> source, IEnumerable<Tuple<byte[], byte[]>> searchAndReplace)
    {
        foreach (var repl in searchAndReplace)
            source = Replace(source, repl.Item1, repl.Item2);
        return source;
    }

    /// <summary>
    /// match counts the pattern bytes held back while fromEnumerator walks the pattern. A full
    /// match yields the replacement instead of them. A mismatch re-emits the held bytes and the
    /// current byte from the front until those left begin the pattern again, and holds them.
    /// Example: pattern "ab" with replacement "X" turns input "cab" into "cX", and "aab" into "aX".
    /// </summary>
    public static IEnumerable<byte> Replace(IEnumerable<byte> input, IEnumerable<byte> from, IEnumerable<byte> to)
    {
        var fromEnumerator = from.GetEnumerator();

        fromEnumerator.MoveNext();

        int match = 0;

        foreach (var data in input)
        {
            if (data == fromEnumerator.Current)
            {
                ++match;

                if (!fromEnumerator.MoveNext())
                {
                    foreach (var value in to)
                        yield return value;

                    match = 0;
                    fromEnumerator.Reset();
                    fromEnumerator.MoveNext();
                }
            }
            else
            {
                var held = from.Take(match).Concat(new[] { data }).ToList();

                while (held.Count > 0 && !held.SequenceEqual(from.Take(held.Count)))
                {
                    yield return held[0];
                    held.RemoveAt(0);
                }

                match = held.Count;
                fromEnumerator.Reset();
                for (int i = 0; i <= match; i++)
                    fromEnumerator.MoveNext();
            }
        }

        // Flushes a partial match left at the end of input, so "ca" with pattern "ab" comes out as
        // "ca".
        if (match > 0)
        {
            foreach (var value in from.Take(match))
                yield return value;
        }
    }
}
