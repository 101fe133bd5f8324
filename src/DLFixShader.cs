/*
 * On Start, replaces each renderer's shader, inactive children included, with the one Shader.Find
 * returns for the same name.
 */
using UnityEngine;

/// <summary>
/// 本地AB包的预设：重新按名字设置材质的shader
/// </summary>
public class DLFixShader : MonoBehaviour
{
    void Start()
    {
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
        {
            renderer.material.shader = Shader.Find(renderer.material.shader.name);
        }
    }
}
