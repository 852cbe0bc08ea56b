// Stand-in for vvvv's plug-in interface: only what the nodes and the example host call.
using System;
using System.Collections.Generic;
using VVVV.PluginInterfaces.V2;

namespace VVVV.PluginInterfaces.V2
{
	public interface IPluginEvaluate
	{
		void Evaluate(int SpreadMax);
	}

	public interface ISpread<T>
	{
		int SliceCount { get; set; }
		T this[int index] { get; set; }
	}

	public class PluginInfoAttribute : Attribute
	{
		public string Name { get; set; }
		public string Category { get; set; }
		public string Help { get; set; }
		public string Tags { get; set; }
	}

	public class InputAttribute : Attribute
	{
		public InputAttribute(string name) { Name = name; }
		public string Name { get; }
		public double DefaultValue { get; set; }
		public double[] DefaultColor { get; set; }
	}

	public class OutputAttribute : Attribute
	{
		public OutputAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}

namespace VVVV.PluginInterfaces.V1
{
	// The host's spread: slice indices wrap modulo SliceCount, negative ones too.
	public class Spread<T> : ISpread<T>
	{
		readonly List<T> FSlices = new List<T>();

		public int SliceCount
		{
			get { return FSlices.Count; }
			set
			{
				if (value < FSlices.Count) FSlices.RemoveRange(value, FSlices.Count - value);
				while (FSlices.Count < value) FSlices.Add(default(T));
			}
		}

		public T this[int index]
		{
			get { return FSlices[Wrap(index)]; }
			set { FSlices[Wrap(index)] = value; }
		}

		int Wrap(int index)
		{
			return (index % FSlices.Count + FSlices.Count) % FSlices.Count;
		}
	}
}

namespace VVVV.Core.Logging
{
	public interface ILogger
	{
	}
}

namespace VVVV.Utils.VColor
{
	public struct RGBAColor
	{
		public double R, G, B, A;
	}

	public static class VColor
	{
		public static RGBAColor LerpRGBA(RGBAColor a, RGBAColor b, double amount)
		{
			return new RGBAColor
			{
				R = a.R + (b.R - a.R) * amount,
				G = a.G + (b.G - a.G) * amount,
				B = a.B + (b.B - a.B) * amount,
				A = a.A + (b.A - a.A) * amount
			};
		}
	}
}

namespace VVVV.Utils.VMath
{
	public struct Vector3D
	{
		public double x, y, z;

		public double Length
		{
			get { return Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3D operator +(Vector3D a, Vector3D b)
		{
			return new Vector3D { x = a.x + b.x, y = a.y + b.y, z = a.z + b.z };
		}

		public static Vector3D operator *(Vector3D a, double s)
		{
			return new Vector3D { x = a.x * s, y = a.y * s, z = a.z * s };
		}

		public static Vector3D operator /(Vector3D a, double s)
		{
			return a * (1 / s);
		}
	}
}
