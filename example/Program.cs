// Does vvvv's part for one node: wires its pins, sets them, evaluates it frame after frame and
// prints its output pins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using VVVV.Nodes;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;

/// <summary>
/// Finds the node class by its PluginInfo name, replaces each Input or Output field with a new
/// Spread, and keeps those spreads keyed by pin name, so that Frame and Get reach the same objects
/// the node reads and writes.
/// </summary>
public class Host
{
	readonly IPluginEvaluate FNode;
	/// <summary>
	/// Declared dynamic so that Fill and SliceCount bind to each spread's own element type at run
	/// time.
	/// </summary>
	readonly Dictionary<string, dynamic> FInputs = new Dictionary<string, dynamic>();
	readonly Dictionary<string, dynamic> FOutputs = new Dictionary<string, dynamic>();

	public Host(string nodeName)
	{
		// Only the assembly holding ValueSplit2GroupsNode is searched, and the first type whose
		// PluginInfo Name equals nodeName is taken; types without the attribute give null and
		// never match.
		var type = typeof(ValueSplit2GroupsNode).Assembly.GetTypes()
			.FirstOrDefault(t => t.GetCustomAttribute<PluginInfoAttribute>()?.Name == nodeName)
			?? throw new ArgumentException("unknown node: " + nodeName);
		FNode = (IPluginEvaluate)Activator.CreateInstance(type);
		// Only non-public instance fields are scanned; a field of type ISpread<double> gets a
		// Spread<double>, built from the field's generic argument.
		foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			var input = field.GetCustomAttribute<InputAttribute>();
			var output = field.GetCustomAttribute<OutputAttribute>();
			if (input == null && output == null) continue;
			dynamic spread = Activator.CreateInstance(typeof(Spread<>).MakeGenericType(field.FieldType.GetGenericArguments()));
			field.SetValue(FNode, spread);
			// A field carrying both attributes is treated only as an output and gets no default.
			if (output != null)
			{
				FOutputs[output.Name] = spread;
				continue;
			}
			FInputs[input.Name] = spread;
			// A set DefaultColor supplies r,g,b,a, so four values make one colour slice; otherwise
			// the pin gets one slice of DefaultValue.
			Fill(spread, input.DefaultColor ?? new[] { input.DefaultValue });
		}
	}

	// "pin name=v1,v2,..."; a colour pin takes r,g,b,a per slice, a bool pin 0 or 1.
	void Set(string assignment)
	{
		// An assignment without '=' has no parts[1] and throws, which Main reports; "pin=" with
		// nothing after it empties the pin to zero slices.
		var parts = assignment.Split('=');
		if (!FInputs.TryGetValue(parts[0], out var spread)) throw new ArgumentException("unknown pin: " + parts[0]);
		Fill(spread, parts[1] == "" ? new double[0] : parts[1].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
	}

	/// <summary>
	/// For colour pins, values are taken four at a time and leftovers are dropped: 6 values give
	/// one slice and ignore the last two; other types go through Convert.ChangeType, so 1 on a bool
	/// pin gives true.
	/// </summary>
	static void Fill<T>(Spread<T> spread, double[] values)
	{
		bool color = typeof(T) == typeof(RGBAColor);
		spread.SliceCount = color ? values.Length / 4 : values.Length;
		for (int i = 0; i < spread.SliceCount; i++)
			spread[i] = color
				? (T)(object)new RGBAColor { R = values[4 * i], G = values[4 * i + 1], B = values[4 * i + 2], A = values[4 * i + 3] }
				: (T)Convert.ChangeType(values[i], typeof(T));
	}

	// One frame: sets the pins, then evaluates the node.
	public void Frame(params string[] assignments)
	{
		// Pins not named keep their values from earlier frames.
		foreach (var assignment in assignments) Set(assignment);
		// SpreadMax is the largest input slice count; a node with no input pins makes Max throw.
		FNode.Evaluate(FInputs.Values.Max(spread => (int)spread.SliceCount));
	}

	// An output pin's slices as numbers, a colour as its r,g,b,a.
	public double[] Get(string pin)
	{
		var numbers = new List<double>();
		dynamic spread = FOutputs[pin];
		for (int i = 0; i < spread.SliceCount; i++)
		{
			object slice = spread[i];
			numbers.AddRange(slice is RGBAColor c ? new[] { c.R, c.G, c.B, c.A } : new[] { Convert.ToDouble(slice) });
		}
		return numbers.ToArray();
	}

	public void Print()
	{
		// Pins print in the order the constructor added them.
		foreach (var pin in FOutputs.Keys)
			Console.WriteLine(pin + "=" + string.Join(",", Get(pin).Select(v => v.ToString(CultureInfo.InvariantCulture))));
	}

	static int Main(string[] args)
	{
		// Exit codes: 2 for usage, 1 when any exception's message was printed, 0 otherwise.
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: example <node name> [\"<pin name>=<v1>,<v2>,...\"]...");
			return 2;
		}
		try
		{
			var host = new Host(args[0]);
			host.Frame(args.Skip(1).ToArray());
			host.Print();
			// Each line of redirected input is one more frame: "pin=values" separated by ';'.
			for (string line; Console.IsInputRedirected && (line = Console.ReadLine()) != null; )
			{
				host.Frame(line.Split(';', StringSplitOptions.RemoveEmptyEntries));
				host.Print();
			}
			return 0;
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e.Message);
			return 1;
		}
	}
}
