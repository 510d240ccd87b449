using UnityEngine;

/// <summary>
/// The play window. A click on the body places the arrow and launches the ragdoll with an impulse
/// at it; the attempt ends once the reported body speed has stayed under StopMagnitude for StopTime
/// seconds (never while a lift or broom pauses it), keeping the level's best score and opening the
/// results.
/// </summary>
public class InGameWindow : IWindow
{
    public UILabel ScoreText;

    public float StopMagnitude = 0.5f;
    public float StopTime = 1.0f;

    private float _restTime;

    public void OnEnable()
    {
        // Colliders on, so the aim can hit the body.
        MonoBehaviourSingleton<Player>.Instance.Prepare();
        _restTime = 0;
        ScoreText.text = MonoBehaviourSingleton<PlayerData>.Instance.Score.ToString();
        PlayerData.OnChangeScore += OnChangeScore;
        RagdollHelper.OnChangeBodyMagnitude += OnChangeBodyMagnitude;
    }

    public void OnDisable()
    {
        PlayerData.OnChangeScore -= OnChangeScore;
        RagdollHelper.OnChangeBodyMagnitude -= OnChangeBodyMagnitude;
    }

    public void Update()
    {
        if (!PlayerData.IsPlaying)
        {
            if (Input.GetMouseButtonDown(0)
                && MonoBehaviourSingleton<WindowsManager>.Instance.RefreshArrow(Camera.main.ScreenPointToRay(Input.mousePosition)))
            {
                MonoBehaviourSingleton<Player>.Instance.ActivateRagdoll(MonoBehaviourSingleton<WindowsManager>.Instance.TargetRigidbody,
                    MonoBehaviourSingleton<WindowsManager>.Instance.ArrowObject.transform);
                PlayerData.IsPlaying = true;
            }
            return;
        }

        if (_restTime >= StopTime)
        {
            PlayerData.IsPlaying = false;
            MonoBehaviourSingleton<PlayerData>.Instance.SetBestScore(MonoBehaviourSingleton<Level>.Instance.Name);
            MonoBehaviourSingleton<WindowsManager>.Instance.ChangeWindow(EWindowType.GAME_OVER);
        }
    }

    private void OnChangeScore(int _score)
    {
        ScoreText.text = _score.ToString();
    }

    private void OnChangeBodyMagnitude(float _magnitude)
    {
        // A carried body is not at rest, whatever its speed.
        if (PlayerData.IsPauseMagnitude || _magnitude >= StopMagnitude)
            _restTime = 0;
        else
            _restTime += Time.deltaTime;
    }
}
