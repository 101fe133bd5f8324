/*
 * Owns an ordered list of waypoint children named "Point_" plus their index. createWayPoint adds a
 * child at a given pose, appends it and starts it with its index. removeWayPoint destroys the last
 * one, and checkWayPoints drops null entries and renames and renumbers the rest. The list and the
 * spacing distance are serialized but hidden, so a chain built in the editor survives saving.
 */
using System.Collections.Generic;
 
using UnityEngine;

public class VehicleWayPointControl:MHGameObject
{
    private const string mWAY_POINT_PRE_NAME = "Point_";
    [SerializeField, HideInInspector]
    private List<VehicleWayPoint> mVehicleWayPointList = new List<VehicleWayPoint>();
    [SerializeField, HideInInspector]
    private float mDistance = 10f;

    public List<VehicleWayPoint> vehicleWayPointList
    {
        get
        {
            return mVehicleWayPointList;
        }
        set
        {
            mVehicleWayPointList = value;
        }
    }

    public float distance
    {
        get
        {
            return mDistance;
        }
        set
        {
            mDistance = value;
        }
    }

    public void checkWayPoints()
    {
        for(int i=0;i<vehicleWayPointList.Count;i++)
        {
            VehicleWayPoint vehicleWayPoint = vehicleWayPointList[i];
            // Unity's overloaded comparison also treats destroyed waypoint objects as null, so
            // they get removed too.
            if (null != vehicleWayPoint)
            {
                vehicleWayPoint.name = mWAY_POINT_PRE_NAME + i;
                vehicleWayPoint.wayPointIndex = i;
            }
            else
            {
                vehicleWayPointList.RemoveAt(i);
                // Stepping back rechecks the element that shifted into slot i. For [A, null, B], B
                // moves to slot 1 and becomes Point_1 with index 1.
                i--;
            }
        }
    }

    public VehicleWayPoint createWayPoint(Vector3 _position, Quaternion _rotation)
    {
        VehicleWayPoint vehicleWayPoint = MHWidget.addChild<VehicleWayPoint>(getGameObject);
        vehicleWayPoint.getTransform.position = _position;
        vehicleWayPoint.getTransform.rotation = _rotation;
        // Count is read before Add, so the name suffix equals the new point's index.
        vehicleWayPoint.name = mWAY_POINT_PRE_NAME + vehicleWayPointList.Count;
        vehicleWayPointList.Add(vehicleWayPoint);
        // The index is passed after Add, so Count - 1 is this point's position.
        vehicleWayPoint.start(vehicleWayPointList.Count - 1,this);
        return vehicleWayPoint;
    }

    public void removeWayPoint()
    {
        // No-op on an empty list.
        if (vehicleWayPointList.Count == 0)
        {
            return;
        }
        VehicleWayPoint vehicleWayPoint = vehicleWayPointList[vehicleWayPointList.Count-1];
        vehicleWayPointList.RemoveAt(vehicleWayPointList.Count - 1);
        // DestroyImmediate removes the object at once, which also works in edit mode, where
        // Destroy is deferred.
        GameObject.DestroyImmediate(vehicleWayPoint.getGameObject);
    }

    public void releaseRes()
    {
        // Only forgets the references; the child objects stay in the scene.
        mVehicleWayPointList.Clear();
    }
}
