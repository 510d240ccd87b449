/*
 * Holds the per-level setup as a singleton and resets a level for another attempt. Refresh puts
 * the player back at the start marker plus the player's own offsets, resets hit data and one
 * achievement, restores every listed item, and then reapplies physics settings.
 * RefreshPhysicsSystem first raises OnChangeSystem, which Refresher and SparrowLift use to reset
 * themselves, and then copies the drag values onto each ragdoll part. The item lists and the child
 * materials are filled in from the Find Items context menu.
 */
using UnityEngine;
using System.Collections.Generic;

using Pollen;

public class Level : MonoBehaviourSingleton<Level>
{
	public string Name;
	public Transform PlayerPosition;
	
	public string LeaderboardID;

	public List<Bomber> Bombers;
	public List<Connector> Connectors;
	public List<AnimationAction> AnimationActions;
	public List<MovingArea> MovingAreas;
	public List<Destroyer> Destroyers;
	
	public float PushPower;
	public float DinamityPower;
	public float AreaForcePower;
	
	public float ExplosionForce;


	public PhysicsSystem System;
	
	[System.Serializable]
	public class PhysicsSystem
	{
		[System.Serializable]
		public class RagdollPartPhysics
		{
			public float DragForce = 1.0f;
			public float AngularDragForce = 1.0f;
		}
		
		public RagdollPartPhysics RagdollPartsPhysics;
	}
	
	/// <summary>
	/// Starts as an empty delegate, so raising it with no subscribers does not throw.
	/// </summary>
	public static System.Action OnChangeSystem = delegate{};
	
	public void Refresh()
	{
		Player.CachedTransform.position = PlayerPosition.position + Player.Instance.DeltaPosition;
		Player.CachedTransform.eulerAngles = PlayerPosition.localEulerAngles + Player.Instance.DeltaAngle;
		
		PlayerData.Instance.RefreshHitData();
		PlayerData.Instance.RestoreAchievement(EAchievementType.GET_HITS_BY_FLY);
		
		RefreshItems();

		RefreshPhysicsSystem();
	}
	
	public void RefreshItems()
	{
		// Entries are null-checked because a listed component may have been destroyed, and Unity
		// reports destroyed objects as equal to null.
		for(int i = 0; i < Bombers.Count; i++)
		{
			if(Bombers[i] != null)
			{
				Bombers[i].Restore();
			}
		}
		
		for(int i = 0; i < Destroyers.Count; i++)
		{
			if(Destroyers[i] != null)
			{
				Destroyers[i].Restore();
			}
		}
		
		for(int i = 0; i < Connectors.Count; i++)
		{
			if(Connectors[i] != null)
			{
				Connectors[i].Refresh();
			}
		}
		
		for(int i = 0; i < AnimationActions.Count; i++)
		{
			if(AnimationActions[i] != null)
			{
				AnimationActions[i].Refresh();
			}
		}
		
		for(int i = 0; i < MovingAreas.Count; i++)
		{
			if(MovingAreas[i] != null)
			{
				MovingAreas[i].Refresh();
			}
		}
	}
	
    /// <summary>
    /// Run from the inspector's context menu: it rebuilds all five lists from child components and
    /// assigns shared materials to child meshes.
    /// </summary>
    [ContextMenu("Find Items")]
	private void UpdateItem()
	{
		Bombers = new List<Bomber>();
		Bombers.AddRange(gameObject.GetComponentsInChildren<Bomber>());
		
		Destroyers = new List<Destroyer>();
		Destroyers.AddRange(gameObject.GetComponentsInChildren<Destroyer>());
		
		Connectors = new List<Connector>();
		Connectors.AddRange(gameObject.GetComponentsInChildren<Connector>());
		
		AnimationActions = new List<AnimationAction>();
		AnimationActions.AddRange(gameObject.GetComponentsInChildren<AnimationAction>());
		
		MovingAreas = new List<MovingArea>();
		MovingAreas.AddRange(gameObject.GetComponentsInChildren<MovingArea>());
		
		// Renderers whose names contain Shield, Group001 or Item keep their material; a renderer
		// on a Bomber gets the TNT material, and any other renderer gets the location material.
		foreach(MeshRenderer r in gameObject.GetComponentsInChildren<MeshRenderer>())
		{
			if(r.name.Contains("Shield"))
			{
				continue;
			}
			
			if(r.name.Contains("Group001"))
			{
				continue;
			}
			
			if(r.name.Contains("Item"))
			{
				continue;
			}
			
			Bomber _item = r.gameObject.GetComponent<Bomber>();

			if(_item != null)
			{
				r.sharedMaterial = PlayerData.Instance.UsingMaterialForTNT;
			}
			else
			{
				r.sharedMaterial = PlayerData.Instance.UsingMaterialForLocations;
			}
		}
	}

	public void RefreshPhysicsSystem()
	{
		OnChangeSystem();

		// Walks every ERagdollPart value below COUNT and skips parts with no helper.
		for(int i = 0; i < (int)ERagdollPart.COUNT; i++)
		{
			RagdollHelper _helper = RagdollHelper.GetHelper((ERagdollPart)i);
			
			if(_helper == null)
			{
				continue;
			}

			_helper.rigidbody.drag = System.RagdollPartsPhysics.DragForce;
			_helper.rigidbody.angularDrag = System.RagdollPartsPhysics.AngularDragForce;
		}
	}

	// Access
	
	public static string GetLocationName(string _type)
	{
		// For example, "Dark_Forest" becomes "Dark Forest".
		return _type.Replace("_", " ");
	}
}
