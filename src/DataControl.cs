/*
 * Lazily created singleton holding configuration tables; mJSON_ROBOT stays null until something
 * assigns it.
 */
using System.Collections;

/// <summary>
/// 配置数据
/// </summary>
public class DataControl
{
    static DataControl mInstance = null;

    //场景配置：小写场景名 -> 场景信息
    public Hashtable mJSON_ROBOT = null;

    public static DataControl getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new DataControl();
            }

            return mInstance;
        }
    }
}
