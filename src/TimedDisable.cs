using UnityEngine;
using EZObjectPools;

/// <summary>
/// this script is to help the pool know when to turn and objects off when using particle systems
/// set the 'Disable Time' variable to the lifetime of the particle effect
/// </summary>

[AddComponentMenu("EZ Object Pools/Pooled Objects/Timed Disable")]
public class TimedDisable : PooledObject
{
	float timer;

	/// <summary>
	/// length to wait before disabling the object
	/// </summary>
	public float DisableTime;

	void OnEnable()
	{
		// Reset on every enable because pooled objects are reused; otherwise a reused object would
		// disable on its first frame.
		timer = 0;
	}

	void Update()
	{
		timer += Time.deltaTime;
		if (timer > DisableTime)
		{
			transform.parent = ParentPool.transform;
			this.gameObject.SetActive(false);
		}
	}
}
