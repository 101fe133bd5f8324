/*
 * Acts as a singleton entry point for the overall-view, vehicle-shadow and map cameras. Callers
 * use getInstance, and it forwards start, update, positioning and view-switch calls to whichever
 * camera fields are assigned. When no instance exists on first access, one is created as a child
 * component of the RobotTrainerControl game object.
 */
using UnityEngine;

public class CameraControl : MHGameObject
{
    static CameraControl mInstance = null;
    static object mLock = new object();

    public OverallViewCamera mOverallViewCamera;
    public VehicleShadowCamera mVehicleShadowCamera;
    public MapCamera mMapCamera;

    void Awake()
    {
        // Each Awake overwrites the static instance, so getInstance returns the most recently
        // awakened CameraControl.
        mInstance = this;
        this.getGameObject.name = "CameraControl";
    }

    public static CameraControl getInstance
    { 
        get
        {
            if(mInstance == null)
            {
                lock(mLock)
                {
                    mInstance = MHWidget.addChild<CameraControl>(RobotTrainerControl.getInstance.getGameObject);
                }
            }

            return mInstance;
        }
    }

    public void start()
    {
        if(mOverallViewCamera != null)
        {
            mOverallViewCamera.start();
        }

        if(mVehicleShadowCamera != null)
        {
            mVehicleShadowCamera.start();
        }

        if(mMapCamera != null)
        {
            mMapCamera.start();
        }
    }

    public void fixedUpdate()
    {
    }

    public void update()
    {
        // Only the overall-view camera gets a per-frame tick here, and only while its own game
        // object is active. The shadow and map cameras receive no update from this class.
        if(mOverallViewCamera != null && mOverallViewCamera.gameObject.activeSelf == true)
        {
            mOverallViewCamera.update();
        }
    }

    public void setCarCameraPos(Vector3 _newPos)
    {
        // With no overall-view camera assigned this does nothing. Otherwise the camera snaps on
        // its first call and smooths toward later values.
        if(mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.setCameraPos(_newPos);
    }

    public void setCarCameraRotation(Vector3 _newRotation)
    {
        if(mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.setCameraRotation(_newRotation);
    }
    public void moveShadowCamera(Vector3 _delta)
    {
        // This uses Unity's object-to-bool conversion, which is false for a destroyed component as
        // well as for null.
        if (mVehicleShadowCamera)
        {
            mVehicleShadowCamera.moveCamera(_delta);
        }
    }

    public void setProjectorPos(Vector3 _vehiclePos)
    {
        if (mVehicleShadowCamera)
        {
            mVehicleShadowCamera.setProjectorPos(_vehiclePos);
        }
    }

   public void changeToOverallView()
   {
        if (mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.changeToOverallView();
   }

   public void changeToVehicleView()
   {
        if (mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.changeToVehicleView();
   }

   public void changeToThirdCamera()
   {
        mOverallViewCamera.changeToThirdView();
   }

   public void setMapCamera()
   {
        mMapCamera.setMapCamera();
   }

    public void releaseRes()
    { 
    }
}
