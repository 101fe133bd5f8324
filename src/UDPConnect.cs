/*
 * Receives UDP datagrams on one local endpoint and sends datagrams to one fixed remote endpoint
 * through a second UdpClient. Incoming datagrams arrive on a socket callback thread and wait in a
 * concurrent queue. listenerMessage drains that queue and hands each datagram to the receive
 * callback on the calling thread. startConnect has to be called once to arm the first receive.
 */
using System.Net.Sockets;
using System.Net;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

public class UDPConnect
{
    /// <summary>
    /// The concurrent queue lets the receive callback thread enqueue while listenerMessage dequeues
    /// on another thread.
    /// </summary>
    private ConcurrentQueue<byte[]> mReceiveBytesQueue = new ConcurrentQueue<byte[]>();

    private UdpClient mReceiveClient;

    private UdpClient mSendClient;

    private IPEndPoint mReceiveIPEnd;

    private IPEndPoint mSendIPEnd;

    private event ReceiveEvent mReceiveEvent;

    //数据接收的回调
    public delegate void ReceiveEvent(byte[] _receiveBytes);

    public UDPConnect(string _receiveIP, int _receivePort, String _sendIp, int _sendPort, ReceiveEvent _receiveEvent)
    {
        this.mReceiveIPEnd = new IPEndPoint(IPAddress.Parse(_receiveIP), _receivePort);

        this.mSendIPEnd = new IPEndPoint(IPAddress.Parse(_sendIp), _sendPort);

        // The receiving client binds to the local endpoint in the constructor, so a port already
        // in use fails here.
        this.mReceiveClient = new UdpClient(this.mReceiveIPEnd);

        // The send client is unbound; each BeginSend names mSendIPEnd as the target.
        this.mSendClient = new UdpClient();

        this.mReceiveEvent = _receiveEvent;
    }

    public void startConnect()
    {
        this.mReceiveClient.BeginReceive(new AsyncCallback(this.receiveCallBack), null);

    }

    /// <summary>
    /// 数据接收的回调
    /// </summary>
    private void receiveCallBack(IAsyncResult _iar)
    {
        try
        {
            IPEndPoint _endPoint = null;

            // Each datagram is queued whole. UDP keeps message boundaries, so no length header is
            // used.
            byte[] _receiveBytes = this.mReceiveClient.EndReceive(_iar, ref _endPoint);

            if (_receiveBytes.Length > 0)
            {
                this.mReceiveBytesQueue.Enqueue(_receiveBytes);
            }

            // The next receive is armed only after a successful one. An exception, including one
            // caused by closeConnect, ends receiving.
            this.mReceiveClient.BeginReceive(new AsyncCallback(this.receiveCallBack), null);                        //继续接收数据
        }
        catch (Exception _e)
        {
            MHDebug.LogError("UDP数据接收异常：" + _e.ToString());
        }
    }

    /// <summary>
    /// 监听消息
    /// </summary>
    public void listenerMessage()
    {
        // Every queued datagram is delivered on each call.
        this.receiveBytes();
    }

    /// <summary>
    /// 接受数据
    /// </summary>
    private void receiveBytes()
    {
        if (this.mReceiveBytesQueue.Count > 0)
        {
            byte[] _bytes;

            this.mReceiveBytesQueue.TryDequeue(out _bytes);

            if (this.mReceiveEvent != null)
            {
                this.mReceiveEvent(_bytes);
            }

            receiveBytes();
        }
    }

    //发送数据
    public void sendBytes(byte[] _sendBytes)
    {
        //发送数据
        int _length = _sendBytes.Length;

        //不发送空字节数组
        if (_length == 0)
        {
            return;
        }

        try
        {
            // The datagram is sent as given, with no header, and a failure is only logged.
            this.mSendClient.BeginSend(_sendBytes, _length, this.mSendIPEnd, new AsyncCallback(this.sendCallBack), null);
        }
        catch (Exception _e)
        {
            MHDebug.LogError("UDP数据发送异常：" + _e.ToString());
        }

    }

    //发送数据的回调
    private void sendCallBack(IAsyncResult _iar)
    {
        if (_iar.IsCompleted)
        {
            try
            {
                this.mSendClient.EndSend(_iar);
            }
            catch (Exception _e)
            {
                MHDebug.LogError("UDP字节数组发送异常：" + _e.ToString());
            }
        }
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public void closeConnect()
    {
        this.mReceiveBytesQueue.Clear();

        // Closing the receive client makes the pending receive complete with an exception, which
        // ends the receive chain.
        this.mReceiveClient.Close();

        this.mSendClient.Close();
    }

    /// <summary>
    /// 释放所有资源
    /// </summary>
    public void releaseRes()
    {
        // The clients are not closed here, so closeConnect must be called before this.
        this.mReceiveClient = null;

        this.mSendClient = null;

        this.mReceiveIPEnd = null;

        this.mSendIPEnd = null;

        this.mReceiveEvent = null;

        this.mReceiveBytesQueue.Clear();

        this.mReceiveBytesQueue = null;
    }
}
