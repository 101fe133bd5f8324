/*
 * Holds the shadow camera and projector transforms. moveCamera shifts the camera by a delta, and
 * setProjectorPos places the projector 10 units above the vehicle.
 */
using UnityEngine;

public class VehicleShadowCamera : MHGameObject
{
    public Transform mCamera;
    public Transform mProjector;
    const float mPROJECTOR_HEIGHT = 10.0f;

    public void start()
    { 
        
    }

    public void fixedUpdate()
    {

    }

    public void update()
    {

    }

    public void moveCamera(Vector3 _delta)
    {
        mCamera.position += _delta;
    }

    public void setProjectorPos(Vector3 _vehiclePos)
    {
        mProjector.position = _vehiclePos + new Vector3(0, mPROJECTOR_HEIGHT, 0);
    }

    public void releaseRes()
    { 
    }
}
