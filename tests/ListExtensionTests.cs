/*
 * Checks the random picks on List<int>, drawn through UnityEngine.Random after reseeding with 5 so
 * each run draws the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ListExtensionTests
{
    private readonly List<int> m_list = new List<int> { 1, 2, 3 };

    [Fact]
    public void GetRandomReachesEveryElementAndThrowsOnAnEmptyList()
    {
        UnityEngine.Random.InitState(5);

        // Sixty draws from three elements must cover all of them: the distinct values, once
        // sorted, must equal the list.
        Assert.Equal(m_list, Enumerable.Range(0, 60).Select(_ => m_list.GetRandom()).Distinct().OrderBy(x => x));
        Assert.Throws<ArgumentOutOfRangeException>(() => new List<int>().GetRandom());
    }

    [Fact]
    public void GetRandomsDrawsDistinctUnderTheSizeAndAllPlusRepeatsOver()
    {
        UnityEngine.Random.InitState(5);

        // Asking for fewer than the list size gives that many distinct members.
        var under = m_list.GetRandoms(2);
        Assert.Equal(2, under.Distinct().Count());
        Assert.All(under, x => Assert.Contains(x, m_list));

        var over = m_list.GetRandoms(5);
        Assert.Equal(5, over.Count);
        // Asking for more than the size gives the whole list first, in its order, and then extra
        // draws from it.
        Assert.Equal(m_list, over.Take(3));
        Assert.All(over.Skip(3), x => Assert.Contains(x, m_list));
    }
}
