/*
 * Holds one puzzle cell: a value clamped to 0..size and one candidate flag per position, with a
 * lock that turns the value, candidate and toggle setters into silent no-ops. Clone copies all of
 * this state, while equality and hashing look only at the value.
 */
using System;

public sealed class CellState
{
    private int size = 0;

    private int value = 0;

    private bool[] candidates = null;

    private bool locked = false;

    /// <summary>
    /// A negative size makes the array allocation throw. All candidate flags start false.
    /// </summary>
    public CellState(int size)
    {
        this.size = size;

        value = 0;
        candidates = new bool[this.size];
        locked = false;
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void IsLocked(bool value)
    {
        locked = value;
    }

    public int Value()
    {
        return value;
    }

    /// <summary>
    /// Clamps the new value into 0..size. With size 9, -3 becomes 0 and 12 becomes 9. While the
    /// cell is locked, the call changes nothing.
    /// </summary>
    public void Value(int newValue)
    {
        if (!locked)
        {
            if (newValue < 0)
            {
                value = 0;
            }
            else if (newValue > size)
            {
                value = size;
            }
            else
            {
                value = newValue;
            }
        }
    }

    /// <summary>
    /// Returns a separate array, so callers cannot change this cell's candidates through it.
    /// </summary>
    public bool[] CloneCandidates()
    {
        bool[] copy = new bool[candidates.Length];
        for (int i = 0; i < candidates.Length; i++)
        {
            copy[i] = candidates[i];
        }

        return copy;
    }

    /// <summary>
    /// The array must have exactly size entries, but the length is checked only while the cell is
    /// unlocked. The message names both lengths.
    /// </summary>
    public void SetCandidates(bool[] value)
    {
        if (!locked)
        {
            if (value.Length == size)
            {
                for (int i = 0; i < candidates.Length; i++)
                {
                    candidates[i] = value[i];
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(StringResolver.GetString(-1671102452) + size + StringResolver.GetString(-1671102360) + value.Length);
            }
        }
    }

    public void ToggleCandidate(int index)
    {
        if (!locked)
        {
            // An index outside 0..size-1 throws from the array access.
            candidates[index] = !candidates[index];
        }
    }

    public CellState Clone()
    {
        CellState cellState = new CellState(size);
        cellState.value = value;
        // Candidates are copied before the lock flag, so a locked source does not block
        // SetCandidates on the new cell.
        cellState.SetCandidates(candidates);
        cellState.locked = locked;

        return cellState;
    }

    /// <summary>
    /// Compares only the value. Lock state and candidates are ignored. Null equals only null.
    /// </summary>
    public static bool operator ==(CellState item1, CellState item2)
    {
        if ((object)item1 == null || (object)item2 == null)
        {
            return (object)item1 == (object)item2;
        }

        return item1.value == item2.value;
    }

    public static bool operator !=(CellState item1, CellState item2)
    {
        return !(item1 == item2);
    }

    public override bool Equals(object obj)
    {
        // Null and non-CellState objects compare unequal, and everything else goes through the
        // value-only operator.
        if (!(obj is CellState))
        {
            return false;
        }

        return this == (CellState)obj;
    }

    public override int GetHashCode()
    {
        // Hashes the value alone, which keeps hashing consistent with ==.
        return value.GetHashCode();
    }

    public override string ToString()
    {
        // The candidates are joined with commas, each flag written as True or False.
        return StringResolver.GetString(-1671102365) + value + StringResolver.GetString(-1671102383) + string.Join(",", candidates);
    }
}
