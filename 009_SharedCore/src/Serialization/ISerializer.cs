/*
 * Contract for writing an object and reading one back; neither method takes a stream argument.
 */
using System;

namespace Dravelin.SharedCore.Serialization
{
    public interface ISerializer
    {
        Object Deserialize();
        void Serialize(Object obj);
    }
}
