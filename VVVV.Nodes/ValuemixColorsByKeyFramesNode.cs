#region usings
using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Core.Logging;
#endregion usings

namespace VVVV.Nodes
{
    #region PluginInfo
    [PluginInfo(Name = "mixColorsByKeyFrames", Category = "Value", Help = "Basic template with one value in/out", Tags = "")]
    #endregion PluginInfo
    public class ValuemixColorsByKeyFramesNode : IPluginEvaluate
    {
        #region fields & pins
        [Input("Input Colors", DefaultColor = new double[] {0.1,0.2,0.3,1.0})]
        ISpread<RGBAColor> FInputC;

        [Input("Input Field Length", DefaultValue = 1)]
        ISpread<int> FLength;

        [Input("Input Morph Float (0..1)", DefaultValue = 0.0)]
        ISpread<double> FMorphFloat;

        [Output("Output Colors")]
        ISpread<RGBAColor> FOutputC;

        [Import()]
        ILogger FLogger;
        #endregion fields & pins

        //called when data for any output pin is requested
        public void Evaluate(int SpreadMax)
        {
            // Output length follows only the first slice of the length pin; other slices are
            // ignored.
            FOutputC.SliceCount = FLength[0];
            
            //full keyframe index, over SliceCount/FLength keyframes
            double keyFrameIndex = FMorphFloat[0] * (FInputC.SliceCount/FLength[0]-1);
            //fraction = blending factor
            double fraction = keyFrameIndex % 1;
            //int part = base index (row!)
            int baseKeyFrame = Convert.ToInt32(keyFrameIndex - fraction);
            //now get input data
            for(int i=0; i<FLength[0]; i++)
            {
                // Input colors are read as keyframes stored in consecutive blocks of FLength
                // colors, so the base keyframe starts at keyframe index times block length.
                int row = baseKeyFrame*FLength[0];
                // Mixes slot i of the base keyframe with slot i of the next one, one block further
                // on. With three keyframes and morph 0.75, keyFrameIndex is 1.5, giving base 1 and
                // fraction 0.5.
                FOutputC[i] = VColor.LerpRGBA(FInputC[row + i], FInputC[row + FLength[0] + i], fraction);
            }
        }
    }
}
