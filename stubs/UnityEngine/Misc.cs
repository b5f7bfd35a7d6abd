// Stand-in for Unity's Camera, Ray, Plane, Canvas, 2D colliders, Sprite, audio, RectOffset, SceneManager, VisualElement (no Unity here).
using System;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        [SerializeField] float m_Volume = 1f;
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        // No sound is played: a source with a clip counts as playing until Stop.
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class Canvas : Behaviour { public float scaleFactor = 1f; }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        // True when the ray meets the plane in front of its origin; enter is the distance along the ray.
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(along, 0f)) { enter = 0f; return false; }
            enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0f;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        // Orthographic mapping only (the cameras here are 2D): the screen's height spans 2 * orthographicSize
        // world units centred on the camera; the ray starts in the camera's plane and looks along forward.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Transform t = transform;
            return new Ray(t.position + t.right * ((pos.x - Screen.width / 2f) * unit) + t.up * ((pos.y - Screen.height / 2f) * unit), t.forward);
        }
    }
}

namespace UnityEngine.SceneManagement { public static class SceneManager { } }
namespace UnityEngine.UIElements { public class VisualElement { } }
