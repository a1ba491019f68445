// Stand-in for the engine's cameras, renderers, screen GUI elements and audio: they keep their
// settings and answer the geometry that the scripts ask of them; nothing is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        float tanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        float aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * tanHalf * aspect, (p.y / Screen.height * 2f - 1f) * tanHalf, 1f);
            // The ray starts at the camera position in this stub, while Unity starts it on the
            // camera's near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (local.z * tanHalf * aspect) + 1f) / 2f * Screen.width,
                (local.y / (local.z * tanHalf) + 1f) / 2f * Screen.height, local.z);
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    /// <summary>A screen element: transform.position x, y in 0..1 of the screen, plus pixelInset.</summary>
    public class GUIElement : Behaviour
    {
        public Rect pixelInset;

        public Rect GetScreenRect()
        {
            Vector3 p = transform.position;
            return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
        }

        public bool HitTest(Vector3 screenPosition) => GetScreenRect().Contains(screenPosition);
    }

    public class GUITexture : GUIElement
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class GUIText : GUIElement
    {
        public string text = "";
    }

    public class AudioClip : Object { }

    public enum AudioRolloffMode { Logarithmic, Linear }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        /// <summary>
        /// Play has an empty body in this stub, whereas Unity starts playing the assigned clip.
        /// </summary>
        public void Play() { }
    }
}
