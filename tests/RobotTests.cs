/*
 * The tests run the host's whole start and robot-load path, then read the scene, the markers in
 * RobotTrainerControl.mBianHao, the program's log and the messages sent to the platform port, all
 * through Sim. Without Sim.withServer the bundles are expected to come from the local folder,
 * marked "LOCAL*" in the log; with it, they come from OSS through ScutServer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RobotTests
{
    [Fact]
    public void StartSwitchesToRobotTestAndTellsThePlatformEachFrameUntilARobotLoads()
    {
        Sim.restart();
        Assert.Equal("RobotTest", SceneManager.GetActiveScene().name);
        Program.runFrames(0.1f);
        // 0.1 s is five frames, and at least four setInitUnityCompleted messages are expected,
        // about one each frame while no robot is loaded.
        Assert.True(Sim.messages().Count(_event => _event == "setInitUnityCompleted") >= 4);

        Sim.loadRobot("DaoCheRuKu");
        int count = Sim.messages().Count(_event => _event == "setInitUnityCompleted");
        Program.runFrames(0.1f);
        // Once a robot has loaded, further frames send no more of these messages.
        Assert.Equal(count, Sim.messages().Count(_event => _event == "setInitUnityCompleted"));
    }

    [Fact]
    public void LoadsARobotsVehicleAndGroundFromTheLocalFolderAndReleasesThem()
    {
        Sim.restart();
        Sim.loadRobot("DaoCheRuKu");

        Assert.Equal("Car", VehicleContol.getInstance.mMainCar.name);
        Assert.Equal(VehicleContol.getInstance.getTransform, VehicleContol.getInstance.mMainCar.getTransform.parent);
        Assert.NotNull(GameObject.Find("DaoCheRuKu").GetComponent<DLFixShader>());
        Assert.Equal(EnvironmentControl.getInstance.getTransform, GameObject.Find("DaoCheRuKu").transform.parent);
        // The car and the scene together are expected to give exactly these three marker keys.
        Assert.Equal(new[] { "1-1", "2-1", "2-2" }, RobotTrainerControl.getInstance.mBianHao.Keys.OrderBy(_key => _key));
        Assert.NotNull(ProjectConstant.mEnvironmentDingPeng);
        Assert.Null(GameObject.Find("Mask"));
        Assert.Contains("LOCAL*VEHICLE", Sim.log());
        Assert.Contains("LOCAL*Environment", Sim.log());
        Assert.Contains("场景编号数量：2车辆标识编号数量：1", Sim.log());
        Assert.Contains("unityLoadEnvironmentCompleted", Sim.messages());

        EnvironmentControl.getInstance.releaseRes();
        Assert.Null(GameObject.Find("Car"));
        Assert.Null(GameObject.Find("DaoCheRuKu"));
        // releaseRes removes the car and the scene and empties the environment's marker list.
        Assert.Empty(EnvironmentControl.getInstance.mEnvironmentBianHao);
    }

    [Fact]
    public void WithTheServerTheBundlesComeFromOSS()
    {
        Sim.withServer(() =>
        {
            Sim.restart();
            // The lowercase name is expected to load the same robot; ScutServer serves the bucket
            // folder and the streaming assets.
            Sim.loadRobot("daocheruku");
        });
        Assert.Contains("OSS*VEHICLE", Sim.log());
        Assert.Contains("OSS*Environment", Sim.log());
        Assert.DoesNotContain("LOCAL*", Sim.log());
    }

    [Theory]
    [InlineData("")]
    [InlineData("NoSuchRobot")]
    [InlineData("CeFangTingChe")]
    public void AFailedLoadTellsThePlatform(string _robot)
    {
        Sim.restart();
        Program.runLine("Environment loadRobotObj " + _robot);
        // An empty name, an unknown name and CeFangTingChe must each end in
        // unityFirstLoadEnvironmentFail, with no markers loaded.
        Sim.runUntil(() => Sim.messages().Contains("unityFirstLoadEnvironmentFail"));
        Assert.Empty(RobotTrainerControl.getInstance.mBianHao);
    }

    [Fact]
    public void TheSameRobotAgainIsARepeat()
    {
        Sim.restart();
        Sim.loadRobot("DaoCheRuKu");
        MainVehicle car = VehicleContol.getInstance.mMainCar;
        // An extra child named "2-1" is added to the car before car.start(); the key list asserted
        // below shows that no duplicate key appears.
        new GameObject("2-1").transform.SetParent(car.getTransform);
        car.start();
        // The same name in capitals is treated as a repeat: the log records it in lowercase, and
        // only one car and one scene remain.
        Sim.loadRobot("DAOCHERUKU");
        Assert.Equal(new[] { "1-1", "2-1", "2-2" }, RobotTrainerControl.getInstance.mBianHao.Keys.OrderBy(_key => _key));
        Assert.Contains("重复加载车辆：car", Sim.log());
        Assert.Contains("重复加载场景：daocheruku", Sim.log());
        Assert.Single(VehicleContol.getInstance.getGameObject.GetComponentsInChildren<MainVehicle>(true));
        Assert.Single(EnvironmentControl.getInstance.getGameObject.GetComponentsInChildren<DLFixShader>(true));
    }
}
