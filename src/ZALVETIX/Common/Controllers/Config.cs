/*
 * Holds a process-wide base URL that any code can read or set.
 */
namespace ZALVETIX.Common.Controllers
{
    public static class Config
    {
        public static string BaseUrl { get; set; }
    }
}
