/*
 * Checks BinarySerializator by writing objects to a memory stream and reading them back into fresh
 * instances. Only SerializeField members come back. The cases cover plain fields, string lists and
 * arrays, element types that cannot be constructed, and a nested chain ending in null.
 */
using System.Collections.Generic;
using System.IO;
using dorridor.serialization;
using Xunit;

public class SerializationTests
{
    public class Save
    {
        [SerializeField] public int Level;
        [SerializeField] public string Name;
        [SerializeField] public List<int> Times;
        public int NotSaved;
    }

    public class Lists
    {
        [SerializeField] public List<string> Names = new List<string>();
        [SerializeField] public string[] Titles = new string[0];
        [SerializeField] public int[][] Rows;
    }

    public class Node
    {
        [SerializeField] public int Level;
        [SerializeField] public Node Next;
    }

    private static T RoundTrip<T>(T value) where T : new()
    {
        var stream = new MemoryStream();
        new BinarySerializator().Serialize(value, stream);
        // The bytes go into a new stream so reading starts at position zero, and Deserialize fills
        // the given new instance and returns it.
        return (T)new BinarySerializator().Deserialize(new T(), new MemoryStream(stream.ToArray()));
    }

    [Fact]
    public void BinarySerializatorRoundTripKeepsMarkedMembersOnly()
    {
        var stream = new MemoryStream();
        new BinarySerializator().Serialize(new Save { Level = 7, Name = "cube", Times = new List<int> { 3, 5 }, NotSaved = 9 }, stream);
        var back = (Save)new BinarySerializator().Deserialize(new Save { Times = new List<int>() }, new MemoryStream(stream.ToArray()));
        Assert.Equal(7, back.Level);
        Assert.Equal("cube", back.Name);
        Assert.Equal(new List<int> { 3, 5 }, back.Times);
        // NotSaved has no SerializeField, so it keeps its default of 0 even though 9 was set
        // before writing.
        Assert.Equal(0, back.NotSaved);
    }

    [Fact]
    public void StringElementsLoadAndElementsThatCannotBeConstructedAreNotSaved()
    {
        // List<int[]> is rejected as a type, and the jagged Rows field comes back null while the
        // other fields still load.
        Assert.False(SerializatorBase.IsSerializableType(typeof(List<int[]>)));
        var back = RoundTrip(new Lists { Names = new List<string> { "a", "b" }, Titles = new[] { "t" }, Rows = new[] { new[] { 1 } } });
        Assert.Equal(new List<string> { "a", "b" }, back.Names);
        Assert.Equal(new[] { "t" }, back.Titles);
        Assert.Null(back.Rows);
    }

    [Fact]
    public void NullNestedObjectEndsAChain()
    {
        var back = RoundTrip(new Node { Level = 1, Next = new Node { Level = 2 } });
        Assert.Equal(2, back.Next.Level);
        // The inner node's null Next ends the chain after two nodes.
        Assert.Null(back.Next.Next);
    }
}
