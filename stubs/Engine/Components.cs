// Stand-in for Unity's built-in components and assets (UI Text/Image/Button/InputField, Canvas,
// Animation, AudioSource, Camera, ParticleSystem, Sprite, AudioClip, Texture2D) and for Physics,
// WWW, ScreenCapture and Application. They hold their values and do the plainest thing: nothing is
// drawn or heard, an Animation "plays" for a short fixed time, a screenshot is a blank image file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>An art or audio asset: blank, named after its path.</summary>
    public class Texture : Object
    {
        public int width { get { return 1; } }
        public int height { get { return 1; } }
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture == null ? "Sprite" : texture.name };
        }
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public sealed class Canvas : Behaviour
    {
    }

    public class Collider : Behaviour
    {
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        /// <summary>How long every clip "plays", in simulated seconds.</summary>
        internal const float Length = 0.5f;

        private static readonly List<Animation> playing = new List<Animation>();
        private float endsAt = -1f;

        public AnimationClip clip { get; set; } = new AnimationClip { name = "Default" };

        public bool isPlaying
        {
            get { return endsAt >= 0f; }
        }

        private readonly List<string> clipNames = new List<string> { "Default" };

        public AnimationClip GetClip(string clipName)
        {
            if (!clipNames.Contains(clipName)) clipNames.Add(clipName);
            return new AnimationClip { name = clipName };
        }

        /// <summary>The states of the clips it has: the default one and those asked for.</summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (string clipName in clipNames.ToArray()) yield return new AnimationState { name = clipName };
        }

        public bool Play()
        {
            endsAt = Time.time + Length;
            if (!playing.Contains(this)) playing.Add(this);
            return true;
        }

        public bool Play(string clipName)
        {
            clip = GetClip(clipName);
            return Play();
        }

        internal static void Advance()
        {
            foreach (Animation a in playing.ToArray())
            {
                if (a.endsAt > Time.time + 1e-4f) continue;
                a.endsAt = -1f;
                playing.Remove(a);
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool sounding;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return sounding && enabled; }
        }

        public void Play()
        {
            sounding = enabled && gameObject.activeInHierarchy;
        }

        public void Stop()
        {
            sounding = false;
        }

        public void PlayOneShot(AudioClip shot)
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        public struct ColorOverLifetimeModule
        {
        }

        public void Play()
        {
        }
    }

    /// <summary>A camera that looks straight down z: a screen point is a world point's x and y.</summary>
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.Find("Main Camera");
                Camera cam = go == null ? null : go.GetComponent<Camera>();
                if (cam != null) return cam;
                foreach (Camera any in Loop.Active<Camera>()) return any;
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }

    public static class Physics
    {
        /// <summary>Hits the active object with a Collider nearest to the ray's screen point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Collider best = null;
            float bestDistance = float.MaxValue;
            foreach (Collider c in Loop.Active<Collider>())
            {
                if (!c.enabled) continue;
                Vector3 p = c.transform.position;
                float d = new Vector3(p.x - ray.origin.x, p.y - ray.origin.y, 0).magnitude;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = c;
                }
            }
            if (best == null) return false;
            hitInfo = new RaycastHit { transform = best.transform, collider = best };
            return true;
        }
    }

    /// <summary>A download that finishes at once with a blank texture.</summary>
    public sealed class WWW
    {
        public WWW(string url)
        {
            texture = new Texture2D { name = url };
        }

        public Texture2D texture { get; private set; }
    }

    public static class Application
    {
        /// <summary>Where a device keeps the app's files, inside the working folder.</summary>
        public static string persistentDataPath
        {
            get { return Path.GetFullPath("storage/emulated/0/Android/data/game/files"); }
        }

        public static bool isQuitting { get; private set; }

        /// <summary>Stops the player loop.</summary>
        public static void Quit()
        {
            isQuitting = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 PNG.
        private static readonly byte[] blank = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        /// <summary>Writes a blank image; a relative path is taken from persistentDataPath, as on a device.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.GetFullPath(Path.Combine(Application.persistentDataPath, filename));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, blank);
            Debug.Log("Screenshot: " + path);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;

        public void SetNativeSize()
        {
        }
    }

    public class RawImage : Graphic
    {
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        // The handler the scene table wires to this button, as the editor would.
        internal Component clickTarget;
        internal string clickMethod;
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Nothing in the scripts sends web requests; the namespace is imported only.</summary>
    internal static class NoRequests
    {
    }
}
