/*
 * Splits the input into pairs, finds the midpoint of the range of each pair's first value, and
 * routes whole pairs to Output A or B by which side of that midpoint they fall.
 */
#region usings
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V2;

using VVVV.Core.Logging;
#endregion usings

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name = "Split2Groups", Category = "Value", Help = "Basic template with one value in/out", Tags = "")]
	#endregion PluginInfo
	public class ValueSplit2GroupsNode : IPluginEvaluate
	{
		#region fields & pins
		[Input("Input", DefaultValue = 1.0)]
		ISpread<double> FInput;
		
		[Input("Swap outputs")]
		ISpread<bool> FSwap;
		
		[Output("Output A")]
		ISpread<double> FOutputA;
		
		[Output("Output B")]
		ISpread<double> FOutputB;
		
		[Import()]
		ILogger FLogger;
		#endregion fields & pins
		
		//called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
			// Sized for the worst case so the writes below stay in range, then trimmed to the
			// filled count at the end.
			FOutputA.SliceCount = SpreadMax;
			FOutputB.SliceCount = SpreadMax;
			
			double min = FInput[0], max = FInput[0];
			
			for (int i = 0; i < SpreadMax; i+=2) {
				if (min > FInput[i]) { min = FInput[i]; }
				if (max < FInput[i]) { max = FInput[i]; }
			}
			
			double avg = (min + max) * 0.5;
			
			int outA = 0, outB = 0;
			
			for (int i = 0; i < SpreadMax; i+=2) {
				// With first values 1 and 5, avg is 3: 5 goes to A and 1 to B, reversed when
				// swapped; a value equal to avg goes to B either way.
				if ((FInput[i] < avg && FSwap[i]) || (FInput[i] > avg && !FSwap[i])) {
					
					FOutputA[outA] = FInput[i];
					FOutputA[outA+1] = FInput[i+1];
					
					outA += 2;
					
				} else {
					
					FOutputB[outB] = FInput[i];
					FOutputB[outB+1] = FInput[i+1];
					
					outB += 2;
					
				}
			}
			
			FOutputA.SliceCount = outA;
			FOutputB.SliceCount = outB;
		}
	}
}
