/*
 * Outputs playback progress: elapsed seconds since a stored start mark, divided by the summed
 * slice durations. Reset sets the mark so that elapsed equals the reset value; while paused, the
 * mark moves by each frame's duration, which freezes elapsed.
 */
#region usings
using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Core.Logging;
#endregion usings

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name = "mixValuesByTimedKeyFrames", Category = "Value", Help = "Basic template with one value in/out", Tags = "")]
	#endregion PluginInfo
	public class ValuemixValuesByTimedKeyFramesNode : IPluginEvaluate
	{
		#region fields & pins
		[Input("Stacked Input Times (Length) Field", DefaultValue = 1.0)]
		private ISpread<double> FInputTimes;

		[Input("Play")]
		private ISpread<bool> FPlay;

		[Input("Reset")]
		private ISpread<bool> FReset;

		[Input("Reset to Value", DefaultValue = 0.0)]
		private ISpread<double> FResetTo;

		[Output("Output Value")]
		private ISpread<double> FOutput;
        private long start;
        private long lastFrameTicks;

        [Import()]
		private ILogger FLogger;
		#endregion fields & pins
        //called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
            //Set fields sliceCounts
            FOutput.SliceCount = 1;
            DateTime now = DateTime.Now;

            //get totalTime
            double totalTime = 0.0;
            
            if (FReset[0])
            {
                // Reset to Value is in seconds; one DateTime tick is 100 ns.
                start = now.Ticks - (long)(FResetTo[0] * TimeSpan.TicksPerSecond);
            }
            else if(!FPlay[0])
            {
                // just to keep the same timing on startup.
                start += now.Ticks - lastFrameTicks;
            }

            // Updated on every frame, so a later pause adds only one frame's gap.
            lastFrameTicks = now.Ticks;

            for (int i = 0; i < FInputTimes.SliceCount; i++)
			{
                totalTime += FInputTimes[i];
			}

            double timeDiff = (now.Ticks - start) * 0.0000001;
            // Example: times 2 and 3 sum to 5, so 2.5 s elapsed gives 0.5; values past 1 are not
            // clamped, and a zero sum gives infinity or NaN.
            FOutput[0] = timeDiff/totalTime;
		}
	}
}
