/*
 * Tests smaller library pieces on their own: the typed Messenger's broadcast rules, the cells grid
 * parser reached by reflection, and several behaviours built on bare GameObjects. The behaviour
 * tests build under the inactive root that InactiveRoot returns, so fields set through Build.Set
 * are already in place when the objects wake. They then activate the root and move time on with
 * Host.Wait.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void MessengerBroadcastReachesItsListenerIgnoresUnknownEventsAndRejectsAnotherSignature()
    {
        var got = new List<string>();
        Callback<string, int, bool> listener = (a, b, c) => got.Add(a + b + c);
        Messenger<string, int, bool>.AddListener("library.hit", listener);
        try
        {
            Messenger<string, int, bool>.Broadcast("library.hit", "x", 2, true);
            // In the default mode, an event with no listener is dropped silently.
            Messenger<string, int, bool>.Broadcast("library.nobody", "y", 3, false);
            Assert.Equal(new[] { "x2True" }, got);
            // With REQUIRE_LISTENER, the same broadcast with no listener throws instead.
            Assert.ThrowsAny<Exception>(() => Messenger<string, int, bool>.Broadcast("library.nobody", "y", 3, false, MessengerMode.REQUIRE_LISTENER));
            // The name already has a listener with another signature. Broadcasting with int
            // arguments therefore throws BroadcastException, and adding an int listener throws as
            // well.
            var wrong = Assert.ThrowsAny<Exception>(() => Messenger<int, int, int>.Broadcast("library.hit", 1, 2, 3));
            Assert.Equal("BroadcastException", wrong.GetType().Name);
            Assert.ThrowsAny<Exception>(() => Messenger<int, int, int>.AddListener("library.hit", (a, b, c) => { }));
        }
        finally
        {
            // The Messenger's registry is static, so the listener is removed in the finally;
            // otherwise it would stay registered for other tests.
            Messenger<string, int, bool>.RemoveListener("library.hit", listener);
        }
        Messenger<string, int, bool>.Broadcast("library.hit", "z", 1, false);
        // After the removal the broadcast reaches no one, and only the first entry remains.
        Assert.Single(got);
    }

    /// <summary>
    /// CellsPositionsValue is not public. It is found by name in the game's assembly, built with
    /// its non-public constructor and given the XML, and the parsed value is read from its base
    /// type's private m_value field.
    /// </summary>
    static CellsPositions ParseCells(string xml)
    {
        var type = typeof(CellsPositions).Assembly.GetType("CellsPositionsValue");
        var value = Activator.CreateInstance(type, true);
        type.GetMethod("Deserialize").Invoke(value, new object[] { xml });
        return (CellsPositions)type.BaseType.GetField("m_value", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(value);
    }

    [Fact]
    public void CellsGridIsReadBottomUpIntoModifiersOrPieces()
    {
        // In modifiers mode, 00 becomes Standard and FF becomes FogOfWar. Rows are read bottom up,
        // so the last text row, FF 00 FF, becomes y = 0.
        var modifiers = ParseCells("<cells mode=\"modifiers\">\r\n\t00 FF 00\r\n\tFF 00 FF\r\n</cells>");
        Assert.Null(modifiers.Pieces);
        Assert.Equal(3, modifiers.Width);
        Assert.Equal(2, modifiers.Height);
        Assert.Equal(new[] { CellModifierType.FogOfWar, CellModifierType.Standard, CellModifierType.FogOfWar },
            new[] { modifiers.Modifiers[0, 0], modifiers.Modifiers[1, 0], modifiers.Modifiers[2, 0] });
        Assert.Equal(new[] { CellModifierType.Standard, CellModifierType.FogOfWar, CellModifierType.Standard },
            new[] { modifiers.Modifiers[0, 1], modifiers.Modifiers[1, 1], modifiers.Modifiers[2, 1] });

        // Without a mode, the tokens are read as pieces. Three rows of two give width 2 and height
        // 3, and the middle row is y = 1 from either end, so Free lands at [1, 1].
        var pieces = ParseCells("<cells>\n  00 00\n  00 Free\n  00 00\n</cells>");
        Assert.Null(pieces.Modifiers);
        Assert.Equal(2, pieces.Width);
        Assert.Equal(3, pieces.Height);
        Assert.Equal(PieceType.Free, pieces.Pieces[1, 1]);
    }

    /// <summary>
    /// A blank engine and an inactive root, so that Awake sees the fields set before activating it.
    /// </summary>
    static GameObject InactiveRoot()
    {
        Engine.Reset();
        var root = new GameObject("root");
        root.SetActive(false);
        return root;
    }

    [Fact]
    public void SwingingMoveToBehavioursStartAtTheSourceTransform()
    {
        foreach (var type in new[] { typeof(SwingingMoveToBehaviour), typeof(StartSwingingMoveToBehaviour) })
        {
            var root = InactiveRoot();
            var from = Build.Child(root, "from");
            from.transform.localPosition = new Vector3(5, 0, 0);
            var swing = Build.Child(root, "swing", type);
            Build.Set(swing, "m_transformFrom", from);
            root.SetActive(true);
            // Both behaviour types must take StartPosition from m_transformFrom, which is (5, 0,
            // 0) here, not from their own position at the origin.
            Assert.True(((StartBehaviour)swing.GetComponent(type)).StartPosition == new Vector3(5, 0, 0));
        }
    }

    [Fact]
    public void SwingingBehaviourKeepsTheZScale()
    {
        Engine.Reset();
        var swing = Build.Child(null, "swing", typeof(SwingingBehaviour));
        Host.Wait(1);
        // After a second of swinging, the z scale is still 1.
        Assert.Equal(1, swing.transform.localScale.z);
    }

    [Fact]
    public void SwingingBehaviourEnabledAgainPulsesFromItsStartScale()
    {
        Engine.Reset();
        var swing = Build.Child(null, "swing", typeof(SwingingBehaviour));
        Host.Wait(1);
        swing.SetActive(false);
        swing.SetActive(true);
        Host.Wait(4);
        // The object was disabled mid-swing and enabled again. Four seconds later its x scale is
        // back to 1 within two decimal places, so the pulse runs from its start scale, not from
        // the scale it was stopped at.
        Assert.Equal(1, swing.transform.localScale.x, 2);
    }

    [Fact]
    public void ButtonHelloDisabledBeforeItsLoopStartsKeepsItsPlace()
    {
        var root = InactiveRoot();
        var button = Build.Child(root, "button", typeof(StartScaleBehaviour), typeof(IdleButtonHello));
        button.transform.localPosition = new Vector3(3, 4, 0);
        root.SetActive(true);
        // One frame lets the components start, and the button is disabled just after.
        Host.Wait(Host.FRAME);
        button.SetActive(false);
        Assert.Equal(new Vector3(3, 4, 0), button.transform.localPosition);
        Assert.Equal(Quaternion.identity, button.transform.localRotation);
    }

    [Fact]
    public void ContentFiterCenterAlignmentCentersItsItems()
    {
        var root = InactiveRoot();
        var fiter = Build.Child(root, "fiter", typeof(RectTransform), typeof(StaticContentFiterManual));
        // The field is set by reflection under its own spelling, _aligment.
        Build.Set(fiter, "_aligment", StaticContentFiterManual.Aligment.Center);
        var first = Build.Child(fiter, "first");
        var second = Build.Child(fiter, "second");
        root.SetActive(true);
        fiter.GetComponent<StaticContentFiterManual>().Rebuild();
        // With centre alignment, the two items sit evenly about the middle, so their y positions
        // are opposite.
        Assert.Equal(-first.transform.localPosition.y, second.transform.localPosition.y);
    }
}
