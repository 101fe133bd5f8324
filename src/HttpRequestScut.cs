/*
 * Posts a prepared byte body to a URL, decodes the reply body as protobuf TResponse and passes it
 * to the receive callback. On a request error it only logs the action id and the error, and the
 * callback is not called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Scut请求：把数据POST到服务器，应答解析为 TResponse
/// </summary>
public class HttpRequestScut<TRequest, TResponse>
{
    byte[] mBytes;
    Action<object> mReceiveAction;
    string mUrl;
    string mActionId;

    public HttpRequestScut(byte[] _bytes, MonoBehaviour _owner, Action _sendAction, Action<object> _receiveAction, string _url, string _actionId, bool _isShowLoading, DalmeVan.Pack.RequestHead _requestHead, TRequest _request)
    {
        mBytes = _bytes;
        mReceiveAction = _receiveAction;
        mUrl = _url;
        mActionId = _actionId;
    }

    public IEnumerator send()
    {
        using (UnityWebRequest request = new UnityWebRequest(mUrl, "POST"))
        {
            request.uploadHandler = new UploadHandlerRaw(mBytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            // The coroutine resumes on a later frame, once the request has finished on its own.
            yield return request.SendWebRequest();
            if (!string.IsNullOrEmpty(request.error))
            {
                MHDebug.LogError("Scut请求失败：" + mActionId + " " + request.error);
                yield break;
            }
            mReceiveAction(MHTool.protobufDecode<TResponse>(request.downloadHandler.data));
        }
    }
}
