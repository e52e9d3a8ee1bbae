/// <summary>
/// One member per desk button; a level lists the ones it raises.
/// </summary>
public enum ButtonType
{
    FIRE,
    WATER,
    OIL,
    LIGHTNING,
    COIN,
    BLACKHOLE,
    ALIGATOR,
    HAMMER,
    PUNCH,
    GUN,
    MAGNET,
    GRAVITY,
    FAN,
    FENCE,
    SLOPE
}
