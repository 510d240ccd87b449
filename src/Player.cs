/*
 * Switches the player's body between animated and ragdoll control as a singleton. ActivateRagdoll
 * enables colliders and physics, turns the animator off and can add an impulse. DeactivateRagdoll
 * raises OnRefreshSkelet, freezes the bodies and turns the animator back on. Prepare only enables
 * colliders, and StopMoving freezes everything but leaves the animator as it is. Awake starts the
 * player in the animated state. The lists are filled from the context menu.
 */
using UnityEngine;
using System.Collections.Generic;

using Pollen;

public class Player : MonoBehaviourSingleton<Player>
{
    public Animator PlayerAnimator;

    public List<Collider> Colliders;
    public List<Rigidbody> Rigidbodies;
    
    public Vector3 DeltaPosition;
    public Vector3 DeltaAngle;
    
    public float PowerScale;

	private void Awake()
	{
		DeactivateRagdoll();
	}
	
    [ContextMenu("UpdateRagdoll")]
    private void UpdateRagdoll()
    {
    	PlayerAnimator = gameObject.GetComponent<Animator>();
    	
    	Colliders = new List<Collider>();
    	Colliders.AddRange(gameObject.GetComponentsInChildren<Collider>());
    	
    	Rigidbodies = new List<Rigidbody>();
    	Rigidbodies.AddRange(gameObject.GetComponentsInChildren<Rigidbody>());
    }
	
    public static System.Action OnRefreshSkelet = delegate{};
    
    public void ActivateRagdoll(Rigidbody _target = null, Transform _point = null, float _power = 1.0f)
    {
        // Rigidbodies is read at the same index as Colliders, so it must hold at least as many
        // entries as Colliders.
        for(int i = 0; i < Colliders.Count; i++)
        {
    		if(Colliders[i] != null)
    		{
	    		Colliders[i].enabled = true;
			}
			
    		if(Rigidbodies[i] != null)
    		{
		    	Rigidbodies[i].useGravity = true;
		    	Rigidbodies[i].isKinematic = false;
	    	}
    	}
    	
    	PlayerAnimator.enabled = false;
    	
    	if(_target != null)
    	{
	    	// The impulse runs along the point's forward axis and is scaled by both _power and
	    	// PowerScale; with _power 2 and PowerScale 10, a unit forward gives an impulse of 20.
	    	// _point must be given whenever _target is.
	    	_target.AddForceAtPosition(_point.forward * _power * PowerScale, _point.position, ForceMode.Impulse);
	    }
    }
    
    public void Prepare()
    {
        for(int i = 0; i < Colliders.Count; i++)
        {
    		if(Colliders[i] != null)
    		{
	    		Colliders[i].enabled = true;
			}
    	}
    }
    
    
    public void StopMoving()
    {
        for(int i = 0; i < Colliders.Count; i++)
        {
    		if(Colliders[i] != null)
    		{
	    		Colliders[i].enabled = false;
			}
			
    		if(Rigidbodies[i] != null)
    		{
		    	Rigidbodies[i].useGravity = false;
		    	Rigidbodies[i].isKinematic = true;
	    	}
    	}
    }

    public void DeactivateRagdoll()
    {
    	// Subscribers are notified before the bodies are frozen and the animator takes over again.
    	OnRefreshSkelet();
    	
        for(int i = 0; i < Colliders.Count; i++)
        {
    		if(Colliders[i] != null)
    		{
	    		Colliders[i].enabled = false;
			}
			
    		if(Rigidbodies[i] != null)
    		{
		    	Rigidbodies[i].useGravity = false;
		    	Rigidbodies[i].isKinematic = true;
	    	}
    	}
    	
    	PlayerAnimator.enabled = true;
    }
}
