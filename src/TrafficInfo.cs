/*
 * Reads one configuration entry from a Hashtable into a struct of three strings.
 */
using Newtonsoft.Json;
using System.Collections;

public class TrafficInfo
{
     
    public struct ConfigNode
    {
        public string IfDebug;
        public string IfServer;
        public string VehicleID;
        public ConfigNode(Hashtable _table)
        {
            // A missing key returns null, so ToString throws NullReferenceException.
            IfDebug = _table["IfDebug"].ToString();
            IfServer = _table["IfServer"].ToString();
            VehicleID = _table["VehicleID"].ToString();
        }
    }
}
