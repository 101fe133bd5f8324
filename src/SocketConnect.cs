/*
 * Provides a TCP client or server over one socket, choosing the mode from ConnectType.
 * Asynchronous socket callbacks never invoke the user handlers directly. They only set flags on
 * SocketData or on this class, and they queue unpacked frames. listenerMessage must be called
 * repeatedly by the owner: it turns those flags into callbacks, closes failed connections,
 * reconnects the client, delivers received frames and sends queued data. Every frame on the wire
 * is a 4-byte length produced by MHTool.intToByteArray followed by that many payload bytes.
 * startConnect must run before anything is sent or received.
 */
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System;

/// <summary>  
/// 提供 客户端 服务器端 套接字连接
/// </summary>  
///
public class SocketConnect
{
    //连接断开回调
    private event ServerConnectFailEvent mServerConnectFailEvent;          //服务器端与 客户端之间连接失败 回调（有客户端断开连接）

    private event ServerConnectSuccessEvent mServerConnectSuccessEvent;    //服务器端与 客户端之间连接成功 回调（有客户端连接成功）

    private event ServerReceiveFailEvent mServerReceiveFailEvent;          //服务器端接受客户端数据失败 回调

    private event ServerSendFailEvent mServerSendFailEvent;                //服务器端给客户端发送数据失败 回调

    private event ServerSendSuccessEvent mServerSendSuccessEvent;          //服务器端给客户端发送数据成功 回调

    private event ClientConnectSuccessEvent mClientConnectSuccessEvent;    //客户端与 服务器端之间连接成功 回调（连接成功）

    private event ClientConnectFailEvent mClientConnectFailEvent;          //客户端与 服务器端之间连接失败 回调（连接失败）

    private event ClientReceiveFailEvent mClientReceiveFailEvent;          //客户端接受服务器端数据失败 回调

    private event ClientSendFailEvent mClientSendFailEvent;                //客户端给服务器端发送数据失败 回调

    private event ClientSendSuccessEvent mClientSendSuccessEvent;          //客户端给服务器端发送数据成功 回调

    /// <summary>
    /// mReceiveEvent is invoked from receiveBytes once per unpacked frame, with the 4-byte length
    /// header already stripped. Like every other event here, it runs on the thread that calls
    /// listenerMessage.
    /// </summary>
    private event ReceiveEvent mReceiveEvent;                              //接受数据的回调 回调 （前面的回调都是给服务器端还是客户端用的，字节数组数据的回调前面已经区分过了，所以这里那个回调就不区分了）

    //服务器端与 客户端之间连接失败 回调（有客户端断开连接）
    public delegate void ServerConnectFailEvent(Socket _serverSocket);

    //服务器端与 客户端之间连接成功 回调（有客户端连接成功）
    public delegate void ServerConnectSuccessEvent(Socket _serverSocket, Socket _clientSocket);

    //服务器端接受客户端数据失败 回调
    public delegate void ServerReceiveFailEvent(Socket _serverSocket, SocketData _clientSocketData);

    //服务器端给客户端发送数据失败 回调
    public delegate void ServerSendFailEvent(Socket _serverSocket, SocketData _clientSocketData);

    //服务器端给客户端发送数据成功 回调
    public delegate void ServerSendSuccessEvent(Socket _serverSocket, SocketData _clientSocketData);

    //客户端与 服务器端之间连接成功 回调（连接成功）
    public delegate void ClientConnectSuccessEvent(Socket _clientSocket);

    //客户端与 服务器端之间连接失败 回调（连接失败）
    public delegate void ClientConnectFailEvent(Socket _clientSocket);

    //客户端接受服务器端数据失败 回调
    public delegate void ClientReceiveFailEvent(SocketData _clientSocketData);

    //客户端给服务器端发送数据失败 回调
    public delegate void ClientSendFailEvent(SocketData _clientSocketData);

    //客户端给服务器端发送数据成功 回调
    public delegate void ClientSendSuccessEvent(SocketData _clientSocketData);

    //接受数据的回调 回调 （前面的回调都是给服务器端还是客户端用的，字节数组数据的回调前面已经区分过了，所以这里那个回调就不区分了）
    public delegate void ReceiveEvent(Socket _serverSocket, SocketData _clientSocketData, byte[] _receiveBytes);

    //服务器端与 客户端之间连接失败
    private bool mIfServerConnectFailEvent = false;

    //客户端与 服务器端之间连接失败  （断线重连）
    private bool mIfClientConnectFailEvent = false;

    //保存客户端信息
    private ConcurrentDictionary<string, SocketData> mClientSocketDataDic;

    //保存需要发送的字节数组
    private Queue<byte[]> mSendBytesQueue;

    //连接类型
    private ConnectType mConnectType;

    //连接类型
    public enum ConnectType
    {
        /// <summary>
        /// In CLIENT mode mIPEndPoint is the remote server address. In SERVER mode it is the local
        /// address the listening socket binds to.
        /// </summary>
        CLIENT,               //客户端
        SERVER                //服务器端
    }

    //连接 socket
    private Socket mSocket;

    //IP端口
    private IPEndPoint mIPEndPoint;

    //是否自动重连
    private bool mIfAutoReLink;

    /// <summary>
    /// socket 连接类
    /// </summary>
    public SocketConnect(string _ip, int _port, ReceiveEvent _receiveEvent, ConnectType _ConnectType, bool _ifAutoReLink = true)
    {
        //初始化
        this.mIPEndPoint = new IPEndPoint(IPAddress.Parse(_ip), _port);

        // IPAddress.Parse above throws on a malformed address string, so a bad IP fails in the
        // constructor rather than at connect time.
        this.mReceiveEvent = _receiveEvent;

        this.mConnectType = _ConnectType;

        // Keyed by the text of each connection's RemoteEndPoint. In SERVER mode it holds one entry
        // per accepted client; in CLIENT mode its entry wraps mSocket itself.
        this.mClientSocketDataDic = new ConcurrentDictionary<string, SocketData>();

        // This is a plain Queue. sendBytes fills it, sendAllBytes empties it inside
        // listenerMessage, and closeConnect clears it.
        this.mSendBytesQueue = new Queue<byte[]>();

        // Controls two behaviours: re-arming accept after a failed EndAccept in SERVER mode, and
        // calling startConnect again from listenerMessage after a client failure.
        this.mIfAutoReLink = _ifAutoReLink;
    }

    /// <summary>
    /// 添加 服务器创建客户端连接成功 回调
    /// </summary>
    public void addServerConnectSuccessEvent(ServerConnectSuccessEvent _serverConnectSuccessEvent)
    {
        // Plain assignment replaces any handler passed earlier instead of combining them. The same
        // holds for every add method below, so only the last handler given for each event is
        // called.
        this.mServerConnectSuccessEvent = _serverConnectSuccessEvent;
    }

    /// <summary>
    /// 添加 服务器创建客户端连接失败 回调
    /// </summary>
    public void addServerConnectFailEvent(ServerConnectFailEvent _serverConnectFailEvent)
    {
        this.mServerConnectFailEvent = _serverConnectFailEvent;
    }

    /// <summary>
    /// 添加 服务器接受客户端数据失败 回调
    /// </summary>
    public void addServerReceiveFailEvent(ServerReceiveFailEvent _serverReceiveFailEvent)
    {
        this.mServerReceiveFailEvent = _serverReceiveFailEvent;
    }

    /// <summary>
    /// 添加 服务器发送客户端数据成功 回调
    /// </summary>
    public void addServerSendSuccessEvent(ServerSendSuccessEvent _serverSendSuccessEvent)
    {
        this.mServerSendSuccessEvent = _serverSendSuccessEvent;
    }

    /// <summary>
    /// 添加 服务器发送客户端数据失败 回调
    /// </summary>
    public void addServerSendFailEvent(ServerSendFailEvent _serverSendFailEvent)
    {
        this.mServerSendFailEvent = _serverSendFailEvent;
    }

    /// <summary>
    /// 添加 客户端与服务器端连接成功 回调
    /// </summary>
    public void addClientConnectSuccessEvent(ClientConnectSuccessEvent _clientConnectSuccessEvent)
    {
        this.mClientConnectSuccessEvent = _clientConnectSuccessEvent;
    }

    /// <summary>
    /// 添加 客户端与服务器端连接失败 回调
    /// </summary>
    public void addClientConnectFailEvent(ClientConnectFailEvent _clientConnectFailEvent)
    {
        this.mClientConnectFailEvent = _clientConnectFailEvent;
    }

    /// <summary>
    /// 添加 客户端接受数据失败 回调
    /// </summary>
    public void addClientReceiveFailEvent(ClientReceiveFailEvent _clientReceiveFailEvent)
    {
        this.mClientReceiveFailEvent = _clientReceiveFailEvent;
    }

    /// <summary>
    /// 添加 客户端发送数据成功 回调
    /// </summary>
    public void addClientSendSuccessEvent(ClientSendSuccessEvent _clientSendSuccessEvent)
    {
        this.mClientSendSuccessEvent = _clientSendSuccessEvent;
    }

    /// <summary>
    /// 添加 客户端发送数据失败 回调
    /// </summary>
    public void addClientSendFailEvent(ClientSendFailEvent _clientSendFailEvent)
    {
        this.mClientSendFailEvent = _clientSendFailEvent;
    }

    /// <summary>
    /// 开始连接
    /// </summary>
    public void startConnect()
    {
        //开启套接字
        this.mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        // A fresh socket is created on every call. That is why the reconnect path in
        // listenerMessage can call this again after closeConnect has closed the previous socket.
        if (this.mConnectType == ConnectType.CLIENT)
        {
            //客户端开始连接
            this.beginConnect();

            MHDebug.LogError("Socekt服务器开始连接");
        }
        else if (this.mConnectType == ConnectType.SERVER)
        {
            //绑定 端口 并且 然后监听客户端的连接
            this.mSocket.Bind(this.mIPEndPoint);

            //允许多少个客户端进行连接
            this.mSocket.Listen(100);

            // The 100 passed to Listen is the backlog of connections waiting to be accepted. It
            // does not cap the number of clients already accepted, and the dictionary has no size
            // limit.
            MHDebug.LogError("Socekt服务器开始监听");

            //开始监听客户端进行连接
            this.beginAccept();
        }
    }

    /// <summary>
    /// 服务器开始接受客户端连接
    /// </summary>
    private void beginAccept()
    {
        try
        {
            // The listening socket is passed as state so acceptCallBack can end the accept on it.
            // Only one accept is pending at a time, because the next one is armed at the end of
            // acceptCallBack.
            this.mSocket.BeginAccept(new AsyncCallback(this.acceptCallBack), this.mSocket);
        }
        catch (Exception _e)
        {
            MHDebug.LogError("Socekt服务器开始建立连接异常：" + _e.ToString());

            // A synchronous failure arms no further accept, so no more clients are accepted. The
            // flag is reported through mServerConnectFailEvent on the next listenerMessage.
            this.mIfServerConnectFailEvent = true;
        }
    }

    /// <summary>
    /// 服务器连接的回调
    /// </summary>
    private void acceptCallBack(IAsyncResult _iar)
    {
        Socket _serverSocket = (Socket)_iar.AsyncState;

        Socket _clientSocket = null;

        try
        {
            _clientSocket = _serverSocket.EndAccept(_iar);
        }
        catch (Exception _e)
        {
            MHDebug.LogError("Socekt服务器连接回调异常：" + _e.ToString());

            this.mIfServerConnectFailEvent = true;

            // Without auto relink the accept chain stops here. With it, a closed listening socket
            // makes BeginAccept throw, which is caught in beginAccept and only raises the flag
            // again, so the retry does not loop.
            if (this.mIfAutoReLink)
            {
                this.beginAccept();
            }

            return;
        }

        //实例化 客户端数据类
        SocketData _clientSocketData = new SocketData();

        //保存服务器端连接相关的回调事件
        _clientSocketData.ifServerConnectSuccessEvent = true;

        //保存客户端的 socket
        _clientSocketData.currentSocket = _clientSocket;

        //设置  客户端数据类 现在状态为已经连接
        _clientSocketData.ifConnect = true;

        //开始接受数据
        this.beginReceive(_clientSocketData);

        //缓存 客户端 连接
        this.addClientSocket(_clientSocketData);

        //开始监听新的客户端连接
        this.beginAccept();
    }

    /// <summary>
    /// 客户端开始连接
    /// </summary>
    private void beginConnect()
    {
        try
        {
            // mSocket is passed as state, and connectCallBack treats it as the connected socket.
            this.mSocket.BeginConnect(this.mIPEndPoint, new AsyncCallback(this.connectCallBack), this.mSocket);
        }
        catch (Exception _e)
        {
            MHDebug.LogError("Socekt客户端开始建立连接异常：" + _e.ToString());

            // listenerMessage turns this flag into the fail callback, closeConnect and, with auto
            // relink, a new startConnect.
            this.mIfClientConnectFailEvent = true;
        }
    }

    /// <summary>
    /// 客户端连接的回调
    /// </summary>
    private void connectCallBack(IAsyncResult _iar)
    {
        Socket _serverSocket = (Socket)_iar.AsyncState;

        try
        {
            _serverSocket.EndConnect(_iar);
        }
        catch (Exception _e)
        {
            MHDebug.LogError("Socekt客户端连接回调异常：" + _e.ToString());

            // No retry is made here. The reconnect happens on the next listenerMessage, which
            // closes everything and calls startConnect if auto relink is on.
            this.mIfClientConnectFailEvent = true;

            return;
        }

        //实例化 客户端数据类
        SocketData _clientSocketData = new SocketData();

        //保存客户端连接相关的回调事件
        _clientSocketData.ifClientConnectSuccessEvent = true;

        //保存客户端的 socket
        _clientSocketData.currentSocket = _serverSocket;

        //设置  客户端数据类 现在状态为已经连接
        _clientSocketData.ifConnect = true;

        //开始接受数据
        this.beginReceive(_clientSocketData);

        //缓存 客户端 连接
        this.addClientSocket(_clientSocketData);
    }

    /// <summary>
    /// 开始接受数据
    /// </summary>
    private void beginReceive(SocketData _socketData)
    {
        try
        {
            // Each read fills the SocketData's own buffer from offset 0, up to
            // SocketData.mMAX_RECEIVE_BYTES_SIZE bytes. Passing the SocketData as state is how
            // receiveCallBack knows which connection the bytes belong to.
            _socketData.currentSocket.BeginReceive(_socketData.receiveBytes, 0, SocketData.mMAX_RECEIVE_BYTES_SIZE, SocketFlags.None, new AsyncCallback(this.receiveCallBack), _socketData);
        }
        catch (Exception _e)
        {
            if (this.mConnectType == ConnectType.CLIENT)
            {
                // Only a flag is set here. The connection is closed later by listenerMessage when
                // it sees the flag.
                _socketData.ifClientReceiveFailEvent = true;

                MHDebug.LogError("Socekt客户端开始接受数据异常：" + _e.ToString());
            }
            else if (this.mConnectType == ConnectType.SERVER)
            {
                _socketData.ifServerReceiveFailEvent = true;

                MHDebug.LogError("Socekt服务器开始接受数据异常：" + _e.ToString());
            }
        }
    }

    /// <summary>
    /// 接受数据的回调
    /// </summary>
    private void receiveCallBack(IAsyncResult _iar)
    {
        //获取当前的客户端数据类
        SocketData _clientSocketData = (SocketData)_iar.AsyncState;

        //实际接受的数据量
        int _receiveNum = 0;

        //错误捕获
        try
        {
            //实际接受的数据量
            _receiveNum = _clientSocketData.currentSocket.EndReceive(_iar);
        }
        catch (Exception _e)
        {
            if (this.mConnectType == ConnectType.CLIENT)
            {
                _clientSocketData.ifClientReceiveFailEvent = true;

                MHDebug.LogError("Socekt客户端接受数据回调异常：" + _e.ToString());

                // After a failed EndReceive no new receive is armed. The connection stays idle
                // until listenerMessage closes it.
                return;
            }
            else if (this.mConnectType == ConnectType.SERVER)
            {
                _clientSocketData.ifServerReceiveFailEvent = true;

                MHDebug.LogError("Socekt服务器接受数据回调异常：" + _e.ToString());

                return;
            }
        }

        //错误捕获
        try
        {
            // Leftover bytes from earlier reads are kept as hex text in receiveBuilder, and the
            // new bytes are appended as hex. For example, 2 leftover bytes plus 3 new bytes decode
            // below into a 5-byte buffer.
            if (_receiveNum > 0)
            {
                //添加到 待处理的数据 队列中
                _clientSocketData.receiveBuilder.Append(MHTool.byteArrayToHexString(_clientSocketData.receiveBytes, 0, _receiveNum));

                // receiveBuilder now holds every byte not yet unpacked. unpacking rewrites it with
                // whatever remains after the complete frames are taken out.
                byte[] _totalBuffer = MHTool.hexStringToByteArray(_clientSocketData.receiveBuilder.ToString());

                // Parsing starts at offset 0 with the whole buffer counted as remaining.
                int _passLength = 0;

                int _remainLength = _totalBuffer.Length;

                //开始解包
                this.unpacking(_totalBuffer, _clientSocketData, _passLength, _remainLength);
            }
        }
        catch (Exception _e)
        {
            if (this.mConnectType == ConnectType.CLIENT)
            {
                // A processing failure only raises the flag. Control still reaches the re-arm
                // below when bytes were read, and listenerMessage closes the connection on its
                // next call.
                _clientSocketData.ifClientReceiveFailEvent = true;

                MHDebug.LogError("Socekt客户端接受数据处理异常：" + _e.ToString());
            }
            else if (this.mConnectType == ConnectType.SERVER)
            {
                _clientSocketData.ifServerReceiveFailEvent = true;

                MHDebug.LogError("Socekt服务器接受数据处理异常：" + _e.ToString());
            }
        }

        //继续接受后面的数据（收到0字节是对方关闭了连接，按接受失败处理）
        if (_receiveNum > 0)
        {
            // A read of 0 bytes is the peer closing the connection. It is treated as a receive
            // failure and is not re-armed.
            this.beginReceive(_clientSocketData);
        }
        else if (this.mConnectType == ConnectType.CLIENT)
        {
            _clientSocketData.ifClientReceiveFailEvent = true;
        }
        else if (this.mConnectType == ConnectType.SERVER)
        {
            _clientSocketData.ifServerReceiveFailEvent = true;
        }
    }

    /// <summary>
    /// 解包接收到的数据
    /// </summary>
    protected virtual void unpacking(byte[] _totalBuffer, SocketData _socketData, int _passLength, int _remainLength)
    {
        // Each call takes at most one frame, then recurses for the next one. More than 4 bytes
        // must remain, so a lone 4-byte header with no payload yet is kept as leftover.
        if (_remainLength > 4)                                     //说明里面数据够用
        {
            //先获取数据长度
            byte[] _lengthBytes = new byte[4];

            // The 4 bytes at _passLength are the frame header. MHTool.byteArrayToInt decodes them
            // into the payload length.
            Array.Copy(_totalBuffer, _passLength, _lengthBytes, 0, 4);

            _passLength = _passLength + 4;

            int _socketDataLength = MHTool.byteArrayToInt(_lengthBytes);

            // Both counters are moved past the whole frame before checking that it fits. For
            // example, with a 10-byte buffer and a header value of 3, _passLength becomes 7 and
            // _remainLength becomes 3.
            _passLength = _passLength + _socketDataLength;

            _remainLength = _remainLength - 4 - _socketDataLength;

            // Zero or more means the payload is fully present. Continuing the example, bytes 4 to
            // 6 become a frame and the remaining 3 bytes are handled by the recursive call.
            if (_remainLength >= 0)
            {
                byte[] _socketBytes = new byte[_socketDataLength];

                // The payload starts _socketDataLength bytes before the already advanced
                // _passLength, which is just after its header.
                Array.Copy(_totalBuffer, _passLength - _socketDataLength, _socketBytes, 0, _socketDataLength);

                _socketData.receiveBytesQueue.Enqueue(_socketBytes);

                // The recursion ends once 4 or fewer bytes remain, or when a frame is incomplete.
                this.unpacking(_totalBuffer, _socketData, _passLength, _remainLength);
            }
            else                          //说明里面数据不够用
            {
                // This undoes the advance so both counters point at the start of the incomplete
                // frame. For example, a 6-byte buffer whose header says 5 gives -3, which is
                // restored to 6 with offset 0.
                _remainLength = _remainLength + 4 + _socketDataLength;

                _passLength = _passLength - _socketDataLength - 4;

                // The header and partial payload are saved back as hex, so the next read appends
                // to them and the frame is parsed again once it is complete.
                _socketData.receiveBuilder.Remove(0, _socketData.receiveBuilder.Length);

                _socketData.receiveBuilder.Append(MHTool.byteArrayToHexString(_totalBuffer, _passLength, _remainLength));
            }
        }
        else
        {
            // A short tail, including one that is empty when the buffer ended exactly on a frame
            // boundary, replaces the builder's contents as the leftover.
            _socketData.receiveBuilder.Remove(0, _socketData.receiveBuilder.Length);

            _socketData.receiveBuilder.Append(MHTool.byteArrayToHexString(_totalBuffer, _passLength, _remainLength));
        }
    }

    /// <summary>
    /// 添加 客户端 连接
    /// </summary>
    private void addClientSocket(SocketData _socketData)
    {
        // RemoteEndPoint is the accepted client in SERVER mode and the server in CLIENT mode.
        String _endPoint = _socketData.currentSocket.RemoteEndPoint.ToString();

        if (this.mConnectType == ConnectType.CLIENT)
        {
            MHDebug.LogError("Socekt客户端建立连接成功：" + _endPoint);
        }
        else if (this.mConnectType == ConnectType.SERVER)
        {
            MHDebug.LogError("Socekt服务器建立连接成功：" + _endPoint);
        }

        //更改客户端列表
        if (this.mClientSocketDataDic.ContainsKey(_endPoint))
        {
            // A second connection from the same endpoint text replaces the stored SocketData
            // instead of adding a new entry.
            this.mClientSocketDataDic[_endPoint] = _socketData;

            return;
        }

        this.mClientSocketDataDic.TryAdd(_endPoint, _socketData);

    }


    /// <summary>
    /// 监听消息
    /// </summary>
    public void listenerMessage()
    {
        //客户端连接判断
        if (this.mConnectType == ConnectType.CLIENT)
        {
            //连接失败需要重新连接
            if (this.mIfClientConnectFailEvent)
            {
                //标志置为 false
                this.mIfClientConnectFailEvent = false;

                //客户端连接失败 回调
                if (this.mClientConnectFailEvent != null)
                {
                    // The handler gets the failed socket, which closeConnect then closes. A new
                    // socket is created only if startConnect runs.
                    this.mClientConnectFailEvent(this.mSocket);
                }

                //关闭 连接
                closeConnect();

                //需要 重新连接
                if (this.mIfAutoReLink)
                {
                    // Without auto relink the client stays closed until the owner calls
                    // startConnect again.
                    this.startConnect();
                }
            }

            //遍历 所有的客户端
            foreach (string _key in new List<string>(this.mClientSocketDataDic.Keys))
            {
                //当前遍历到的数据类
                SocketData _socketData = this.mClientSocketDataDic[_key];

                // The loop walks a copied key list because closeConnect inside it removes entries
                // from the dictionary. Success and failure flags are cleared before their handler
                // runs, so each event is reported once.
                if (_socketData.ifClientSendSuccessEvent)
                {
                    _socketData.ifClientSendSuccessEvent = false;

                    if (this.mClientSendSuccessEvent != null)
                    {
                        this.mClientSendSuccessEvent(_socketData);
                    }
                }

                if (_socketData.ifClientSendFailEvent)
                {
                    _socketData.ifClientSendFailEvent = false;

                    if (this.mClientSendFailEvent != null)
                    {
                        this.mClientSendFailEvent(_socketData);
                    }
                }

                //连接成功回调
                if (_socketData.ifClientConnectSuccessEvent)
                {
                    _socketData.ifClientConnectSuccessEvent = false;

                    if (this.mClientConnectSuccessEvent != null)
                    {
                        // In CLIENT mode the SocketData wraps mSocket, so passing mSocket hands
                        // the handler the same connected socket.
                        this.mClientConnectSuccessEvent(this.mSocket);
                    }
                }

                //接受失败回调
                if (_socketData.ifClientReceiveFailEvent)
                {
                    _socketData.ifClientReceiveFailEvent = false;

                    if (this.mClientReceiveFailEvent != null)
                    {
                        this.mClientReceiveFailEvent(_socketData);
                    }

                    // The SocketData is still in hand, so frames that were already unpacked are
                    // still delivered by the receiveBytes call that follows.
                    closeConnect(_socketData);                         //接受数据失败的情况下 关闭此次客户端的连接

                    // The flag is checked at the top of listenerMessage, so the
                    // close-and-reconnect runs on the next call, not this one.
                    this.mIfClientConnectFailEvent = true;             //允许 客户端重新连接到服务器端
                }

                //接受数据回调 接受数据
                receiveBytes(_socketData);
            }

            //发送数据
            this.sendAllBytes();
        }
        else if (this.mConnectType == ConnectType.SERVER)
        {
            //连接失败回调
            if (this.mIfServerConnectFailEvent)
            {
                this.mIfServerConnectFailEvent = false;

                if (this.mServerConnectFailEvent != null)
                {
                    // SERVER mode only reports the failure here. Re-arming accept is handled in
                    // acceptCallBack.
                    this.mServerConnectFailEvent(this.mSocket);
                }
            }

            //遍历 所有的客户端
            foreach (string _key in new List<string>(this.mClientSocketDataDic.Keys))
            {
                //当前遍历到的数据类
                SocketData _socketData = this.mClientSocketDataDic[_key];

                if (_socketData.ifServerSendSuccessEvent)
                {
                    _socketData.ifServerSendSuccessEvent = false;

                    if (this.mServerSendSuccessEvent != null)
                    {
                        this.mServerSendSuccessEvent(this.mSocket, _socketData);
                    }
                }

                if (_socketData.ifServerSendFailEvent)
                {
                    _socketData.ifServerSendFailEvent = false;

                    if (this.mServerSendFailEvent != null)
                    {
                        this.mServerSendFailEvent(this.mSocket, _socketData);
                    }
                }

                //连接成功回调
                if (_socketData.ifServerConnectSuccessEvent)
                {
                    _socketData.ifServerConnectSuccessEvent = false;

                    if (this.mServerConnectSuccessEvent != null)
                    {
                        // The second argument is the accepted client socket, not the listening
                        // one.
                        this.mServerConnectSuccessEvent(this.mSocket, _socketData.currentSocket);
                    }
                }

                //接受失败回调                
                if (_socketData.ifServerReceiveFailEvent)
                {
                    _socketData.ifServerReceiveFailEvent = false;

                    if (this.mServerReceiveFailEvent != null)
                    {
                        this.mServerReceiveFailEvent(this.mSocket, _socketData);
                    }

                    // Only this client is removed and closed. The listening socket and the other
                    // clients keep running.
                    closeConnect(_socketData);     //某个客户端关闭连接
                }

                //接受数据回调 接受数据
                receiveBytes(_socketData);
            }

            //发送数据
            this.sendAllBytes();
        }
    }

    //接受数据
    private void receiveBytes(SocketData _socketData)
    {
        // The queue is drained completely, one recursive call per frame, so every frame queued so
        // far is delivered during this listenerMessage.
        if (_socketData.receiveBytesQueue.Count > 0)
        {
            byte[] _bytes;

            _socketData.receiveBytesQueue.TryDequeue(out _bytes);

            if (this.mReceiveEvent != null)
            {
                this.mReceiveEvent(this.mSocket, _socketData, _bytes);
            }

            receiveBytes(_socketData);
        }
    }

    /// <summary>
    /// 发送数据直接插入队列中 在帧循环里面处理
    /// </summary>
    public virtual void sendBytes(byte[] _sendBytes)
    {
        //发送数据
        int _length = _sendBytes.Length;

        //不发送空字节数组
        if (_length == 0)
        {
            return;
        }

        // Builds the wire format that unpacking expects: a 4-byte length from
        // MHTool.intToByteArray, then the payload. A 3-byte payload becomes 7 bytes.
        byte[] _lengthBytes = MHTool.intToByteArray(_length);

        byte[] _totalBytes = new byte[_length + 4];

        _lengthBytes.CopyTo(_totalBytes, 0);

        _sendBytes.CopyTo(_totalBytes, 4);

        // Nothing is sent yet. sendAllBytes sends the frame during the next listenerMessage.
        this.mSendBytesQueue.Enqueue(_totalBytes);
    }

    //直接发送队列中的数据
    private void sendAllBytes()
    {
        // Each queued frame is dequeued once and sent to every stored connection: all accepted
        // clients in SERVER mode, the server in CLIENT mode. Frames dequeued while the dictionary
        // is empty go nowhere.
        if (this.mSendBytesQueue.Count > 0)
        {
            //当前需要发送的字节数组
            byte[] _bytes = this.mSendBytesQueue.Dequeue();

            //服务器端需要遍历所有的连接给客户端发送数据
            foreach (string _key in this.mClientSocketDataDic.Keys)
            {
                // Sends for different connections are started one after another without waiting
                // for completion.
                SocketData _socketData = this.mClientSocketDataDic[_key];

                //开始发送数据
                this.beginSend(_socketData, _bytes);
            }

            //发送剩余数据
            this.sendAllBytes();
        }
    }

    /// <summary>
    /// 开始发送数据
    /// </summary>
    private void beginSend(SocketData _socketData, byte[] _sendBytes)
    {
        try
        {
            // Connections marked closed by closeConnect are skipped silently, with no success or
            // failure flag.
            if (_socketData.ifConnect)
            {
                _socketData.currentSocket.BeginSend(_sendBytes, 0, _sendBytes.Length, SocketFlags.None, new AsyncCallback(sendCallBack), _socketData);
            }
        }
        catch (Exception _e)
        {
            if (this.mConnectType == ConnectType.CLIENT)
            {
                _socketData.ifClientSendFailEvent = true;

                MHDebug.LogError("Socekt客户端开始发送数据异常：" + _e.ToString());
            }
            else if (this.mConnectType == ConnectType.SERVER)
            {
                _socketData.ifServerSendFailEvent = true;

                MHDebug.LogError("Socekt服务器开始发送数据异常：" + _e.ToString());
            }
        }
    }

    /// <summary>
    /// 发送数据的回调
    /// </summary>
    private void sendCallBack(IAsyncResult _iar)
    {
        SocketData _socketData = (SocketData)_iar.AsyncState;

        try
        {
            // Only an exception from EndSend counts as failure. The number of bytes actually sent
            // is not examined.
            _socketData.currentSocket.EndSend(_iar);
        }
        catch (Exception _e)
        {
            if (this.mConnectType == ConnectType.CLIENT)
            {
                _socketData.ifClientSendFailEvent = true;

                MHDebug.LogError("Socekt客户端发送数据回调异常：" + _e.ToString());
            }
            else if (this.mConnectType == ConnectType.SERVER)
            {
                _socketData.ifServerSendFailEvent = true;

                MHDebug.LogError("Socekt服务器发送数据回调异常：" + _e.ToString());
            }

            return;
        }

        if (this.mConnectType == ConnectType.CLIENT)
        {
            // The success flag is reported by listenerMessage, so several sends completing between
            // two calls produce a single callback.
            _socketData.ifClientSendSuccessEvent = true;
        }
        else if (this.mConnectType == ConnectType.SERVER)
        {
            _socketData.ifServerSendSuccessEvent = true;
        }
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public void closeConnect()
    {
        // Enumerating a ConcurrentDictionary while it changes does not throw, and entries are
        // closed before the dictionary is cleared below.
        foreach (KeyValuePair<string, SocketData> _pair in this.mClientSocketDataDic)
        {
            //当前遍历到的数据类
            SocketData _socketData = this.mClientSocketDataDic[_pair.Key];

            closeConnect(_socketData.currentSocket);
        }

        this.mClientSocketDataDic.Clear();

        // Frames queued but not yet sent are dropped along with the connections.
        this.mSendBytesQueue.Clear();

        // Closes the client socket or the listening socket. In CLIENT mode this is the same socket
        // the loop above may already have closed.
        closeConnect(this.mSocket);
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public void closeConnect(SocketData _socketData)
    {
        // RemoteEndPoint is read before the socket is closed because a closed socket can no longer
        // report it, and the key is needed to remove the entry.
        String _endPoint = _socketData.currentSocket.RemoteEndPoint.ToString();

        // Clearing ifConnect makes beginSend skip this connection even if its SocketData is still
        // referenced.
        _socketData.ifConnect = false;

        if (this.mClientSocketDataDic.ContainsKey(_endPoint))
        {
            this.mClientSocketDataDic.TryRemove(_endPoint, out _);
        }

        closeConnect(_socketData.currentSocket);
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public void closeConnect(Socket _socket)
    {
        // Shutdown is called only on a connected socket because it throws on one that is not
        // connected. Close runs in both cases.
        if (_socket.Connected)
        {
            _socket.Shutdown(SocketShutdown.Both);
        }

        _socket.Close();
    }

    /// <summary>
    /// 释放所有资源
    /// </summary>
    public void releaseRes()
    {
        // No socket is closed here. After this, closeConnect and listenerMessage would meet null
        // collections, so closeConnect has to come first.
        this.mIPEndPoint = null;

        this.mReceiveEvent = null;

        //连接断开回调
        this.mServerConnectSuccessEvent = null;

        this.mServerConnectFailEvent = null;

        this.mServerReceiveFailEvent = null;

        this.mServerSendFailEvent = null;

        this.mServerSendSuccessEvent = null;

        this.mClientConnectSuccessEvent = null;

        this.mClientConnectFailEvent = null;

        this.mClientReceiveFailEvent = null;

        this.mClientSendFailEvent = null;

        this.mClientSendSuccessEvent = null;

        // The null checks make a second call to releaseRes do nothing for these collections.
        if (this.mClientSocketDataDic != null)
        {
            this.mClientSocketDataDic.Clear();

            this.mClientSocketDataDic = null;
        }

        if (this.mSendBytesQueue != null)
        {
            this.mSendBytesQueue.Clear();

            this.mSendBytesQueue = null;
        }
    }
}
