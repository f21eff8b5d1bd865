using System.Collections.Generic;
using System.Linq;
using TienLen;
using Xunit;

// The computer players' answers to the card on the table, asked as the game asks them (Enviroment.DanhBai).
public class AITests
{
    static HitCard Answer(string ai, int[] hand, int[] table)
    {
        var ban = new EnviromentTest(new ThongSoVanBai(), Enumerable.Range(0, 4).Select(i => new ThongTinNguoiChoi(1000, "p" + i, i)).ToList(),
            Enumerable.Repeat("default", 4).ToList());
        var player = AIFactory.SinhAI(0, ai, 0, ban, null);
        player.TaoVanBaiMoi(hand.ToList());
        var last = Cards.Hit(table);
        last.SetPlayerHit(1);
        var move = player.ChonBaiDanh(last);
        // A move is the table's type and length and beats it, as the game checks it.
        Assert.True(move == null || (GameRules.KiemTraBaiHopLe(move.ListCard.ToList()) == last.Type && GameRules.SoSanh(move, last)),
            ai + " played " + (move == null ? "" : string.Join(",", move.ListCard)));
        return move;
    }

    // A run of four pairs 4-7 split for a straight 4-5-6 topped by the 6 of hearts: 5-6-7.
    [Theory]
    [InlineData("dollar")]
    [InlineData("dong")]
    [InlineData("franc")]
    public void A_straight_split_from_pairs_is_the_table_s_length(string ai)
    {
        var move = Answer(ai, new[] { 5, 6, 9, 10, 12, 13, 16, 17 }, new[] { 4, 8, 15 });
        Assert.Equal(new[] { 9, 12, 17 }, move.ListCard.OrderBy(c => c));
    }

    // Cards that match the table's count but not its type are no answer: a straight on a triple, three pairs on a straight of six.
    [Theory]
    [InlineData("dollar", new[] { 12, 16, 20 }, new[] { 8, 9, 10 })]
    [InlineData("dong", new[] { 12, 16, 20 }, new[] { 8, 9, 10 })]
    [InlineData("franc", new[] { 12, 16, 20 }, new[] { 8, 9, 10 })]
    [InlineData("franc", new[] { 24, 25, 28, 29, 32, 33 }, new[] { 0, 4, 8, 12, 16, 20 })]
    public void Cards_of_another_type_do_not_answer(string ai, int[] hand, int[] table)
    {
        Answer(ai, hand, table);
    }

    // Yen weighs each pair that beats the table against the pairs it would keep: with a pair of 3s left it keeps its 2s and plays the kings.
    [Fact]
    public void Yen_keeps_its_2s_on_a_low_pair()
    {
        var move = Answer("yen", new[] { 0, 1, 24, 25, 44, 45, 48, 49 }, new[] { 8, 9 });
        Assert.Equal(new[] { 44, 45 }, move.ListCard);
    }
}
