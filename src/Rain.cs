using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// While playing, drops one ItemPrefab every TimeToGenerate seconds at a random point in a 2X by 2Z
/// rectangle around this object.
/// </summary>
public class Rain : MonoBehaviour
{
	public bool IsGenerating;

	public bool IsNeedRegenerate;

	public GameObject ItemPrefab;

	public float TimeToGenerate = 1.0f;
	public float X = 5.0f;
	public float Z = 5.0f;

	public int MaxCount = 10;

	public List<GameObject> GeneratedItems;

	public void Start()
	{
		IsGenerating = false;
		GeneratedItems = new List<GameObject>();
	}
	
	public void OnDisable()
	{
		// Update starts generating again once the object is enabled.
		IsGenerating = false;
		
		foreach(GameObject go in GeneratedItems)
		{
			Destroy(go);
		}
	}
	
	public void StartGenerate()
	{
		IsGenerating = true;
		
		// A generator still waiting from the last attempt is stopped, so only one runs.
		StopCoroutine("Generating");
		StartCoroutine("Generating");
	}
	
	public void StopGenerate()
	{
		IsGenerating = false;
	}
	
	public void Update()
	{
		// Generation follows PlayerData.IsPlaying, started and stopped from here each frame.
		if(PlayerData.IsPlaying && !IsGenerating)
		{
			StartGenerate();
		}
		
		
		if(!PlayerData.IsPlaying && IsGenerating)
		{
			StopGenerate();
		}
	}
	
	private IEnumerator Generating()
	{
		do
		{
			Vector3 rndPosWithin = new Vector3(Random.Range(-1.0f, 1.0f) * X,
												0.0f,
												Random.Range(-1.0f, 1.0f) * Z) + transform.position;
			
			
			
			GameObject _go = (GameObject) Instantiate(ItemPrefab, rndPosWithin, Quaternion.identity);
			
			GeneratedItems.Add(_go);
			
			// Keeps at most MaxCount live items: with MaxCount 10 the eleventh spawn removes the
			// oldest.
			if(GeneratedItems.Count > MaxCount)
			{
				// The oldest entry may already be destroyed elsewhere, so it is only destroyed if
				// still alive.
				if(GeneratedItems[0] != null)
				{
					Destroy(GeneratedItems[0].gameObject);
				}
				
				GeneratedItems.RemoveAt(0);
			}
			
			_go.rigidbody.isKinematic = false;
			_go.rigidbody.useGravity = true;


			yield return new WaitForSeconds(TimeToGenerate);
		}
		while(IsGenerating);
		
		if(IsNeedRegenerate)
		{
			foreach(GameObject _go in GeneratedItems)
			{
				Destroy(_go);
			}
		}
	}
}
