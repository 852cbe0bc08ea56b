#region using

using System;
using System.ComponentModel.Composition;
using System.ComponentModel;

using VVVV.Core.Logging;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;

#endregion usings

namespace VVVV.Nodes
{
	#region PluginInfo

	[PluginInfo(Name = "ParticlesCPU",
	            Category = "Value",
	            Help = "Basic template with one value in/out",
	            Tags = "")]
	#endregion PluginInfo
	public class ValueParticlesCPUNode : IPluginEvaluate
	{
		[Input("Input XYZ", DefaultValue = 0)]
		private ISpread<double> FIn;
		
		[Input("Input Velocity XYZ", DefaultValue = 0)]
		private ISpread<double> FInVelocity;

		[Input("Attractor XYZ", DefaultValue = 0)]
		private ISpread<double> FAttractor;
		
		[Input("Attractor Force", DefaultValue = 1)]
		private ISpread<double> FAttractForce;
		
		[Input("Attractor 2 XYZ", DefaultValue = 0)]
		private ISpread<double> FAttractor2;
		
		[Input("Attractor 2 Force", DefaultValue = 1)]
		private ISpread<double> FAttractForce2;
		
		[Input("Attractor 2 Distance", DefaultValue = 1)]
		private ISpread<double> FAttractDistance2;

		[Input("Velocity Continuity", DefaultValue = 0.95)]
		private ISpread<double> FContinuity;
		
		[Input("Vertices Count")]
		private ISpread<int> FVertCount;

		[Output("Output XYZ")]
		private ISpread<double> FOut;
		
		[Output("Output Velocity")]
		private ISpread<double> FOutVelocity;
		
		[Import()]
		private ILogger FLogger;
		
		
		//called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
			// Three slices per vertex, so 100 vertices give 300 output slices; only the first
			// Vertices Count slice is read.
			var sliceCnt = 3* FVertCount[0];
			FOut.SliceCount = sliceCnt;
			FOutVelocity.SliceCount = sliceCnt;
			
			Vector3D dir;
			Vector3D diff;
			for(int i = 0; i < sliceCnt; i+=3)
			{
				diff.x = FAttractor[i+0] - FIn[i+0];
				diff.y = FAttractor[i+1] - FIn[i+1];
				diff.z = FAttractor[i+2] - FIn[i+2];
				
				// Normalize if the length > 1
				if(diff.Length > 1)
					dir = diff/diff.Length;
				else
					dir = diff;
				
				// Force is indexed per vertex (i/3), while Continuity below is indexed per
				// component (i+0..2).
				var deltaPos = dir * FAttractForce[i/3];
				
				// Secondary logarithmic attractor
				if(FAttractForce2[i/3]!=0)
				{
					diff.x = FAttractor2[i+0] - FIn[i+0];
					diff.y = FAttractor2[i+1] - FIn[i+1];
					diff.z = FAttractor2[i+2] - FIn[i+2];
					
					// Normalize if the length > 1
					if(diff.Length > 1)
						dir = diff/diff.Length;
					else
						dir = diff;
					
					// Natural log of distance over the reference distance: zero when the point
					// sits exactly that far away, negative (pushing away) when closer, positive
					// when farther. E.g. distance 2.718 with reference 1 gives 1. A point on the
					// attractor gets no push, as its direction is zero.
					double attractScalar = diff.Length > 0 ? Math.Log(diff.Length/FAttractDistance2[i/3]) : 0;
					
					deltaPos += dir * attractScalar * FAttractForce2[i/3];
				}
				
				FOut[i+0] = FIn[i+0] + deltaPos.x + FInVelocity[i+0]*FContinuity[i+0];
				FOut[i+1] = FIn[i+1] + deltaPos.y + FInVelocity[i+1]*FContinuity[i+1];
				FOut[i+2] = FIn[i+2] + deltaPos.z + FInVelocity[i+2]*FContinuity[i+2];
				
				// Velocity is the full step taken this frame, attraction included, so feeding it
				// back next frame carries momentum.
				FOutVelocity[i+0] = FOut[i+0] - FIn[i+0];
				FOutVelocity[i+1] = FOut[i+1] - FIn[i+1];
				FOutVelocity[i+2] = FOut[i+2] - FIn[i+2];
			}

		}
	}
}
