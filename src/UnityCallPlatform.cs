/*
 * Sends event names to the platform as UTF-8 UDP datagrams, from the local Unity port to the
 * platform address in MHConstant; the UDP link is created once, on the first getInstance.
 */
using System.Text;

/// <summary>
/// 通知平台：把事件名通过UDP发给平台
/// </summary>
public class UnityCallPlatform
{
    static UnityCallPlatform mInstance = null;

    UDPConnect mUDPConnect;

    UnityCallPlatform()
    {
        mUDPConnect = new UDPConnect(MHConstant.mPLATFORM_IP, MHConstant.mUNITY_PORT, MHConstant.mPLATFORM_IP, MHConstant.mPLATFORM_PORT, null);
    }

    public static UnityCallPlatform getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new UnityCallPlatform();
        }

        return mInstance;
    }

    public void setInitUnityCompleted()
    {
        send("setInitUnityCompleted");
    }

    public void unityLoadEnvironmentCompleted()
    {
        send("unityLoadEnvironmentCompleted");
    }

    public void unityFirstLoadEnvironmentFail()
    {
        send("unityFirstLoadEnvironmentFail");
    }

    void send(string _event)
    {
        // Each datagram is the bare event name, e.g. setInitUnityCompleted, with no terminator or
        // length prefix.
        mUDPConnect.sendBytes(Encoding.UTF8.GetBytes(_event));
    }
}
