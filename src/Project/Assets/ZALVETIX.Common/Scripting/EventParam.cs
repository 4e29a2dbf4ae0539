/*
 * Empty payload type passed to game event listeners.
 */
namespace ZALVETIX.Common.Scripting
{
    public class EventParam
    {
    }
}
