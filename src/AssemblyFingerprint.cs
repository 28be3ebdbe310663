/*
 * Computes a 64-bit value from the executing assembly's identity and stores it in a shared
 * FingerprintCache. ComputeFingerprint first requires that both its immediate calling assembly and
 * the method three frames up the stack belong to this assembly, and returns 0 if either check
 * fails. On the first accepted call, it builds a byte list from the public key token, the simple
 * name and two interleaved metadata tokens. It then hashes the list, XORs the result with a
 * constant and stores it. Later calls return the stored value for as long as it is nonzero.
 * StringResolver.Decrypt folds the low 32 bits of this value into its key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

internal static partial class AssemblyFingerprint
{
    /// <summary>
    /// Holds the computed value and also serves as the lock object for every access to it.
    /// </summary>
    private static FingerprintCache cache = new FingerprintCache();

    /// <summary>
    /// NoInlining keeps this method in its own frame, so that GetCallingAssembly and the fixed
    /// frame count in IsCalledFromOwnAssembly see the expected callers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long ComputeFingerprint()
    {
        // A refused call returns 0, the same value the cache uses to mean "not yet computed".
        if ((object)Assembly.GetCallingAssembly() != typeof(AssemblyFingerprint).Assembly || !IsTrustedCaller())
        {
            return 0L;
        }

        long fingerprint;
        FingerprintCache sync = cache;
        // The lock makes concurrent first calls compute the value once and read it consistently.
        Monitor.Enter(sync);
        try
        {
            fingerprint = cache.Value();
            // Zero is the marker stored by the FingerprintCache constructor, so any nonzero value
            // skips recomputation.
            if (fingerprint == 0L)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                List<byte> bytes = new List<byte>();
                AssemblyName name;
                try
                {
                    // If GetName throws, the name is parsed from FullName instead.
                    name = assembly.GetName();
                }
                catch
                {
                    name = new AssemblyName(assembly.FullName);
                }
                byte[] token = name.GetPublicKeyToken();
                // An empty token is treated like no token, so an unsigned assembly contributes
                // only its name bytes.
                if (token != null && token.Length == 0)
                {
                    token = null;
                }
                if (token != null)
                {
                    bytes.AddRange(token);
                }
                // Name characters are encoded as UTF-16 little-endian, which gives two bytes per
                // character.
                bytes.AddRange(Encoding.Unicode.GetBytes(name.Name));
                int typeToken = GetMetadataToken(typeof(AssemblyFingerprint));
                int probeToken = ProbeAlpha.ProbeToken();
                // Interleaves the two tokens in a fixed byte order: type bits 16-23, probe 24-31,
                // type 8-15, probe 16-23, type 0-7, probe 0-7, type 24-31, probe 8-15. Any change
                // to this order changes the fingerprint.
                bytes.Add((byte)(typeToken >> 16));
                bytes.Add((byte)(probeToken >> 24));
                bytes.Add((byte)(typeToken >> 8));
                bytes.Add((byte)(probeToken >> 16));
                bytes.Add((byte)typeToken);
                bytes.Add((byte)probeToken);
                bytes.Add((byte)(typeToken >> 24));
                bytes.Add((byte)(probeToken >> 8));
                int count = bytes.Count;
                ulong hash = 0ul;
                // Each byte is added in and mixed with wrapping 64-bit shifts, and the list entry
                // is then zeroed. For example, a first byte of 1 gives 1, then 1048577, then
                // 1048577 ^ 256 = 1048833.
                for (int i = 0; i != count; i++)
                {
                    hash += bytes[i];
                    hash += hash << 20;
                    hash ^= hash >> 12;
                    bytes[i] = 0;
                }
                // A final add/xor/add pass spreads the last bytes' influence across the whole
                // value.
                hash += hash << 6;
                hash ^= hash >> 22;
                hash += hash << 30;
                fingerprint = (long)hash;
                fingerprint ^= -26594580446777974L;
                cache.Value(fingerprint);
            }
        }
        finally
        {
            Monitor.Exit(sync);
        }
        return fingerprint;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller()
    {
        if (!IsCalledFromOwnAssembly())
        {
            return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsCalledFromOwnAssembly()
    {
        // Frame 0 is this method, 1 is IsTrustedCaller, 2 is ComputeFingerprint and 3 is whoever
        // called ComputeFingerprint. NoInlining on all three keeps this count stable.
        StackTrace stackTrace = new StackTrace();
        StackFrame frame = stackTrace.GetFrame(3);
        MethodBase method = frame == null ? null : frame.GetMethod();
        Type type = (object)method == null ? null : method.DeclaringType;
        // A frame declared by RuntimeMethodHandle is rejected, because reflection invocations
        // surface there.
        if ((object)type == typeof(RuntimeMethodHandle))
        {
            return false;
        }
        // A stack shorter than four frames, or a method without a declaring type, leaves type null
        // and is rejected.
        if ((object)type == null)
        {
            return false;
        }
        if ((object)type.Assembly != typeof(AssemblyFingerprint).Assembly)
        {
            return false;
        }
        return true;
    }

    private static int GetMetadataToken(Type type)
    {
        return type.MetadataToken;
    }

    private sealed partial class FingerprintCache
    {
        private int low;
        private int high;

        internal FingerprintCache()
        {
            // Stores zero, which ComputeFingerprint reads as "not yet computed".
            Value(0L);
        }
    }

    private sealed class SeedCalculator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeed()
        {
            // Combines the metadata tokens of SeedCalculator, ProbeEpsilon, ProbeAlpha and
            // ProbeGamma with ProbeEpsilon.ProbeToken, so the result depends on where those types
            // sit in the metadata tables.
            return ag.jt(GetMetadataToken(typeof(SeedCalculator)), ag.jv(ag.ju(GetMetadataToken(typeof(ProbeEpsilon)), GetMetadataToken(typeof(ProbeAlpha))), ag.jv(GetMetadataToken(typeof(ProbeGamma)) ^ ~unchecked(-~-(-~~-~-~2048697202)), ProbeEpsilon.ProbeToken())));
        }
    }

    private sealed partial class ProbeAlpha
    {
    }

    private sealed class ProbeBeta
    {
    }

    private sealed class ProbeGamma
    {
    }

    private sealed class ProbeDelta
    {
    }

    private sealed partial class ProbeEpsilon
    {
    }
}
