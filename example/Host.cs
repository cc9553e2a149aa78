using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using dorridor;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using velrabex;

/// <summary>
/// Unity's part at run time: frames at 60 a second of game time, taps, drags, keys and swipes,
/// and a plain-text look at the screens and the field.
/// </summary>
public static class Host
{
    public const float FRAME = 1f / 60f;

    /// <summary>
    /// Runs game time, frame by frame, until it has passed or the game quits.
    /// </summary>
    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds - FRAME / 2 && !Engine.QuitRequested; t += FRAME)
        {
            Engine.Step(FRAME);
        }
    }

    /// <summary>
    /// The active object of that name; "name#2" is the second one.
    /// </summary>
    public static GameObject Find(string name)
    {
        int n = 1;
        int hash = name.LastIndexOf('#');
        if (hash > 0)
        {
            n = int.Parse(name.Substring(hash + 1));
            name = name.Substring(0, hash);
        }
        // The top screen's objects come first, as a finger reaches them first.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).OrderByDescending(ScreenOrder)
            .Skip(n - 1).Select(t => t.gameObject).FirstOrDefault();
    }

    private static int ScreenOrder(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (PSManager.I != null && t.parent == PSManager.I.transform)
            {
                int index = 0;
                while (t.parent.GetChild(index) != t)
                {
                    index++;
                }
                return index;
            }
        }
        return -1;
    }

    public static bool Tap(string name)
    {
        var target = Find(name);
        bool delivered = target != null && EventSystem.Tap(target);
        Engine.Step(FRAME);
        return delivered;
    }

    public static bool Drag(string name, float dx)
    {
        var target = Find(name);
        bool delivered = target != null && EventSystem.Drag(target, dx);
        Engine.Step(FRAME);
        return delivered;
    }

    public static void Key(KeyCode key)
    {
        Engine.PressKey(key);
        Engine.Step(FRAME);
        Engine.Step(FRAME);
    }

    /// <summary>
    /// A swipe from the screen's middle by (dx, dy) pixels, up is +dy: a finger down, moved and
    /// lifted over three frames.
    /// </summary>
    public static void Swipe(float dx, float dy)
    {
        var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Engine.TouchAt(from);
        Engine.Step(FRAME);
        Engine.TouchAt(from + new Vector2(dx, dy));
        Engine.Step(FRAME);
        Engine.LiftTouch();
        Engine.Step(FRAME);
    }

    public static LevelController Level
    {
        get { return MainContext.InjectionBinder == null ? null : MainContext.InjectionBinder.GetInstance<LevelController>(); }
    }

    /// <summary>
    /// The screens shown, top first.
    /// </summary>
    public static IEnumerable<Transform> Screens()
    {
        var root = PSManager.I == null ? null : PSManager.I.transform;
        for (int i = root == null ? -1 : root.childCount - 1; i >= 0; i--)
        {
            if (root.GetChild(i).gameObject.activeInHierarchy)
            {
                yield return root.GetChild(i);
            }
        }
    }

    /// <summary>
    /// The screens shown, top first, with their visible texts and active buttons, the level's
    /// messages, and while a level runs the crystals left, time, boss and the field (P player,
    /// * crystal, enemies by number).
    /// </summary>
    public static string Look()
    {
        var text = new StringBuilder();
        foreach (var screen in Screens())
        {
            text.AppendLine("[" + screen.name + "]");
            // The level carousel's items are summed up by the selected one.
            text.AppendLine("  texts: " + Texts(screen, t => t.GetComponentInParent<SelectedScrollItemView2>() == null));
            foreach (var carousel in screen.GetComponentsInChildren<SelectedScrollView2>().Where(c => c.SelectedItem != null))
            {
                text.AppendLine("  selected: " + Texts(carousel.SelectedItem.transform, t => true));
            }
            var buttons = screen.GetComponentsInChildren<ButtonView>().Where(b => b.enabled).Select(b => b.name);
            text.AppendLine("  buttons: " + string.Join(" ", buttons));
        }
        var menu = GameObject.Find("DBMain");
        if (menu != null)
        {
            text.AppendLine("[debug menu]");
            text.AppendLine("  buttons: " + string.Join(" | ", Enumerable.Range(0, menu.transform.childCount).Select(i => menu.transform.GetChild(i).name)));
        }
        // The level's messages (the boss's lines) show while they stand above their start.
        foreach (var message in UnityEngine.Object.FindObjectsOfType<LevelMessageView>())
        {
            foreach (var line in new[] { message.message1, message.message2 })
            {
                if (line.text.Length > 0 && line.transform.localPosition.y > 3.7f && line.transform.localPosition.y < 39f)
                {
                    text.AppendLine("message: " + line.text);
                }
            }
        }
        var level = Level;
        if (level != null && level.InGame)
        {
            var cells = new string[5, 5];
            foreach (var player in level.SpawnedPlayers)
            {
                Put(cells, player.transform.position, "P");
            }
            // Players are in the elements too; they are marked once, above.
            foreach (var element in level.Elements.Where(e => e.Type != ElementType.PLR))
            {
                var mark = element.Type == ElementType.SPH ? "*" : element.Type.IsBoss() ? "B" : element.Type.ToString().Substring(1);
                Put(cells, element.GetTransform().position, mark);
            }
            text.AppendLine("level " + level.LevelDesc.LevelNumber + "  crystals left " + level.Score + "  time " + level.Time.ToString("0.0")
                + (level.CurrentBoss != null ? "  boss " + level.CurrentBoss.name : ""));
            // Columns as wide as the widest cell, and a space.
            int width = Math.Max(3, cells.Cast<string>().Max(c => c?.Length ?? 0) + 1);
            for (int y = 4; y >= 0; y--)
            {
                for (int x = 0; x < 5; x++)
                {
                    text.Append((cells[x, y] ?? ".").PadRight(width));
                }
                text.AppendLine();
            }
        }
        return text.ToString();
    }

    private static string Texts(Transform root, Func<Transform, bool> shown)
    {
        var texts = root.GetComponentsInChildren<Text>().Where(t => t.enabled && shown(t.transform)).Select(t => t.text)
            .Concat(root.GetComponentsInChildren<TMP_Text>().Where(t => t.enabled && shown(t.transform)).Select(t => t.text));
        return string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t)));
    }

    private static void Put(string[,] cells, Vector3 position, string mark)
    {
        int x = Mathf.RoundToInt(position.x) + 2;
        int y = Mathf.RoundToInt(position.z) + 2;
        if (x >= 0 && x < 5 && y >= 0 && y < 5)
        {
            cells[x, y] = cells[x, y] == null ? mark : cells[x, y] + mark;
        }
    }
}
