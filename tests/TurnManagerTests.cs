using TienLen;
using Xunit;

// The turn rules: turns go round the seats still in the round.
public class TurnManagerTests
{
    static int[] Turns(TurnManager tm, int count)
    {
        var seen = new int[count];
        for (int i = 0; i < count; i++)
        {
            tm.NextTurn();
            seen[i] = tm.GetCurrentTurn();
        }
        return seen;
    }

    [Fact]
    public void When_all_others_pass_the_turn_comes_back_to_the_hitter()
    {
        var tm = new TurnManager(4, -1);
        tm.SetCountPlayerInRound(1);
        Assert.Equal(1, tm.GetCurrentTurn());
        for (int seat = 2; seat < 5; seat++)
        {
            tm.NextTurn();
            Assert.Equal(seat % 4, tm.GetCurrentTurn());
            tm.SetFalseRound(seat % 4);
        }
        tm.NextTurn();
        Assert.Equal(1, tm.GetCurrentTurn());
        Assert.False(tm.NeedReset);
        tm.ResetNewRound();
        Assert.Equal(new[] { 2, 3, 0, 1 }, Turns(tm, 4)); // the passers are back
    }

    [Fact]
    public void After_the_hitter_goes_out_the_seat_after_it_leads()
    {
        var tm = new TurnManager(4, 2); // a second match starts at last match's winner
        Assert.Equal(2, tm.GetCurrentTurn());
        tm.NextTurn();
        tm.SetFalseRound(3);
        tm.NextTurn();
        tm.SetHadWin(0); // seat 0 plays its last cards
        Assert.True(tm.GetHadWin(0));
        Assert.False(tm.GetHadWin(2));
        foreach (int seat in new[] { 1, 2 })
        {
            tm.NextTurn();
            Assert.Equal(seat, tm.GetCurrentTurn());
            tm.SetFalseRound(seat);
        }
        tm.NextTurn();
        Assert.True(tm.NeedReset);
        Assert.Equal(1, tm.GetCurrentTurn()); // not seat 3, who passed before seat 0 went out
        tm.ResetNewRound();
        Assert.False(tm.NeedReset);
        Assert.Equal(new[] { 2, 3, 1 }, Turns(tm, 3)); // seat 0 stays out
    }

    [Fact]
    public void A_cong_seat_is_skipped()
    {
        var tm = new TurnManager(4, 0);
        tm.SetCong(2);
        Assert.Equal(new[] { 1, 3, 0 }, Turns(tm, 3));
    }
}
