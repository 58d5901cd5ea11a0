using UnityEngine;
using EZObjectPools;

/// <summary>
/// this script is to help the pool know when to turn and objects off when using particle systems
/// when the particles are finished, the object is disabled
/// in order to use this, you need to at a 'particle system disable' script to your particle object prefab and link it up
/// </summary>

[AddComponentMenu("EZ Object Pool/Pooled Objects/Particle System Disable")]
public class ParticleSystemDisable : PooledObject
{
	public ParticleSystem Particles;

	void Awake()
	{
		//if we havn't set a particle system, search for one in the children
		if (Particles == null)
		{
			// Awake runs only once, so the child system found here stays cached across pool reuse.
			this.Particles = this.GetComponentInChildren<ParticleSystem>();
		}
	}

	void OnEnable()
	{
		//if no particle system is found, be sure the user knows about it
		if (this.Particles == null)
		{
			Debug.LogError("ParticleSystemDisable " + gameObject.name + " could not find any particle systems!");
		}
	}

	void Update()
	{
		//when at end of life & particle system not playing, set to parent
		if (!this.Particles.IsAlive())
		{
			// Reparent under the pool before deactivating so the object is back in the pool's
			// hierarchy; once it is inactive, Update stops running.
			transform.parent = ParentPool.transform;
			this.gameObject.SetActive(false);
		}
	}
}
