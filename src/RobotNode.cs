/*
 * Reads the vehicle name from a scene config table; a missing VehicleName key throws.
 */
using System.Collections;

namespace DataInfo
{
    /// <summary>
    /// 场景配置
    /// </summary>
    public class RobotNode
    {
        public string mVehicleName;

        public RobotNode(Hashtable _table)
        {
            mVehicleName = _table["VehicleName"].ToString();
        }
    }
}
