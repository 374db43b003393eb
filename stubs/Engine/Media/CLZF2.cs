// Stand-in for CLZF2 (the LZF codec FileUtility calls): plain LZF, Compress and Decompress of a whole array.
using System;
using System.IO;

public static class CLZF2
{
    const int HashBits = 14, MaxOffset = 1 << 13, MaxLiteral = 1 << 5, MaxMatch = (1 << 8) + (1 << 3);

    public static byte[] Compress(byte[] input)
    {
        var output = new MemoryStream(input.Length / 2 + 16);
        var table = new int[1 << HashBits];
        Array.Fill(table, -1);
        int literalStart = 0, i = 0;
        while (i + 2 < input.Length)
        {
            // This match search differs from other LZF encoders, so the compressed bytes can
            // differ, but any LZF decoder still restores the same input.
            int hash = (int)((uint)(input[i] << 16 | input[i + 1] << 8 | input[i + 2]) * 2654435761u >> (32 - HashBits));
            int candidate = table[hash];
            table[hash] = i;
            int offset = i - candidate - 1;
            if (candidate >= 0 && offset < MaxOffset && input[candidate] == input[i] && input[candidate + 1] == input[i + 1] && input[candidate + 2] == input[i + 2])
            {
                int length = 3, max = Math.Min(MaxMatch, input.Length - i);
                while (length < max && input[candidate + length] == input[i + length]) length++;
                WriteLiterals(output, input, literalStart, i);
                int code = length - 2;
                if (code < 7) output.WriteByte((byte)((code << 5) | (offset >> 8)));
                else { output.WriteByte((byte)((7 << 5) | (offset >> 8))); output.WriteByte((byte)(code - 7)); }
                output.WriteByte((byte)offset);
                i += length;
                literalStart = i;
            }
            else
            {
                i++;
            }
        }
        WriteLiterals(output, input, literalStart, input.Length);
        return output.ToArray();
    }

    static void WriteLiterals(MemoryStream output, byte[] input, int from, int to)
    {
        while (from < to)
        {
            int count = Math.Min(MaxLiteral, to - from);
            output.WriteByte((byte)(count - 1));
            output.Write(input, from, count);
            from += count;
        }
    }

    public static byte[] Decompress(byte[] input)
    {
        byte[] output = new byte[input.Length * 2 + 16];
        int i = 0, o = 0;
        while (i < input.Length)
        {
            int ctrl = input[i++];
            int length = ctrl < MaxLiteral ? ctrl + 1 : (ctrl >> 5) + 2;
            if (ctrl >= MaxLiteral && length == 9 && i < input.Length) length += input[i++];
            if (o + length > output.Length) Array.Resize(ref output, Math.Max(output.Length * 2, o + length));
            if (ctrl < MaxLiteral)
            {
                if (i + length > input.Length) throw new InvalidDataException("LZF literal run past the end");
                Buffer.BlockCopy(input, i, output, o, length);
                i += length;
            }
            else
            {
                if (i >= input.Length) throw new InvalidDataException("LZF back reference past the end");
                int from = o - ((ctrl & 0x1f) << 8) - input[i++] - 1;
                if (from < 0) throw new InvalidDataException("LZF back reference before the start");
                for (int k = 0; k < length; k++) output[o + k] = output[from + k];
            }
            o += length;
        }
        Array.Resize(ref output, o);
        return output;
    }
}
