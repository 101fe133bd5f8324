/*
 * Runs network requests as coroutines on a lazily created root GameObject named GameController, so
 * each request's sending and its reply callback happen within the frame loop.
 */
using UnityEngine;

/// <summary>
/// 网络请求：在主循环里执行
/// </summary>
public class GameController : MHGameObject
{
    static GameController mInstance = null;

    public static GameController getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameObject("GameController").AddComponent<GameController>();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// 加入请求，在主循环里发送，应答交给请求的接收回调
    /// </summary>
    public void addHttpRequest<TRequest, TResponse>(HttpRequestScut<TRequest, TResponse> _request)
    {
        // Each request runs as its own coroutine, with no queue or ordering between requests.
        StartCoroutine(_request.send());
    }
}
