// Stand-in for the Unity engine (UnityEngine): Camera, Screen, Input, AudioSource, BoxCollider,
// MeshRenderer, Material, Shader, Caching, SystemInfo and the editor attributes the game's scripts
// use. Not Unity's code: nothing is drawn or heard; the host sets the screen size and presses the
// mouse buttons.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>An orthographic camera; rotation is not applied (the game's cameras never turn).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask = -1;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in UnityHost.Live<Camera>())
                    if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        // Half the view's height is orthographicSize world units; the view fills rect on screen.
        float viewHeight { get { return orthographicSize * 2f; } }
        float viewWidth { get { return viewHeight * rect.width * Screen.width / (rect.height * Screen.height); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(
                (rect.x + ((p.x - c.x) / viewWidth + 0.5f) * rect.width) * Screen.width,
                (rect.y + ((p.y - c.y) / viewHeight + 0.5f) * rect.height) * Screen.height,
                p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + ((s.x / Screen.width - rect.x) / rect.width - 0.5f) * viewWidth,
                c.y + ((s.y / Screen.height - rect.y) / rect.height - 0.5f) * viewHeight,
                c.z + s.z);
        }
    }

    public static class Screen
    {
        /// <summary>The screen size in pixels; the host may set it (1280 x 720 after a reset).</summary>
        public static int width, height;

        internal static void Reset() { width = 1280; height = 720; }

        static Screen() { Reset(); }
    }

    /// <summary>Mouse buttons (0 left, 1 right, 2 middle), pressed and released by the host.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly int[] downFrame = new int[3];
        static readonly int[] upFrame = new int[3];

        /// <summary>Host: presses a button; the next frame sees it go down.</summary>
        public static void Press(int button) { held[button] = true; downFrame[button] = Time.frameCount + 1; }

        /// <summary>Host: releases a button; the next frame sees it go up.</summary>
        public static void Release(int button) { held[button] = false; upFrame[button] = Time.frameCount + 1; }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return downFrame[button] == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return upFrame[button] == Time.frameCount; }

        internal static void Reset()
        {
            Array.Clear(held, 0, 3);
            Array.Clear(downFrame, 0, 3);
            Array.Clear(upFrame, 0, 3);
        }
    }

    /// <summary>Plays nothing aloud: a clip has no length here, so it plays until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null && isActiveAndEnabled; }
        public void Stop() { isPlaying = false; }
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material(null);
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader;
        public Texture mainTexture;
        public int renderQueue = 2000;
    }

    public static class Caching
    {
        /// <summary>The engine stand-in keeps no bundle cache, so there is nothing to clean.</summary>
        public static bool CleanCache() { return true; }
    }

    public static class SystemInfo
    {
        /// <summary>A hash of the machine's name, steady across runs as a device id is.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
