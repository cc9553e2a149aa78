// Replaces StrangeIoC's strange.framework.api: the instance provider interface that pools use to
// make new instances (the game's ResourceInstanceProvider implements it).
using System;

namespace strange.framework.api
{
    public interface IInstanceProvider
    {
        T GetInstance<T>();

        object GetInstance(Type key);
    }
}
