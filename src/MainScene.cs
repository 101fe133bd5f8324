/*
 * Scene-level singleton that loads the test scene, downloads and shows a scaled prefab, and sends
 * one protobuf test request through the shared HTTP queue. Awake publishes the instance and
 * releaseRes clears it, so getInstance is valid only between those two calls. initData starts a
 * download that calls loadEvent when it finishes. sendToTest encodes a head and a body separately,
 * joins them into one buffer and queues a request that takes both methods, with receiveFromTest
 * logging the text of the reply. A private helper builds a key-sorted "k=v&k=v" string from a
 * Hashtable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
using UnityEngine.UI;
 
using System.Linq;
 

using UnityEngine.SceneManagement;
 
using System.Text;

public class MainScene : MHGameObject
{
    /// <summary>
    /// Set in Awake and cleared in releaseRes, so getInstance returns null before Awake and after
    /// release.
    /// </summary>
    private static MainScene mMainScene;
    private bool mIsLoadingScene = false;
    private void Awake()
    {
        mMainScene = this;
    }
 
    public static MainScene getInstance
    {
        get
        {
            return mMainScene;
        }
    }

    public void start()
    { 
        // Switches scenes by name, so "RobotTest" must be in the build settings.
        SceneManager.LoadScene("RobotTest");
    }

    /// <summary>
    /// 进行ascii排序
    /// </summary>
    /// <param name="_table"></param>
    /// <returns></returns>
    private string getAscciiSortString(Hashtable _table)
    {
        // The loop casts each key to string, so a non-string key throws InvalidCastException, and
        // a null value throws on ToString.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        foreach (string key in _table.Keys)
        {
            dic.Add(key, _table[key].ToString());
        }

        // Example: {b=2, a=1} is sorted to a, b and the loop builds "a=1&b=2&".
        var dicSort = from objDic in dic orderby objDic.Key ascending select objDic;
        StringBuilder stringBuilder = new StringBuilder();
        foreach (KeyValuePair<string, object> kvp in dicSort)
        {
            string key = kvp.Key;
            object value = kvp.Value;
            stringBuilder.Append(key).Append("=").Append(value).Append("&");
        }
        // Cuts the trailing "&". An empty table leaves an empty string, and Substring(0, -1) then
        // throws ArgumentOutOfRangeException.
        return stringBuilder.ToString().Substring(0, stringBuilder.ToString().Length - 1);
    }

    public void initData()
    {
        // Requests the "Cube" asset at version 1000, and loadEvent is passed as the completion
        // callback.
        MHDownload.getInstance.downLoad(this, "Cube", 1000, loadEvent);
    }

    public void loadEvent(string _name, int _version)
    {
        // Ignores the name and version arguments and always places a new "Cube" under this object,
        // scaled 320 on every axis.
        MHWidget.addChildWithPrefab(gameObject, MHWidget.Instantiate("Cube", true), true, true).transform.localScale = new Vector3(320, 320, 320);
    }

    public void sendToTest()
    {
        // The head carries message 1, the test action ID, an empty session and user 1.
        DalmeVan.Pack.RequestHead requestHead = new DalmeVan.Pack.RequestHead
        {
            MsgId = 1,
            ActionId = HttpRequestID.mREQUEST_TEST_ID,
            SessionId = "",
            UserId = 1,
        };

        DalmeVan.Pack.RequestTest requestTest = new DalmeVan.Pack.RequestTest
        {
            TestRequest = "Hello Scut Test!"
        };

        byte[] head = MHTool.protobufEncode<DalmeVan.Pack.RequestHead>(requestHead);
        byte[] body = MHTool.protobufEncode<DalmeVan.Pack.RequestTest>(requestTest);
        // Head and body are encoded separately before they are joined, so each can be built from
        // its own message type.
        byte[] bytes = MHTool.getScutRequestDataBuffer(head, body);
        // The action ID is passed a second time as a string. sendToTest itself and receiveFromTest
        // are handed to the request along with both original messages.
        GameController.getInstance.addHttpRequest(new HttpRequestScut<DalmeVan.Pack.RequestTest, DalmeVan.Pack.ResponseTest>(bytes, this, sendToTest, receiveFromTest, MHConstant.mSERVER_URL, HttpRequestID.mREQUEST_TEST_ID.ToString(), true, requestHead, requestTest));

    }

    public void receiveFromTest(object _object)
    {
        // The as-cast yields null for any other type, and the next line then throws
        // NullReferenceException.
        DalmeVan.Pack.ResponseTest responseTest = _object as DalmeVan.Pack.ResponseTest;
        MHDebug.LogError(responseTest.TestResponse);
    }

    public void releaseRes()
    {
        mMainScene = null;
    }
}
