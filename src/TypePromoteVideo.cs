/// <summary>
/// Four values numbered 0 to 3: MakeMoney, DoubleBet, DoubleWin, DecreaseLose.
/// </summary>
public enum TypePromoteVideo
{
    MakeMoney,
    DoubleBet,
    DoubleWin,
    DecreaseLose
}
