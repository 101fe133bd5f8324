/*
 * On start, every descendant whose name contains a hyphen (the root itself and inactive objects
 * included) gets a LineSet, stored under its name; for duplicate names only the first object gets
 * one. All descendant cameras are then collected in hierarchy order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主车：车辆预设上的组件
/// </summary>
public class MainVehicle : MHGameObject
{
    //车辆标识编号
    public Dictionary<string, LineSet> mVehicleBianHao = new Dictionary<string, LineSet>();

    //后视镜相机：[0]左 [1]右
    public Camera[] mVehicleCamera;

    public void start()
    {
        foreach (Transform child in getGameObject.GetComponentsInChildren<Transform>(true))
        {
            if (child.name.Contains("-") && !mVehicleBianHao.ContainsKey(child.name))
            {
                mVehicleBianHao.Add(child.name, child.gameObject.AddComponent<LineSet>());
            }
        }

        mVehicleCamera = getGameObject.GetComponentsInChildren<Camera>(true);
    }
}
