/*
 * Parent object of the vehicles: Awake stores the instance, and mMainCar holds the main vehicle
 * once it is assigned.
 */
using UnityEngine;

/// <summary>
/// 车辆的父对象
/// </summary>
public class VehicleContol : MHGameObject
{
    static VehicleContol mInstance = null;

    public MainVehicle mMainCar;

    void Awake()
    {
        mInstance = this;
    }

    public static VehicleContol getInstance
    {
        get
        {
            return mInstance;
        }
    }
}
