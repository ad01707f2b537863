/*
 * Builds one material per shader name on first request and hands back that same instance
 * afterwards; Dispose destroys them all. DontSave keeps the materials out of saved scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);
                
                if (shader == null)
                {
                    // A missing shader throws and nothing is cached, so a later call searches
                    // again.
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
                }
                
                material = new Material(shader);
                // Keeps the text after the last slash, so "Hidden/Post FX/Bloom" gives "PostFX -
                // Bloom"; with no slash the whole name is used.
                material.name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1));
                material.hideFlags = HideFlags.DontSave;
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            var enumerator = m_Materials.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy(material);
            }

            // Clearing after destroying lets Get create fresh materials if called again.
            m_Materials.Clear();
        }
    }
}
