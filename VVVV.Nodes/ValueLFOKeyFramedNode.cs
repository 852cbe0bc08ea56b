/*
 * Drives a keyframed clock from wall-clock time. Each frame it measures the time since a stored
 * start tick, adds an offset, and walks the stacked segment lengths to find which segment that
 * time falls in. The output value is the segment index plus the fraction through that segment,
 * clamped at the segment count; with looping on, reaching the clamp restarts the clock. Pausing
 * shifts the start forward by each frame's gap, so the elapsed time stays frozen.
 */
using System;
using System.ComponentModel.Composition;

using VVVV.Core.Logging;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;


namespace VVVV.Nodes
{
    [PluginInfo(Name = "LFOKeyFramed", Category = "Value", Help = "Basic template with one value in/out", Tags = "")]
    public class ValueLFOKeyFramedNode : IPluginEvaluate
    {
        #region fields & pins
        [Input("Stacked Input Times (Length) Field", DefaultValue = 1.0)]
        ISpread<double> FInputTimes;

        [Input("Play")]
        ISpread<bool> FPlay;

        [Input("Reset")]
        ISpread<bool> FReset;

        [Input("Reset to Value", DefaultValue = 0.0)]
        ISpread<double> FResetTo;

        [Input("Loop")]
        ISpread<bool> FLoop;

        [Input("Time addiction", DefaultValue = 0.0)]
        ISpread<double> FPlusTime;

        private long start;
        private long lastFrameTicks;

        [Output("Output Value")]
        ISpread<double> FOutput;

        [Output("Output Time")]
        ISpread<double> FOutputTime;
        
        [Output("Output Percent")]
        ISpread<double> FOutputPercent;

        [Import()]
        ILogger FLogger;
        #endregion fields & pins

        //called when data for any output pin is requested
        public void Evaluate(int SpreadMax)
        {
            FOutput.SliceCount = 1;
            FOutputTime.SliceCount = 1;
            FOutputPercent.SliceCount = 1;

            DateTime now = DateTime.Now;

            double endtime = 0.0;

            if (FReset[0])
            {
                // Reset places start so that the elapsed time equals the reset value in seconds.
                start = now.Ticks - (long)(FResetTo[0] * TimeSpan.TicksPerSecond);
            }
            else if (!FPlay[0])
            {
                // While paused, moving start by this frame's tick gap keeps the elapsed time
                // constant.
                start += now.Ticks - lastFrameTicks;
            }

            lastFrameTicks = now.Ticks;

            // Ticks are 100 ns, so multiplying by 1e-7 converts them to seconds.
            double ActualTime = (now.Ticks - start) * 1e-7 + FPlusTime[0];
            int i = 0;
            // Sums segment lengths until the sum reaches the time. For example, lengths 1 and 2
            // with time 1.5 stop with i=2 and endtime=3.
            for (; endtime < ActualTime && i < FInputTimes.SliceCount; endtime += FInputTimes[i], i++) ;
            if (now.Ticks != start)
            {
                // Continuing the example: 2 - (3 - 1.5) / 2 = 1.25, which is a quarter of the way
                // into the second segment.
                FOutput[0] = i - (endtime - ActualTime) / FInputTimes[i - 1];
                if (FOutput[0] > FInputTimes.SliceCount)
                {
                    FOutput[0] = FInputTimes.SliceCount;
                    if (FLoop[0])
                    {
                        // With looping on, the next frame measures time from zero again.
                        start = now.Ticks;
                    }
                }
            }
            else
            {
                FOutput[0] = 0.0;
            }
            FOutputTime[0] = ActualTime;
            FOutputPercent[0] = FOutput[0] / FInputTimes.SliceCount;
        }
    }
}
