/*
 * Builds one row per PlayerData achievement when the window starts, resets the scroll view on each
 * enable, and returns to the main window on Escape.
 */
using UnityEngine;

public class AchievementWindow : IWindow
{
    public GameObject AchievementParent;
    public AchievementLine AchievementPrefab;
    public UIScrollView ScrollPanel;

    void Start()
    {
        for (int i = 0; i < MonoBehaviourSingleton<PlayerData>.Instance.Achievements.Length; i++)
        {
            // Type is set on the prefab before cloning so the clone carries it, and row i sits at
            // y = -150 * i.
            AchievementPrefab.Type = MonoBehaviourSingleton<PlayerData>.Instance.Achievements[i].Type;
            GameObject newLine = NGUITools.AddChild(AchievementParent, AchievementPrefab.gameObject);
            newLine.transform.localPosition = new Vector3(0, -150 * i, 0);
            newLine.SetActive(true);
        }

        // Unity runs OnEnable before Start, when no rows existed yet, so it is called again to
        // reset the scroll view over the new rows.
        OnEnable();
    }

    public void OnEnable()
    {
        ScrollPanel.ResetPosition();
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            MonoBehaviourSingleton<WindowsManager>.Instance.ChangeWindow(EWindowType.MAIN);
    }
}
