using System;
using System.Collections.Generic;
using System.Reflection;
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
            Messenger<string, int, bool>.Broadcast("library.nobody", "y", 3, false);
            Assert.Equal(new[] { "x2True" }, got);
            Assert.ThrowsAny<Exception>(() => Messenger<string, int, bool>.Broadcast("library.nobody", "y", 3, false, MessengerMode.REQUIRE_LISTENER));
            var wrong = Assert.ThrowsAny<Exception>(() => Messenger<int, int, int>.Broadcast("library.hit", 1, 2, 3));
            Assert.Equal("BroadcastException", wrong.GetType().Name);
            Assert.ThrowsAny<Exception>(() => Messenger<int, int, int>.AddListener("library.hit", (a, b, c) => { }));
        }
        finally
        {
            Messenger<string, int, bool>.RemoveListener("library.hit", listener);
        }
        Messenger<string, int, bool>.Broadcast("library.hit", "z", 1, false);
        Assert.Single(got);
    }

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
        var modifiers = ParseCells("<cells mode=\"modifiers\">\r\n\t00 FF 00\r\n\tFF 00 FF\r\n</cells>");
        Assert.Null(modifiers.Pieces);
        Assert.Equal(3, modifiers.Width);
        Assert.Equal(2, modifiers.Height);
        Assert.Equal(new[] { CellModifierType.FogOfWar, CellModifierType.Standard, CellModifierType.FogOfWar },
            new[] { modifiers.Modifiers[0, 0], modifiers.Modifiers[1, 0], modifiers.Modifiers[2, 0] });
        Assert.Equal(new[] { CellModifierType.Standard, CellModifierType.FogOfWar, CellModifierType.Standard },
            new[] { modifiers.Modifiers[0, 1], modifiers.Modifiers[1, 1], modifiers.Modifiers[2, 1] });

        var pieces = ParseCells("<cells>\n  00 00\n  00 Free\n  00 00\n</cells>");
        Assert.Null(pieces.Modifiers);
        Assert.Equal(2, pieces.Width);
        Assert.Equal(3, pieces.Height);
        Assert.Equal(PieceType.Free, pieces.Pieces[1, 1]);
    }
}
