// Stand-in for the Unity engine (UnityEngine): physics, rendering, sound, particles and animation are
// not simulated; these components keep what the scripts set on them. The host sends collisions and
// triggers with SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezePositionY = 2, FreezeAll = 7 }

    public enum ForceMode2D { Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;

        // An impulse adds to the velocity (a mass of 1).
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // The mode is ignored and the velocity changes at once, unlike Unity, which applies
            // forces in its next physics step.
            velocity += force;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public GameObject gameObject { get; private set; }

        // host-side: a collision with this object.
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    public static class Physics2D
    {
        static List<Collider2D[]> ignored = new List<Collider2D[]>();

        static int Pair(Collider2D a, Collider2D b)
        {
            return ignored.FindIndex(p => (p[0] == a && p[1] == b) || (p[0] == b && p[1] == a));
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            int pair = Pair(collider1, collider2);
            if (pair >= 0)
            {
                ignored.RemoveAt(pair);
            }
            if (ignore)
            {
                ignored.Add(new[] { collider1, collider2 });
            }
        }

        // host-side: the physics engine sends no collision between an ignored pair.
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return Pair(collider1, collider2) >= 0;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        // host-side
        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool flipY;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; } // host-side

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        /// <summary>
        /// Plays nothing in this stub, where Unity would start the source's clip.
        /// </summary>
        public void Play()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        /// <summary>
        /// In Unity, a group with interactable or blocksRaycasts false stops the buttons under it;
        /// here these flags affect no Button.
        /// </summary>
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
