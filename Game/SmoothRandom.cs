/*
 * Samples one lazily created FractalNoise at a position that advances with Time.time times speed,
 * so the returned values change gradually over time.
 */
using UnityEngine;

public class SmoothRandom {
	
	static FractalNoise s_Noise;

	public static Vector3 GetVector3(float speed) {
		float basey = Time.time*0.01f*speed;
		
		return new Vector3(Get().HybridMultifractal(basey, 15.73f, 0.58f), Get().HybridMultifractal(basey, 63.94f, 0.58f), Get().HybridMultifractal(basey, 0.2f, 0.58f));			
	}

	public static float Get(float speed) {
		float basey = Time.time*0.01f*speed;
		return Get().HybridMultifractal(basey*0.01f, 15.7f, 0.65f);	
	}

	static FractalNoise Get () {
		if (s_Noise == null)
			s_Noise = new FractalNoise (1.27f, 2.04f, 8.36f);		
		return s_Noise;
	}
}
