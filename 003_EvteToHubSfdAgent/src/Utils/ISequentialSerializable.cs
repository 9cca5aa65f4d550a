/*
 * Reads or writes an object through a Stream, and reports success as a bool.
 */
using System.IO;

namespace EvteTo.Hub.SfdAgent.Utils
{
    public interface ISequentialSerializable
    {
        bool Deserialize(Stream stream);

        bool Serialize(Stream stream);
    }
}
