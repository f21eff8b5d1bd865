using System.Collections.Generic;
using System.Linq;
using TienLen;
using Xunit;

public class TinhXuTests
{
    // hands: one comma list a seat, seats split by '|'. Returns the four seats' chip changes.
    static List<long> Settle(bool anTrang, KieuChoi mode, long bet, int[] ranks, string hands)
    {
        int n = ranks.Length;
        var seats = hands.Split('|').Select(h => h.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList()).ToList();
        var tinhXu = new TinhXu(new ThongSoVanBai(n, bet, 0, mode),
            Enumerable.Range(0, n).Select(i => new ThongTinNguoiChoi(1000, "p" + i, i)).ToList(),
            Enumerable.Range(0, n).ToDictionary(i => i, i => ranks[i]),
            Enumerable.Range(0, n).ToDictionary(i => i, i => seats[i]));
        return anTrang ? tinhXu.TinhXuAnTrang() : tinhXu.TinhXuFinish();
    }

    [Theory]
    // Traditional, four players: +2, +1, -1, -2 bets; the last one's 2s go to third place.
    [InlineData(KieuChoi.TruyenThong, 10, new[] { 1, 2, 3, 4 }, "||5|6", new long[] { 20, 10, -10, -20 }, -1)]
    [InlineData(KieuChoi.TruyenThong, 10, new[] { 1, 2, 3, 4 }, "||5|51", new long[] { 20, 10, 10, -40 }, 3)]
    // Traditional, three players: second pays 1 bet, last 2 bets to first and its bomb (2 bets) to second.
    [InlineData(KieuChoi.TruyenThong, 10, new[] { 2, 1, 3 }, "4||0,1,2,3", new long[] { 10, 30, -40, 0 }, 2)]
    // Cóng pays first 3 bets plus its 2s; then third pays second.
    [InlineData(KieuChoi.TruyenThong, 10, new[] { 1, 5, 2, 3 }, "|48|7|9", new long[] { 40, -40, 10, -10 }, 1)]
    // Đếm lá: a bet a card left, a 2 costs (card - 47) x 2 bets, a bomb 14 bets, all paid to first.
    [InlineData(KieuChoi.DemLa, 10, new[] { 1, 2, 3, 4 }, "|0,4,8,12,20|9,14,48|16,17,18,19", new long[] { 280, -50, -50, -180 }, 3)]
    // Nhất ăn tất: the losers share 3 bets, rounded toward zero.
    [InlineData(KieuChoi.NhatAnTat, 5, new[] { 2, 1, 3 }, "1,2||7", new long[] { -7, 14, -7, 0 }, -1)]
    public void TinhXuFinish_settles_by_mode_and_rank(KieuChoi mode, long bet, int[] ranks, string hands, long[] expected, int biThoi)
    {
        Assert.Equal(expected, Settle(false, mode, bet, ranks, hands));
        Assert.Equal(biThoi, TinhXu.NguoiChoiBiThoi);
    }

    [Theory]
    // The losers (rank 6) pay 2 bets (13 in Đếm lá) plus what they hold; the takers split the pot.
    [InlineData(KieuChoi.TruyenThong, new[] { 6, 52, 6, 6 }, "5||50|9", new long[] { -20, 80, -40, -20 })]
    [InlineData(KieuChoi.DemLa, new[] { 6, 52, 6, 6 }, "5||0,1,4,5,8,9|13", new long[] { -130, 510, -250, -130 })]
    [InlineData(KieuChoi.NhatAnTat, new[] { 51, 52, 53, 6 }, "|||5", new long[] { 6, 6, 6, -20 })]
    public void TinhXuAnTrang_pays_the_takers(KieuChoi mode, int[] ranks, string hands, long[] expected)
    {
        Assert.Equal(expected, Settle(true, mode, 10, ranks, hands));
    }
}
