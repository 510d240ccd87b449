/*
 * Gives Player- or Connecter-tagged objects that hit or enter this object an impulse of the
 * level's PushPower along its forward axis, only while playing.
 */
using UnityEngine;

using Pollen;

public class Pusher : MonoBehaviour
{
	public EPusher Type;

	public void OnCollisionEnter(Collision _col)
	{
		CheckObject(_col.gameObject);
	}
	
	public void CheckObject(GameObject _object)
	{
		if(!PlayerData.IsPlaying)
		{
			return;
		}
		
		if(_object.CompareTag("Player") || _object.CompareTag("Connecter"))
		{
			_object.rigidbody.AddForce(transform.forward * Level.Instance.PushPower, ForceMode.Impulse);
		}
	}

	public void OnTriggerEnter(Collider _col)
	{
		CheckObject(_col.gameObject);
	}
}
