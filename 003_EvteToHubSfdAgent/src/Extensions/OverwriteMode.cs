/*
 * Overwrite policy of Never, Always or Newer, where Never is zero and the default.
 */
using System.Xml.Serialization;

namespace EvteTo.Hub.SfdAgent.Extensions
{
    public enum OverwriteMode
    {
        Never = 0,
        Always = 1,
        Newer = 2,
    }
}
