using UnityEngine;

public class ScreenShootLEvel : MonoBehaviour
{
    public Object[] Levels;
    public GameObject ActiveLevel;
    public int ActiveNumber = -1;

    public void Start()
    {
        // Loads every GameObject under Resources/Locations. The right arrow steps through them in
        // load order.
        Levels = Resources.LoadAll("Locations", typeof(GameObject));
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // ActiveNumber starts at -1, so the first press shows index 0; after the last the first
            // is shown again.
            ActiveNumber = (ActiveNumber + 1) % Levels.Length;

            if(ActiveLevel != null)
                Destroy(ActiveLevel);

            ActiveLevel = (GameObject)Instantiate(Levels[ActiveNumber]);
        }

        if(Input.GetKeyDown(KeyCode.S) && ActiveLevel != null)
        {
            // The file is named after the level, minus the "(Clone)" suffix Unity appends to
            // instances.
            Application.CaptureScreenshot("Assets/Screenshoots/" + ActiveLevel.name.Replace("(Clone)", string.Empty)+".png");
        }
    }
}
