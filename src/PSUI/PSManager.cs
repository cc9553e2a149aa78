using System.Collections.Generic;
using PSUI;
using UnityEngine;

/// <summary>
/// The game's screen manager, a scene object whose transform is the UI root. ShowScreen makes a
/// screen from its prefab, Resources "screens/" + the PSScreenType name, under the root and shows
/// it on top; HideScreen hides the top screen. An overlay type (see Overlays) lies over the screens
/// already shown; any other type replaces them all. Global namespace: most screens call
/// PSManager.I without a using of PSUI.
/// </summary>
public class PSManager : MonoBehaviour
{
	private const string SCREENS_PATH = "screens/";

	/// <summary>
	/// The screens that lie over the shown one, so that HideScreen returns to it: the dialogs, the
	/// pause screen over the HUD, the shop and the recharge screen over the menus and the HUD,
	/// and the tutorials over the level.
	/// </summary>
	private static readonly HashSet<PSScreenType> Overlays = new HashSet<PSScreenType>
	{
		PSScreenType.PauseScreen,
		PSScreenType.ShopScreen,
		PSScreenType.RechargeScreen,
		PSScreenType.BuyDialogScreen,
		PSScreenType.FacebookDialogScreen,
		PSScreenType.SimpleWaitDialogScreen,
		PSScreenType.WaitDialogScreen,
		PSScreenType.ErrorScreen,
		PSScreenType.TutorialMove,
		PSScreenType.TutorialCristal,
		PSScreenType.TutorialEnemy,
		PSScreenType.Tutorial2Screen,
	};

	public static PSManager I { get; private set; }

	/// <summary>
	/// The shown screens, bottom first.
	/// </summary>
	private readonly List<PSScreen> _screens = new List<PSScreen>();

	private void Awake()
	{
		I = this;
	}

	private void OnDestroy()
	{
		if (I == this)
		{
			I = null;
		}
	}

	public void ShowScreen(PSScreenType type)
	{
		GameObject prefab = Resources.Load<GameObject>(SCREENS_PATH + type);
		if (prefab == null)
		{
			Debug.LogError("PSManager: no screen prefab " + SCREENS_PATH + type);
			return;
		}

		if (!Overlays.Contains(type))
		{
			while (_screens.Count > 0)
			{
				HideTop();
			}
		}

		GameObject screenObject = Instantiate(prefab, transform, false);
		screenObject.name = type.ToString();

		PSScreen screen = screenObject.GetComponent<PSScreen>();
		if (screen == null)
		{
			screen = screenObject.AddComponent<PSScreen>();
		}
		_screens.Add(screen);
	}

	public void HideScreen()
	{
		if (_screens.Count == 0)
		{
			Debug.LogWarning("PSManager: no screen to hide");
			return;
		}
		HideTop();
	}

	private void HideTop()
	{
		PSScreen screen = _screens[_screens.Count - 1];
		_screens.RemoveAt(_screens.Count - 1);
		screen.Hide();
	}
}
