// Stand-in for the third-party Perlin helper class: seeded 3D gradient noise.
using System;

public class Perlin
{
	static readonly int[,] _gradients =
	{
		{ 1, 1, 0 }, { -1, 1, 0 }, { 1, -1, 0 }, { -1, -1, 0 },
		{ 1, 0, 1 }, { -1, 0, 1 }, { 1, 0, -1 }, { -1, 0, -1 },
		{ 0, 1, 1 }, { 0, -1, 1 }, { 0, 1, -1 }, { 0, -1, -1 }
	};

	readonly int[] _perm = new int[512];

	/// <summary>Builds the lattice for a seed; the same seed always gives the same noise.</summary>
	public Perlin(int seed)
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++)
		{
			p[i] = i;
		}
		uint state = (uint)seed * 2654435761u + 0x6D2B79F5u;
		if (state == 0)
		{
			state = 0xA5A5A5A5u;
		}
		for (int i = 255; i > 0; i--)
		{
			state ^= state << 13;
			state ^= state >> 17;
			state ^= state << 5;
			int j = (int)(state % (uint)(i + 1));
			int tmp = p[i];
			p[i] = p[j];
			p[j] = tmp;
		}
		for (int i = 0; i < 512; i++)
		{
			_perm[i] = p[i & 255];
		}
	}

	/// <summary>Smooth gradient noise at (x, y, z), roughly in -1..1, zero at whole-number points.</summary>
	public float Noise(float x, float y, float z)
	{
		double fx = Math.Floor(x);
		double fy = Math.Floor(y);
		double fz = Math.Floor(z);
		int xi = (int)((long)fx & 255);
		int yi = (int)((long)fy & 255);
		int zi = (int)((long)fz & 255);
		double dx = x - fx;
		double dy = y - fy;
		double dz = z - fz;

		double u = Fade(dx);
		double v = Fade(dy);
		double w = Fade(dz);

		int a = _perm[xi] + yi;
		int aa = _perm[a] + zi;
		int ab = _perm[a + 1] + zi;
		int b = _perm[xi + 1] + yi;
		int ba = _perm[b] + zi;
		int bb = _perm[b + 1] + zi;

		double x1 = Lerp(Grad(_perm[aa], dx, dy, dz), Grad(_perm[ba], dx - 1, dy, dz), u);
		double x2 = Lerp(Grad(_perm[ab], dx, dy - 1, dz), Grad(_perm[bb], dx - 1, dy - 1, dz), u);
		double y1 = Lerp(x1, x2, v);
		double x3 = Lerp(Grad(_perm[aa + 1], dx, dy, dz - 1), Grad(_perm[ba + 1], dx - 1, dy, dz - 1), u);
		double x4 = Lerp(Grad(_perm[ab + 1], dx, dy - 1, dz - 1), Grad(_perm[bb + 1], dx - 1, dy - 1, dz - 1), u);
		double y2 = Lerp(x3, x4, v);
		double result = Lerp(y1, y2, w);
		if (result > 1.0)
		{
			result = 1.0;
		}
		else if (result < -1.0)
		{
			result = -1.0;
		}
		return (float)result;
	}

	static double Fade(double t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	static double Lerp(double a, double b, double t)
	{
		return a + (b - a) * t;
	}

	static double Grad(int hash, double x, double y, double z)
	{
		int g = hash % 12;
		return _gradients[g, 0] * x + _gradients[g, 1] * y + _gradients[g, 2] * z;
	}
}
