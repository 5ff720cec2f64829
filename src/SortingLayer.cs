/*
 * Sets the sorting layer and order of renderers, on this object alone or on it and its children,
 * once at Start and again every LateUpdate when enabled.
 */
using UnityEngine;

public class SortingLayer : MonoBehaviour
{
    public string sortingLayerName;
    public int sortingOrder;
    public bool applyToHierarchy;
    public bool executeOnUpdate;


    void Start()
    {
        Apply ();
    }

    void LateUpdate()
    {
        if (!executeOnUpdate)
            return;
        Apply ();
    }

    void Apply()
    {
        if (!applyToHierarchy)
        {
            Renderer rend = GetComponent<Renderer>();
            if(rend)
            {
                // An empty name keeps the renderer's current layer, but the order is still
                // applied.
                if (!string.IsNullOrEmpty(sortingLayerName))
                    rend.sortingLayerName = sortingLayerName;
                rend.sortingOrder = sortingOrder;
            }
        }
        else
        {
            // GetComponentsInChildren also returns this object's own renderer, so the root is
            // covered too.
            Renderer[] rends = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in rends)
            {
                if (!string.IsNullOrEmpty(sortingLayerName))
                    rend.sortingLayerName = sortingLayerName;
                rend.sortingOrder = sortingOrder;
            }
        }
    }
}
