// Unity editor stand-in (not the editor): AssetDatabase answers the asset path of an object that Resources.Load gave.
namespace UnityEditor
{
    public static class AssetDatabase
    {
        public static string GetAssetPath(UnityEngine.Object assetObject)
        {
            string path;
            return assetObject != null && UnityEngine.Resources.s_Paths.TryGetValue(assetObject, out path) ? "Assets/Resources/" + path + ".prefab" : string.Empty;
        }
    }
}
