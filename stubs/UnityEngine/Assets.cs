// Stand-in for Unity's assets, web requests and scenes. Resources/<path>.json or .txt is a text asset and
// Resources/<path>.prefab a prefab placeholder beside the program; an asset bundle (.unity3d) holds one prefab
// in the same form: {"name": "...", "layer": "...", "active": true, "components": {"Type": {"field": value}},
// "children": [...]}. A loaded prefab is an asset: it is in no scene and gets no lifecycle calls.
// A web request reads a plain file path from disk and goes over HTTP for an http:// address.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string _path) where T : Object
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", _path);
            if (typeof(T) == typeof(TextAsset))
            {
                string file = new[] { ".json", ".txt" }.Select(_extension => path + _extension).FirstOrDefault(File.Exists);
                return file == null ? null : new TextAsset { name = Path.GetFileName(_path), text = File.ReadAllText(file) } as T;
            }
            if (!File.Exists(path + ".prefab"))
            {
                return null;
            }
            GameObject prefab = loadPrefab(JObject.Parse(File.ReadAllText(path + ".prefab")));
            return prefab as T ?? prefab.GetComponent<T>();
        }

        // Nothing is held here beyond what the program references.
        public static void UnloadUnusedAssets()
        {
        }

        internal static GameObject loadPrefab(JObject _json)
        {
            GameObject prefab = new GameObject((string)_json["name"]) { mIsAsset = true };
            GameObject.mAll.Remove(prefab);
            if (_json["layer"] != null)
            {
                prefab.layer = LayerMask.NameToLayer((string)_json["layer"]);
            }
            prefab.mActiveSelf = (bool?)_json["active"] ?? true;
            foreach (JProperty property in (_json["components"] as JObject ?? new JObject()).Properties())
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(_assembly => _assembly.GetType(property.Name) ?? _assembly.GetType("UnityEngine." + property.Name)).First(_type => _type != null);
                Component component = prefab.addComponent(type);
                foreach (JProperty field in ((JObject)property.Value).Properties())
                {
                    System.Reflection.FieldInfo info = type.GetField(field.Name);
                    info.SetValue(component, field.Value.ToObject(info.FieldType));
                }
            }
            foreach (JObject child in _json["children"] ?? new JArray())
            {
                loadPrefab(child).transform.SetParent(prefab.transform, false);
            }
            return prefab;
        }
    }

    public class AssetBundle : Object
    {
        GameObject mPrefab;

        AssetBundle(byte[] _bytes)
        {
            mPrefab = Resources.loadPrefab(JObject.Parse(Encoding.UTF8.GetString(_bytes)));
        }

        internal static AssetBundle load(byte[] _bytes)
        {
            return _bytes == null ? null : new AssetBundle(_bytes);
        }

        public static AssetBundle LoadFromFile(string _path)
        {
            return new AssetBundle(File.ReadAllBytes(_path));
        }

        public AssetBundleRequest LoadAssetAsync(string _name)
        {
            // The request is finished at once, unlike Unity, where the asset loads in the
            // background and isDone turns true later.
            AssetBundleRequest request = new AssetBundleRequest { mIsDone = true };
            request.asset = string.Equals(mPrefab.name, _name, StringComparison.OrdinalIgnoreCase) ? mPrefab : null;
            return request;
        }

        // A bundle here keeps no file open: unloading leaves nothing to free.
        public void Unload(bool _unloadAllLoadedObjects)
        {
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which unloads every loaded bundle.
        /// </summary>
        public static void UnloadAllAssetBundles(bool _unloadAllObjects)
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset;
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static HttpClient mClient = new HttpClient();
        string mUrl;
        string mMethod;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public string error;
        public bool isNetworkError;
        public bool isHttpError;

        public UnityWebRequest(string _url, string _method)
        {
            mUrl = _url;
            mMethod = _method;
        }

        public static UnityWebRequest Get(string _url)
        {
            return new UnityWebRequest(_url, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            Task.Run(() =>
            {
                try
                {
                    downloadHandler.data = fetch();
                }
                catch (Exception _e)
                {
                    error = _e.Message;
                    isNetworkError = true;
                }
                operation.mIsDone = true;
            });
            return operation;
        }

        byte[] fetch()
        {
            if (!mUrl.StartsWith("http://"))
            {
                return File.ReadAllBytes(mUrl);
            }
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(mMethod), mUrl);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
            }
            HttpResponseMessage response = mClient.Send(message);
            if ((int)response.StatusCode >= 400)
            {
                isHttpError = true;
                error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                return null;
            }
            return response.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>
        /// Empty here, unlike Unity, which frees the request's native resources and its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string _url)
        {
            return new UnityWebRequest(_url, "GET") { downloadHandler = new DownloadHandlerAssetBundle() };
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public static AssetBundle GetContent(UnityWebRequest _request)
        {
            return AssetBundle.load(_request.downloadHandler.data);
        }
    }

    public class UploadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] _data)
        {
            data = _data;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>
        /// Returns every root object that exists, not only those of this scene, unlike Unity.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return GameObject.mAll.Where(_object => _object.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene mActiveScene;

        /// <summary>
        /// Only renames the active scene; unlike Unity, no objects are destroyed or loaded, so the
        /// previous scene's objects stay.
        /// </summary>
        public static void LoadScene(string _sceneName)
        {
            mActiveScene.name = _sceneName;
        }

        public static Scene GetActiveScene()
        {
            return mActiveScene;
        }
    }
}
