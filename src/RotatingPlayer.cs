/*
 * Outside play and the game-over window, keeps the player on this object's position and facing.
 * With IsNew, it adds DeltaAngle.y to the pitch and takes yaw from this object.
 */
using UnityEngine;

using Pollen;

public class RotatingPlayer : MonoBehaviour
{
	public bool IsNew;
	
	
	private void Update()
	{
		if(PlayerData.IsPlaying || WindowsManager.Instance.CurrentWindow == EWindowType.GAME_OVER)
		{
			return;
		}
		
		
		Player.CachedTransform.position = transform.position;
		Player.CachedTransform.forward = transform.forward;
		
		if(IsNew)
		{
			Player.CachedTransform.localEulerAngles = new Vector3(Player.CachedTransform.localEulerAngles.x + Player.Instance.DeltaAngle.y,
																	this.transform.eulerAngles.y,
																	Player.CachedTransform.localEulerAngles.z);
		}
	}
}
