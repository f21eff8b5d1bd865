using System.Collections.Generic;
using System.Linq;
using TienLen;
using UnityEngine;
using Xunit;

public class EnviromentTests
{
    // Reaches the match steps the game's loop (Enviroment.DanhBai) runs, on a dealt table.
    class Ban : EnviromentTest
    {
        public Ban(params List<int>[] hands)
            : base(new ThongSoVanBai(4, 10, 0, KieuChoi.TruyenThong),
                   Enumerable.Range(0, 4).Select(i => new ThongTinNguoiChoi(1000, "p" + i, i)).ToList(),
                   Enumerable.Repeat("default", 4).ToList())
        {
            Init();
            for (int i = 0; i < 4; i++)
            {
                _danhSachBaiHienTai[i].AddRange(hands[i]);
                _danhSachAI[i].TaoVanBaiMoi(new List<int>(hands[i]));
            }
        }

        public TurnManager Turns { get { return _turnManager; } }
        public bool AnTrang() { return KiemTraAnTrang(); }

        public void Danh(int seat, params int[] cards)
        {
            var hit = Cards.Hit(cards);
            hit.SetPlayerHit(seat);
            NguoiChoiDanhBai(hit);
        }
    }

    [Fact]
    public void Going_out_ranks_in_order_and_freezes_full_hands()
    {
        TestEnv.Fresh();
        Engine.Run(() =>
        {
            var ban = new Ban(new List<int> { 0 }, Enumerable.Range(20, 13).ToList(), new List<int> { 4 }, new List<int> { 8, 9 });
            ban.Danh(2, 4);
            ban.Danh(0, 0);
            Assert.Equal(new[] { 2, 5, 1, 4 }, ban.BangXepHang.OrderBy(p => p.Key).Select(p => p.Value));
            Assert.True(ban.Turns.GetHadWin(2) && ban.Turns.GetHadWin(0));
            Assert.Equal(2, ZPlayerPrefs.GetInt("NguoiChoiDauTien")); // the first out leads the next match
        });
    }

    // Seat 1 gets the hand; the other 39 cards go to the others in a fixed spread with no instant win.
    [Theory]
    [InlineData(new[] { 48, 49, 50, 51, 0, 4, 8, 12, 16, 20, 24, 28, 33 }, 51)] // four 2s
    [InlineData(new[] { 1, 0, 4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44 }, 52)]  // 3 to A
    [InlineData(new[] { 0, 1, 4, 5, 8, 9, 12, 13, 16, 17, 30, 40, 51 }, 53)]    // five pairs in sequence
    [InlineData(new[] { 0, 1, 8, 9, 16, 17, 24, 25, 32, 33, 40, 41, 51 }, 54)]  // six pairs
    [InlineData(new[] { 0, 4, 9, 13, 18, 22, 27, 31, 36, 40, 45, 49, 50 }, 4)]  // nothing
    public void KiemTraAnTrang_ranks_the_taker_and_the_losers(int[] hand, int rank)
    {
        TestEnv.Fresh();
        var rest = Enumerable.Range(0, 52).Except(hand).OrderBy(c => c * 6 % 53).ToList();
        Engine.Run(() =>
        {
            var ban = new Ban(rest.GetRange(0, 13), hand.ToList(), rest.GetRange(13, 13), rest.GetRange(26, 13));
            Assert.Equal(rank != 4, ban.AnTrang());
            int others = rank == 4 ? 4 : 6;
            Assert.Equal(new[] { others, rank, others, others }, ban.BangXepHang.OrderBy(p => p.Key).Select(p => p.Value));
            if (rank != 4)
                Assert.Equal(-1, ZPlayerPrefs.GetInt("NguoiChoiDauTien")); // the next match starts from the lowest card
        });
    }
}
