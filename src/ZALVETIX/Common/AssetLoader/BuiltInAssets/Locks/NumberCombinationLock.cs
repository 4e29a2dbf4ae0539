/*
 * A Lock subtype that adds no behaviour of its own.
 */
namespace ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks
{
    public class NumberCombinationLock : Lock
    {
    }
}
