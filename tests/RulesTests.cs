using Xunit;

public class RulesTests
{
    [Fact]
    public void DictionaryExKeepsInsertionOrderThroughIndexerAndRemove()
    {
        var d = new DictionaryEx<int, string>();
        d[3] = "c"; d.Add(1, "a"); d[2] = "b"; d[3] = "C";
        d.Remove(1);
        Assert.Equal(new[] { 3, 2 }, d.mList);
        Assert.Equal("C", d[3]);
    }
}
