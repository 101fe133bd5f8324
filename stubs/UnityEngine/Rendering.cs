// Stand-in for Unity's rendering and UI components: they keep the state the project sets; nothing is drawn.
// Cameras project with a plain perspective on the fixed Screen size. There is no physics, so a ray hits nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public float fieldOfView = 60;
        Matrix4x4? mProjectionMatrix;

        float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Matrix4x4 projectionMatrix
        {
            get { return mProjectionMatrix ?? Matrix4x4.Perspective(fieldOfView, aspect, 0.3f, 1000); }
            set { mProjectionMatrix = value; }
        }

        public void ResetProjectionMatrix()
        {
            mProjectionMatrix = null;
        }

        // No world-to-camera matrix is kept apart from the transform here.
        public void ResetWorldToCameraMatrix()
        {
        }

        /// <summary>
        /// Ignores rect and targetTexture and maps across the whole screen, while Unity maps into
        /// the camera's pixel rect.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 _position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (_position - transform.position);
            float focal = 1 / (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3(
                (local.x * focal / aspect / local.z + 1) / 2 * Screen.width,
                (local.y * focal / local.z + 1) / 2 * Screen.height,
                local.z);
        }
    }

    public class Projector : Behaviour
    {
    }

    public class Light : Behaviour
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string _name)
        {
            // Any name gives a new shader here, while Unity returns null when no shader has that
            // name.
            return new Shader { name = _name };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader = Shader.Find("Standard");
    }

    public class Renderer : Behaviour
    {
        Material mMaterial;

        // As in Unity, each renderer gets its own material the first time it is asked for.
        public Material material
        {
            get { return mMaterial ?? (mMaterial = new Material()); }
            set { mMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        public float widthMultiplier = 1;
        List<Vector3> mPositions = new List<Vector3>();

        public void SetPositions(Vector3[] _positions)
        {
            mPositions = new List<Vector3>(_positions);
        }

        public Vector3 GetPosition(int _index)
        {
            return mPositions[_index];
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public static class GL
    {
        public static bool invertCulling;
    }

    public static class LayerMask
    {
        static List<string> mLayers = new List<string> { "Default" };

        // A name not yet known gets the next free user layer, from 8.
        public static int NameToLayer(string _name)
        {
            // Unity returns -1 for a name that has no layer instead of adding one.
            if (!mLayers.Contains(_name))
            {
                while (mLayers.Count < 8)
                {
                    mLayers.Add("");
                }
                mLayers.Add(_name);
            }
            return mLayers.IndexOf(_name);
        }

        public static string LayerToName(int _layer)
        {
            return _layer < mLayers.Count ? mLayers[_layer] : "";
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hit, float _maxDistance, int _layerMask)
        {
            _hit = new RaycastHit();
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }
}
