 
/*
 * One point in a chain owned by a VehicleWayPointControl, holding its index and the control that
 * made it. Both fields are serialized but hidden, so a chain built in the editor keeps its links
 * in the scene. createNext asks the control to append a point ahead of the chain's last point, and
 * checkIfLast compares the index with the list's end. releaseRes empties the shared control's
 * list, not just this point.
 */
using UnityEngine;

public class VehicleWayPoint : MHGameObject
{
    [SerializeField, HideInInspector]
    private VehicleWayPointControl mVehicleWayPointControl;
    [SerializeField, HideInInspector]
    private int mWayPointIndex;

    public VehicleWayPointControl vehicleWayPointControl
    {
        get
        {
            return mVehicleWayPointControl;
        }
    }

    public int wayPointIndex
    {
        get
        {
            return mWayPointIndex;
        }
        set
        {
            mWayPointIndex = value;
        }
    }

    public void start(int _wayPointIndex, VehicleWayPointControl _vehicleWayPointControl)
    {
        mWayPointIndex = _wayPointIndex;
        mVehicleWayPointControl = _vehicleWayPointControl;
    }

    public VehicleWayPoint createNext()
    {
        // Uses the list's last point, not this one, so calling this on any point extends the end
        // of the chain.
        VehicleWayPoint vehicleWayPoint = mVehicleWayPointControl.vehicleWayPointList[mVehicleWayPointControl.vehicleWayPointList.Count - 1];
        // Example: the last point at (0,0,0) facing +z with distance 10 gives (0,0,10), with the
        // same rotation.
        Vector3 position = vehicleWayPoint.getTransform.position + vehicleWayPoint.getTransform.forward * mVehicleWayPointControl.distance;
        return mVehicleWayPointControl.createWayPoint(position, vehicleWayPoint.getTransform.rotation);
    }

    public bool checkIfLast()
    {
        // Correct only while indices match list positions, which checkWayPoints and createWayPoint
        // keep.
        return wayPointIndex == mVehicleWayPointControl.vehicleWayPointList.Count - 1;
    }

    public void releaseRes()
    {
        if(null != mVehicleWayPointControl)
        {
            // Clears the list that every point in the chain shares.
            mVehicleWayPointControl.releaseRes();
            mVehicleWayPointControl = null;
        }
    }

    void OnDestroy()
    {
    }
}
