/// <summary>
/// Fixed game constants: two relive coin amounts and the top farm level of 3.
/// </summary>
public static class Macros
{
    public static readonly int[] ReliveCoins = new int[] { 300, 500 };

    public static readonly int FarmMaxLevel = 3;
}
