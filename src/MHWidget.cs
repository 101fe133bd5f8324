/*
 * Creates and parents objects: a fresh child named after its component type, an existing object
 * re-parented with optional local resets, or a prefab instance from a local bundle file or from
 * Resources.
 */
using UnityEngine;

/// <summary>
/// 创建与挂载对象
/// </summary>
public class MHWidget
{
    /// <summary>
    /// 新建一个带T的子对象
    /// </summary>
    public static T addChild<T>(GameObject _parent) where T : Component
    {
        GameObject child = new GameObject(typeof(T).Name);
        // With worldPositionStays false, the new child keeps its default local pose, so it sits at
        // the parent's origin.
        child.transform.SetParent(_parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// 挂到父对象下，按标志重置位置和旋转，缩放重置为1
    /// </summary>
    public static GameObject addChildWithPrefab(GameObject _parent, GameObject _child, bool _resetPosition, bool _resetRotation)
    {
        _child.transform.SetParent(_parent.transform, false);
        if (_resetPosition)
        {
            _child.transform.localPosition = Vector3.zero;
        }
        if (_resetRotation)
        {
            _child.transform.localRotation = Quaternion.identity;
        }
        _child.transform.localScale = Vector3.one;
        return _child;
    }

    public static GameObject Instantiate(GameObject _prefab)
    {
        return Object.Instantiate(_prefab);
    }

    /// <summary>
    /// 实例化预设：true 从本地已下载的AB包，false 从Resources
    /// </summary>
    public static GameObject Instantiate(string _name, bool _isAssetBundle)
    {
        GameObject prefab;
        if (_isAssetBundle)
        {
            AssetBundle ab = AssetBundle.LoadFromFile(MHConstant.mNATIVE_PATH + _name + ".unity3d");
            // The file and the asset share a name, e.g. Car loads <native path>Car.unity3d and the
            // asset Car inside it.
            prefab = ab.LoadAssetAsync(_name).asset as GameObject;
            ab.Unload(false);
        }
        else
        {
            prefab = Resources.Load<GameObject>(_name);
        }
        // A prefab that was not found reaches Object.Instantiate as null, which throws.
        return Instantiate(prefab);
    }
}
