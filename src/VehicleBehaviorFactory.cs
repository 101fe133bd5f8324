 
/*
 * Creates a behavior from the class name in its node, then starts it before returning it.
 */
using UnityEngine;

public class VehicleBehaviorFactory
{

    public static VehicleBehaviorBase createVehicleBehavior(Vehicle _vehicle, EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode)
    {
        VehicleBehaviorBase vehicleBehaviorBase = MHTool.creatClassInstance<VehicleBehaviorBase>(_vehicleBehaviorNode.ClassName);
        // start runs here, before Vehicle stores the behavior, so action is never called on one
        // that has not been started.
        vehicleBehaviorBase.start(_vehicle, _vehicleBehaviorNode);
        return vehicleBehaviorBase;
    }
}
