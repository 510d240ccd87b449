/// <summary>
/// Achievement kinds, used by PlayerData as indices into its Achievements array; NONE is -1,
/// outside that range, and COUNT follows the last kind.
/// </summary>
public enum EAchievementType
{
    #region Damage
    NONE = -1,
    DAMAGE_LEG,
    DAMAGE_HAND,
    DAMAGE_HEAD,
    DAMAGE_SPINE,
    DAMAGE_HIPS,
    DAMAGE_TORS,
    #endregion

    #region SpecialHit
    BRAINS_OUT,
    HEART_OUT,
    CRACKED_NUTS,
    #endregion

    #region ModeryatorHits
    GET_HITS_BY_FLY,
    GET_HITS_BY_ANTENA,
    GET_HITS_BY_RAT_RACE,
    GET_HITS_BY_DOWN_DEEP,
    #endregion

    #region Noneyakix
    COUNT
    #endregion
}
