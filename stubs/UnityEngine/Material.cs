// Stand-in for the Unity engine: Material, an asset that holds its shader and the values set on it; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader m_Shader;
        // The shader properties set on this material, by name (kept in lists so that a copy is a deep copy).
        private List<string> propertyNames = new List<string>();
        private List<object> propertyValues = new List<object>();
        private Vector2 m_MainTextureOffset;

        internal Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        /// <summary>A copy of <paramref name="source"/>: its name, shader and property values.</summary>
        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            propertyNames = new List<string>(source.propertyNames);
            propertyValues = new List<object>(source.propertyValues);
            m_MainTextureOffset = source.m_MainTextureOffset;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        /// <summary>The main colour ("_Color"); white until one is set.</summary>
        public Color color
        {
            get { return Get("_Color", Color.white); }
            set { Set("_Color", value); }
        }

        /// <summary>The main texture ("_MainTex").</summary>
        public Texture mainTexture
        {
            get { return Get<Texture>("_MainTex", null); }
            set { Set("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return m_MainTextureOffset; }
            set { m_MainTextureOffset = value; }
        }

        /// <summary>Whether the property has been given a value on this material (the shaders here declare none of their own).</summary>
        public bool HasProperty(string name)
        {
            return propertyNames.Contains(name);
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public void SetColor(string name, Color value)
        {
            Set(name, value);
        }

        public void SetVector(string name, Vector4 value)
        {
            Set(name, value);
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            Set(name, value);
        }

        public void SetTexture(string name, Texture value)
        {
            Set(name, value);
        }

        private void Set(string name, object value)
        {
            int index = propertyNames.IndexOf(name);
            if (index < 0)
            {
                propertyNames.Add(name);
                propertyValues.Add(value);
            }
            else
            {
                propertyValues[index] = value;
            }
        }

        private T Get<T>(string name, T fallback)
        {
            int index = propertyNames.IndexOf(name);
            return index >= 0 && propertyValues[index] is T value ? value : fallback;
        }
    }
}
