/*
 * Moves the player's hip ragdoll part to End's position when it enters this trigger; other parts
 * and other colliders are ignored.
 */
using UnityEngine;

using Pollen;

public class Teleport : MonoBehaviour
{
	public Transform End;
	
	public void OnTriggerEnter(Collider _col)
	{
		if(!_col.CompareTag("Player"))
		{
			return;
		}
		
		RagdollHelper _part = _col.GetComponent<RagdollHelper>();
		
		if(_part == null)
		{
			return;
		}
		
		if(_part.Part != ERagdollPart.HIP)
		{
			return;
		}
		
		_part.transform.position = End.position;
	}
}
