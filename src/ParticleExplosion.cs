using System.Collections;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Allows for particle explosion effects while playing a particle system.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class ParticleExplosion : MonoBehaviour
{
	#region Variables and Properties

	/// <summary>
	/// The duration of the glow effect.
	/// </summary>
	[Tooltip("The duration of the glow effect.")]
	[SerializeField]
	private float _glowTime = 0.75f;
	/// <summary>
	/// About one 60 Hz frame, in seconds.
	/// </summary>
	private float _timeRate = 0.01666667f;

	/// <summary>
	/// The particle system responsible for the particle explosion effect.
	/// </summary>
	[SerializeField]
	[Tooltip("The particle system responsible for the particle explosion effect.")]
	private ParticleSystem _particleSystem;

	/// <summary>
	/// Event triggered when the particle system has ended its animation.
	/// </summary>
	[Tooltip("Event triggered when the particle system has ended its animation.")]
	public UnityEvent OnParticulesEnd;

	/// <summary>
	/// Event triggered when the particle system has started its animation.
	/// </summary>
	[Tooltip("Event triggered when the particle system has started its animation.")]
	public UnityEvent OnParticulesStart;

	/// <summary>
	/// The material resources used for the rendering aspect of the effect.
	/// </summary>
	private Material _material;
	/// <summary>
	/// The mesh renderer linked to the effect's aspect.
	/// </summary>
	private MeshRenderer _meshRenderer;
	/// <summary>
	/// The base color of the material used.
	/// </summary>
	private Color _baseColor;


    #endregion

    #region MonoBehaviour Callbacks

    /// <summary>
    /// Initialize internal properties.
    /// </summary>
    private void Awake()
    {
		_meshRenderer = GetComponent<MeshRenderer>();
		_material = _meshRenderer.material;
		_baseColor = _material.GetColor("_EmissionColor");
    }

    #endregion

    #region Methods

    /// <summary>
    /// Launch the particle explosion effect.
    /// </summary>
    public void Play()
	{
		// Reset so the first step of the glow measures time from this call.
		_lastTime = Time.time;
		StartCoroutine(Glow());
	}

	[SerializeField]
	[Tooltip("Does the material linked to the mesh renderer use a texture?")]
	private bool _materialHasTexture;
	private float _lastTime;



	/// <summary>
	/// Coroutine used for glowing effect on the renderer aspect of the effect.
	/// </summary>
	/// <returns></returns>
	private IEnumerator Glow()
	{
		// Progress reaches 1 after _glowTime seconds; zero glow time gives infinite speed and
		// finishes in one step.
		float speed = 1.0f / _glowTime;
		float progress = 0.0f;
		// Textured materials need a much brighter emission to read as white.
		Color endColor = _materialHasTexture ? Color.white * 10.0f : Color.white;
		while (progress < 1.0f)
		{
			float currentTime = Time.time;
			float delta = currentTime - _lastTime;
			_lastTime = currentTime;
			progress += speed * delta;

			// Unclamped, so the last step can overshoot the end colour slightly.
			Color newColor = Color.LerpUnclamped(_baseColor, endColor, progress);
			// Every step sets the colour on the renderer's own material, taken at Awake.
			_material.SetColor("_EmissionColor", newColor);

			yield return new WaitForSeconds(_timeRate);
		}

		if (HasParticleSystem())
		{
			OnParticulesStart.Invoke();
			_particleSystem.Play();
		}

		// The mesh is hidden when the glow ends, whether or not a particle system plays.
		_meshRenderer.enabled = false;
		// Waits one particle cycle before raising the end event.
		yield return new WaitForSeconds(HasParticleSystem() ? _particleSystem.main.duration : 0f);
		if (HasParticleSystem())
		{ 
			OnParticulesEnd?.Invoke();
		}
		yield return null;
	}

	/// <summary>
	/// Return true if the class contains a particle system.
	/// </summary>
	/// <returns></returns>
	public bool HasParticleSystem()
	{
		return _particleSystem != null;
	}

	#endregion

	// Update is called once per frame
	private void Update()
    {

    }
}
