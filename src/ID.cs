/*
 * Serializable record of an index, a money amount and a name.
 */
using System;

[Serializable]
public class ID
{
    public int index;
    public long money;
    public String name;
    public ID()
    {
        index = 0;
        money = 0;
        name = String.Empty;
    }
}
