/*
 * Records the world pose each time the object is enabled and sets the starting velocities. While
 * enabled, it restores that pose and those velocities whenever Level raises OnChangeSystem.
 */
using UnityEngine;

using Pollen;

public class Refresher : MonoBehaviour
{
	public Vector3 InitPosition;
	public Vector3 InitRotation;
	
	public Vector3 InitAngularForce;
	public Vector3 InitForce;
	
	public void OnEnable()
	{
		InitPosition = transform.position;
		InitRotation = transform.eulerAngles;
		
		rigidbody.angularVelocity = InitAngularForce;
		rigidbody.velocity = InitForce;
		
		Level.OnChangeSystem += Refresh;
	}
	
	public void OnDisable()
	{
		Level.OnChangeSystem -= Refresh;
	}

	public void Refresh()
	{
		transform.position = InitPosition;
		transform.eulerAngles = InitRotation;
		
		rigidbody.angularVelocity = InitAngularForce;
		rigidbody.velocity = InitForce;
	}
}
