/*
 * Awake records the instance that other singletons hang their children on. Start builds the
 * cameras and starts the environment, vehicles, lines and UI, and Update and FixedUpdate pass each
 * frame on to the camera, environment and UI controllers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RobotTest 场景的入口：创建并启动各控制器
/// </summary>
public class RobotTrainerControl : MHGameObject
{
    static RobotTrainerControl mInstance = null;

    //场景和车辆的编号
    public Dictionary<string, LineSet> mBianHao = new Dictionary<string, LineSet>();

    void Awake()
    {
        // getInstance is null until this Awake runs, and a later instance would replace this one.
        mInstance = this;
    }

    public static RobotTrainerControl getInstance
    {
        get
        {
            return mInstance;
        }
    }

    void Start()
    {
        CameraControl cameraControl = CameraControl.getInstance;
        cameraControl.mOverallViewCamera = MHWidget.addChild<OverallViewCamera>(cameraControl.getGameObject);
        cameraControl.mOverallViewCamera.getGameObject.AddComponent<Camera>();
        // Sized to the screen at this moment, with a 24-bit depth buffer; it is not resized if the
        // resolution changes later.
        cameraControl.mOverallViewCamera.mProjectRenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        cameraControl.mVehicleShadowCamera = MHWidget.addChild<VehicleShadowCamera>(cameraControl.getGameObject);
        cameraControl.mVehicleShadowCamera.mCamera = MHWidget.addChild<Camera>(cameraControl.mVehicleShadowCamera.getGameObject).transform;
        cameraControl.mVehicleShadowCamera.mProjector = MHWidget.addChild<Projector>(cameraControl.mVehicleShadowCamera.getGameObject).transform;
        cameraControl.mMapCamera = MHWidget.addChild<MapCamera>(cameraControl.getGameObject);
        cameraControl.start();

        EnvironmentControl.getInstance.start();
        // Adding the component runs VehicleContol's Awake at once, so its instance is set from
        // this point on.
        MHWidget.addChild<VehicleContol>(getGameObject);
        LineController.getInstance.start();
        MainUI.getInstance.start();
    }

    void Update()
    {
        CameraControl.getInstance.update();
        EnvironmentControl.getInstance.update();
        MainUI.getInstance.update();
    }

    void FixedUpdate()
    {
        CameraControl.getInstance.fixedUpdate();
        EnvironmentControl.getInstance.fixedUpdate();
        MainUI.getInstance.fixedUpdate();
    }
}
