// Stand-in for the Unity engine: Camera, Canvas, materials, textures, renderers and particle systems as plain holders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fieldOfView { get; set; } = 60f;

        public Color backgroundColor { get; set; } = Color.black;

        public static Camera main
        {
            get
            {
                foreach (Component component in Engine.s_Components)
                {
                    if (component is Camera camera && camera.gameObject.activeInHierarchy && camera.gameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Canvas : Component
    {
        /// <summary>
        /// Always null here and has no setter, whereas Unity lets worldCamera be assigned.
        /// </summary>
        public Camera worldCamera { get; }
    }

    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Shader shader { get; set; }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return m_Textures.TryGetValue(name, out Texture texture) ? texture : null;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_Colors.TryGetValue(name, out Color value) ? value : Color.clear;
        }
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial { get; set; }

        public Material material
        {
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Component
    {
        /// <summary>
        /// Does nothing here, whereas Unity's Clear removes all points of the trail.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public Color startColor { get; set; } = Color.white;

        public void Play()
        {
            Play(true);
        }

        /// <summary>
        /// withChildren is ignored and only the flag changes, whereas Unity's Play(true) also
        /// starts child particle systems.
        /// </summary>
        public void Play(bool withChildren)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
