/*
 * Contract for per-script save and load by file name, and for recording each asset name's url.
 */
using ZALVETIX.Common.Scripting;

namespace ZALVETIX.Common.Persistence
{
    public interface ISaveLoadManager
    {
        void InitializeForScript(Script script);

        void SaveAs(string scriptId, string saveFileName);

        void Load(string scriptId, string saveFileName);

        void AddAssetMapping(string name, string url);
    }
}
