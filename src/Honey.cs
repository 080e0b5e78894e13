using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(AudioSource))]
public class Honey : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The honey material. (Must have an attribute \"_Plane\" of type Vector4 to determine the fill.)")]
    private Material _honeyMaterial;
    
    [SerializeField]
    [Tooltip("The gameobject representing the topmost face of the honey.")]
    private GameObject _honeyCap;

    [SerializeField]
    [Tooltip("The point where the pollen should go when released by the bee.")]
    private GameObject _deposit;
    public GameObject Deposit => _deposit;
    
    [SerializeField]
    [Tooltip("The initial height of the honey (in the local coordinate system of the mesh).")]
    private float _height = 1;
    
    /// <summary>
    /// 0 maps to slightly below the lowest mesh vertex and 1 slightly above the highest, because of
    /// the offset margins.
    /// </summary>
    public float Percentage
    {
        set
        {
            Height = Mathf.Lerp(MinHeight, MaxHeight, value);
            // The cap is hidden when empty so no face floats at the bottom of the jar.
            _honeyCap.SetActive(value > 0);
        }
        get => Mathf.InverseLerp(MinHeight, MaxHeight, Height);
    }

    /// <summary>
    /// Contains all the height for which we will calculate radiuses.
    /// </summary>
    private SortedList<float, float> _heightToRadius = new SortedList<float, float>();

    private float _minHeight;
    private float _maxHeight;
    private float MinHeight => _minHeight - _offset;
    private float MaxHeight => _maxHeight + _offset;
    /// <summary>
    /// Widens the fill range by 0.01 local units on each side so 0 and 1 fully empty and fully fill
    /// the mesh.
    /// </summary>
    private const float _offset = 0.01f;
    
    private float Height
    {
        get => _height;
        set
        {
            // Skips the material rebuild when nothing changes; the comparison is before clamping,
            // so an out-of-range repeat still reclamps.
            if (value == _height)
            {
                return;
            }
            _height = Mathf.Clamp(value, MinHeight, MaxHeight);
            UpdateAppearance();
        }
    }

    private void Awake()
    {
        foreach (var vertex in GetComponent<MeshFilter>().mesh.vertices)
        {
            var radius = new Vector2(vertex.x, vertex.z).magnitude;
            var height = vertex.y;
            if (!_heightToRadius.ContainsKey(height))
            {
                _heightToRadius[height] = radius;
            }
        }

        // Assumes the mesh has at least one vertex; First and Last throw on an empty list.
        _minHeight = _heightToRadius.Keys.First();
        _maxHeight = _heightToRadius.Keys.Last();
        // Must run after the height range is known, since Percentage maps through MinHeight and
        // MaxHeight.
        Percentage = 0;

        UpdateAppearance();
    }

    void UpdateAppearance()
    {
        // Plane with upward normal whose w places it at the honey surface in world height, e.g.
        // position y 2, height 0.5, scale 2 gives w -3.
        var plane = new Vector4(0, 1, 0,
            -transform.position.y - _height * transform.lossyScale.y);

        // A new material instance is created on every update so each jar has its own plane value;
        // the previous one is destroyed.
        Destroy(GetComponent<MeshRenderer>().material);
        Material material = new Material(_honeyMaterial);
        material.SetVector("_Plane", plane);
        GetComponent<MeshRenderer>().material = material;

        // Height is in local space, so the cap follows the jar's scale and position.
        _honeyCap.transform.localPosition = new Vector3(0, _height, 0);
        var capRadius = GetRadiusForHeight(_height);
        _honeyCap.transform.localScale = new Vector3(capRadius, capRadius, capRadius);
    }

    /// <summary>
    /// Destroys the provided pollen gameobject.
    /// </summary>
    public void DropPollen(GameObject pollen)
    {
        Destroy(pollen);
    }
    
    /// <summary>
    /// Returns the radius of the jar at a certain height. We are approximating the radius to be linear between
    /// sampled points of the graph defining the jar's contour ({Height=>Radius} graph).
    ///
    /// The sampled points are defined by the mesh and retrieved by iterating one each vertex and collecting the radius
    /// and height of the point. Then its stored in a key-value data-structure and queried to retrieved approximated
    /// radiuses.
    /// </summary>
    private float GetRadiusForHeight(float height)
    {
        // Outside the sampled range the radius is held at the end value instead of extrapolated.
        if (height < _minHeight)
        {
            return _heightToRadius.Values.First();
        }

        if (height > _maxHeight)
        {
            return _heightToRadius.Values.Last();
        }

        int nextSampledHeightIdx = _heightToRadius.ClosestGreaterKeyIdx(height);

        if (nextSampledHeightIdx == 0)
        {
            return _heightToRadius.Values.First();
        }

        float previousSampledHeight = _heightToRadius.Keys[nextSampledHeightIdx - 1];
        float nextSampledHeight = _heightToRadius.Keys[nextSampledHeightIdx];

        float previousSampledHeightRadius = _heightToRadius.Values[nextSampledHeightIdx-1];
        float nextSampledHeightRadius = _heightToRadius.Values[nextSampledHeightIdx];

        float k = Mathf.InverseLerp(previousSampledHeight, nextSampledHeight, height);

        // Linear interpolation between neighbours, e.g. radii 1 at 0 and 3 at 2 give 2 at height
        // 1.
        return Mathf.Lerp(previousSampledHeightRadius, nextSampledHeightRadius, k);
    }

    private void Start()
    {
    
    }

    // Update is called once per frame
    private void Update()
    {
        // Re-clips when the jar moves, since the plane is expressed in world space.
        if (transform.hasChanged)
        {
            UpdateAppearance();
        }
    }
}
