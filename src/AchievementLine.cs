using UnityEngine;

/// <summary>
/// One row of the achievements window. Each time it is shown it reads its achievement from
/// PlayerData: the icon of the current tier and the description with that tier's need and progress.
/// </summary>
public class AchievementLine : MonoBehaviour
{
    public EAchievementType Type;
    public UISprite Icon;
    public UILabel Description;

    public void OnEnable()
    {
        PlayerData.AchievementData achievement = MonoBehaviourSingleton<PlayerData>.Instance.GetAchievement(Type);
        PlayerData.AchievData data = MonoBehaviourSingleton<PlayerData>.Instance.GetData(Type);
        // Level -1 means every tier is done, and then the last tier stands in.
        int tier = (achievement.Level != -1) ? achievement.Level : achievement.Data.Length - 1;
        Icon.spriteName = Type.ToString() + "_" + tier;
        // No count is saved once every tier is done, so a finished achievement shows its last tier as full.
        int count = (achievement.Level != -1) ? data.CurrentCount : data.NeedCount;
        Description.text = achievement.GetDescription(0) + " " + count + "/" + data.NeedCount;
    }
}
