using System;
using UnityEngine;
using velrabex;

/// <summary>
/// The host's part for the game world: the prefabs that Resources.Load and the pools read, with
/// the tags the game compares. Each view that hears OnTriggerEnter carries a trigger box of 0.8 a
/// side on its own object, so pieces in one cell (or passing through each other) touch and pieces
/// in neighbouring cells, 1 apart, do not. References that must point elsewhere than a fresh blank
/// are set before the fill call.
/// </summary>
public static class WorldPrefabs
{
    static readonly Vector3 Cell = new Vector3(0.8f, 0.8f, 0.8f);

    public static void Register()
    {
        // Spawn plays the start animation by hand; its end unblocks the player's input.
        Prefab("Player", "player", go =>
        {
            Build.Set(go, "_collider", Box(go, Cell));
            Build.Set(go, "_view", Build.Child(go, "_view", typeof(MeshRenderer)));
            Build.Set(go, "_startBehaviour", Appear(go));
        }, typeof(PlayerView));
        Prefab("Sphere", "sphere", go => { Box(go, Cell); Build.Set(go, "_startBehaviour", Appear(go)); }, typeof(SphereView));
        Prefab("BossBullet", "bullet", go => Box(go, Cell), typeof(BulletView));
        Prefab("BR1", "booster", go => Box(go, Cell), typeof(BoosterView));

        var enemies = new[] { typeof(EnemyView), typeof(E2View), typeof(E3View), typeof(E4View), typeof(E5View),
            typeof(E6View), typeof(E7View), typeof(E8View), typeof(E9View), typeof(E10View) };
        for (int i = 0; i < enemies.Length; i++)
        {
            Prefab("E" + (i + 1), "enemy", go => Box(go, Cell), enemies[i]);
        }

        // The body rises at z 5, behind the board; it reaches the board only when B10 lunges.
        var bosses = new[] { typeof(BossView), typeof(B2View), typeof(B3View), typeof(B4View), typeof(B5View),
            typeof(B6View), typeof(B7View), typeof(B8View), typeof(B9View), typeof(B10View) };
        for (int i = 0; i < bosses.Length; i++)
        {
            Prefab("B" + (i + 1), "boss", go =>
            {
                var view = Build.Child(go, "View");
                view.tag = "boss";
                Box(view, new Vector3(3f, 2f, 1f));
                Build.Set(go, "_view", view);
                Build.Set(go, "_gunTransform", Build.Child(view, "_gunTransform"));
                Build.Set(go, "_boss1", Build.Child(view, "_boss1"));
                Build.Set(go, "_boss2", Build.Child(view, "_boss2"));
                if (go.GetComponent<B2View>() != null)
                {
                    go.AddComponent<Animation>().AddClip(new AnimationClip { name = "B2_attack" }, "B2_attack");
                    foreach (var (hand, x) in new[] { ("_hand1", -2.5f), ("_hand2", 2.5f) })
                    {
                        var part = Build.Child(view, hand);
                        part.tag = "boss";
                        part.transform.localPosition = new Vector3(x, 0f, 0f);
                        Box(part, Vector3.one);
                        Build.Set(go, hand, part);
                    }
                }
                if (go.GetComponent<B9View>() != null)
                {
                    // Hit by the E9s the player sends back, across the whole board's width.
                    var detect = Build.Child(view, "_detectCollision", typeof(DetectCollisionBehaviour));
                    Box(detect, new Vector3(7f, 3f, 1f));
                    Build.Set(go, "_detectCollision", detect);
                }
            }, bosses[i]);
        }

        // The board's top is at y 0: cells of 1 centred half a unit below, x and z from -2 to 2.
        for (int n = 1; n <= 10; n++)
        {
            Prefab("levels/L" + n, null, go =>
            {
                for (int z = -2; z <= 2; z++)
                {
                    for (int x = -2; x <= 2; x++)
                    {
                        Build.Child(go, "GroundBox", typeof(GroundBoxView)).transform.localPosition = new Vector3(x, -0.5f, z);
                    }
                }
                Build.Child(go, "CollisionPlane").tag = "collision_plane";
                // The board's crystal counter and its border, which flashes when a move is blocked.
                var score = Build.Child(go, "LevelScoreView", typeof(LevelScoreView)).GetComponent<LevelScoreView>();
                Build.Set(Build.Child(score.scoreText.gameObject, "bubble", typeof(ScaleBubbleBehaviour)), "m_calculateTime", StartBehaviour.CalculatePositionTime.OnManually);
                Build.Child(go, "Border", Lists, typeof(BorderBehaviour));
            });
        }
        Prefab("GroundBoxHilight", null, null, typeof(SpriteRenderer));
        Prefab("Cage", null, null, typeof(CageBehaviour));

        var item = Prefab("LevelScrollItem", null, go => Build.Set(go, "_scrollItem", go),
            typeof(RectTransform), typeof(SelectedScrollItemView2), typeof(LevelItemState), typeof(LevelFBState));
        var animation = item.GetComponent<LevelItemState>().Animation;
        animation.AddClip(new AnimationClip { name = "unlock_medals" }, "unlock_medals");
        animation.clip = new AnimationClip { name = "unlock" };
    }

    // Three medals, three friend badges, one renderer for a highlight.
    static int Lists(string field)
    {
        return field == "_medals" || field == "_items" ? 3 : field == "_renderers" ? 1 : 0;
    }

    static GameObject Prefab(string path, string tag, Action<GameObject> setup, params Type[] components)
    {
        return Build.Prefab(path, tag, setup, Lists, components);
    }

    static BoxCollider Box(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    // A start animation that waits for Play.
    static GameObject Appear(GameObject parent)
    {
        var go = Build.Child(parent, "_startBehaviour", typeof(StartScaleBehaviour));
        Build.Set(go, "m_calculateTime", StartBehaviour.CalculatePositionTime.OnManually);
        return go;
    }
}
