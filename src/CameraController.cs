using UnityEngine;

/// <summary>
/// The scene camera. SetCameraWithParameters pitches it to an angle and keeps its yaw, at once or
/// by a one-second iTween turn.
/// </summary>
public class CameraController : MonoBehaviourSingleton<CameraController>
{
	public void SetCameraWithParameters(float _angle, bool _isSmooth)
	{
		Vector3 angles = new Vector3(_angle, transform.eulerAngles.y, transform.eulerAngles.z);
		if (_isSmooth)
		{
			iTween.RotateTo(gameObject, iTween.Hash("rotation", angles, "time", 1.0f, "easetype", iTween.EaseType.linear));
		}
		else
		{
			transform.eulerAngles = angles;
		}
	}
}
