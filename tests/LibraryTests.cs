/*
 * The networking, version-file, vehicle-behaviour and way-point classes are tested directly,
 * without Sim.restart. The socket tests open real loopback connections on fixed ports 28090 to
 * 28093, one port per test. They deliver callbacks by calling listenerMessage themselves through
 * pump, which repeats that call every 10 ms until a condition holds. The callbacks set local flags
 * or fill lists, and the asserts read those. The other tests use a temporary file, a behaviour
 * class that counts its calls, and a way-point GameObject that is destroyed at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    // Calls the links' frame work until the condition holds, for five seconds at most.
    static void pump(Func<bool> _done, params SocketConnect[] _links)
    {
        // 500 rounds with a 10 ms sleep make the limit about five seconds. If the condition still
        // fails after that, for example when a frame never arrives, the assert after the loop
        // fails the test.
        for (int i = 0; i < 500 && !_done(); i++)
        {
            Array.ForEach(_links, _link => _link.listenerMessage());
            Thread.Sleep(10);
        }
        Assert.True(_done());
    }

    static byte[] frame(params byte[] _payload)
    {
        // A length head from MHTool.intToByteArray followed by the payload; for example, frame(1,
        // 2) is the 4-byte head plus 2 bytes, 6 bytes in all.
        return MHTool.intToByteArray(_payload.Length).Concat(_payload).ToArray();
    }

    [Fact]
    public void AServerAndAClientConnectExchangeBytesAndClose()
    {
        List<byte[]> serverGot = new List<byte[]>();
        List<byte[]> clientGot = new List<byte[]>();
        bool serverConnected = false;
        bool clientConnected = false;
        bool serverAcceptEnded = false;
        bool serverSawClose = false;
        // The server keeps every received payload in serverGot; the client's callback keeps the
        // payloads the client receives.
        SocketConnect server = new SocketConnect("127.0.0.1", 28090, (_server, _data, _bytes) => serverGot.Add(_bytes), SocketConnect.ConnectType.SERVER);
        SocketConnect client = new SocketConnect("127.0.0.1", 28090, (_server, _data, _bytes) => clientGot.Add(_bytes), SocketConnect.ConnectType.CLIENT, false);
        server.addServerConnectSuccessEvent((_server, _client) => serverConnected = true);
        server.addServerConnectFailEvent(_server => serverAcceptEnded = true);
        server.addServerReceiveFailEvent((_server, _data) => serverSawClose = true);
        client.addClientConnectSuccessEvent(_client => clientConnected = true);
        server.startConnect();
        client.startConnect();
        // Both links must report a connection before anything is sent.
        pump(() => serverConnected && clientConnected, server, client);

        client.sendBytes(new byte[] { 1, 2, 3 });
        pump(() => serverGot.Count == 1, server, client);
        Assert.Equal(new byte[] { 1, 2, 3 }, serverGot[0]);
        server.sendBytes(new byte[] { 4, 5 });
        pump(() => clientGot.Count == 1, server, client);
        Assert.Equal(new byte[] { 4, 5 }, clientGot[0]);

        client.closeConnect();
        // The client closing its end is expected to reach the server as a receive-fail event.
        pump(() => serverSawClose, server);
        server.closeConnect();
        pump(() => serverAcceptEnded, server);
        Thread.Sleep(1000);
        // After the server closes and its accept ends, a new TcpClient on the port must be
        // refused, so the listening socket has been released.
        Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 28090));
    }

    [Fact]
    public void FramesArriveWholeWhenMergedOrSplitAndAResetOrANegativeLengthIsAReceiveFailure()
    {
        List<byte[]> got = new List<byte[]>();
        bool receiveFailed = false;
        SocketConnect server = new SocketConnect("127.0.0.1", 28091, (_server, _data, _bytes) => got.Add(_bytes), SocketConnect.ConnectType.SERVER, false);
        server.addServerReceiveFailEvent((_server, _data) => receiveFailed = true);
        server.startConnect();
        TcpClient peer = new TcpClient("127.0.0.1", 28091);

        // Two frames sent in a single write must come out as two payloads, in order.
        peer.GetStream().Write(frame(1, 2).Concat(frame(3)).ToArray());
        pump(() => got.Count == 2, server);
        Assert.Equal(new byte[] { 1, 2 }, got[0]);
        Assert.Equal(new byte[] { 3 }, got[1]);

        byte[] split = frame(4, 5, 6, 7);
        // The 8-byte frame(4,5,6,7) is cut after 6 bytes. That is the whole head but only 2 of the
        // 4 payload bytes, so nothing may be delivered yet.
        peer.GetStream().Write(split, 0, 6);
        Thread.Sleep(200);
        server.listenerMessage();
        Assert.Equal(2, got.Count);
        peer.GetStream().Write(split, 6, 2);
        pump(() => got.Count == 3, server);
        Assert.Equal(new byte[] { 4, 5, 6, 7 }, got[2]);

        // Linger on with a zero timeout makes Close reset the TCP connection instead of closing it
        // normally.
        peer.Client.LingerState = new LingerOption(true, 0);
        peer.Client.Close();
        pump(() => receiveFailed, server);

        receiveFailed = false;
        TcpClient corrupt = new TcpClient("127.0.0.1", 28091);
        // A head of four 255 bytes reads as -1 as a signed 32-bit integer in either byte order. A
        // negative length must count as a receive failure. This also shows the server still
        // accepts a new peer after the reset.
        corrupt.GetStream().Write(new byte[] { 255, 255, 255, 255, 1 });
        pump(() => receiveFailed, server);
        server.closeConnect();
    }

    [Fact]
    public void AClientRelinksWhenTheServerClosesAndAFailedSendIsNoSuccess()
    {
        // A plain TcpListener acts as the far side, so the test can close and accept links itself.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 28092);
        listener.Start();
        Socket linked = null;
        bool sendFailed = false;
        bool sendSucceeded = false;
        SocketConnect client = new SocketConnect("127.0.0.1", 28092, (_server, _data, _bytes) => { }, SocketConnect.ConnectType.CLIENT);
        client.addClientConnectSuccessEvent(_client => linked = _client);
        client.addClientSendFailEvent(_data => sendFailed = true);
        client.addClientSendSuccessEvent(_data => sendSucceeded = true);
        client.startConnect();
        pump(() => linked != null, client);
        Socket accepted = listener.AcceptSocket();

        // Shutting down sending on the client's own socket makes the next send fail. sendBytes
        // must then raise the fail event, not the success event.
        linked.Shutdown(SocketShutdown.Send);
        client.sendBytes(new byte[] { 1 });
        pump(() => sendFailed, client);
        Assert.False(sendSucceeded);

        linked = null;
        accepted.Close();
        // When the accepted side is closed, the client is expected to connect again, and the
        // connect-success event sets linked again. The listener then accepts that second link.
        pump(() => linked != null, client);
        listener.AcceptSocket().Close();
        client.closeConnect();
        listener.Stop();
    }

    [Fact]
    public void UdpBytesArriveAndAnEmptyArrayIsNotSent()
    {
        List<byte[]> got = new List<byte[]>();
        // The local and remote endpoints are the same, so the link sends datagrams to itself.
        UDPConnect udp = new UDPConnect("127.0.0.1", 28093, "127.0.0.1", 28093, got.Add);
        udp.startConnect();
        udp.sendBytes(new byte[0]);
        udp.sendBytes(new byte[] { 7, 8 });
        Thread.Sleep(300);
        udp.listenerMessage();
        // The empty array must produce no datagram; after the wait, one listenerMessage call hands
        // over only {7, 8}.
        Assert.Equal(new[] { new byte[] { 7, 8 } }, got);
        udp.closeConnect();
        Thread.Sleep(100);
    }

    [Fact]
    public void TheVersionFileKeepsTheOSSVersionAndItsHistory()
    {
        string path = Path.GetTempFileName();
        // The file is written from creat("1") followed by writeJson with "2" and "2". OSS is
        // expected as [2] and History as [1, 2], and getJson returns the file text unchanged.
        File.WriteAllText(path, VersionController.writeJson(VersionController.creat("1"), "2", "2"));
        Assert.Equal(new[] { 2 }, VersionController.returnVersion(path, "OSS"));
        Assert.Equal(new[] { 1, 2 }, VersionController.returnVersion(path, "History"));
        Assert.Equal(File.ReadAllText(path), VersionController.getJson(path));
        File.Delete(path);

        // Once the file is deleted, every reader is expected to return an empty result instead of
        // throwing.
        Assert.Empty(VersionController.returnVersion(path, "OSS"));
        Assert.Empty(VersionController.returnHashtable(path));
        Assert.Equal("", VersionController.getJson(path));
    }

    public class CountingBehavior : VehicleBehaviorBase
    {
        /// <summary>
        /// Static, so the test can read it without reaching the behaviour instance that the vehicle
        /// creates.
        /// </summary>
        public static int mActions;

        public override void start(Vehicle _vehicle, EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode)
        {
        }

        public override void action()
        {
            mActions++;
        }

        public override void releaseRes()
        {
        }
    }

    [Fact]
    public void AVehicleRunsTheBehavioursOfItsNodeUntilReleased()
    {
        // The node lists three behaviours: this class by assembly-qualified name, "-1", and
        // "VehicleAIBehavior". Only the first one touches the counter.
        string json = "{\"Type\":1,\"VehicleBehavior\":[{\"ClassName\":\"" + typeof(CountingBehavior).AssemblyQualifiedName + "\"},{\"ClassName\":\"-1\"},{\"ClassName\":\"VehicleAIBehavior\"}]}";
        Vehicle vehicle = VehicleFactory.createVehicle(null, new EnviromentInfo.VehicleNode(MHTool.jsonDecode(json) as Hashtable));
        CountingBehavior.mActions = 0;
        vehicle.update();
        // One update is expected to call action on the counting behaviour exactly once.
        Assert.Equal(1, CountingBehavior.mActions);
        vehicle.releaseRes();
        vehicle.update();
        // After releaseRes, update no longer reaches the behaviour, so the count stays at 1.
        Assert.Equal(1, CountingBehavior.mActions);
    }

    [Fact]
    public void WayPointsAreAddedAheadRenumberedAndRemoved()
    {
        VehicleWayPointControl control = new GameObject("WayPoints").AddComponent<VehicleWayPointControl>();
        VehicleWayPoint first = control.createWayPoint(Vector3.zero, Quaternion.Euler(0, 90, 0));
        VehicleWayPoint second = first.createNext();
        VehicleWayPoint third = second.createNext();
        // The first point sits at the origin, turned 90 degrees about y to face +x. Two createNext
        // calls put the third point at (20,0,0), 10 units ahead each time.
        Assert.True(third.getTransform.position == new Vector3(20, 0, 0));
        // Points are named from 0, so the third point is Point_2.
        Assert.Equal("Point_2", third.name);
        Assert.True(third.checkIfLast());
        Assert.False(second.checkIfLast());

        UnityEngine.Object.DestroyImmediate(second.getGameObject);
        // The middle point is destroyed; checkWayPoints is expected to drop it from the list and
        // renumber the third point as Point_1.
        control.checkWayPoints();
        Assert.Equal(new[] { first, third }, control.vehicleWayPointList);
        Assert.Equal("Point_1", third.name);
        Assert.True(third.checkIfLast());

        control.removeWayPoint();
        // Unity's == treats a destroyed object as null, so this shows that removeWayPoint
        // destroyed the last point.
        Assert.True(third == null);
        Assert.Single(control.vehicleWayPointList);
        UnityEngine.Object.DestroyImmediate(control.getGameObject);
    }
}
