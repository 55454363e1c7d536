/*
 * Holds one asset path together with the paths it depends on.
 */
using UnityEngine;
using WeldaNex;


// 依存関係管理用のクラス
public class AssetDependence
{
    public string assetPath;
    public string[] dependenceList;
}
