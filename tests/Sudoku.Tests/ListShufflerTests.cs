/*
 * Tests that ListShuffler reorders a list without losing items and spreads the possible orders
 * evenly.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ListShufflerTests
{
    [Fact]
    public void ShuffleKeepsTheSameItems()
    {
        List<int> items = Enumerable.Range(1, 20).ToList();

        new ListShuffler().Shuffle(items);

        Assert.Equal(Enumerable.Range(1, 20), items.OrderBy(item => item));
    }

    [Fact]
    public void ShuffleGivesEveryOrderOfThreeItemsAlike()
    {
        ListShuffler shuffler = new ListShuffler();

        List<string> orders = Enumerable.Range(0, 6000).Select(run =>
        {
            List<int> items = new List<int> { 1, 2, 3 };
            shuffler.Shuffle(items);
            return string.Join("", items);
        }).ToList();

        Assert.Equal(6, orders.Distinct().Count());
        // 6000 runs over 6 orders expect about 1000 each; every order must land between 800 and
        // 1200.
        Assert.All(orders.GroupBy(order => order), group => Assert.InRange(group.Count(), 800, 1200));
    }
}
