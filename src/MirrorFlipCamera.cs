/*
 * Mirrors a camera's image horizontally when flipHorizontal is set, by scaling projection x by -1
 * before culling. Culling is inverted while rendering so the flipped triangle winding still draws.
 * The matrices are reset first so the flip never accumulates.
 */
using UnityEngine;

public class MirrorFlipCamera : MonoBehaviour 
{
    private Camera _camera;
    public bool flipHorizontal;
    // Use this for initialization
    void Start () 
    {
        _camera = this.GetComponent<Camera>();
    }
	
	// Update is called once per frame
	void Update () 
    {
    
    }
 
    void OnPreCull() 
    {
        _camera.ResetWorldToCameraMatrix();
        _camera.ResetProjectionMatrix();

        Vector3 scale = new Vector3(flipHorizontal ? -1 : 1, 1, 1);
        _camera.projectionMatrix = _camera.projectionMatrix * Matrix4x4.Scale(scale);
    }

    void OnPreRender() 
    {
        GL.invertCulling = flipHorizontal;
    }

    void OnPostRender() 
    {
        GL.invertCulling = false;
    }
 
}
