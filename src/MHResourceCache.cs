/*
 * Lazily created singleton that returns the text of a Resources text asset; the path is relative
 * to Resources and has no extension.
 */
using UnityEngine;

/// <summary>
/// 读取资源
/// </summary>
public class MHResourceCache
{
    public enum RESOURCE_TYPE
    {
        RESOURCE,
    }

    static MHResourceCache mInstance = null;

    public static MHResourceCache getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new MHResourceCache();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// 读取Resources下文本资源的内容
    /// </summary>
    public string readToString(string _path, bool _isCache, RESOURCE_TYPE _type)
    {
        // For a missing asset, Load returns null, and reading .text then throws
        // NullReferenceException.
        return Resources.Load<TextAsset>(_path).text;
    }
}
