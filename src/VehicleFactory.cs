 
/*
 * Constructs a Vehicle and runs its start with the given waypoint and node before returning it.
 */
using UnityEngine;

public class VehicleFactory
{
    public static Vehicle createVehicle(VehicleWayPoint _wayPoint,EnviromentInfo.VehicleNode _vehicleNode)
    {
        Vehicle vehicle = new Vehicle();
        vehicle.start(_wayPoint, _vehicleNode);
        return vehicle;
    }
}
