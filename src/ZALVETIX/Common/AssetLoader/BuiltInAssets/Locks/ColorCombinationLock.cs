/*
 * Lock subclass adding nothing; DesktopPrefabs gives it four buttons.
 */
namespace ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks
{
    public class ColorCombinationLock : Lock
    {
    }
}
