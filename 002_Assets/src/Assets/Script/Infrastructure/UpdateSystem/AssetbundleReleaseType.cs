/// <summary>
/// 下載完成後釋放 AssetBundle 的方式
/// </summary>
public enum AssetbundleReleaseType
{
    UnloadUnuse,
    UnloadAll,
}
