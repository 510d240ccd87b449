/*
 * Fills the game-over screen each time it is enabled, using PlayerData for score, best score on
 * the current level, hit count and distance, and rebuilding horizontal rows of achievement and hit
 * slots. The static Sigelton set in Awake lets those slots show and hide one shared description
 * panel beside themselves. Escape resets player and level, then returns to the main window. The
 * arrow handlers nudge either row by 50 units and keep it within bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverWindow : IWindow
{
    /// <summary>
    /// Slots reach the panel through this field, so the window must have run Awake before any slot
    /// shows or hides a description.
    /// </summary>
    public static GameOverWindow Sigelton;

    public UILabel ScoreText;
    public UILabel DistanceText;
    public UILabel HightScoreText;
    public UILabel HitsText;

    public GameObject HitsParent;
    public HitSlot HitSlotPrefab;

    public List<GameObject> CreatedHits;

    public GameObject AchievementParent;
    public AchievementSlot AchievementSlotPrefab;

    public List<GameObject> CreatedAchievements;

    public UIScrollView HitScroll;
    public UIScrollView AchievementScroll;

    public GameObject DescriptionPanel;
    public UILabel DescriptionText;
    public Vector3 DeltaPosition;

    public GameObject EveryplayButtons;
    public GameObject NotEveryplayButtons;

    void Awake()
    {
        Sigelton = this;
    }

    public void OnEnable()
    {
        // With no Level instance, the labels and slot rows are left as they were.
        if (MonoBehaviourSingleton<Level>.Instance == null)
            return;

        PluginMaster.ShowInterstitial();
        ScoreText.text = MonoBehaviourSingleton<PlayerData>.Instance.Score.ToString();
        HightScoreText.text = MonoBehaviourSingleton<PlayerData>.Instance.GetBestScore(MonoBehaviourSingleton<Level>.Instance.Name).ToString();
        HitsText.text = MonoBehaviourSingleton<PlayerData>.Instance.GetHitsCount().ToString();
        DistanceText.text = MonoBehaviourSingleton<PlayerData>.Instance.Distance.ToString("f2");

        // Slots from the previous showing are destroyed first so that repeated enables do not pile
        // up rows.
        foreach (var c in CreatedAchievements)
            Destroy(c);
        
        CreatedAchievements = new List<GameObject>();
        if (MonoBehaviourSingleton<PlayerData>.Instance.IncreaseAchievement.Count > 0)
        {
            for (int i = 0; i < MonoBehaviourSingleton<PlayerData>.Instance.IncreaseAchievement.Count; i++)
            {
                // The prefab is configured and then cloned, so each clone keeps the values set for
                // its achievement.
                AchievementSlotPrefab.Set(MonoBehaviourSingleton<PlayerData>.Instance.IncreaseAchievement[i]);
                GameObject newLine = NGUITools.AddChild(AchievementParent, AchievementSlotPrefab.gameObject);
                // Slots run left to right, 90 units apart from x = -130, so the third sits at -130
                // + 180 = 50.
                newLine.transform.localPosition = new Vector3(-130 + 90 * CreatedAchievements.Count, 0, 0);
                newLine.SetActive(true);
                CreatedAchievements.Add(newLine);
            }
        }

        foreach (var c in CreatedHits)
            Destroy(c);

        CreatedHits = new List<GameObject>();
        for (int i = 0; i < MonoBehaviourSingleton<PlayerData>.Instance.HitData.Count; i++)
        {
            for (int j = 0; j < MonoBehaviourSingleton<PlayerData>.Instance.HitData[i].Data.Count; j++)
            {
                // Only entries with a nonzero count get a slot, and j is passed as the weight that
                // picks the icon sprite.
                if (MonoBehaviourSingleton<PlayerData>.Instance.HitData[i].Data[j].Count != 0)
                {
                    HitSlotPrefab.Set(MonoBehaviourSingleton<PlayerData>.Instance.HitData[i].Part,
                        j,
                        MonoBehaviourSingleton<PlayerData>.Instance.HitData[i].Data[j].Count,
                        MonoBehaviourSingleton<PlayerData>.Instance.HitData[i].Data[j].Name);
                    GameObject newLine = NGUITools.AddChild(HitsParent, HitSlotPrefab.gameObject);
                    newLine.transform.localPosition = new Vector3(-130 + 90 * CreatedHits.Count, 0, 0);
                    newLine.SetActive(true);
                    CreatedHits.Add(newLine);
                }
            }
        }

        // The scroll views are reset only after both rows are rebuilt so their bounds cover the
        // new slots, and any description left open is hidden.
        HitScroll.ResetPosition();
        HitScroll.UpdateScrollbars();
        AchievementScroll.ResetPosition();
        AchievementScroll.UpdateScrollbars();
        HideDescription();
    }

    /// <summary>
    /// Update calls this on Escape before switching windows, so the next run starts from a prepared
    /// player and a refreshed level.
    /// </summary>
    public void RefreshPlayer()
    {
        MonoBehaviourSingleton<Player>.Instance.DeactivateRagdoll();
        MonoBehaviourSingleton<Player>.Instance.Prepare();
        MonoBehaviourSingleton<Level>.Instance.Refresh();
    }

    public void ShowDescription(string _name, Vector3 _position)
    {
        DescriptionText.text = _name;
        // The panel appears at the slot's world position shifted by DeltaPosition.
        DescriptionPanel.transform.position = _position + DeltaPosition;
        DescriptionPanel.SetActive(true);
    }
    public void HideDescription()
    {
        DescriptionPanel.SetActive(false);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            RefreshPlayer();
            MonoBehaviourSingleton<WindowsManager>.Instance.ChangeWindow(EWindowType.MAIN);
        }
    }

    public void HitsLeft()
    {
        // Each press moves the row by 50 units, and RestrictWithinBounds then pulls it back if the
        // move went past the content's edge.
        HitScroll.MoveRelative(new Vector3(50, 0, 0));
        HitScroll.RestrictWithinBounds(true, true, false);
    }

    public void HitsRight()
    {
        HitScroll.MoveRelative(new Vector3(-50, 0, 0));
        HitScroll.RestrictWithinBounds(true, true, false);
    }

    public void AchivLeft()
    {
        AchievementScroll.MoveRelative(new Vector3(50, 0, 0));
        AchievementScroll.RestrictWithinBounds(true, true, false);
    }

    public void AchivRight()
    {
        AchievementScroll.MoveRelative(new Vector3(-50, 0, 0));
        AchievementScroll.RestrictWithinBounds(true, true, false);
    }
}
