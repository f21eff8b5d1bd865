using System.Collections.Generic;
using System.Linq;
using TienLen;
using Xunit;

// Cards are ints: card / 4 is the rank (0 = 3 ... 11 = A, 12 = 2, the heo), card % 4 the suit.
public static class Cards
{
    // A play as the game builds it: the type code GameRules gives the cards, then the HitCard.
    public static HitCard Hit(params int[] cards)
    {
        return new HitCard(GameRules.KiemTraBaiHopLe(cards.ToList()), -1, cards.ToList());
    }

    public static string Show(IEnumerable<HitCard> hits)
    {
        return string.Join(" ", hits.Select(h => h.Type + ":" + string.Join(",", h.ListCard)));
    }
}

public class GameRulesTests
{
    [Theory]
    [InlineData(new[] { 7 }, 1)]
    [InlineData(new[] { 5, 4 }, 2)]
    [InlineData(new[] { 4, 8 }, 0)]                    // two ranks are no pair
    [InlineData(new[] { 4, 5, 6 }, 3)]
    [InlineData(new[] { 0, 1, 2, 3 }, 4)]
    [InlineData(new[] { 8, 0, 4 }, 5)]                 // straight of 3, sorted first
    [InlineData(new[] { 40, 44, 48 }, 0)]              // Q K 2: no heo in a straight
    [InlineData(new[] { 0, 4, 12 }, 0)]                // a gap
    [InlineData(new[] { 0, 1, 4, 5, 8, 9 }, 15)]       // three pairs in sequence
    [InlineData(new[] { 0, 4, 5, 8, 9, 12 }, 0)]       // six cards whose first two are no pair
    [InlineData(new[] { 0, 1, 4, 5, 12, 13 }, 0)]      // pairs that skip a rank
    [InlineData(new int[0], 0)]                        // nothing chosen
    public void KiemTraBaiHopLe_gives_the_type_code(int[] cards, int expected)
    {
        Assert.Equal(expected, GameRules.KiemTraBaiHopLe(cards.ToList()));
    }

    [Theory]
    [InlineData(new[] { 25, 27 }, new[] { 24, 26 }, true)]                // same type: the top card decides, suit too
    [InlineData(new[] { 47 }, new[] { 50 }, false)]                       // an ace does not beat a 2
    [InlineData(new[] { 0, 1, 2, 3 }, new[] { 51 }, true)]                // bomb on a single 2
    [InlineData(new[] { 0, 1, 4, 5, 8, 9 }, new[] { 50 }, true)]          // three pairs on a single 2
    [InlineData(new[] { 0, 1, 2, 3 }, new[] { 47 }, false)]               // bombs only cut 2s
    [InlineData(new[] { 0, 1, 2, 3 }, new[] { 48, 49 }, true)]            // bomb on a pair of 2s
    [InlineData(new[] { 0, 1, 4, 5, 8, 9 }, new[] { 48, 49 }, false)]     // three pairs are too small for a pair of 2s
    [InlineData(new[] { 0, 1, 4, 5, 8, 9, 12, 13 }, new[] { 48, 49 }, true)]
    [InlineData(new[] { 0, 1, 2, 3 }, new[] { 4, 5, 8, 9, 12, 13 }, true)] // bomb on three pairs
    [InlineData(new[] { 12, 13, 16, 17, 20, 21 }, new[] { 0, 1, 2, 3 }, false)]
    [InlineData(new[] { 0, 1, 4, 5, 8, 9, 12, 13 }, new[] { 40, 41, 42, 43 }, true)]
    [InlineData(new[] { 0, 1, 4, 5, 8, 9, 12, 13, 16, 17 }, new[] { 20, 21, 24, 25, 28, 29, 32, 33 }, true)]
    [InlineData(new[] { 4, 5 }, new[] { 8 }, false)]                      // other types never answer
    [InlineData(new[] { 4 }, null, true)]                                 // nothing on the table
    public void SoSanh_beats_by_top_card_or_by_chat(int[] h1, int[] h2, bool expected)
    {
        Assert.Equal(expected, GameRules.SoSanh(Cards.Hit(h1), h2 == null ? null : Cards.Hit(h2)));
    }

    [Theory]
    [InlineData(new[] { 48 }, true)]
    [InlineData(new[] { 20, 21, 22, 23 }, true)]
    [InlineData(new[] { 0, 1, 4, 5, 8, 9 }, true)]
    [InlineData(new[] { 44, 45, 46 }, false)]
    public void KiemTraHang_marks_heo_bombs_and_pair_runs(int[] cards, bool expected)
    {
        Assert.Equal(expected, GameRules.KiemTraHang(Cards.Hit(cards)));
    }

    [Theory]
    [InlineData(KieuChoi.DemLa, new[] { 4, 1, 4, 4 }, true)]        // someone went out
    [InlineData(KieuChoi.DemLa, new[] { 4, 4, 4, 4 }, false)]
    [InlineData(KieuChoi.NhatAnTat, new[] { 4, 4, 1, 4 }, true)]
    [InlineData(KieuChoi.TruyenThong, new[] { 1, 2, 4, 4 }, false)] // two still playing
    [InlineData(KieuChoi.TruyenThong, new[] { 1, 5, 2, 4 }, true)]  // one left (and one cóng)
    public void CheckKetThuc_per_mode(KieuChoi mode, int[] ranks, bool ends)
    {
        var d = ranks.Select((r, i) => (r, i)).ToDictionary(x => x.i, x => x.r);
        Assert.Equal(ends, GameRules.CheckKetThuc(mode, d));
    }

    [Fact]
    public void XepBai_orders_groups_small_first_and_heo_last()
    {
        // Groups: straight 0 4 8, pair 20 21, single 33, single 2 (50).
        Assert.Equal(new[] { 33, 20, 21, 0, 4, 8, 50 }, GameRules.XepBai(new List<int> { 50, 21, 8, 33, 0, 20, 4 }));
    }
}
