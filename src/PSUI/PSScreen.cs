using System;
using UnityEngine;

/// <summary>
/// On the root of every screen PSManager shows (PSManager adds it when the prefab lacks it).
/// Global namespace, like PSManager: SelectLevelScreen uses it without a using of PSUI.
/// </summary>
public class PSScreen : MonoBehaviour
{
	/// <summary>
	/// Raised when the screen starts to hide, just before it goes.
	/// </summary>
	public event Action EventHideStart;

	internal void Hide()
	{
		if (EventHideStart != null)
		{
			EventHideStart();
		}
		Destroy(gameObject);
	}
}
