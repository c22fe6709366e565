// Stand-in for the Unity engine: animator, sound, particles, movie, sprites and the camera. Nothing is drawn or heard:
// each keeps the state the game's scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        internal string state = "";
        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;
        /// <summary>
        /// A trigger here stays true until ResetTrigger, unlike Unity, where a transition that uses
        /// it clears it; Play only records the state name.
        /// </summary>
        public void SetTrigger(string name) { values[name] = true; }
        public void ResetTrigger(string name) { values[name] = false; }
        public void SetBool(string name, bool value) { values[name] = value; }
        public bool GetBool(string name) => Get<bool>(name);
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) => Get<float>(name);
        public void SetInteger(string name, int value) { values[name] = value; }
        public int GetInteger(string name) => Get<int>(name);
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Texture : Object { }

    public class MovieTexture : Texture
    {
        public AudioClip audioClip;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // An orthographic camera: screen point = (world - camera position) x pixels per unit + half the screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 800, pixelHeight = 600;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float ppu = pixelHeight / (2f * orthographicSize);
            var d = position - transform.position;
            return new Vector3(d.x * ppu + pixelWidth / 2f, d.y * ppu + pixelHeight / 2f, d.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam.WorldToScreenPoint(worldPoint);
    }
}
