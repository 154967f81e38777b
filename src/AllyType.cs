/// <summary>
/// Type of an ally
/// </summary>
public enum AllyType
{
    /// <summary>
    /// Values follow declaration order from 0.
    /// </summary>
    SEASON_ONE_HERO,
    SEASON_TWO_HERO,
    LEGO_ID_FRIEND
}
