// Stand-in for the Unity engine (not Unity's code): 2D circle physics, the camera and sound without a device.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>
        /// The colliders of active objects on the mask's layers that touch the circle.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Host.Live<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Touches(point, radius)).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract bool Touches(Vector2 point, float radius);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Touches(Vector2 point, float radius)
        {
            var d = transform.position - (Vector3)point;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y) <= this.radius + radius;
        }
    }

    public sealed class Camera : Behaviour
    {
        // The screen that ScreenToWorldPoint maps: its size in pixels, and half its height in world units.
        private const float screenWidth = 1920, screenHeight = 1080, orthographicSize = 5;

        public Color backgroundColor;

        public static Camera main => Host.Live<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unitsPerPixel = orthographicSize / (screenHeight / 2);
            return transform.position + new Vector3((position.x - screenWidth / 2) * unitsPerPixel, (position.y - screenHeight / 2) * unitsPerPixel, position.z);
        }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>
    /// There is no sound device: Play keeps what was played.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        public AudioClip clip;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
