/*
 * Vehicle behavior whose overrides are empty, so it adds no work for each update.
 */
using UnityEngine;

public class VehicleWayPointBehavior: VehicleBehaviorBase
{
    public override void start(Vehicle _vehicle,EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode)
    {
    }
 


    public override void action()
    {  
    }

    public override void releaseRes()
    {
    }
}
