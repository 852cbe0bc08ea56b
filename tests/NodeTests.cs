/*
 * Drives each node through Host by its PluginInfo name, sets pins with the same "pin=values"
 * strings the command line takes, and compares output pins as flat number arrays. Several tests
 * call Frame again on one host, relying on pins keeping their values between frames. Timed nodes
 * are checked by sleeping between frames and comparing outputs, not by exact times.
 */
using System;
using System.Threading;
using Xunit;

public class NodeTests
{
	// Sets the pins, evaluates once and returns the host for reading the outputs.
	static Host Run(string node, params string[] assignments)
	{
		var host = new Host(node);
		host.Frame(assignments);
		return host;
	}

	/// <summary>
	/// Used where logs or blended fractions make exact equality fragile; it compares to 12 decimal
	/// places.
	/// </summary>
	static void AssertNear(double[] expected, double[] actual)
	{
		Assert.Equal(expected.Length, actual.Length);
		for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 12);
	}

	[Fact]
	public void Split2GroupsSortsPairsAroundTheMidpointOfTheirFirstValues()
	{
		// The pairs are (2,1), (6,2) and (4,3); their first values span 2 to 6, only 6 lies above
		// the midpoint 4 and goes to A, and 4 itself stays in B.
		var host = Run("Split2Groups", "Input=2,1,6,2,4,3");
		Assert.Equal(new double[] { 6, 2 }, host.Get("Output A"));
		Assert.Equal(new double[] { 2, 1, 4, 3 }, host.Get("Output B"));

		// Input keeps its earlier value; only the swap changes, and B keeps the pairs' original
		// order.
		host.Frame("Swap outputs=1");
		Assert.Equal(new double[] { 2, 1 }, host.Get("Output A"));
		Assert.Equal(new double[] { 6, 2, 4, 3 }, host.Get("Output B"));
	}

	[Fact]
	public void Averedge2DAveragesThePairs()
	{
		Assert.Equal(new double[] { 2, 3 }, Run("Averedge2D", "Input=1,2,3,4").Get("Output"));
		// An empty input still gives two slices, both NaN, as 0/0 would.
		Assert.Equal(new[] { double.NaN, double.NaN }, Run("Averedge2D", "Input=").Get("Output"));
	}

	[Fact]
	public void MixValuesByKeyFramesBlendsAKeyFrameWithTheNext()
	{
		// Sixteen values at length 4 make four keyframes; 2.75 blends keyframe 2 (8..11) toward
		// keyframe 3 (12..15) by 0.75, so the first slot gives 8 + 0.75 × 4 = 11.
		var host = Run("mixValuesByKeyFrames", "Stacked Input Field=0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15",
			"Input Field Length=4", "Input Morph Float=2.75");
		Assert.Equal(new double[] { 11, 12, 13, 14 }, host.Get("One Output Field"));
	}

	[Fact]
	public void MixColorsByKeyFramesBlendsTwoColours()
	{
		var host = Run("mixColorsByKeyFrames", "Input Colors=0,0,0,0,1,0.5,0.25,1", "Input Morph Float (0..1)=0.25");
		// Each channel moves a quarter of the way from 0: 1, 0.5, 0.25 and 1 give 0.25, 0.125,
		// 0.0625 and 0.25.
		Assert.Equal(new[] { 0.25, 0.125, 0.0625, 0.25 }, host.Get("Output Colors"));
	}

	[Fact]
	public void MixColorsByKeyFramesBlendsEachSlotWithItsOwnSlotInTheNextKeyFrame()
	{
		// Three keyframes of two colours each.
		var host = Run("mixColorsByKeyFrames", "Input Field Length=2", "Input Morph Float (0..1)=0.5",
			"Input Colors=0,0,0,1,0.1,0,0,1,0.2,0,0,1,0.3,0,0,1,0.4,0,0,1,0.5,0,0,1");
		// Here the 0..1 morph spans the three keyframes, so 0.5 lands exactly on keyframe 1 (0.2,
		// 0.3).
		AssertNear(new[] { 0.2, 0, 0, 1, 0.3, 0, 0, 1 }, host.Get("Output Colors"));

		host.Frame("Input Morph Float (0..1)=0.75");
		// 0.75 lies halfway between keyframe 1 (0.2, 0.3) and keyframe 2 (0.4, 0.5), giving 0.3
		// and 0.4.
		AssertNear(new[] { 0.3, 0, 0, 1, 0.4, 0, 0, 1 }, host.Get("Output Colors"));
	}

	[Fact]
	public void ParticlesCPUStepsTowardBothAttractors()
	{
		var host = Run("ParticlesCPU", "Vertices Count=1", "Input XYZ=1,0,0", "Input Velocity XYZ=1,0,0",
			"Attractor XYZ=4,4,0", "Attractor 2 XYZ=1,0,2", "Attractor 2 Distance=1");
		AssertNear(new[] { 2.55, 0.8, Math.Log(2) }, host.Get("Output XYZ"));
		AssertNear(new[] { 1.55, 0.8, Math.Log(2) }, host.Get("Output Velocity"));

		// At the defaults, attractor 2 pulls a point 2 away by log 2 and leaves one on it still.
		AssertNear(new[] { 1 - Math.Log(2), 0, 0 }, Run("ParticlesCPU", "Vertices Count=1", "Input XYZ=2,0,0").Get("Output XYZ"));
		// With every input left at its default, a point at the origin stays there.
		Assert.Equal(new double[] { 0, 0, 0 }, Run("ParticlesCPU", "Vertices Count=1").Get("Output XYZ"));
	}

	[Fact]
	public void ParticlesCPUSkipsTheSecondAttractorWithoutForceAndKeepsAShortPull()
	{
		var host = Run("ParticlesCPU", "Vertices Count=1", "Attractor XYZ=0.5,0,0", "Attractor 2 Force=0");
		Assert.Equal(new[] { 0.5, 0, 0 }, host.Get("Output XYZ"));
	}

	[Fact]
	public void LFOKeyFramedStartsAtTheResetValueAndHoldsWhilePaused()
	{
		var host = Run("LFOKeyFramed", "Stacked Input Times (Length) Field=1,2", "Reset=1", "Reset to Value=1.5");
		// Segments of length 1 and 2: time 1.5 lies half-way into the second one, giving 1.25, and
		// the percent is 1.25 / 2 segments = 0.625.
		Assert.Equal(new[] { 1.25 }, host.Get("Output Value"));
		Assert.Equal(new[] { 1.5 }, host.Get("Output Time"));
		Assert.Equal(new[] { 0.625 }, host.Get("Output Percent"));

		Thread.Sleep(10);
		host.Frame("Reset=0");
		// Play was never set, so the 10 ms sleep leaves value and time unchanged.
		Assert.Equal(new[] { 1.25 }, host.Get("Output Value"));
		Assert.Equal(new[] { 1.5 }, host.Get("Output Time"));
	}

	[Fact]
	public void LFOKeyFramedHoldsTheSegmentCountPastTheEndAndRestartsWithLoop()
	{
		var host = Run("LFOKeyFramed", "Stacked Input Times (Length) Field=1,2", "Reset=1", "Reset to Value=5");
		// A reset value of 5 is past the total length of 3, so the output holds at the segment
		// count 2 with percent 1.
		Assert.Equal(new[] { 2.0 }, host.Get("Output Value"));
		Assert.Equal(new[] { 1.0 }, host.Get("Output Percent"));
		host.Frame("Reset=0");
		Assert.Equal(new[] { 2.0 }, host.Get("Output Value"));

		host.Frame("Loop=1");
		// The loop takes effect only after a further frame, which returns the output to 0.
		host.Frame();
		Assert.Equal(new[] { 0.0 }, host.Get("Output Value"));
	}

	[Fact]
	public void MixValuesByTimedKeyFramesRisesWhilePlayingAndHoldsWhilePaused()
	{
		var host = Run("mixValuesByTimedKeyFrames", "Stacked Input Times (Length) Field=1,2", "Play=1", "Reset=1");
		var start = host.Get("Output Value")[0];
		Thread.Sleep(10);
		host.Frame("Reset=0");
		var playing = host.Get("Output Value")[0];
		Assert.True(playing > start);

		// Once paused, a sleep followed by another frame must return exactly the value read while
		// playing.
		host.Frame("Play=0");
		Thread.Sleep(10);
		host.Frame();
		Assert.Equal(playing, host.Get("Output Value")[0]);
	}
}
