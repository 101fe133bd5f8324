/*
 * The tests send MainScene messages and follow them to ScutServer or to the program's log. The
 * Cube test deletes the local bundle first, so it must be downloaded, saved and shown at a scale
 * of 320.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScutTests
{
    [Fact]
    public void TheTestRequestIsAnsweredByTheGameServer()
    {
        Sim.withServer(() =>
        {
            Sim.restart();
            Program.runLine("MainScene sendToTest");
            // ScutServer answers with "Scut received: " followed by the request text.
            Sim.runUntil(() => Sim.log().Contains("Scut received: Hello Scut Test!"));
        });
    }

    [Fact]
    public void WithTheServerDownTheFailureIsLoggedAndTheFramesGoOn()
    {
        Sim.restart();
        Program.runLine("MainScene sendToTest");
        Sim.runUntil(() => Sim.log().Contains("Scut请求失败：1010"));
        int count = Sim.messages().Count;
        Program.runFrames(0.1f);
        // Platform messages keep arriving after the failure, so the frames go on.
        Assert.True(Sim.messages().Count > count);
    }

    [Fact]
    public void TheCubeBundleIsDownloadedAndShownUnderMainScene()
    {
        File.Delete(MHConstant.mNATIVE_PATH + "Cube.unity3d");
        Sim.withServer(() =>
        {
            Sim.restart();
            Program.runLine("MainScene initData");
            Sim.runUntil(() => MainScene.getInstance.getTransform.Cast<Transform>().Any());
        });
        Transform cube = MainScene.getInstance.getTransform.Cast<Transform>().Single();
        Assert.Equal("Cube", cube.name);
        Assert.True(cube.localScale == new Vector3(320, 320, 320));
        Assert.True(File.Exists(MHConstant.mNATIVE_PATH + "Cube.unity3d"));
    }
}
