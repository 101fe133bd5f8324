/*
 * Vehicle behavior with empty start, action and release bodies, so creating it by class name adds
 * no work for each update.
 */
using UnityEngine;

// 使用对应的UI名字空间
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Security.Cryptography;
using UnityEngine.Networking;
 
 
 
using System.Net.Sockets;

public class VehicleAIBehavior : VehicleBehaviorBase
{
    public override void start(Vehicle _vehicle, EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode)
    {
        
    }

    public override void action()
    {
        
    }

    public override void releaseRes()
    {
      
    }
}
