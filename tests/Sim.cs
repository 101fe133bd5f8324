using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program as its host does, reads its log and listens where the platform would.
static class Sim
{
    static StringWriter mLog = new StringWriter();
    /// <summary>
    /// The program may log from other threads; the synchronized writer locks on itself, so
    /// lock(mOut) keeps a read or clear from splitting a write.
    /// </summary>
    static TextWriter mOut = TextWriter.Synchronized(mLog);
    static List<string> mEvents = new List<string>();
    /// <summary>
    /// Bound to the platform's address and port so the program's events arrive here.
    /// </summary>
    static UdpClient mPlatform = new UdpClient(new IPEndPoint(IPAddress.Parse(MHConstant.mPLATFORM_IP), MHConstant.mPLATFORM_PORT));

    static Sim()
    {
        Console.SetOut(mOut);
    }

    // The scene is cleared and the program started again, as its host starts it.
    public static void restart()
    {
        // Every root is destroyed so nothing from an earlier test remains.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            UnityEngine.Object.DestroyImmediate(root);
        }
        Program.start();
        // Events sent during start are drained before clearing, so they are not counted.
        messages();
        mEvents.Clear();
        lock (mOut)
        {
            mLog.GetStringBuilder().Clear();
        }
    }

    // What the program logged since the restart.
    public static string log()
    {
        lock (mOut)
        {
            return mLog.ToString();
        }
    }

    // The events the program sent to the platform since the restart.
    public static List<string> messages()
    {
        // Gives datagrams already sent time to arrive.
        Thread.Sleep(50);
        IPEndPoint from = null;
        while (mPlatform.Available > 0)
        {
            mEvents.Add(Encoding.UTF8.GetString(mPlatform.Receive(ref from)));
        }
        return new List<string>(mEvents);
    }

    // Runs frames until the condition holds, for five seconds at most.
    public static void runUntil(Func<bool> _done)
    {
        // 50 runs of 0.1 s give five seconds of frames.
        for (int i = 0; i < 50 && !_done(); i++)
        {
            Program.runFrames(0.1f);
        }
        Assert.True(_done());
    }

    public static void loadRobot(string _name)
    {
        Program.runLine("Environment loadRobotObj " + _name);
        runUntil(() => RobotTrainerControl.getInstance.mBianHao.Count > 0);
        // One more frame after the markers appear, before the test goes on.
        Program.runFrames(0.02f);
    }

    // Runs the steps with the server stand-in up.
    public static void withServer(Action _steps)
    {
        // The bucket is searched before the streaming assets.
        ScutServer server = new ScutServer(new[] { Path.Combine(AppContext.BaseDirectory, "bucket"), Application.streamingAssetsPath });
        try
        {
            _steps();
        }
        finally
        {
            server.stop();
        }
    }
}
