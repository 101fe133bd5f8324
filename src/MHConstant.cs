/*
 * Static addresses for the bundle server, the request server and the platform UDP link;
 * mNATIVE_PATH ends in a slash, so a file name can be appended to it directly.
 */
using UnityEngine;

/// <summary>
/// 配置：都指向本机
/// </summary>
public class MHConstant
{
    //本地AB包目录
    public static string mNATIVE_PATH = Application.streamingAssetsPath + "/";

    //Scut服务器
    public static string mSERVER_URL = "http://127.0.0.1:28080/Service.aspx";

    //OSS地址
    public static string mOSS_URL = "http://127.0.0.1:28080/";

    //平台的UDP地址和端口
    public static string mPLATFORM_IP = "127.0.0.1";
    public static int mPLATFORM_PORT = 28081;

    //Unity接收平台UDP的端口
    public static int mUNITY_PORT = 28082;
}
