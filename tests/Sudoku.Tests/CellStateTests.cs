/*
 * Tests CellState's value range, how locking blocks changes, that clones are independent and that
 * equality looks at values only.
 */
using Xunit;

public class CellStateTests
{
    [Fact]
    public void ValueClampsToZeroThroughSize()
    {
        CellState cell = new CellState(9);

        // Values above the size given to the constructor are clamped down to it, and negatives to
        // 0.
        cell.Value(12);
        Assert.Equal(9, cell.Value());
        cell.Value(-1);
        Assert.Equal(0, cell.Value());
    }

    [Fact]
    public void LockedCellIgnoresEverySetter()
    {
        CellState cell = new CellState(9);
        cell.Value(4);
        cell.IsLocked(true);

        cell.Value(7);
        cell.ToggleCandidate(2);
        cell.SetCandidates(new bool[3]);

        Assert.Equal(4, cell.Value());
        // Candidates stay all false at length 9, so the three-element SetCandidates array was
        // ignored too.
        Assert.Equal(new bool[9], cell.CloneCandidates());
    }

    [Fact]
    public void CloneCopiesValueLockAndCandidatesApart()
    {
        CellState cell = new CellState(9);
        cell.Value(3);
        cell.ToggleCandidate(5);
        cell.IsLocked(true);

        CellState clone = cell.Clone();
        // Changing the original after cloning must leave the clone's lock and candidates as they
        // were.
        cell.IsLocked(false);
        cell.ToggleCandidate(5);

        Assert.Equal(3, clone.Value());
        Assert.True(clone.IsLocked());
        Assert.True(clone.CloneCandidates()[5]);
    }

    [Fact]
    public void EqualityComparesValuesOnly()
    {
        CellState given = new CellState(9);
        given.Value(6);
        given.IsLocked(true);
        CellState entered = new CellState(9);
        entered.Value(6);
        entered.ToggleCandidate(0);

        // Lock state and candidates differ, yet the two compare equal and hash alike because both
        // hold 6.
        Assert.True(given == entered);
        Assert.Equal(given.GetHashCode(), entered.GetHashCode());
        CellState none = null;
        // null on either side of == gives false, while null == null is true.
        Assert.False(given == none);
        Assert.True(none != given);
        Assert.True(none == null);
        entered.Value(5);
        Assert.True(given != entered);
    }
}
