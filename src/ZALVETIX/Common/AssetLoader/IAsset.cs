using UnityEngine;

namespace ZALVETIX.Common.AssetLoader
{
    public interface IAsset
    {
        string Name { get; set; }

        GameObject Instantiate(string name);
    }
}
