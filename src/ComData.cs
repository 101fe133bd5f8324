/*
 * Groups the state of one port connection: its name, baud rate, receive-byte threshold, a fixed
 * receive buffer, a text builder and a queue of received byte arrays. It is a plain holder with no
 * logic. Every member is a property over a private field, so other code fills, reads and drains
 * it. The buffer, builder and queue are created along with the object, so none of them is null
 * until a setter replaces the buffer.
 */
using System.Collections.Generic;
using System.IO.Ports;

public class ComData
{
    /// <summary>
    /// Fixed capacity in bytes of the receive buffer, the same value SocketData uses.
    /// </summary>
    public const int mMAX_RECEIVE_BYTES_SIZE = 30003;

    /// <summary>
    /// Allocated once per instance; the setter can swap in an array of any length, so code reading
    /// it should not assume it holds exactly mMAX_RECEIVE_BYTES_SIZE bytes.
    /// </summary>
    private byte[] mReceiveBytes = new byte[mMAX_RECEIVE_BYTES_SIZE];

    public byte[] receiveBytes
    {
        get
        {
            return mReceiveBytes;
        }
        set
        {
            mReceiveBytes = value;
        }
    }

    private System.Text.StringBuilder mReceiveStr = new System.Text.StringBuilder();

    /// <summary>
    /// Get-only, but the returned builder is the shared instance, so appends and clears act on this
    /// object's text.
    /// </summary>
    public System.Text.StringBuilder receiveBuilder
    {
        get
        {
            return mReceiveStr;
        }
    }

    private Queue<byte[]> mReceiveBytesQueue = new Queue<byte[]>();

    public Queue<byte[]> receiveBytesQueue
    {
        get
        {
            return mReceiveBytesQueue;
        }
    }

    private string mHeadHexStr;

    /// <summary>
    /// 头部hex串
    /// </summary>
    public string headHexStr
    {
        get
        {
            return mHeadHexStr;
        }
        set
        {
            mHeadHexStr = value;
        }
    }

    private string mPortName;

    public string protName
    {
        get
        {
            return mPortName;
        }
        set
        {
            mPortName = value;
        }
    }

    private int mBaudRate;

    public int baudRate
    {
        get
        {
            return mBaudRate;
        }
        set
        {
            mBaudRate = value;
        }
    }

    /// <summary>
    /// 接受数据字节阈值
    /// </summary>
    private int mReceivedBytesThreshold = 1;

    /// <summary>
    /// Defaults to 1 until set.
    /// </summary>
    public int receivedBytesThreshold
    {
        get
        {
            return mReceivedBytesThreshold;
        }
        set
        {
            mReceivedBytesThreshold = value;
        }
    }
}
