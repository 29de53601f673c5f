/*
 * Sets one color property on the materials of every listed renderer, by default the emissive
 * color.
 */
using System.Collections.Generic;
using UnityEngine;

// Class that takes all renderers of the character

public class CharacterBody : MonoBehaviour, IChangeColor
{
    [SerializeField]
    private List<Renderer> _renderers;

    public List<Renderer> Renderers
    {
        get
        {
            return _renderers;
        }

        set
        {
            _renderers = value;
        }
    }

    public void SetRendererColor(Color color, string propertyName = "_EmissiveColor")
    {
        if (_renderers == null) return;
        
        // Renderer.material gives each renderer its own material instance, so the shared material
        // asset itself is left unchanged.
        foreach (Renderer r in _renderers)
        {
            r.material.SetColor(propertyName, color);
        }
    }
}
