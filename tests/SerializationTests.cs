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

    [Fact]
    public void BinarySerializatorRoundTripKeepsMarkedMembersOnly()
    {
        var stream = new MemoryStream();
        new BinarySerializator().Serialize(new Save { Level = 7, Name = "cube", Times = new List<int> { 3, 5 }, NotSaved = 9 }, stream);
        var back = (Save)new BinarySerializator().Deserialize(new Save { Times = new List<int>() }, new MemoryStream(stream.ToArray()));
        Assert.Equal(7, back.Level);
        Assert.Equal("cube", back.Name);
        Assert.Equal(new List<int> { 3, 5 }, back.Times);
        Assert.Equal(0, back.NotSaved);
    }
}
