// Stand-in for Unity's Random: a seedable static random number source with Unity's ranges, for building the game scripts outside Unity.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Generator = new System.Random(s_Seed);

		// Setting the seed restarts the sequence, so the same seed gives the same numbers.
		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Generator = new System.Random(value);
			}
		}

		// A float in 0..1, both ends included.
		public static float value
		{
			get { return s_Generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		// A float between min and max, both included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// An int from min up to but not including max; min when they are equal.
		// With max below min it gives a value in (max, min], as Unity does.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + (long)(s_Generator.NextDouble() * ((long)max - min)));
			}
			if (min > max)
			{
				return (int)(min - (long)(s_Generator.NextDouble() * ((long)min - max)));
			}
			return min;
		}

		// A uniformly distributed point in the disc of radius 1.
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Generator.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(s_Generator.NextDouble());
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}

		// A uniformly distributed point in the ball of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 direction = onUnitSphere;
				float radius = (float)Math.Pow(s_Generator.NextDouble(), 1.0 / 3.0);
				return direction * radius;
			}
		}

		// A uniformly distributed point on the sphere of radius 1.
		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_Generator.NextDouble() * 2.0 - 1.0;
				double angle = s_Generator.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
				return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
			}
		}
	}
}
