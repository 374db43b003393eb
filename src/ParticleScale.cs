/*
 * Scales a particle effect by ScaleSize. Each child system's start size and its renderer's length
 * and velocity scales are multiplied by the magnitude of the resulting local scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleScale : MonoBehaviour
{
	public float ScaleSize = 1;
	private List<float> initialSizes = new List<float>();
	
	private void Awake()
	{
		foreach (var system in this.gameObject.GetComponentsInChildren<ParticleSystem>())
		{
			// 储存一下初始值
			initialSizes.Add(system.startSize);
			var pRender = system.GetComponent<ParticleSystemRenderer>();
			if (pRender)
			{
				initialSizes.Add(pRender.lengthScale);
				initialSizes.Add(pRender.velocityScale);
			}
		}
	}

	void Start()
	{
		this.gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
		// Awake stored one or three values per system in this same order, so i walks the list in
		// step. For example, ScaleSize 1 gives a magnitude of sqrt(3), about 1.73.
		int i = 0;
		foreach (var system in this.gameObject.GetComponentsInChildren<ParticleSystem>())
		{
			// 开始计算
			system.startSize = initialSizes[i++] * this.gameObject.transform.localScale.magnitude;
			var pRender = system.GetComponent<ParticleSystemRenderer>();
			if (pRender)
			{
				pRender.lengthScale = initialSizes[i++] * this.gameObject.transform.localScale.magnitude;
				pRender.velocityScale = initialSizes[i++] * this.gameObject.transform.localScale.magnitude;
			}
		}
	}
}
