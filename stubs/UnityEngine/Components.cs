// Stand-in for the engine's components and assets that the game uses. Nothing is drawn or heard: each keeps
// the state that the game sets, the log tells what is played, and pixels are what the host puts there.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
    }

    /// <summary>Keeps the state last played and the bools set; there are no clips to run.</summary>
    public class Animator : Behaviour
    {
        public string state = "";
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void Play(string _state) => state = _state;
        public void SetBool(string _name, bool _value) => bools[_name] = _value;
        public void Rebind()
        {
            state = "";
            bools.Clear();
        }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        public bool OverlapPoint(Vector2 _point)
        {
            Vector2 center = transform.position;
            // The box is centred on the object's position with its size alone, with no offset,
            // scale or rotation, which the engine's collider applies.
            return gameObject.activeInHierarchy && Math.Abs(_point.x - center.x) <= size.x / 2 && Math.Abs(_point.y - center.y) <= size.y / 2;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Debug.Log("music: " + clip?.name);
        public void PlayOneShot(AudioClip _clip) => Debug.Log("sound: " + _clip?.name);
    }

    public enum TextureFormat { RGBA32 }

    /// <summary>A pixel buffer, bottom row first, that the host fills: there is no renderer.</summary>
    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public int width, height;
        public Color[] pixels;

        public RenderTexture(int _width, int _height)
        {
            width = _width;
            height = _height;
            pixels = new Color[_width * _height];
        }
    }

    public class Texture2D : Object
    {
        int width, height;
        Color[] pixels;

        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain)
        {
            width = _width;
            height = _height;
            pixels = new Color[_width * _height];
        }

        public void ReadPixels(Rect _source, int _x, int _y)
        {
            RenderTexture from = RenderTexture.active;
            // RenderTexture.active must be set here; with none, this throws, while the engine
            // reads from the screen.
            for (int y = 0; y < (int)_source.height; y++)
                for (int x = 0; x < (int)_source.width; x++)
                    pixels[(y + _y) * width + x + _x] = from.pixels[(y + (int)_source.y) * from.width + x + (int)_source.x];
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] _pixels) => pixels = (Color[])_pixels.Clone();

        /// <summary>Uploads to the graphics card in the engine; here the pixels are already where they are read.</summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                int row = height - 1 - i / width, at = (row * width + i % width) * 4;
                Color c = pixels[i];
                data[at] = (byte)(c.r * 255);
                data[at + 1] = (byte)(c.g * 255);
                data[at + 2] = (byte)(c.b * 255);
                data[at + 3] = (byte)(c.a * 255);
            }
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class NonReorderable : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string _header)
        {
        }
    }

    public class ContextMenu : Attribute
    {
        public string menuItem;
        public ContextMenu(string _item) => menuItem = _item;
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName, fileName;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAs : Attribute
    {
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T _value);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction _action) => listeners.Add(_action);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (UnityAction item in listeners.ToArray()) item();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick;
        public bool interactable = true;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        /// <summary>Sizes the image to its sprite in the engine; placeholder sprites have no size.</summary>
        public void SetNativeSize()
        {
        }
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }
}

namespace RTLTMPro
{
    public class RTLTextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public TMPro.TMP_FontAsset font;
        public UnityEngine.Material fontMaterial;
    }

    public class RTLTextMeshPro3D : RTLTextMeshPro
    {
    }
}
