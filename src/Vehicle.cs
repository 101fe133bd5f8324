/*
 * Builds a vehicle from its configuration node and runs its behaviors. start records the starting
 * waypoint, casts the node's type to VehicleType and creates a behavior for each entry whose class
 * name is not "-1", storing it both in an ordered list and in a map keyed by class name. update
 * calls action on every stored behavior in creation order, and releaseRes drops them, so start
 * must run before update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using Newtonsoft.Json;


public class Vehicle : MHGameObject  
{
    private  Dictionary<string, VehicleBehaviorBase> mBehaviorDic = new Dictionary<string, VehicleBehaviorBase>();
    private MHBetterList<VehicleBehaviorBase> mBehaviorList = new MHBetterList<VehicleBehaviorBase>();
    private VehicleType mVehicleType;
    private VehicleWayPoint mStartWayPoint;
    private EnviromentInfo.VehicleNode mVehicleNode;

    /// <summary>
    /// 车辆类型
    /// </summary>
    public enum VehicleType
    {
        Vehicle_SELF,
        Vehicle_AI
    } 
     
    public void start(VehicleWayPoint _wayPoint,EnviromentInfo.VehicleNode _vehicleNode)
    {
        mStartWayPoint = _wayPoint;
        mVehicleNode = _vehicleNode;
        // Numeric cast: 0 maps to Vehicle_SELF and 1 to Vehicle_AI, since the enum uses default
        // values.
        mVehicleType = (VehicleType)(_vehicleNode.Type);

        for (int i = 0; i < _vehicleNode.VehicleBehavior.Count;i++)
        {
            EnviromentInfo.VehicleBehaviorNode vBehaviorNode = new EnviromentInfo.VehicleBehaviorNode(_vehicleNode.VehicleBehavior[i] as Hashtable);
            // A class name of "-1" marks an entry to skip, so no behavior is created for it.
            if ("-1".Equals(vBehaviorNode.ClassName) == false)
            {
                VehicleBehaviorBase vBehavior = VehicleBehaviorFactory.createVehicleBehavior(this, vBehaviorNode);
                mBehaviorList.Add(vBehavior);
                // Dictionary.Add throws ArgumentException on a repeated class name, after the list
                // has already taken that behavior.
                mBehaviorDic.Add(vBehaviorNode.ClassName, vBehavior);
            }
        }
    }

    public void fixedUpdate()
    { 
        
         
    }

    public void update()
    {
        // Runs in the order behaviors were added, once for each update call.
        for (int i = 0; i < mBehaviorList.size;i++)
        {
            mBehaviorList[i].action();
        }
    }
    public void releaseRes()
    {
        // Clears both collections without calling each behavior's own releaseRes.
        mBehaviorList.Clear();
        mBehaviorDic.Clear();
        mStartWayPoint = null;
    }
}
