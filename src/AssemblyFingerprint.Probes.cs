internal static partial class AssemblyFingerprint
{
    private sealed partial class FingerprintCache
    {
        internal long Value()
        {
            // Casting low to uint keeps its sign bit from spreading into the upper half: low -1
            // with high 0 gives 4294967295, not -1.
            return ((long)high << 32) | (uint)low;
        }

        internal void Value(long value)
        {
            // The int cast keeps the lower 32 bits and the shift brings the upper 32 down, so
            // Value() rebuilds the same long.
            low = (int)value;
            high = (int)(value >> 32);
        }
    }

    private sealed partial class ProbeAlpha
    {
        internal static int ProbeToken()
        {
            return GetMetadataToken(typeof(ProbeBeta));
        }
    }

    private sealed partial class ProbeEpsilon
    {
        internal static int ProbeToken()
        {
            return GetMetadataToken(typeof(ProbeDelta));
        }
    }

    private static class ag
    {
        internal static int jt(int left, int right)
        {
            return left ^ right;
        }

        internal static int ju(int left, int right)
        {
            return left + right;
        }

        internal static int jv(int left, int right)
        {
            return left - right;
        }
    }
}
