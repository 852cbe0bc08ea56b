/*
 * Averages a flat spread of interleaved x,y values into one 2D point, summing even slices as x and
 * odd slices as y, then dividing each sum by the pair count.
 */
#region using

using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Core.Logging;

#endregion using

namespace VVVV.Nodes
{
    #region PluginInfo

    [PluginInfo(Name = "Averedge2D",
                Category = "Value",
                Help = "Basic template with one value in/out",
                Tags = "")]
    #endregion PluginInfo
    public class ValueAveredge2DNode : IPluginEvaluate
    {
        #region fields & pins
        [Input("Input", DefaultValue = 1.0)]
        private ISpread<double> FInput;

        [Output("Output")]
        private ISpread<double> FOutput;

        [Import()]
        private ILogger FLogger;
        #endregion fields & pins

        public void Evaluate(int SpreadMax)
        {
            // The output is one point, with x in slice 0 and y in slice 1.
            FOutput.SliceCount = 2;
            double xSum = 0;
            double ySum = 0;
            // Steps by two so that each pass reads one x,y pair.
            for (int i = 0; i < SpreadMax;i+=2 )
            {
                xSum += FInput[i];
                ySum += FInput[i+1];
            }


            // Multiplying by 2 turns the slice count into the pair count, so input 1,2,3,4 gives x
            // = 2*4/4 = 2 and y = 2*6/4 = 3.
            FOutput[0] = 2 * xSum / FInput.SliceCount;
            FOutput[1] = 2 * ySum / FInput.SliceCount;
            
        }
    }
}
