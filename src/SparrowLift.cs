/*
 * Carries the player along an iTween path as a lift ride. OnTriggerEnter, while playing and
 * unused, moves the lift to the first path node and parents the player to it with ragdoll and
 * animator off. A GenericPoser then poses the player from Root, and LateUpdate spins the lift
 * during the ride. CompletePath, called when the tween ends, unparents the player, hides the lift
 * and hands the player to the ragdoll. Refresh, raised through Level.OnChangeSystem, undoes all of
 * this and puts the player back at the level start.
 */
using UnityEngine;

using Pollen;

public class SparrowLift : MonoBehaviour
{
	public Transform Root;
	
	public Vector3 InitPosition;
	public Vector3 InitRotation;
	
	public bool IsUsed;
	public iTweenPath Path;
	
	public RootMotion.FinalIK.Demos.GenericPoser Poser;
	
	public GameObject Effect;

	public bool IsNeedRefresh = true;
	
	public void Start()
	{
		IsUsed = false;
		
		// The static pause flag is set only during a ride; it is cleared here, on refresh and when
		// the path ends.
		PlayerData.IsPauseMagnitude = false;
		
		InitPosition = transform.localPosition;
		InitRotation = transform.localEulerAngles;

		Effect.SetActive(false);

		Level.OnChangeSystem += Refresh;

		gameObject.SetActive(true);
	}
	
	public void OnDestroy()
	{
		Level.OnChangeSystem -= Refresh;
	}

	[ContextMenu("Refresh FirstPoint")]
	public void FirstPoint()
	{
		Path.nodes[0] = transform.position;
	}
	
	
	public void LevelStart()
	{
		gameObject.SetActive(true);
	}
	
	public void Refresh()
	{
		Debug.Log("Refresh");
		iTween.Stop(gameObject);
		
		if(IsUsed)
		{
			// A lift that was ridden comes back only when IsNeedRefresh is set, while an unused
			// lift is always shown again.
			gameObject.SetActive(IsNeedRefresh);
			IsUsed = false;
		}
		else
		{
			gameObject.SetActive(true);
		}
		
		
		Player.Instance.PlayerAnimator.enabled = true;
		transform.localEulerAngles = InitRotation;
		transform.localPosition = InitPosition;
		
		IsUsed = false;
		
		PlayerData.IsPauseMagnitude = false;
		
		collider.enabled = true;
		
		if(Poser != null)
		{
			Poser.weight = 0;
		}
		
		Effect.SetActive(false);
		
		
		// The player is unparented before being moved, so the level-start position is set in world
		// space and not relative to the lift.
		Player.CachedTransform.parent = null;
		Player.CachedTransform.position = Level.Instance.PlayerPosition.position + Player.Instance.DeltaPosition;
		Player.CachedTransform.eulerAngles = Level.Instance.PlayerPosition.localEulerAngles + Player.Instance.DeltaAngle;
	}
	
	public void OnTriggerEnter(Collider _col)
	{
		if(!_col.CompareTag("Player"))
		{
			return;
		}
		
		if(!PlayerData.IsPlaying)
		{
			return;
		}
		
		if(IsUsed)
		{
			return;
		}
		
		RagdollHelper _part = RagdollHelper.GetHelper(ERagdollPart.HIP);
		Poser = Player.Instance.GetComponent<RootMotion.FinalIK.Demos.GenericPoser>();
		
		if(_part == null || Poser == null)
		{
			return;
		}
		
		transform.position = Path.nodes[0];
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		
		Player.Instance.DeactivateRagdoll();
		
		// DeactivateRagdoll turns the animator back on, so it is switched off again here and the
		// poser drives the body.
		Player.Instance.PlayerAnimator.enabled = false;
		
		Player.CachedTransform.parent = transform;
		Player.CachedTransform.localPosition = Vector3.zero;
		Player.CachedTransform.localEulerAngles = Vector3.zero;
		
		Poser.poseRoot = Root;
		Poser.AutoMapping();
		Poser.weight = 1;
		
		IsUsed = true;
		PlayerData.IsPauseMagnitude = true;
		
		iTween.MoveTo(gameObject, iTween.Hash("path", Path.nodes.ToArray(),
												"speed", 5.0f,
												"easetype", iTween.EaseType.linear,
												"oncomplete", "CompletePath", "oncompletetarget", gameObject));
			
		Effect.SetActive(true);
	}
	
	public void LateUpdate()
	{
		if(!IsUsed)
		{
			return;
		}
		
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		// Spins the lift about the vertical axis at 20 degrees per second.
		transform.Rotate(Vector3.up, 20 * Time.deltaTime);
	}
	
	public void CompletePath()
	{
		Effect.SetActive(true);
		
		collider.enabled = false;
		
		Player.CachedTransform.parent = null;
		
		gameObject.SetActive(false);
		
		Poser.weight = 0;
		
		Player.Instance.ActivateRagdoll(null, null, 1.0f);
		
		PlayerData.IsPauseMagnitude = false;
	}
}
