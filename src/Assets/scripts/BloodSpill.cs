/*
 * Grows or shrinks a blood spill object toward unit scale each frame, easing each axis separately
 * with Lerp.
 */
using System;
using UnityEngine;

[Serializable]
public class BloodSpill : MonoBehaviour
{
	private Transform _transform;

	public BloodSpill()
	{
	}

	public virtual void Awake()
	{
		_transform = transform;
	}

	public virtual void Update()
	{
		// With a frame time dt, each axis moves the fraction dt of its remaining gap to 1. For
		// example, 0.5 with dt 0.02 becomes 0.51, so it approaches 1 without ever overshooting.
		Single scaleX = Mathf.Lerp(_transform.localScale.x, 1f, Time.deltaTime);
		Vector3 localScale = _transform.localScale;
		localScale.x = scaleX;
		_transform.localScale = localScale;

		Single scaleY = Mathf.Lerp(_transform.localScale.y, 1f, Time.deltaTime);
		localScale = _transform.localScale;
		localScale.y = scaleY;
		_transform.localScale = localScale;

		Single scaleZ = Mathf.Lerp(_transform.localScale.z, 1f, Time.deltaTime);
		localScale = _transform.localScale;
		localScale.z = scaleZ;
		_transform.localScale = localScale;
	}

	public virtual void Main()
	{
	}
}
