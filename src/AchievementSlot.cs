/*
 * Shows one achievement in the game-over row as an icon, and uses the achievement's description as
 * the text the shared GameOverWindow panel shows on hover.
 */
using UnityEngine;

public class AchievementSlot : MonoBehaviour
{
    public UISprite Icon;

    public string Name;

    public void Set(EAchievementType _type)
    {
        // The sprite suffix is Level - 1, but when Level is -1 it is the last index of Data, so a
        // Data of length 3 gives suffix 2.
        if (MonoBehaviourSingleton<PlayerData>.Instance.GetAchievement(_type).Level != -1)
            Icon.spriteName = _type.ToString() + "_" + (MonoBehaviourSingleton<PlayerData>.Instance.GetAchievement(_type).Level - 1);
        else
            Icon.spriteName = _type.ToString() + "_" + (MonoBehaviourSingleton<PlayerData>.Instance.GetAchievement(_type).Data.Length - 1);
        Name = MonoBehaviourSingleton<PlayerData>.Instance.GetAchievement(_type).GetDescription(1);
    }

    public void ShowDescription()
    {
        GameOverWindow.Sigelton.ShowDescription(Name, transform.position);
    }
    public void HideDescription()
    {
        GameOverWindow.Sigelton.HideDescription();
    }

    public void OnDrag(Vector2 _delta)
    {
        HideDescription();
    }
}
