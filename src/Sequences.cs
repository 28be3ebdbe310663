/*
 * Provides an int sequence that is its own enumerator and yields its fixed Current value four
 * times before ending.
 */
using System.Collections;
using System.Collections.Generic;

internal static class Sequences
{
    /// <summary>
    /// Yields its Current value a few times. The state follows an iterator's: -2 before
    /// GetEnumerator, 0 before the first MoveNext, -1 once finished.
    /// </summary>
    internal sealed class RepeatingSequence : IEnumerable<int>, IEnumerator<int>
    {
        private const int RunLength = 4;

        private int state;

        public RepeatingSequence(int state)
        {
            this.state = state;
        }

        public int Current { get; set; }

        public IEnumerator<int> GetEnumerator()
        {
            // A state of -2 hands out this object itself and moves it to 0; otherwise a fresh copy
            // at state 0 with the same Current is returned, so two loops never share one position.
            if (state == -2)
            {
                state = 0;
                return this;
            }

            return new RepeatingSequence(0) { Current = Current };
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool MoveNext()
        {
            // States 0 to 3 each step once, so a run from 0 returns true four times and then sets
            // -1; a negative state, as after Dispose, ends at once.
            if (state < 0 || state >= RunLength)
            {
                state = -1;
                return false;
            }

            state++;
            return true;
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public void Reset()
        {
            state = 0;
        }

        public void Dispose()
        {
            state = -1;
        }
    }
}
