/*
 * Fetches <name>.unity3d from the bundle address on a coroutine owned by the caller and writes it
 * into the local bundle directory, where MHWidget.Instantiate(name, true) reads it. The callback
 * runs only after a successful write; on a request error the coroutine logs and ends without
 * calling back.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 从OSS下载AB包到本地目录
/// </summary>
public class MHDownload
{
    static MHDownload mInstance = null;

    public static MHDownload getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new MHDownload();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// 在 _owner 的协程里下载，完成后调用 _loadEvent(名字, 版本)
    /// </summary>
    public void downLoad(MonoBehaviour _owner, string _name, int _version, Action<string, int> _loadEvent)
    {
        // The coroutine belongs to _owner, so destroying that object stops the download.
        _owner.StartCoroutine(downLoadBundle(_name, _version, _loadEvent));
    }

    IEnumerator downLoadBundle(string _name, int _version, Action<string, int> _loadEvent)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(MHConstant.mOSS_URL + _name + ".unity3d"))
        {
            yield return request.SendWebRequest();
            if (!string.IsNullOrEmpty(request.error))
            {
                MHDebug.LogError("下载失败：" + _name + " " + request.error);
                yield break;
            }
            // Creates the directory if it is missing; an existing file of the same name is
            // overwritten.
            Directory.CreateDirectory(MHConstant.mNATIVE_PATH);
            File.WriteAllBytes(MHConstant.mNATIVE_PATH + _name + ".unity3d", request.downloadHandler.data);
        }
        // _version plays no part in the path and is only handed back to the callback.
        _loadEvent(_name, _version);
    }
}
