/*
 * Migration modes numbered 0 to 3; Manual is the default value.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    public enum MigrationMode
    {        
        Manual,
        Batch,
        Demo,
        Live
    }
}
