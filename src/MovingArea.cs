/*
 * Carries the player with a trigger area once, either by playing its animation or by following an
 * iTween path. OnTriggerEnter, while playing and not yet used, starts the motion, can snap a
 * chosen ragdoll part onto the joint and attach it, and can hide an extra object. Update cycles
 * the screen colour during the ride and completes animation-driven areas once the animation stops.
 * Path-driven areas finish through CompletePath, which flips the object before calling Complete.
 * Refresh returns everything to the pose recorded in Awake.
 */
using UnityEngine;

using Pollen;

public class MovingArea : MonoBehaviour
{
	public bool IsUsed;
	public iTweenPath Path;
	public Vector3 InitPosition;
	public Vector3 InitRotation;
	public Joint RootJoint;
	public RagdollHelper Target;

	public void Awake()
	{
		IsUsed = false;
		
		InitPosition = transform.localPosition;
		InitRotation = transform.localEulerAngles;
		
		if(WindowsManager.Instance.ScreenSprite != null)
		{
			WindowsManager.Instance.ScreenSprite.color = new Color(1, 1, 1, 0);
		}
		
		if(RootJoint == null)
		{
			RootJoint = gameObject.GetComponentInChildren<Joint>();
		}
	}
	
	
	public void Refresh()
	{
		// Stops any running tween first, so a path started before the reset cannot move the object
		// after it is put back.
		iTween.Stop(gameObject);
		
		RootJoint.connectedBody = null;
		gameObject.SetActive(true);
		
		if(IsNeedHideInStart)
		{
			GO.SetActive(true);
		}
		
		
		if(Path == null)
		{
			animation.Stop();
		}
		
		IsUsed = false;
		
		transform.localEulerAngles = InitRotation;
		transform.localPosition = InitPosition;
	}
	
	public bool IsNeedJoint = true;
	
	public ERagdollPart NeedPart = ERagdollPart.HIP;
	
	
	public void OnTriggerEnter(Collider _col)
	{
		if(IsUsed)
		{
			return;
		}
		
		if(!PlayerData.IsPlaying)
		{
			return;
		}
		
		if(!_col.CompareTag("Player"))
		{
			return;
		}
		
		if(Path == null)
		{
			animation.Play();
		}
		else
		{
			iTween.MoveTo(gameObject, iTween.Hash("path", Path.nodes.ToArray(), "speed", 5.0f, "easetype", iTween.EaseType.linear, "oncomplete", "CompletePath", "oncompletetarget", gameObject));
		}
		
		IsUsed = true;
		
		Target = RagdollHelper.GetHelper(NeedPart);
		
		if(IsNeedJoint)
		{
			// The part is placed at the joint first, so it is attached at the joint's position
			// rather than wherever it touched the area.
			Target.transform.position = RootJoint.transform.position;
			RootJoint.connectedBody = Target.Body;
		}
		
		
		if(IsNeedHideInStart)
		{
			GO.SetActive(false);
		}
	}
	
	public bool IsNeedScreenEffect;
	
	public void Update()
	{
		if(!IsUsed)
		{
			return;
		}
		
		if(IsNeedScreenEffect && WindowsManager.Instance.ScreenSprite != null)
		{
			// Each channel ping-pongs between 0 and 1 at its own rate; at Time.time 0.3 the colour
			// is (0.3, 0.9, 0.5).
			WindowsManager.Instance.ScreenSprite.color = new Color(
									Mathf.PingPong(Time.time * 1.0f, 1.0f),
									Mathf.PingPong(Time.time * 3.0f, 1.0f),
									Mathf.PingPong(Time.time * 5.0f, 1.0f),
									1);
		}
		
		// Path-driven areas finish through the tween callback, so only animation-driven areas poll
		// here.
		if(Path != null)
		{
			return;
		}
		
		if(animation.isPlaying)
		{
			return;
		}
		
		Complete();
	}
	
	public bool IsNeedHideInStart;
	public GameObject GO;
	
	public bool IsNeedRestoreLevelAfterEnd;
	
	public void Complete()
	{
		IsUsed = false;
		
		gameObject.SetActive(false);
		
		
		RootJoint.connectedBody = null;
		
		if(WindowsManager.Instance.ScreenSprite != null)
		{
			WindowsManager.Instance.ScreenSprite.color = new Color(1, 1, 1, 0);
		}
		
		if(IsNeedRestoreLevelAfterEnd)
		{
			Level.Instance.RefreshItems();
		}
	}
	
	public void CompletePath()
	{
		RootJoint.connectedBody = null;
		// iTween invokes the named oncomplete methods on the target by name, so renaming Complete
		// or CompletePath stops these callbacks.
		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(180, 0, 0),
												"easetype", iTween.EaseType.linear, "time", 1.0f,
												"oncomplete", "Complete", "oncompletetarget", gameObject));
	}
}
