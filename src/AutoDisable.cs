/*
 * Deactivates its GameObject about WaitTime seconds after each activation by counting DeltaTime
 * down every frame.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour
{
    public float DeltaTime;
    public float WaitTime = 0.1f;

    private void OnEnable()
    {
        DeltaTime = WaitTime;
    }

    public void Update()
    {
        if (DeltaTime > 0)
        {
            DeltaTime -= Time.deltaTime;

            if (DeltaTime <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
