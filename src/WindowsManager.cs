/*
 * Shows one window at a time from a list keyed by type, and places an arrow marker where a ray
 * meets layer 8 colliders. Start caches and hides each window and opens MAIN; ChangeWindow hides
 * the current window before showing the requested one.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowsManager : MonoBehaviourSingleton<WindowsManager> 
{
	public List<IWindow> Windows;
	public EWindowType CurrentWindow;

	private Dictionary<EWindowType, IWindow> CachedWindows;

	public GameObject ArrowObject;
	public Rigidbody TargetRigidbody;

	public UISprite ScreenSprite;
	public float RSpeed = 0, GSpeed = 0, BSpeed = 0, ASpeed = 0;

	public void Start()
	{
		CachedWindows = new Dictionary<EWindowType, IWindow>();
		for (int i = 0; i < Windows.Count; i++)
		{
			if (Windows[i] == null)
				continue;
			// For a repeated type the first window wins; later ones are neither cached nor hidden.
			if (!CachedWindows.ContainsKey(Windows[i].Type))
			{
				CachedWindows.Add(Windows[i].Type, Windows[i]);
				Windows[i].HideWindow();
			}
		}
		CurrentWindow = EWindowType.MAIN;
		// The list must hold a MAIN window, or the lookup throws.
		CachedWindows[CurrentWindow].ShowWindow();
	}

	public void ChangeWindow(EWindowType _type)
	{
		if (CurrentWindow != EWindowType.NONE)
			CachedWindows[CurrentWindow].HideWindow();
		CurrentWindow = _type;
		// The requested type must have been cached in Start, or the lookup throws.
		CachedWindows[CurrentWindow].ShowWindow();
	}

	public bool RefreshArrow(Ray _ray)
	{
		RaycastHit hit;
		// A 0.2-radius sphere up to 100 units, hitting layer 8 only.
		if (Physics.SphereCast(_ray, 0.2f, out hit, 100, (1 << 8)))
		{
			ArrowObject.transform.position = hit.point;
			ArrowObject.transform.forward = -hit.normal;
			TargetRigidbody = hit.collider.GetComponent<Rigidbody>();			
			// Parented to the player so it moves with it; TargetRigidbody is null when the hit
			// collider has no Rigidbody, and a miss leaves both arrow and target unchanged.
			ArrowObject.transform.parent = Player.CachedTransform;
			return true;
		}		
		return false;
	}

}
