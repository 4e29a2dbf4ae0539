/*
 * Desktop save and load manager; all behaviour comes from BaseSaveLoadManager.
 */
namespace ZALVETIX.Desktop.Persistence
{
    public class DesktopSaveLoadManager : BaseSaveLoadManager
    {
    }
}
