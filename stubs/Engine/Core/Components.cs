// Stand-in for Unity's built-in components (Camera, Canvas, renderers, colliders, lights, animation,
// particles) — plain holders of their values; nothing is rendered. Physics hits nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Holds the values that code sets on cameras, canvases, renderers, lights, animation,
    /// particles, layers and settings, with a few computed results: the camera derives a projection
    /// and screen mapping from its field of view, aspect and transform, Animation schedules clip
    /// events through EngineHost timers, and Physics.Raycast answers from the object the host is
    /// pointing at.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Camera : Behaviour
    {
        readonly Dictionary<CameraEvent, List<CommandBuffer>> m_Buffers = new Dictionary<CameraEvent, List<CommandBuffer>>();
        /// <summary>
        /// Falls back to any Camera when none is tagged MainCamera, whereas Unity returns null in
        /// that case.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? Object.FindObjectOfType<Camera>();
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float aspect { get; set; } = 16f / 9;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool hdr { get; set; }
        public bool allowHDR { get => hdr; set => hdr = value; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float f = 1 / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2), n = nearClipPlane, r = farClipPlane;
                return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = -(r + n) / (r - n), m23 = -2 * r * n / (r - n), m32 = -1 };
            }
        }
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            if (!m_Buffers.TryGetValue(evt, out var l)) m_Buffers[evt] = l = new List<CommandBuffer>();
            l.Add(buffer);
        }
        public void RemoveCommandBuffers(CameraEvent evt) => m_Buffers.Remove(evt);
        public Ray ViewportPointToRay(Vector3 p)
        {
            float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var dir = new Vector3((p.x * 2 - 1) * h * aspect, (p.y * 2 - 1) * h, 1);
            return new Ray(transform.position, transform.TransformDirection(dir));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            if (l.z == 0) return new Vector3(0, 0, 0);
            return new Vector3((l.x / (l.z * h * aspect) + 1) / 2 * Screen.width, (l.y / (l.z * h) + 1) / 2 * Screen.height, l.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1;
    }

    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// material and sharedMaterial are one object here, created empty on first read; in Unity,
        /// reading material gives the renderer its own copy of the shared material.
        /// </summary>
        public Material material { get => m_Material ??= new Material((Shader)null); set => m_Material = value; }
        public Material sharedMaterial { get => material; set => material = value; }
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }
    public class Collider2D : Behaviour { }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
        public Color color { get; set; } = Color.white;
    }

    public sealed class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public bool legacy { get; set; }
        public float length { get; set; }
        public AnimationEvent[] events { get => m_Events.ToArray(); set { m_Events.Clear(); m_Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
    }

    // Playing a clip sends its animation events to the object at their times.
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void AddClip(AnimationClip clip, string newName) { if (clip != null) m_Clips[newName] = clip; }
        public bool Play() => Play(clip);
        public bool Play(string animation) => m_Clips.TryGetValue(animation, out var c) && Play(c);
        bool Play(AnimationClip c)
        {
            if (c == null) return false;
            isPlaying = true;
            foreach (var e in c.events) EngineHost.After(e.time, () => { if (this) gameObject.SendMessage(e.functionName, e.stringParameter); });
            EngineHost.After(c.length, () => isPlaying = false);
            return true;
        }
        /// <summary>
        /// Only clears isPlaying here, so events already scheduled by Play still fire, whereas
        /// Unity's Stop also stops the clip's events.
        /// </summary>
        public void Stop() => isPlaying = false;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public string state { get; private set; }
        public static int StringToHash(string name) => Shader.PropertyToID("anim:" + name);
        /// <summary>
        /// Only records the state name: there is no state machine, so parameters drive no
        /// transitions and a trigger stays set, unlike Unity, where a transition consumes it.
        /// </summary>
        public void Play(string stateName) => state = stateName;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Params.TryGetValue(id, out var v) && (bool)v;
        public void SetInteger(string name, int value) => m_Params[StringToHash(name)] = value;
        public int GetInteger(string name) => m_Params.TryGetValue(StringToHash(name), out var v) ? (int)v : 0;
        public void SetTrigger(string name) => m_Params[StringToHash(name)] = true;
        public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
    }

    public sealed class ParticleSystem : Component
    {
        MainModule m_Main = new MainModule { startColor = new MinMaxGradient(Color.white) };
        public MainModule main => m_Main;
        public class MainModule
        {
            public MinMaxGradient startColor { get; set; }
        }
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
        }
    }

    public struct LayerMask
    {
        static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(s_Layers, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < s_Layers.Length ? s_Layers[layer] : "";
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    // There is no physics scene here: a ray hits only what the host's pointer is on during a host command (a click, or a
    // drag from its pointer enter to its exit; see EventSystem), through the object's collider, at the point pointed at.
    public static class Physics
    {
        internal static GameObject s_Pointed;
        internal static Vector3 s_PointedAt;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        /// <summary>
        /// origin, direction and maxDistance are ignored, and the hit's collider is null when the
        /// pointed object has none, while Unity reports only colliders along the ray within the
        /// distance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (s_Pointed == null || !s_Pointed.activeInHierarchy) return false;
            hitInfo = new RaycastHit { collider = s_Pointed.GetComponent<Collider>(), point = s_PointedAt };
            return true;
        }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search }

    // No on-screen keyboard here: it opens visible and keeps the text set on it.
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }
        public string text { get; set; }
        public Status status { get; set; } = Status.Visible;
        public bool active { get; set; } = true;
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => new TouchScreenKeyboard { text = text };
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything }

    public class CommandBuffer
    {
        readonly Dictionary<string, Matrix4x4[]> m_Matrices = new Dictionary<string, Matrix4x4[]>();
        public string name { get; set; }
        public void SetGlobalMatrixArray(string propertyName, Matrix4x4[] values) => m_Matrices[propertyName] = values;
        public void Clear() => m_Matrices.Clear();
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static string[] supportedDevices { get; } = { "None", "cardboard" };
        public static string loadedDeviceName { get; private set; } = "None";
        public static void LoadDeviceByName(string deviceName) => loadedDeviceName = deviceName;
    }
}

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA";
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        /// <summary>
        /// Always false here, and RequestUserPermission only logs, where Android would show a
        /// permission dialog.
        /// </summary>
        public static bool HasUserAuthorizedPermission(string permission) => false;
        public static void RequestUserPermission(string permission) => Debug.Log("Permission.RequestUserPermission " + permission);
    }
}


namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.VR
{
    // Unity's older name for XRSettings (the namespace is only imported).
    public static class VRSettings
    {
        public static bool enabled { get => XR.XRSettings.enabled; set => XR.XRSettings.enabled = value; }
    }
}
