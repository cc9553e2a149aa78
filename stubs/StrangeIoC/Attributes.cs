// Replaces StrangeIoC's injection attributes [Inject], [Inject(name)], [PostConstruct] and
// [PostConstruct(order)], which the game finds in the global namespace.
using System;

/// <summary>Marks a property to be set by the injector; the name (any object, e.g. an enum
/// value) picks a named binding.</summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class Inject : Attribute
{
    public Inject()
    {
    }

    public Inject(object n)
    {
        name = n;
    }

    public object name { get; set; }
}

/// <summary>Marks a method the injector runs after setting the properties; lower order runs
/// first.</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class PostConstruct : Attribute
{
    public PostConstruct()
    {
    }

    public PostConstruct(int p)
    {
        priority = p;
    }

    public int priority { get; set; }
}
