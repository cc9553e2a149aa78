namespace velrabex
{
    /// <summary>
    /// What a BuyPowerUpsSignal buys or grants.
    /// </summary>
    public enum PowerUpsType
    {
        Recharge,
        BoosterFree,
        Cube1,
        CubeFree,
        InfinityCubes,
        Booster1,
        Booster2,
        Booster3
    }
}
