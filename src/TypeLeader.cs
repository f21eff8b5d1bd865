/// <summary>
/// Two values: MyRank is 0 and Top is 1.
/// </summary>
public enum TypeLeader
{
	MyRank,
	Top
}
