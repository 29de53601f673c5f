/*
 * Caches this object's Renderers on enable and sets one color property, _EmissiveColor by default,
 * on each one's material.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ColorChange : MonoBehaviour, IChangeColor
{

    
    private List<Renderer> _renderers;

    public void OnEnable()
    {
        this._renderers = transform.GetComponents<Renderer>().ToList();

    }

    public void SetRendererColor(Color color, string propertyName= "_EmissiveColor")
    {
        // Before OnEnable has run, the list is null and the call does nothing.
        if(_renderers == null){ return; }
        foreach(var r in _renderers)
        {
            r.material.SetColor(propertyName, color);
        }
    }
}
