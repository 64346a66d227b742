using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is used to set the base colour with a random colour.  Must be attached to the parent in the prefab. Supports prefab variants.
/// Uses MaterialPropertyBlocks to elegantly update the colour without createing a lot of materials.
/// </summary>
[ExecuteAlways]
public class PrefabRandomRecolor : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private Renderer[] renderersToRecolor;

    private Color OldColor = Color.white;
    private MaterialPropertyBlock _MaterialPropertyBlock;    
    /// <summary>
    /// Returns every child renderer including inactive ones.
    /// </summary>
    private IEnumerable<Renderer> GetLocalRenderers()
    {
        return GetComponentsInChildren<Renderer>(true);
    }

    private void OnValidate()
    {
        UpdateColor();
    }

    void Start()
    {
        UpdateColor();
    }

    private void UpdateColor()
    {
        if (_MaterialPropertyBlock == null)
            _MaterialPropertyBlock = new MaterialPropertyBlock();

        // Throws if the array is unassigned; an empty entry, as a slot just added in the
        // inspector, is skipped.
        for (int i = 0; i < renderersToRecolor.Length; i++)
        {
            var item = renderersToRecolor[i];
            if (!item) continue;
            // Reading the existing block first keeps other per-renderer properties already set on
            // it.
            item.GetPropertyBlock(_MaterialPropertyBlock);
            // Each renderer gets its own random colour, and it is rerolled whenever the component
            // is validated or started.
            _MaterialPropertyBlock.SetColor("_BaseColor", GetRandomColor());
            item.SetPropertyBlock(_MaterialPropertyBlock);
        }
    }   
    public Color GetRandomColor()
    {
        return new Color(
            Random.Range(0f, 1f),
            Random.Range(0f, 1f),
            Random.Range(0f, 1f)
        );
    }
}
