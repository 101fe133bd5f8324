/*
 * Downloads <name>.unity3d from the bundle address in MHConstant on a coroutine, then hands the
 * prefab named <name> inside it to a callback, or null when the request fails. getInstance creates
 * the component lazily as a child of the RobotTrainerControl object, so that object's Awake must
 * have run first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 从OSS加载AB包
/// </summary>
public class ABResourceControl : MHGameObject
{
    static ABResourceControl mInstance = null;

    public static ABResourceControl getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = MHWidget.addChild<ABResourceControl>(RobotTrainerControl.getInstance.getGameObject);
            }

            return mInstance;
        }
    }

    /// <summary>
    /// 开始时调用 _begin，加载完把预设交给 _end，加载不到时交 null
    /// </summary>
    public void loadSingleAssetBundleResByName(string _name, Action _begin, Action<GameObject> _end)
    {
        _begin();
        StartCoroutine(loadAssetBundle(_name, _end));
    }

    IEnumerator loadAssetBundle(string _name, Action<GameObject> _end)
    {
        using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(MHConstant.mOSS_URL + _name + ".unity3d"))
        {
            // Resumes on a later frame once the request is done, so _end never runs inside
            // loadSingleAssetBundleResByName itself.
            yield return request.SendWebRequest();
            if (!string.IsNullOrEmpty(request.error))
            {
                MHDebug.LogError("OSS加载失败：" + _name + " " + request.error);
                _end(null);
                yield break;
            }
            AssetBundle ab = DownloadHandlerAssetBundle.GetContent(request);
            GameObject prefab = ab.LoadAssetAsync(_name).asset as GameObject;
            ab.Unload(false);
            _end(prefab);
        }
    }
}
