/*
 * Each test starts from Sim.restart(), so the scene is fresh and the program has been started
 * again as its host starts it. The tests then set camera positions, angles or views, by direct
 * calls or by Program.runLine messages, and run frames with Program.runFrames. Afterwards they
 * assert on the overall-view camera's transform and Camera component, the mirror RectTransforms
 * and the distance line. Several asserts depend on how many 0.02 s frames have run, so a change to
 * the host's frame time or to the run lengths here moves what they see.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
    static Transform overallCamera()
    {
        // The overall-view camera's transform, which most asserts in this class read.
        return CameraControl.getInstance.mOverallViewCamera.getTransform;
    }

    [Fact]
    public void TheCameraIsPlacedAtOnceThenMovesOverTheFollowingFrames()
    {
        Sim.restart();
        CameraControl.getInstance.setCarCameraPos(new Vector3(1, 2, 3));
        CameraControl.getInstance.setCarCameraRotation(new Vector3(10, 20, 0));
        // The first placement after a restart is expected to land exactly, with no easing toward
        // it.
        Assert.True(overallCamera().position == new Vector3(1, 2, 3));
        Assert.True(overallCamera().eulerAngles == new Vector3(10, 20, 0));

        // The test sleeps 300 ms of real time before giving the second target; only then does it
        // run frames and look for movement.
        Thread.Sleep(300);
        CameraControl.getInstance.setCarCameraPos(new Vector3(11, 2, 3));
        CameraControl.getInstance.setCarCameraRotation(new Vector3(10, 60, 0));
        Program.runFrames(0.1f);
        // 0.1 s is five frames of 0.02 s. x must lie between 1 and 11 and y between 20 and 60,
        // each with a margin, so the camera has started toward the new target but has not reached
        // it.
        Assert.InRange(overallCamera().position.x, 1.1f, 10.9f);
        Assert.InRange(overallCamera().eulerAngles.y, 20.5f, 59.5f);
    }

    [Fact]
    public void ANewAngleIsReachedTheShortWayRound()
    {
        Sim.restart();
        // From 350 to 10 degrees the short way is 20 degrees through 0; the long way passes
        // through 180.
        CameraControl.getInstance.setCarCameraRotation(new Vector3(0, 350, 0));
        Thread.Sleep(300);
        CameraControl.getInstance.setCarCameraRotation(new Vector3(0, 10, 0));
        for (int i = 0; i < 10; i++)
        {
            Program.runFrames(0.02f);
            float y = overallCamera().eulerAngles.y;
            // Each of ten single frames must keep y in 349..360 or 0..11, so one frame that turns
            // the long way fails the test.
            Assert.True(y >= 349 || y <= 11, "angle " + y);
        }
    }

    [Fact]
    public void TheShadowCameraMovesAndTheProjectorStaysAboveTheVehicle()
    {
        Sim.restart();
        CameraControl.getInstance.moveShadowCamera(new Vector3(1, 0, 2));
        // Two moves of (1,0,2) are expected to add up to (2,0,4), so moveShadowCamera moves
        // relative to where the camera is.
        CameraControl.getInstance.moveShadowCamera(new Vector3(1, 0, 2));
        CameraControl.getInstance.setProjectorPos(new Vector3(5, 1, 5));
        Assert.True(CameraControl.getInstance.mVehicleShadowCamera.mCamera.position == new Vector3(2, 0, 4));
        // The projector given (5,1,5) is expected at y 11, ten units above the given point.
        Assert.True(CameraControl.getInstance.mVehicleShadowCamera.mProjector.position == new Vector3(5, 11, 5));
    }

    [Fact]
    public void TheViewsSwitch()
    {
        Sim.restart();
        // The Camera component is fetched once, so the later asserts see the same instance being
        // reconfigured by each view switch.
        Camera camera = overallCamera().GetComponent<Camera>();
        // The project UI is switched on first, so the later check that the overall view hides it
        // has something to hide.
        MainUI.getInstance.setProjectUI(true);
        CameraControl.getInstance.changeToOverallView();
        Assert.True(camera.enabled);
        // No target texture means the camera draws to the screen, with a viewport of full width.
        Assert.Null(camera.targetTexture);
        Assert.Equal(1, camera.rect.width);
        Assert.False(MainUI.getInstance.mProjectUI.getGameObject.activeSelf);
        Assert.True(LineUI.mIsChangeView);

        CameraControl.getInstance.changeToVehicleView();
        // The vehicle view sends the same camera into mProjectRenderTexture instead of to the
        // screen, and clears the flag that the overall view set.
        Assert.Same(CameraControl.getInstance.mOverallViewCamera.mProjectRenderTexture, camera.targetTexture);
        Assert.False(LineUI.mIsChangeView);

        CameraControl.getInstance.changeToThirdCamera();
        Assert.False(camera.enabled);

        CameraControl.getInstance.setMapCamera();
        Assert.False(CameraControl.getInstance.mMapCamera.getGameObject.activeSelf);
    }

    [Fact]
    public void TheMirrorViewsOpenScaleMoveAndClose()
    {
        Sim.restart();
        Sim.loadRobot("DaoCheRuKu");
        MainVehicleUI ui = MainUI.getInstance.mMainVehicleUI;
        Camera left = VehicleContol.getInstance.mMainCar.mVehicleCamera[0];
        // The argument is a side letter and two numbers; for 0.5 the left mirror is expected at a
        // scale of 0.5 / 0.236, about 2.119, checked to 3 decimals.
        Program.runLine("MainVehicleUI setVehicleUI L,0.5,0.5");
        Program.runFrames(0.02f);
        Assert.True(left.gameObject.activeSelf);
        Assert.True(ui.mLeftMirror.gameObject.activeSelf);
        Assert.NotNull(left.targetTexture);
        Assert.Same(left.targetTexture, ui.mLeftImage.GetComponent<RawImage>().texture);
        Assert.Equal(0.5f / 0.236f, ui.mLeftMirror.localScale.x, 3);
        Assert.True(ui.mIsLeftBig);
        Assert.False(ui.mRightMirror.gameObject.activeSelf);

        // Here no extra frame is run: the single frame in runLine must be enough. The right mirror
        // scales by 1 / 0.246, about 4.065.
        Program.runLine("MainVehicleUI setVehicleUI R,1,1");
        Assert.True(VehicleContol.getInstance.mMainCar.mVehicleCamera[1].gameObject.activeSelf);
        Assert.Equal(1 / 0.246f, ui.mRightMirror.localScale.y, 3);

        ui.setVehicleUIHeight(30);
        Assert.Equal(30, ui.mLeftMirror.anchoredPosition.y);
        Assert.Equal(30, ui.mRightMirror.anchoredPosition.y);

        // Zero closes the left side: its camera and mirror go inactive, the big flag clears, its
        // scale goes back to 1, and the right side stays open.
        Program.runLine("MainVehicleUI setVehicleUI L,0,0");
        Assert.False(left.gameObject.activeSelf);
        Assert.False(ui.mLeftMirror.gameObject.activeSelf);
        Assert.False(ui.mIsLeftBig);
        Assert.Equal(1, ui.mLeftMirror.localScale.x);
        Assert.True(ui.mRightMirror.gameObject.activeSelf);

        Program.runLine("MainVehicleUI setVehicleUI L,0.2,0.2");
        // For 0.2 the left mirror's x scale is expected to stay 1, not 0.2 / 0.236.
        Assert.Equal(1, ui.mLeftMirror.localScale.x);
    }

    // Records what a camera's render sees, after the components before it on the camera.
    class RenderProbe : MonoBehaviour
    {
        /// <summary>
        /// GL.invertCulling as it was just before this camera rendered.
        /// </summary>
        public bool mInvertCulling;
        /// <summary>
        /// Element [0,0] of the projection matrix; a negative value means the image is mirrored
        /// left to right.
        /// </summary>
        public float mProjectionX;

        /// <summary>
        /// Unity calls OnPreRender on a camera's components just before that camera renders.
        /// </summary>
        void OnPreRender()
        {
            mInvertCulling = GL.invertCulling;
            mProjectionX = GetComponent<Camera>().projectionMatrix[0, 0];
        }
    }

    [Fact]
    public void AMirrorCameraFlipsItsImageOnlyDuringItsRender()
    {
        Sim.restart();
        Sim.loadRobot("DaoCheRuKu");
        Program.runLine("MainVehicleUI setVehicleUI L,0.5,0.5");
        Camera left = VehicleContol.getInstance.mMainCar.mVehicleCamera[0];
        RenderProbe probe = left.gameObject.AddComponent<RenderProbe>();
        // Two frames of 0.02 s, so that the probe has seen at least one render of the mirror
        // camera.
        Program.runFrames(0.04f);
        Assert.True(probe.mInvertCulling);
        Assert.True(probe.mProjectionX < 0);
        // Outside the mirror camera's render, culling is back to normal and the overall camera's
        // projection is not mirrored, so the flip does not leak to other cameras.
        Assert.False(GL.invertCulling);
        Assert.True(overallCamera().GetComponent<Camera>().projectionMatrix[0, 0] > 0);
    }

    [Fact]
    public void TheDistanceLineShowsItsLengthInOverallViewOnly()
    {
        Sim.restart();
        Sim.loadRobot("DaoCheRuKu");
        LineDis lineDis = MainUI.getInstance.mLineUI.mLineDis;
        CameraControl.getInstance.changeToOverallView();
        // From (0,0,10) to (3,0,14) the length is the square root of 9 + 16, which is 5 m, shown
        // as "500cm". The label sits at the midpoint (1.5,0,12), converted to UI space by
        // GetUIVector2.
        lineDis.drawLineDis(new Vector3(0, 0, 10), new Vector3(3, 0, 14), Color.red);
        Program.runFrames(0.3f);
        Assert.True(lineDis.getGameObject.activeSelf);
        Assert.Equal("500cm", lineDis.mText.text);
        Assert.True(lineDis.mText.color == Color.red);
        Assert.Same(MainUI.getInstance.mMainVehicleUI.getTransform, lineDis.mLine_Dis.parent);
        Vector2 middle = MainUI.getInstance.mLineUI.GetUIVector2(new Vector3(1.5f, 0, 12));
        Assert.True(lineDis.mLine_Dis.anchoredPosition3D == new Vector3(middle.x, middle.y, 0));

        // Two equal points give a length of zero, and the line is expected to hide.
        lineDis.drawLineDis(new Vector3(1, 0, 1), new Vector3(1, 0, 1), Color.red);
        Assert.False(lineDis.getGameObject.activeSelf);

        CameraControl.getInstance.changeToVehicleView();
        // In the vehicle view the same line is expected to stay hidden.
        lineDis.drawLineDis(new Vector3(0, 0, 10), new Vector3(3, 0, 14), Color.red);
        Assert.False(lineDis.getGameObject.activeSelf);
    }
}
