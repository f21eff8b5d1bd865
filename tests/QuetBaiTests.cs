using System.Collections.Generic;
using System.Linq;
using TienLen;
using Xunit;

public class QuetBaiTests
{
    [Theory]
    [InlineData(new[] { 8, 4, 3, 2, 1, 0 }, "4:0,1,2,3 1:4 1:8")]                 // the bomb before the straight
    [InlineData(new[] { 21, 0, 4, 8, 12, 16, 20 }, "8:0,4,8,12,16,20 1:21")]      // the longest straight first
    [InlineData(new[] { 48, 0, 1, 4, 5, 8, 9 }, "15:0,1,4,5,8,9 1:48")]           // three pairs before pairs
    public void Scan_splits_a_hand_by_priority(int[] hand, string expected)
    {
        Assert.Equal(expected, Cards.Show(QuetBai.Scan(hand.ToList())));
    }

    [Fact]
    public void Scan_against_a_play_keeps_its_type()
    {
        Assert.Equal("2:8,9 2:20,21", Cards.Show(QuetBai.Scan(new List<int> { 21, 8, 9, 10, 20 }, Cards.Hit(4, 5))));
    }

    // A tap raises the rest of the best group holding the selection (RealPlay.ChonLaBaiDeDanh).
    [Theory]
    [InlineData(new[] { 0, 4, 8, 12, 20 }, new[] { 4 }, null, new[] { 4 })]                 // one card on a lead stays alone
    [InlineData(new[] { 0, 4, 8, 12, 20 }, new[] { 4, 0 }, null, new[] { 0, 4, 8, 12 })]   // the longest straight
    [InlineData(new[] { 0, 4, 8, 12 }, new[] { 12, 8 }, null, new[] { 0, 4, 8, 12 })]      // the first found, none starts at the tap
    [InlineData(new[] { 0, 4, 20 }, new[] { 20, 0 }, null, new[] { 0, 20 })]               // no group holds both
    [InlineData(new[] { 8, 9, 10, 20 }, new[] { 9 }, new[] { 4, 5 }, new[] { 9, 10 })]     // the pair starting at the tap
    [InlineData(new[] { 8, 9, 10, 20 }, new[] { 9 }, new[] { 44, 45 }, new[] { 9 })]       // no pair beats the table
    [InlineData(new[] { 0, 1, 2, 3, 20 }, new[] { 1 }, new[] { 50 }, new[] { 0, 1, 2, 3 })] // the bomb on a heo
    [InlineData(new[] { 12, 0, 8, 4, 20 }, new[] { 4, 0 }, null, new[] { 0, 4, 8, 12 })]   // a hand in any order
    [InlineData(new[] { 10, 20, 9, 8 }, new[] { 9 }, new[] { 4, 5 }, new[] { 9, 10 })]
    public void QuetBaiPlayerMuonDanh_completes_the_selection(int[] hand, int[] chosen, int[] last, int[] expected)
    {
        var result = QuetBai.QuetBaiPlayerMuonDanh(hand.ToList(), chosen.ToList(), last == null ? null : Cards.Hit(last));
        Assert.Equal(expected, result);
    }

    // The heo, bombs and pair runs a hand still holds at the end (TinhXu's penalty).
    [Theory]
    [InlineData(new[] { 20, 48, 0, 1, 2, 3 }, "4:0,1,2,3 1:48")]
    [InlineData(new int[0], "")]
    public void QuetBaiThoi_finds_the_penalised_groups(int[] hand, string expected)
    {
        Assert.Equal(expected, Cards.Show(QuetBai.QuetBaiThoi(hand.ToList())));
    }
}
