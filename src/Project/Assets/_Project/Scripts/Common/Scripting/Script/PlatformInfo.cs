/*
 * Holds a platform's name as a settable string property.
 */
namespace ZALVETIX.Common.Scripting
{
    public class PlatformInfo
    {
        public string Name { get; set; }
    }
}
