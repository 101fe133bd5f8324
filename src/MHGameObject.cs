/*
 * Base component whose getGameObject and getTransform properties return the component's own
 * gameObject and transform.
 */
using UnityEngine;

/// <summary>
/// 所有脚本的基类
/// </summary>
public class MHGameObject : MonoBehaviour
{
    public GameObject getGameObject
    {
        get
        {
            return gameObject;
        }
    }

    public Transform getTransform
    {
        get
        {
            return transform;
        }
    }
}
