/*
 * Structs filled from parsed JSON tables. A missing key throws NullReferenceException at ToString,
 * and a non-numeric Type throws FormatException.
 */
using System.Collections;

public class EnviromentInfo
{
    public struct VehicleNode
    {
        public int Type;
        public ArrayList VehicleBehavior;
        public VehicleNode(Hashtable _table)
        {
            Type = int.Parse(_table["Type"].ToString());
            VehicleBehavior = _table["VehicleBehavior"] as ArrayList;
        }
    }

    public struct VehicleBehaviorNode
    {
        public string ClassName;
        public VehicleBehaviorNode(Hashtable _table)
        {
            ClassName = _table["ClassName"].ToString();
        }
    }
}
