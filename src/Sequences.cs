internal static class Sequences
{
    /// <summary>
    /// Yields its Current value a few times. The state follows an iterator's: -2 before
    /// GetEnumerator, 0 before the first MoveNext, -1 once finished.
    /// </summary>
    internal sealed class RepeatingSequence : ISequenceBase<int>, ICursor<int>
    {
        private const int RunLength = 4;

        private int state;

        public RepeatingSequence(int state)
        {
            this.state = state;
        }

        public int Current { get; set; }

        public ICursor<int> GetEnumerator()
        {
            if (state == -2)
            {
                state = 0;
                return this;
            }

            return new RepeatingSequence(0) { Current = Current };
        }

        public bool MoveNext()
        {
            if (state < 0 || state >= RunLength)
            {
                state = -1;
                return false;
            }

            state++;
            return true;
        }

        public int ax()
        {
            return Current;
        }

        object ISequenceCursor.Current()
        {
            return Current;
        }

        public void Reset()
        {
            state = 0;
        }

        public void Release()
        {
            state = -1;
        }
    }
}
