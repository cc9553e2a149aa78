// Replaces the DBMain debug-menu plug-in: a panel of buttons named by their labels. Show and Hide
// open and close it and call the OnOpen / OnHide actions; a tap on a button runs its action.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The panel is a root object "DBMain", inactive while the menu is closed, with one child per
/// button. The plug-in takes its own input, apart from the game's UI: the game turns its
/// EventSystem off in OnOpen, so the panel carries an EventSystem of its own that is live while
/// the panel is open.
/// </summary>
public static class DBMain
{
    private static GameObject _panel;

    private static Action _onOpen;

    private static Action _onHide;

    static DBMain()
    {
        Engine.Resetting += () =>
        {
            _panel = null;
            _onOpen = null;
            _onHide = null;
        };
    }

    private static GameObject Panel
    {
        get
        {
            if (_panel == null)
            {
                _panel = new GameObject("DBMain");
                _panel.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(_panel);
                _panel.AddComponent<EventSystem>();
            }
            return _panel;
        }
    }

    public static void OnOpen(Action action)
    {
        _onOpen = action;
    }

    public static void OnHide(Action action)
    {
        _onHide = action;
    }

    public static void AddButton(string label, Action action)
    {
        var button = new GameObject(label);
        button.transform.SetParent(Panel.transform, false);
        button.AddComponent<DBMainButton>().Action = action;
    }

    public static void Show()
    {
        if (_onOpen != null)
        {
            _onOpen();
        }
        Panel.SetActive(true);
    }

    public static void Hide()
    {
        if (_onHide != null)
        {
            _onHide();
        }
        Panel.SetActive(false);
    }
}

/// <summary>
/// A button of the DBMain panel.
/// </summary>
public class DBMainButton : MonoBehaviour, IPointerClickHandler
{
    public Action Action;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Action != null)
        {
            Action();
        }
    }
}
