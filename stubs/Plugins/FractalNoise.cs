// Stand-in for the FractalNoise helper (hybrid multifractal over 2D gradient noise).
using System;

/// <summary>
/// Sums octaves of gradient noise, each octave's frequency "lacunarity" times the last and its
/// weight falling by lacunarity^-H; in the hybrid multifractal each octave is also scaled by the
/// running result, so smooth stretches stay smooth and rough ones get rougher. The permutation is
/// fixed, so the same input always gives the same value.
/// </summary>
public class FractalNoise
{
	private float[] m_exponents;
	private float m_lacunarity;
	private float m_octaves;
	private int[] m_permutation;

	public FractalNoise(float h, float lacunarity, float octaves)
	{
		m_lacunarity = lacunarity;
		m_octaves = octaves;
		m_exponents = new float[(int)octaves + 1];
		for (int i = 0; i < m_exponents.Length; i++)
		{
			m_exponents[i] = (float)Math.Pow(lacunarity, -i * h);
		}

		Random random = new Random(0);
		m_permutation = new int[512];
		int[] order = new int[256];
		for (int i = 0; i < 256; i++)
		{
			order[i] = i;
		}
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int swap = order[i];
			order[i] = order[j];
			order[j] = swap;
		}
		for (int i = 0; i < 512; i++)
		{
			m_permutation[i] = order[i & 255];
		}
	}

	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (Noise(x, y) + offset) * m_exponents[0];
		float weight = result;
		x *= m_lacunarity;
		y *= m_lacunarity;

		int i = 1;
		for (; i < (int)m_octaves; i++)
		{
			if (weight > 1f)
			{
				weight = 1f;
			}
			float signal = (Noise(x, y) + offset) * m_exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= m_lacunarity;
			y *= m_lacunarity;
		}

		// The fractional part of the octave count adds a partial last octave.
		float remainder = m_octaves - (int)m_octaves;
		if (remainder > 0f)
		{
			result += remainder * Noise(x, y) * m_exponents[i];
		}
		return result;
	}

	// Gradient noise in about [-1, 1]: dot products with one of eight gradients at each lattice
	// corner, blended with a quintic fade.
	private float Noise(float x, float y)
	{
		int xi = (int)Math.Floor(x);
		int yi = (int)Math.Floor(y);
		float fx = x - xi;
		float fy = y - yi;
		xi &= 255;
		yi &= 255;

		float n00 = Gradient(m_permutation[m_permutation[xi] + yi], fx, fy);
		float n10 = Gradient(m_permutation[m_permutation[xi + 1] + yi], fx - 1f, fy);
		float n01 = Gradient(m_permutation[m_permutation[xi] + yi + 1], fx, fy - 1f);
		float n11 = Gradient(m_permutation[m_permutation[xi + 1] + yi + 1], fx - 1f, fy - 1f);

		float u = Fade(fx);
		float v = Fade(fy);
		float nx0 = n00 + (n10 - n00) * u;
		float nx1 = n01 + (n11 - n01) * u;
		return nx0 + (nx1 - nx0) * v;
	}

	private static float Fade(float t)
	{
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}

	private static float Gradient(int hash, float x, float y)
	{
		switch (hash & 7)
		{
		case 0: return x + y;
		case 1: return -x + y;
		case 2: return x - y;
		case 3: return -x - y;
		case 4: return x;
		case 5: return -x;
		case 6: return y;
		default: return -y;
		}
	}
}
