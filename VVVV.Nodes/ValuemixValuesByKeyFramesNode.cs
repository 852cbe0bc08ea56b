/*
 * Blends two neighbouring frames from a flat list of values stored back to back, each frame being
 * Input Field Length values long. The integer part of Input Morph Float picks a frame, and the
 * fractional part blends it linearly toward the next frame.
 */
#region usings
using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;

using VVVV.Core.Logging;
#endregion usings

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name = "mixValuesByKeyFrames", 
	            Category = "Value", 
	            Help = "Basic template with one value in/out", 
	            Tags = ""
	           )]
	#endregion PluginInfo
	public class ValuemixValuesByKeyFramesNode : IPluginEvaluate
	{
		#region fields & pins
		[Input("Stacked Input Field", DefaultValue = 1)]
		ISpread<double> FInput;
		
		[Input("Input Field Length", DefaultValue = 1)]
		ISpread<int> FLength;
		
		[Input("Input Morph To", DefaultValue = 0)]
		ISpread<int> FMorphTo;
		
		[Input("Input Morph Float", DefaultValue = 0)]
		ISpread<double> FMorphFloat;
		
		[Input("Time", DefaultValue = 0)]
		ISpread<double> FTime;
		
		[Input("TimeToSetIn Multiplier", DefaultValue = 1)]
		ISpread<double> FTimeMult;
		
		[Output("One Output Field")]
		ISpread<double> FOutput;

		[Import()]
		ILogger FLogger;
		#endregion fields & pins
		
		//called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
			// Only the first slice of the length pin is read, and the output gets one value per
			// frame element.
			FOutput.SliceCount = FLength[0];
			
			// For 2.25 this gives fract 0.25 and floor 2; a negative value keeps its sign in
			// fract.
			double fract = FMorphFloat[0] %1;
			int floor = Convert.ToInt32(FMorphFloat[0]-fract);
			
			
			int b = 0;
			for (int i = 0; i < FLength[0]; i++) {
				// With length 3 and floor 2, i = 1 reads b = 7 and its partner in the next frame
				// at 10.
				b = (floor*(FLength[0]))+i;
				FOutput[i] = FInput[b] + (fract * (FInput[b+FLength[0]]-FInput[b]) );
			}
			
		}
	}
}
