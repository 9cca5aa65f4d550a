/*
 * Property sources numbered from 1, so default(PropertyType), which is 0, matches no member.
 */
namespace EvteTo.Hub.SfdAgent.Deployment.Utils
{
    public enum PropertyType
    {
        File = 1,
        Msi = 2,
        Reg = 3,
        Disk = 4,
    }
}
