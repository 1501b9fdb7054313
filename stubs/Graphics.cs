// Stand-in for UnityEngine's rendering, animation and audio components, the URP volume framework
// (UnityEngine.Rendering, UnityEngine.Rendering.Universal) and UnityEngine.Audio: plain components that
// keep what the scripts set. Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Keeps its parameters; the clips' events are sent by the play host
    public class Animator : Behaviour
    {
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// A trigger stays true until ResetTrigger, and parameters of any name are accepted;
        /// Unity's Animator clears a trigger when a transition uses it and warns about a parameter
        /// the controller lacks.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material ownMaterial;

        public Material material
        {
            get => ownMaterial ??= new Material();
            set => ownMaterial = value;
        }

        // The stand-in keeps one material per renderer and makes no copy on reading material
        public Material sharedMaterial => material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Dictionary<int, float> floats = new Dictionary<int, float>();

        internal Material() { name = "Sprites-Default"; }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
        }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0f;
    }

    public static class Shader
    {
        static readonly List<string> ids = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name)) ids.Add(name);
            return ids.IndexOf(name);
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3
    }

    // An orthographic camera of size 5 on a 1920x1080 screen
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float depth;
        public float orthographicSize = 5f;

        /// <summary>
        /// Any camera tagged MainCamera counts, enabled or not, unlike Unity, which returns only an
        /// enabled one.
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject go = Engine.SceneObjects().FirstOrDefault(o => o.CompareTag("MainCamera") && o.GetComponent<Camera>() != null);
                return go?.GetComponent<Camera>();
            }
        }

        public void CopyFrom(Camera other)
        {
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            depth = other.depth;
            orthographicSize = other.orthographicSize;
        }

        /// <summary>
        /// The camera's rotation is ignored, unlike Unity, which maps the point through the
        /// camera's rotation too.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize / 540f;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - 960f) * unitsPerPixel, centre.y + (position.y - 540f) * unitsPerPixel, centre.z + position.z);
        }
    }

    // Draws nothing
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class AudioSource : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    // Keeps the exposed parameters that are set
    public class AudioMixer : Object
    {
        public Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>
        /// Any name is accepted and SetFloat always returns true, unlike Unity, which returns false
        /// for a parameter the mixer doesn't expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeParameter<T>
    {
        public bool overrideState;
        protected T parameterValue;

        public virtual T value
        {
            get => parameterValue;
            set => parameterValue = value;
        }

        public override string ToString() => $"{parameterValue} (override {overrideState})";
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min, max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false)
        {
            this.min = min;
            this.max = max;
            parameterValue = value;
            this.overrideState = overrideState;
        }

        public override float value
        {
            get => parameterValue;
            set => parameterValue = Mathf.Clamp(value, min, max);
        }
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public bool isGlobal = true;
        public float priority;
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public enum CameraRenderType
    {
        Base,
        Overlay
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public CameraRenderType renderType;
        public List<Camera> cameraStack = new List<Camera>();
    }

    public static class CameraExtensions
    {
        // Adds the URP data to the camera's object when it is missing
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera) =>
            camera.GetComponent<UniversalAdditionalCameraData>() ?? camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
    }
}
