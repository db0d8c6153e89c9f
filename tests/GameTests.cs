/*
 * Plays scenes and checks what the scripts did through the objects they leave, physics values and
 * sound lines printed to standard output. xUnit makes a new GameTests per test, so its field
 * builds a fresh Scene that resets the static engine; because that state and Console are shared,
 * tests run one at a time. StartRun takes the game from the title into a run, Drop places the ball
 * and lets frames pass, and the properties re-read live objects on every use.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene, as the start does, and looks at what the scripts did.
public class GameTests {
	readonly Scene scene = new Scene();
	readonly StringWriter sounds = new StringWriter();
	GameControl control => scene.control;
	/// <summary>
	/// Re-read each time; once the ball is destroyed it compares equal to null through Object's
	/// operator, which is how tests detect death.
	/// </summary>
	Player ball => control.player;
	Rigidbody body => ball.GetComponent<Rigidbody>();
	Transform camera => control.camzoom.transform;
	float sky => camera.GetComponent<Camera>().backgroundColor.r;
	float fade => control.fader.GetComponent<MeshRenderer>().sharedMaterial.color.a;

	public GameTests(){
		// Sound lines from AudioSource.PlayClipAtPoint go to Console, so collecting them here lets
		// tests look for e.g. "sound boing".
		Console.SetOut(sounds);
	}

	// Lets the title run for a second, then a key starts a run.
	void StartRun(){
		// 50 frames of 0.02 s make one second; the "X" frame is the only one with anyKeyDown, and
		// the empty frame after lets an object made then join and start.
		scene.Play("-", 50);
		scene.Play("X", 1);
		scene.Play("-", 1);
	}

	void Drop(Vector3 position, Vector3 velocity, int frames){
		ball.transform.position = position;
		body.velocity = velocity;
		scene.Play("-", frames);
	}

	[Fact]
	public void TheTitleRipplesAndTheCameraEasesToIt(){
		var cloud = Engine.objects.First(o => o.GetComponent<Cloud>() != null).transform;
		scene.Play("-", 100);
		Assert.NotEqual(control.titletext[0].transform.rotation.eulerAngles.z, control.titletext[2].transform.rotation.eulerAngles.z);
		Assert.NotEqual(-30, cloud.position.x);
		// The camera starts at x −60; two seconds later it must be within one unit of −30.
		Assert.InRange(camera.position.x, -31, -30);
		Assert.Equal(0.3f, sky);
	}

	[Fact]
	public void AKeyStartsARun(){
		StartRun();
		Assert.False(control.titletext[0].gameObject.activeSelf);
		Assert.Equal(2, ball.transform.position.x);
		Assert.InRange(ball.transform.position.y, 19.9f, 20);
		Assert.Equal("the ground", control.leveltext.text);
		Assert.True(control.platforms[0].isColored);
		Assert.Contains("sound fanfare", sounds.ToString());
		scene.Play("-", 100);
		Assert.InRange(camera.position.y, 33, 35);
	}

	[Theory]
	[InlineData("W", -1, 1)]
	[InlineData("A", -1, -1)]
	[InlineData("S", 1, -1)]
	[InlineData("D", 1, 1)]
	public void KeysPushTheBallDiagonallyBelowTheSpeedCap(string key, int x, int z){
		StartRun();
		scene.Play(key, 10);
		var pushed = body.velocity;
		Assert.Equal(new[]{ x, z }, new[]{ Math.Sign(pushed.x), Math.Sign(pushed.z) });
		Assert.Equal(Math.Abs(pushed.x), Math.Abs(pushed.z));
		scene.Play("-", 10);
		Assert.True(Math.Abs(body.velocity.x) < Math.Abs(pushed.x));
		// 21 per axis is past the cap: one more frame with the key held must still lower x.
		body.velocity = new Vector3(21 * x, 0, 21 * z);
		scene.Play(key, 1);
		Assert.True(Math.Abs(body.velocity.x) < 21);
	}

	[Fact]
	public void PlatformsKeepRisingShimmeringPadsOnFreeCells(){
		scene.Play("-", 60);
		foreach(var platform in control.platforms){
			// ix * 4 + iz serves as a key per cell, so six distinct keys mean six pads on
			// different cells.
			Assert.Equal(6, platform.pads.Select(pad => pad.ix * 4 + pad.iz).Distinct().Count());
			// localPosition divides by the parent's scale: under the 26-high ground, 0.52 is 13.52
			// in world y, just above its top face at 13.
			Assert.All(platform.pads, pad => Assert.InRange(pad.transform.localPosition.y, 0.52f, 0.6f));
		}
		var color = control.platforms[0].pads[0].GetComponent<MeshRenderer>().sharedMaterial;
		Assert.True(color.color.r == color.color.g && color.color.g == color.color.b);
		StartRun();
		var shimmer = color.color.a;
		Assert.NotEqual(color.color.r, color.color.b);
		scene.Play("-", 5);
		Assert.NotEqual(shimmer, color.color.a);
	}

	[Theory]
	[InlineData(false, 31.8f)]
	[InlineData(true, 15.8f)]
	public void APadLaunchesTheBallAndSinksAway(bool justBounced, float launch){
		StartRun();
		var platform = control.platforms[0];
		var pad = platform.pads[0];
		if(justBounced)
			ball.lastBounceTime = Time.time;
		// 1.01 above the pad's centre leaves a 0.01 gap over its 0.5 half-height plus the ball's
		// 0.5 radius. 31.8 is (1600 − 10) × 0.02, level 0's bounce less gravity over one step at
		// mass 1; 15.8 is (800 − 10) × 0.02, half that bounce.
		Drop(pad.transform.position + new Vector3(0, 1.01f, 0), Vector3.zero, 3);
		Assert.Equal(launch, body.velocity.y, 0.01f);
		Assert.Contains("sound boing", sounds.ToString());
		scene.Play("-", 4);
		// Green 1 matches level 0's pad colour B (1, 1, 0); colour A has green 0.
		Assert.Equal(1, pad.GetComponent<MeshRenderer>().sharedMaterial.color.g);
		scene.Play("-", 10);
		// A destroyed pad compares equal to null, and the platform then lists five.
		Assert.True(pad == null);
		Assert.Equal(5, platform.pads.Count);
	}

	[Fact]
	public void ANewPadTakesOnlyAFreedCell(){
		var platform = control.platforms[2];
		platform.maxPads = 16;
		scene.Play("-", 20);
		var pad = platform.pads[5];
		UnityEngine.Object.Destroy(pad.gameObject);
		scene.Play("-", 2);
		// The destroyed pad's fields are still readable; with maxPads 16 the replacement, appended
		// as pads[15], must reuse its cell.
		Assert.Equal((pad.ix, pad.iz), (platform.pads[15].ix, platform.pads[15].iz));
	}

	[Fact]
	public void ReachingANewPlatformColoursItAndLevelsUp(){
		StartRun();
		Drop(new Vector3(17, 110, 0), new Vector3(0, 12.5f, 0), 2);
		Assert.Contains("sound gliss", sounds.ToString());
		Assert.True(control.platforms[1].isColored);
		Assert.Equal("the middle", control.leveltext.text);
		Assert.Equal(-12.5f, Physics.gravity.y);
		scene.Play("-", 100);
		Assert.InRange(camera.position.x, -33, -28);
		Assert.True(camera.position.y > 80 && sky > 0.3f);
	}

	// At the cap of level 0 a push is refused; at level 2 the cap is higher, and the push beats the
	// sideways decay only with the level's added force.
	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void GravityForceAndSpeedCapGrowWithTheLevel(int level){
		StartRun();
		Drop(new Vector3(17 * level, 40 * level + 20, 0), Vector3.zero, 1);
		// Gravity runs −10, −12.5, −15 over levels 0 to 2.
		Assert.Equal(-10 - 2.5f * level, Physics.gravity.y);
		body.velocity = new Vector3(20.3f, 0, 20.3f);
		scene.Play("D", 1);
		Assert.Equal(level > 0, body.velocity.x > 20.3f);
	}

	[Fact]
	public void EachHitLeavesAPoofAndPlatformHitsBonk(){
		StartRun();
		scene.Play("-", 60);
		Assert.Contains("sound bonk", sounds.ToString());
		Assert.Single(Engine.objects, o => o.GetComponent<Poof>() != null);
		scene.Play("-", 100);
		Assert.DoesNotContain(Engine.objects, o => o.GetComponent<Poof>() != null);
	}

	[Fact]
	public void AStalledBallDiesBackToTheTitle(){
		StartRun();
		scene.Play("-", 140);
		Assert.True(ball == null);
		Assert.Contains("sound death", sounds.ToString());
		Assert.True(control.titletext[0].gameObject.activeSelf);
		Assert.False(control.platforms[0].isColored);
		scene.Play("-", 100);
		Assert.True(camera.position.y > 50);
	}

	[Theory]
	[InlineData(-30, true)]
	[InlineData(2, false)]
	public void FallingFastKillsOnlyOverNothing(float x, bool dies){
		StartRun();
		// The ground box spans x −8 to 8, so at x −30 no box lies below the ball, while at x 2 it
		// lands; 150 frames are three seconds.
		Drop(new Vector3(x, 100, 2), Vector3.zero, 150);
		Assert.Equal(dies, ball == null);
	}

	[Fact]
	public void RisingPastWinlevelRollsTheCredits(){
		StartRun();
		// One step adds (60 − 0.2) × 0.02 ≈ 1.2 to y, taking the ball from 139 past the winlevel
		// of 140.
		Drop(new Vector3(2, 139, 2), new Vector3(0, 60, 0), 2);
		Assert.True(ball == null);
		Assert.Contains("sound credits music", sounds.ToString());
		Assert.True(control.potato.activeSelf);
		var dark = fade;
		var spin = control.potato.transform.rotation.eulerAngles;
		var drift = camera.position.x;
		scene.Play("-", 10);
		Assert.True(scene.credits.rolling && fade > dark && camera.position.x > drift);
		Assert.NotEqual(spin, control.potato.transform.rotation.eulerAngles);
	}

	[Fact]
	public void AKeyAfterTwoSecondsOfCreditsReturnsToTheTitle(){
		StartRun();
		Drop(new Vector3(2, 139, 2), new Vector3(0, 60, 0), 2);
		// Holding "X" gives a key down only on its first frame, inside two seconds; after 55 more
		// empty frames "Y" is a new letter and gives another.
		scene.Play("X", 50);
		Assert.True(scene.credits.rolling);
		scene.Play("-", 55);
		scene.Play("Y", 1);
		Assert.False(scene.credits.rolling || control.credits.activeSelf || control.potato.activeSelf);
		Assert.True(control.titletext[0].gameObject.activeSelf);
		var dark = fade;
		scene.Play("-", 5);
		Assert.True(fade < dark);
	}

	[Fact]
	public void TheFaderStopsAtItsTarget(){
		// One frame first, so the fader's Start has already been sent before targets are set.
		scene.Play("-", 1);
		foreach(var target in new[]{ 0.555f, 0.777f }){
			control.fader.SetTarget(target);
			scene.Play("-", 100);
			// Exactly equal after 100 frames and again one frame later: the fade lands on its
			// target and stays.
			Assert.Equal(target, fade);
			scene.Play("-", 1);
			Assert.Equal(target, fade);
		}
	}
}
