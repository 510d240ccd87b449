/*
 * Hides or shows a singleton window by toggling its GameObject's active state.
 */
using System;
using UnityEngine;

public class IWindow : MonoBehaviourSingleton<IWindow>
{
	public EWindowType Type;

	public void HideWindow()
	{
		gameObject.SetActive(false);
	}

	public virtual void ShowWindow()
	{
		gameObject.SetActive(true);
	}
}
