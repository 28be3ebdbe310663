/*
 * Resolves integer ids to strings stored in an embedded manifest resource and keeps results in a
 * locked dictionary. The static constructor inspects the stack to set caller flags and a startup
 * check value. The first Decrypt call opens the resource, reads a key header and derives a key
 * from startupCheck, AssemblyFingerprint.ComputeFingerprint and a repeating sequence. Later calls
 * reuse that key as seed. Each id is mapped to a stream position, where a record header gives the
 * payload length and flags. The payload is unmasked with a linear congruential keystream, may be
 * XORed with the public key token or decompressed, and is decoded as ASCII or UTF-16.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

internal static partial class StringResolver
{
    #region Fields
    /// <summary>
    /// Set when the resource header's first length is nonzero; one mask is then shared by every
    /// record.
    /// </summary>
    private static byte[] sharedKey;
    /// <summary>
    /// Used only without sharedKey: -1 means each record stores its own mask length, and any other
    /// value is a fixed length for all records.
    /// </summary>
    private static short keyLength;
    /// <summary>
    /// The key derived on first use. Later lookups reuse it, and it is also spread into per-record
    /// masks.
    /// </summary>
    private static int seed;
    private static StringFlags flags;
    private static Dictionary<int, string> cache;
    /// <summary>
    /// Written by the static constructor and read once, then zeroed, while Decrypt derives the key.
    /// </summary>
    private static int startupCheck;
    private static int state;
    private static byte[] publicKeyToken;
    /// <summary>
    /// Null before the first lookup; the first Decrypt creates it over the resource stream.
    /// </summary>
    private static ResourceStreamReader reader;
    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringResolver()
    {
        int baseValue = -679732802;
        int salt = -41591098 ^ baseValue;
        cache = new Dictionary<int, string>(-1400712412 - baseValue + salt);
        int skip = 2;
        StackFrame stackFrame;
        // Skipping two frames makes index 0 the method two levels above this constructor. If no
        // such frame exists, frame 1 of a full trace is used instead.
        StackTrace stackTrace = new StackTrace(skip, false);
        skip -= 2;
        stackFrame = stackTrace.GetFrame(skip);
        int frameIndex = skip;
        if (stackFrame == null)
        {
            stackTrace = new StackTrace();
            frameIndex = 1;
            stackFrame = stackTrace.GetFrame(frameIndex);
        }

        int check = -~-~-~~-~(-561163909 + baseValue - salt) ^ -~~-(-~-~~(-1714916253 - baseValue + salt));
        MethodBase method = stackFrame != null ? stackFrame.GetMethod() : null;
        if (stackFrame != null)
        {
            check ^= ~-~-(-~~-~(baseValue + -264200505 ^ salt));
        }

        Type type = (object)method != null ? method.DeclaringType : null;

        // Classifies the caller. A RuntimeMethodHandle frame sets ReflectionCaller. A null type
        // sets KnownCaller or UnknownCaller depending on IsSystemCaller. Any other type sets
        // KnownCaller. Each branch XORs a different constant into check.
        if ((object)type == typeof(RuntimeMethodHandle))
        {
            check ^= -1400711827 - baseValue + salt + skip;
            flags |= StringFlags.ReflectionCaller;
        }
        else if ((object)type == null)
        {
            if (IsSystemCaller(stackTrace, frameIndex))
            {
                check ^= ~-(-~~-(-~~-~(41614556 ^ baseValue ^ salt))) - skip;
                flags |= StringFlags.KnownCaller;
            }
            else
            {
                flags = StringFlags.UnknownCaller | flags;
                check ^= -~-~~-(-~~(41209985 - baseValue - salt));
            }
        }
        else
        {
            flags = StringFlags.KnownCaller | flags;
            check ^= ~-(-~-~-~~-~(-41235546 + baseValue ^ salt)) - skip;
        }

        startupCheck += check;
    }

    #region Methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        string result;

        Dictionary<int, string> sync = cache;
        // Lookup and decoding both run under the cache lock, so the shared reader position, seed
        // and state are never used by two threads at once.
        Monitor.Enter(sync);
        try
        {
            if (!cache.TryGetValue(id, out result))
            {
                // A miss decodes with save set to true, which lets the result enter the cache.
                result = Decrypt(id, true);
            }
        }
        finally
        {
            Monitor.Exit(sync);
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string Decrypt(int id, bool save)
    {
        int num = 153048093;
        int num2 = -1465358638 + num;
        string text = null;

        // The loop repeats only when a record refers to another id whose text is not yet cached.
        while (true)
        {
            int key;
            if (reader == null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                state |= (-1191241364 ^ num) - num2;
                // Builds the resource name two characters at a time from 32-bit values: high half
                // first for the first two values, low half first for the rest.
                StringBuilder builder = new StringBuilder();
                int part = num + 1696207102 + num2;
                builder.Append((char)(part >> 16)).Append((char)part);
                part = -1696534777 - num ^ num2;
                builder.Append((char)(part >> 16)).Append((char)part);
                part = (num ^ -657355025) - num2;
                builder.Append((char)part).Append((char)(part >> 16));
                part = 1696207094 + num + num2;
                builder.Append((char)part).Append((char)(part >> 16));
                part = -621990125 - num - num2;
                builder.Append((char)part).Append((char)(part >> 16));
                part = num + 1696207095 + num2;
                builder.Append((char)part).Append((char)(part >> 16));
                Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(builder.ToString());

                // Repeats the constructor's stack inspection, but folds its results into state
                // instead of flags.
                int skip = 2;
                StackTrace stackTrace = new StackTrace(skip, false);
                state ^= -1193740364 ^ num ^ num2 | skip;
                skip -= 2;
                StackFrame stackFrame = stackTrace.GetFrame(skip);
                int stackFrameIndex = skip;
                if (stackFrame == null)
                {
                    stackTrace = new StackTrace();
                    stackFrameIndex = 1;
                    stackFrame = stackTrace.GetFrame(stackFrameIndex);
                }
                MethodBase method = stackFrame != null ? stackFrame.GetMethod() : null;
                state ^= skip + (1159262580 + num + num2);

                Type type = (object)method != null ? method.DeclaringType : null;

                if (stackFrame == null)
                {
                    state ^= (-1194047553 ^ num) - num2;
                }

                bool flag = (object)type == typeof(RuntimeMethodHandle);
                state ^= -1159262612 - num ^ num2;
                if (!flag)
                {
                    flag = (object)type == null;
                    if (flag)
                    {
                        if (IsSystemCaller(stackTrace, stackFrameIndex))
                        {
                            flag = false;
                        }
                        else
                        {
                            state ^= num + 1159481735 + num2;
                        }
                    }
                }

                // stackTrace is always non-null here, so 32 is XORed in exactly when flag is true.
                if (flag == (stackTrace != null))
                {
                    state ^= 32;
                }
                state ^= -1193740396 ^ num ^ num2 | 1 + skip;

                reader = new ResourceStreamReader(manifestResourceStream);

                // The first Int16 is XORed with a constant. If it is nonzero, it is the shared
                // mask length; if it is zero, a second Int16 becomes keyLength.
                short sharedKeyLength = (short)(reader.ReadInt16() ^ (short)~-~-(-~~-(-~~(1465382537 - num + num2))));
                if (sharedKeyLength == 0)
                {
                    keyLength = (short)(reader.ReadInt16() ^ (short)~-~-(-~~-~(-1193759362 ^ num ^ num2)));
                }
                else
                {
                    sharedKey = reader.ReadBytes(sharedKeyLength);
                }

                AssemblyName name = GetAssemblyName(executingAssembly);
                publicKeyToken = GetPublicKeyToken(name);

                // Zeroing startupCheck means the constructor's check contributes to the key only
                // once. A refused fingerprint call contributes 0 and yields a different key.
                key = startupCheck;
                key ^= num + -265738954 - num2;
                startupCheck = 0;
                long fingerprint = AssemblyFingerprint.ComputeFingerprint();
                key ^= (int)(uint)fingerprint;
                key ^= -1461581548 - num ^ num2;
                key ^= (-1277113028 ^ num) + num2;

                int step = -1159262335 - num - num2;
                int mixed = key;

                // Stirs the key through a repeating sequence. The cursor is disposed in finally
                // even if iteration throws.
                IEnumerator<int> cursor = (new Sequences.RepeatingSequence((num ^ 1193742610) + num2)
                {
                    Current = mixed
                }).GetEnumerator();
                try
                {
                    while (cursor.MoveNext())
                    {
                        int item = cursor.Current;
                        mixed ^= item - step;
                        // Precedence makes this step -= (3 + mixed) >> 8, so each step shrinks by
                        // a share of the current mixed value.
                        step -= 3 + mixed >> 8;
                    }
                }
                finally
                {
                    if (cursor != null)
                    {
                        cursor.Dispose();
                    }
                }

                int factor = mixed + (2138345926 + num ^ num2) ^ (num ^ -2034308005) + num2;

                key ^= ~-(-~-~~-(-~~(num + 1998610313 - num2)));
                // The multiplication wraps, and % keeps the sign of its left operand, so offset
                // can be negative.
                int offset = (-1465361883 + num ^ num2) * factor % (1493100315 - num + num2);
                key = offset + key;

                state = state & (num ^ 1462177950) + num2 ^ -1159255664 - num - num2;
                seed = key;

                // If flags has none of the masked bits set, state is forced to a fixed value.
                if (((int)flags & ~-~-(-~~-~(1193742623 ^ num ^ num2))) == 0)
                {
                    state = num + -1465314676 - num2;
                }
            }
            else
            {
                // After initialization, every lookup reuses the stored key.
                key = seed;
            }

            // One specific state value returns a fixed three-character string without reading the
            // stream.
            if (state == (num ^ 1193780438) + num2)
            {
                char[] chars = new char[3];
                chars[0] = (char)(-1159262364 - num - num2);
                chars[1] = '0';
                chars[2] = (char)((num ^ 1193742708) + num2);
                text = new string(chars);
                return text;
            }

            // The id is XORed with the key and constants, so the same id maps to a different
            // offset under a different key.
            int position = id ^ (576283400 + num ^ num2) ^ key;
            position ^= -991110973 - num + num2;
            reader.BaseStream().Position = position;
            byte[] mask;
            if (sharedKey != null)
            {
                mask = sharedKey;
            }
            else
            {
                short maskLength;
                if (keyLength == -1)
                {
                    // A per-record length is read and XORed with the position. A length of 0
                    // leaves the record without a mask.
                    maskLength = (short)(reader.ReadInt16() ^ (num ^ -1193843581) - num2 ^ position);
                }
                else
                {
                    maskLength = keyLength;
                }

                if (maskLength == 0)
                {
                    mask = null;
                }
                else
                {
                    mask = reader.ReadBytes(maskLength);
                    for (int i = 0; i != mask.Length; i++)
                    {
                        // Each mask byte is XORed with a byte of seed, cycling upward: i=0 uses
                        // bits 0-7, i=3 uses bits 24-31, and i=4 starts again at bits 0-7.
                        mask[i] ^= (byte)(seed >> ((i & 3) << 3));
                    }
                }
            }
            int header = reader.ReadInt32() ^ position ^ -~~-(-~-~~(1134690786 - num + num2)) ^ key;

            // A reference record carries another id in four bytes: reference[2] gives bits 0-7,
            // [0] bits 8-15, [3] bits 16-23 and [1] bits 24-31. The result is XORed with -id. An
            // uncached target loops back and is read at its own position.
            if (header == (num ^ -1193742608) - num2)
            {
                byte[] reference = reader.ReadBytes(4);
                id = -1416527425 - num ^ num2 ^ key;
                id = (reference[2] | (reference[3] << 16) | (reference[0] << 8) | (reference[1] << 24)) ^ -id;
                if (cache.TryGetValue(id, out text))
                {
                    return text;
                }

                continue;
            }

            // Three header bits mark ASCII, compressed and do-not-cache. Masking them off leaves
            // the payload byte count.
            bool isAscii = (header & (num ^ -953741044) + num2) != 0;
            bool isCompressed = (header & (-85520628 - num ^ num2)) != 0;
            bool skipCache = (header & num + -928487726 - num2) != 0;
            header &= -1222176499 ^ num ^ num2;

            byte[] data = reader.ReadBytes(header);
            // The keystream reads mask[0], mask[1] and mask[2], so a record needs a mask of at
            // least three bytes.
            byte first = mask[1];
            int length = data.Length;

            byte previous = (byte)(length + 11 ^ first + 7);
            uint random = (mask[0] | ((uint)mask[2] << 8)) + ((uint)previous << 3);
            ushort bits = 0;
            // The generator advances on even indexes. Its upper 16 bits supply one byte each to
            // bytes i and i+1: bits 16-23 first, then bits 24-31. Precedence makes the step first
            // ^ current ^ (3 + previous) ^ low, and previous chains the raw input byte into the
            // next step.
            for (int i = 0; i < length; i++)
            {
                if ((1 & i) == 0)
                {
                    random = random * (uint)(1465572651 - num + num2) + (uint)(-1462827627 + num - num2);
                    bits = (ushort)(random >> 16);
                }

                byte low = (byte)bits;
                bits >>= 8;
                byte current = data[i];
                data[i] = (byte)(first ^ current ^ 3 + previous ^ low);
                previous = current;
            }

            // The token XOR runs when "a token exists" matches "state has a specific value". Token
            // bytes cycle every 8 and are rotated left by 3, so 0x81 becomes 0x0C.
            if ((publicKeyToken != null) == (state == (1196398986 ^ num) + num2))
            {
                for (int i = 0; i < header; i++)
                {
                    byte tokenByte = publicKeyToken[i & 7];
                    tokenByte = (byte)((tokenByte << 3) | (tokenByte >> 5));
                    data[i] = (byte)(data[i] ^ tokenByte);
                }
            }
            int check = state - 12;
            int textLength;
            byte[] output;
            if (!isCompressed)
            {
                textLength = header;
                output = data;
            }
            else
            {
                // The first four bytes give the decoded length: data[2] is the lowest byte, then
                // [3], [0], and [1] is the highest. Decompression starts after them.
                textLength = data[2] | (data[0] << 16) | (data[3] << 8) | (data[1] << 24);
                output = new byte[textLength];
                Decompress(data, 4, output);
            }
            // ASCII bytes are widened to chars one by one, but only when check holds its expected
            // value. Otherwise the output is read as UTF-16 little-endian.
            if (isAscii && check == -1157654650 - num - num2)
            {
                char[] chars = new char[textLength];
                for (int i = 0; i < textLength; i++)
                {
                    chars[i] = (char)output[i];
                }
                text = new string(chars);
            }
            else
            {
                text = Encoding.Unicode.GetString(output, 0, output.Length);
            }
            check += ((num + -1465358733 ^ num2) + (3 & check)) << 5;
            // If check misses its expected value, the decoded text is replaced by a number
            // formatted with a one-character format string.
            if (check != (num ^ 1196394934) + num2)
            {
                int fallback = id + header ^ (num + -1465213830 ^ num2) ^ check & (num ^ 1193745923) + num2;
                StringBuilder builder2 = new StringBuilder();
                int format = -1465358694 + num ^ num2;
                builder2.Append((char)(byte)format);
                text = fallback.ToString(builder2.ToString());
            }
            // Unless the record says otherwise or save is false, the text is interned and cached.
            // At a fixed cache size, the reader and key material are released.
            if (!skipCache & save)
            {
                text = string.Intern(text);
                cache[id] = text;
                if (cache.Count == (-1193742384 ^ num) - num2)
                {
                    reader.Close();
                    reader = null;
                    sharedKey = null;
                    publicKeyToken = null;
                }
            }
            return text;
        }
    }

    private static AssemblyName GetAssemblyName(Assembly assembly)
    {
        try
        {
            return assembly.GetName();
        }
        catch
        {
            return new AssemblyName(assembly.FullName);
        }
    }

    private static byte[] GetPublicKeyToken(AssemblyName name)
    {
        byte[] token = name.GetPublicKeyToken();
        if (token != null && token.Length == 0)
        {
            token = null;
        }

        return token;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsSystemCaller(StackTrace stackTrace, int frameIndex)
    {
        // Looks at the frame above frameIndex. The method's assembly must have an 8-byte public
        // key token that starts with 183 and ends with 137.
        StackFrame frame = stackTrace.GetFrame(frameIndex + 1);
        Assembly assembly = frame != null ? frame.GetMethod()?.DeclaringType?.Assembly : null;
        if ((object)assembly != null)
        {
            AssemblyName name = GetAssemblyName(assembly);
            byte[] token = GetPublicKeyToken(name);
            if (token != null && token.Length == 8 && token[0] == 183 && token[7] == 137)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Decodes a back-reference format. A control byte is fetched before every eight items, and its
    /// bits are read from least to most significant. A set bit means a two-byte match; a clear bit
    /// means one literal byte.
    /// </summary>
    private static void Decompress(byte[] input, int offset, byte[] output)
    {
        int written = 0;
        int bit, copyFrom;
        int control = 0;
        bit = 128;
        int length = output.Length;
        while (written < length)
        {
            bit <<= 1;
            if (bit == 256)
            {
                bit = 1;
                control = input[offset++];
            }

            if ((control & bit) != 0)
            {
                // Bytes 0x0C, 0x05 give count (0x0C >> 2) + 3 = 6 and distance 0xC05 & 1023 = 5,
                // so six bytes are copied starting five back. Overlapping copies repeat the recent
                // bytes.
                int count = (input[offset] >> 2) + 3;
                int distance = ((input[offset] << 8) | input[offset + 1]) & 1023;

                offset += 2;

                copyFrom = written - distance;
                // A distance reaching before the start ends decoding and leaves the rest of output
                // zero.
                if (copyFrom < 0)
                {
                    return;
                }

                while (--count >= 0 && written < length)
                {
                    output[written++] = output[copyFrom++];
                }
            }
            else
            {
                output[written] = input[offset];
                offset++;
                written++;
            }
        }
    }
    #endregion

    #region Nested Types
    private sealed partial class ResourceStreamReader
    {
        private Stream stream;

        private byte[] buffer;

        public ResourceStreamReader(Stream stream)
        {
            this.stream = stream;
            // A scratch buffer sized for one 32-bit value.
            buffer = new byte[4];
        }
    }
    #endregion
}
