/*
 * Scatters prefabs over a rectangular region using Poisson disc points. OnValidate recomputes the
 * points whenever an inspector value changes, optionally lifting them by a heightmap, and
 * OnDrawGizmos previews them. PlacePrefabs then replaces the container's children with one
 * weighted random prefab per point. Each instance gets a random offset, rotation and scale between
 * its per-prefab bounds. PlacePrefabs needs points from an earlier OnValidate and an assigned
 * container.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PrefabDispenser : MonoBehaviour {

    [Header("Heightmap")]
    public Texture2D HeightMap;

    public float Min;
    public float Max = 5;

    [Header("Distribution")]
    [Range(0.0001f, 1000f)]
    public float space = 1;
    public Vector2 regionSize = Vector2.one;
    public int rejectionSamples = 30;
    public List<PrefabDispenserInfo> prefabDispenserInfos = new List<PrefabDispenserInfo>();

    [Header("Customization")]
    public Color _gizmoColor = new Color(1,0,0,0.25f);

    [Header("Prefabs")]
    public Transform container;

    
    List<Vector3> points;

    void OnValidate()
    {
        // Points are generated in region space starting at (0,0), then shifted by the container's
        // position, or by the world origin when there is no container.
        var originPosition = container ? container.position : Vector3.zero;

        if (HeightMap == null){
            points = (
                PoissonDiscSampling.GeneratePoints(space, regionSize, rejectionSamples)
                .Select(vec2 => originPosition + new Vector3(vec2.x, 0, vec2.y))).ToList();
        }
        else{
            points = (
                PoissonDiscSampling.GeneratePoints(space, regionSize, rejectionSamples)
                .Select(vec2 => originPosition + new Vector3(vec2.x, GetHeightAt(vec2), vec2.y))).ToList();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(
            (container ? container.position : Vector3.zero) + 
            new Vector3(regionSize.x/2, 0, regionSize.y/2),
            
            new Vector3(regionSize.x, 0, regionSize.y));

        //if we do not want to display the result rendered from the Generate Points method (red spheres by default),
        //set the alpha value of the 'gizmoColor' to 0.
        if (_gizmoColor.a == 0 || points == null){
            return;
        }

        Gizmos.color = _gizmoColor;
        foreach (Vector3 point in points)
        {
            Gizmos.DrawSphere(point, space / 2); 
        }
    }

    /// <summary>
    /// Maps a region position to a heightmap pixel and turns its red channel into a height between
    /// Min and Max. Example: regionSize.x 10, position.x 5 and width 256 give percentX 0.5 and
    /// column 128; position.x 10 gives 256, which is clamped to 255.
    /// </summary>
    public float GetHeightAt(Vector2 position)
    {
        var percentX = Mathf.InverseLerp(0, regionSize.x, position.x);
        var percentY = Mathf.InverseLerp(0, regionSize.y, position.y);

        // The clamp keeps the index within the last pixel.
        var x = Mathf.Clamp(Mathf.RoundToInt(Mathf.Lerp(0, HeightMap.width, percentX)), 0, HeightMap.width - 1);
        var y = Mathf.Clamp(Mathf.RoundToInt(Mathf.Lerp(0, HeightMap.height, percentY)), 0, HeightMap.height - 1);

        var pixel = HeightMap.GetPixel(x, y);
        var greyValue = pixel.r;

        return Mathf.Lerp(Min, Max, greyValue);
    }

    public void PlacePrefabs()
    {
        // Clear previous.
		for (int childIndex = container.childCount-1; childIndex >= 0; childIndex--)
		{
            // Children are removed from the last one down, so the indices of those still to be
            // removed stay valid.
            DestroyImmediate(container.transform.GetChild(childIndex).gameObject);
        }

        // One weighted draw per point; the ProbabilityOfSpawn values act as relative weights and
        // need not sum to 1.
        var prefabs = RandomDrawer.Draw(
            prefabDispenserInfos.Select(prefabProb => (prefabProb, prefabProb.ProbabilityOfSpawn)), 
            points.Count);
        var i = 0;
        
        foreach(var position in points)
        {
            var prefab = prefabs[i];

            var obj = Instantiate(prefab.Prefab, position, Quaternion.identity, container.transform);
            obj.name += $"(dispensed {i})";

            var tr = obj.transform;
            var distribPosition = Random.Range(0f, 1f);
            // Offset, rotation and scale each use their own independent draw, so they vary
            // separately.
            tr.localPosition += Vector3.Lerp(prefab.MinPosition, prefab.MaxPosition, distribPosition);
            
            var distribRotation = Random.Range(0f, 1f);
            tr.localRotation = Quaternion.Lerp(Quaternion.Euler(prefab.MinRotation), Quaternion.Euler(prefab.MaxRotation), distribRotation);
            
            var distribScale = Random.Range(0f, 1f);
            tr.localScale = Vector3.Lerp(prefab.MinScale, prefab.MaxScale, distribScale);

            i++;
        }
    }
}
