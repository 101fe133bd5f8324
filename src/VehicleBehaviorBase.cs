 
/*
 * Contract for vehicle behaviors: the factory calls start once after construction, and Vehicle
 * calls action on every update.
 */
using UnityEngine;

public abstract class VehicleBehaviorBase
{
    protected Vehicle mVehicle;
    protected EnviromentInfo.VehicleBehaviorNode mVehicleBehaviorNode;

    public abstract void start(Vehicle _vehicle, EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode);

    public abstract void action();

    public abstract void releaseRes();
}
