using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is used to set the base colour.  Must be attached to the parent in the prefab. Supports prefab variants.
/// Uses MaterialPropertyBlocks to elegantly update the colour without createing a lot of materials.
/// </summary>
[ExecuteAlways]
public class PrefabRecolor : MonoBehaviour
{
    [SerializeField] private Renderer[] renderersToRecolor;
    [Header("Settings")]
    [SerializeField] private Color prefabColor = Color.white;

    private Color OldColor = Color.white;
    private MaterialPropertyBlock _MaterialPropertyBlock;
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
            // Every listed renderer gets the same colour, reapplied on each inspector change and
            // on Start.
            _MaterialPropertyBlock.SetColor("_BaseColor", prefabColor);
            item.SetPropertyBlock(_MaterialPropertyBlock);
        }
    }
}
