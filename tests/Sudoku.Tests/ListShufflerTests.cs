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
}
