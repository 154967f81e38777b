/*
 * Tests engine-level helpers that need no DeepThought tree: the Bluetooth pad's button state,
 * spline control points and interpolation, curve speed maths, the planar mouse tracker, the fly
 * camera and the sprite sheet animator. Frame and Mouse put one FrameInput into a single
 * FrameDriver step, and the object under test reads it during that step or on an explicit Update
 * call. Near compares vectors within 0.001 and reports both on failure.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineOnlyTests
{
	/// <summary>
	/// keys are the keys held this frame and typed is the text entered in it; either may be empty.
	/// </summary>
	static void Frame(float deltaTime, string typed, params KeyCode[] keys)
	{
		FrameInput input = new FrameInput();
		input.keys = new List<KeyCode>(keys);
		input.inputString = typed;
		FrameDriver.Step(deltaTime, input);
	}

	static void Mouse(float deltaTime, bool down, float x, float y)
	{
		FrameInput input = new FrameInput();
		input.mouseDown = down;
		input.mousePosition = new Vector3(x, y, 0f);
		FrameDriver.Step(deltaTime, input);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void PadButtonGoesDownOnItsPressCharacterAndUpOnItsRelease()
	{
		FrameDriver.Reset();
		// The first character of each pair presses the button and the second releases it; the
		// first pair is up and the second down, as the asserts show.
		BluetoothController pad = new BluetoothController(new string[] { "wW", "sS", "dD", "aA", "lL", "tT", "jJ", "kK" });

		Frame(0.02f, "w");
		// On the frame with w, both upKeyPress and upKeyDown are true; the press flag lasts one
		// frame, while down holds until W arrives.
		pad.Update();
		Assert.True(pad.upKeyPress);
		Assert.True(pad.upKeyDown);
		Assert.False(pad.downKeyDown);
		Assert.True(pad.isActive);

		Frame(0.02f, "");
		pad.Update();
		Assert.False(pad.upKeyPress);
		Assert.True(pad.upKeyDown);

		Frame(0.02f, "W");
		pad.Update();
		Assert.False(pad.upKeyDown);
	}

	[Fact]
	public void PadGoesInactiveAfterTenSecondsWithoutAPress()
	{
		FrameDriver.Reset();
		BluetoothController pad = new BluetoothController(new string[] { "wW", "sS" });
		Frame(0.02f, "s");
		pad.Update();
		Assert.True(pad.downKeyPress);

		Frame(0.02f, "");
		// The pad adds REAL_DELTA_TIME to its idle time: the first 9 s update leaves it active,
		// and the second takes it to 18 s, past ten, so it goes inactive. The value is reset to 0
		// afterwards because it is process-wide.
		AudioFacade.REAL_DELTA_TIME = 9f;
		pad.Update();
		Assert.True(pad.isActive);
		pad.Update();
		Assert.False(pad.isActive);
		AudioFacade.REAL_DELTA_TIME = 0f;
	}

	[Fact]
	public void OpenSplinePassesThroughItsPointsAndMeasuresItsLength()
	{
		Vector3[] path = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 20f) };
		Vector3Spline spline = Vector3Spline.instance;
		// Open spline: the curve passes through the three points at t 0, 0.5 and 1.
		Vector3[] controlPoints = spline.GenerateControlPoints(path, false);

		Near(path[0], spline.Interpolate(controlPoints, false, 0f));
		Near(path[1], spline.Interpolate(controlPoints, false, 0.5f));
		Near(path[2], spline.Interpolate(controlPoints, false, 1f));
		// Evenly spaced points on a line give uniform speed, so t 0.25 is halfway along the first
		// segment, at z 5.
		Near(new Vector3(0f, 0f, 5f), spline.Interpolate(controlPoints, false, 0.25f));
		// The length from t 0 to 1 in 4 steps is 20; a reversed range from 1 to 0.5 gives 0.
		Assert.Equal(20f, spline.GetDistance(controlPoints, false, 0f, 1f, 4), 3);
		Assert.Equal(0f, spline.GetDistance(controlPoints, false, 1f, 0.5f, 4));
		// Along the z axis the rotation at the middle faces forward.
		Near(Vector3.forward, spline.InterpolateRotation(controlPoints, false, 0.5f) * Vector3.forward);
	}

	[Fact]
	public void ClosedSplineReturnsToItsStartAndWrapsTime()
	{
		Vector3[] path = { new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), new Vector3(0f, 0f, 10f) };
		Vector3Spline spline = Vector3Spline.instance;
		Vector3[] controlPoints = spline.GenerateControlPoints(path, true);

		// Closing four points gives 7 control points.
		Assert.Equal(7, controlPoints.Length);
		// Each quarter of t reaches the next point; t outside 0..1 wraps, so 1.25 acts as 0.25 and
		// -0.25 as 0.75.
		Near(path[1], spline.Interpolate(controlPoints, true, 0.25f));
		Near(path[3], spline.Interpolate(controlPoints, true, 0.75f));
		Near(path[0], spline.Interpolate(controlPoints, true, 1f));
		Near(path[1], spline.Interpolate(controlPoints, true, 1.25f));
		Near(path[3], spline.Interpolate(controlPoints, true, -0.25f));
	}

	[Fact]
	public void CurveSpeedFollowsTheTurnAndStraightAheadIsCapped()
	{
		// GetAngle is signed about the up axis: right of forward gives +90 and left gives -90.
		Assert.Equal(90f, MathHelper.GetAngle(Vector3.forward, Vector3.right, Vector3.up), 3);
		Assert.Equal(-90f, MathHelper.GetAngle(Vector3.forward, Vector3.left, Vector3.up), 3);
		// GetCircleRadius(20, 1, 10) gives 40, which is 20 * 20 / (1 * 10).
		Assert.Equal(40f, MathHelper.GetCircleRadius(20f, 1f, 10f), 3);

		Vector3 ahead = new Vector3(0f, 0f, 10f);
		// A point straight ahead has no turning circle, so the arc distance is infinite.
		Assert.True(float.IsPositiveInfinity(MathHelper.GetArcDistance(Vector3.zero, Quaternion.identity, ahead)));
		// Straight ahead the speed is capped at sqrt(10000 * 10), about 316.2.
		Assert.Equal(Mathf.Sqrt(10000f * 10f), MathHelper.GetMaxSpeed(Vector3.zero, Quaternion.identity, ahead, 5f, 1f, 2f, 10f), 2);
		// A point 10 straight beside is half a circle of radius 5, whose grip limit is sqrt(5 * 1 * 10).
		Assert.Equal(Mathf.Sqrt(50f), MathHelper.GetMaxSpeed(Vector3.zero, Quaternion.identity, new Vector3(10f, 0f, 0f), 5f, 1f, 2f, 10f), 3);
	}

	[Fact]
	public void QuickMouseSwipeCallsItsDirectionAndAHeldDragGivesARatio()
	{
		FrameDriver.Reset();
		SelectAreaPlanarInputTracker tracker = new SelectAreaPlanarInputTracker();
		string swiped = null;
		tracker.setOnLeftSwipeFunction(delegate { swiped = "left"; });
		tracker.setOnRightSwipeFunction(delegate { swiped = "right"; });
		Rect area = new Rect(0f, 0f, 100f, 100f);

		// Press at x 40, drag to 90 and release within 0.3 s: update returns zero during the drag,
		// and the release calls the left swipe handler.
		Mouse(0.1f, true, 40f, 50f);
		Assert.Equal(Vector2.zero, tracker.update(area));
		Mouse(0.1f, true, 90f, 50f);
		Assert.Equal(Vector2.zero, tracker.update(area));
		Mouse(0.1f, false, 90f, 50f);
		tracker.update(area);
		Assert.Equal("left", swiped);

		swiped = null;
		// A held drag of 1 s to (70, 75) in a 100 by 100 area makes update return 0.5 on both
		// axes.
		Mouse(0.1f, true, 40f, 50f);
		tracker.update(area);
		Mouse(1f, true, 70f, 75f);
		Vector2 ratio = tracker.update(area);
		Assert.Equal(0.5f, ratio.x, 3);
		Assert.Equal(0.5f, ratio.y, 3);
		Mouse(0.1f, false, 70f, 75f);
		// Releasing after the slow drag calls no swipe handler.
		tracker.update(area);
		Assert.Null(swiped);
	}

	[Fact]
	public void FlyCamTakesOverOnFAndFliesWithTheArrowKeys()
	{
		FrameDriver.Reset();
		Camera gameCamera = new GameObject("gameCamera").AddComponent<Camera>();
		GameObject flyObject = new GameObject("flyCam");
		Camera flyCamera = flyObject.AddComponent<Camera>();
		// The FlyCam is given the game camera to take over.
		flyObject.AddComponent<FlyCam>().overrideCamera = gameCamera;

		// A frame with F held and then an empty frame swap which camera is enabled.
		Frame(0.02f, null, KeyCode.F);
		Frame(0.02f, null);
		Assert.True(flyCamera.enabled);
		Assert.False(gameCamera.enabled);

		// One 0.02 s frame with the up arrow held moves the camera 0.3 along z, a speed of 15 a
		// second.
		Frame(0.02f, null, KeyCode.UpArrow);
		Assert.Equal(0.3f, flyObject.transform.position.z, 3);

		Frame(0.02f, null, KeyCode.F);
		Frame(0.02f, null);
		Assert.False(flyCamera.enabled);
		Assert.True(gameCamera.enabled);
	}

	[Fact]
	public void SpriteSheetStepsThroughItsFramesAndASecondAnimatorRemovesItself()
	{
		FrameDriver.Reset();
		Material sheet = new Material(Shader.Find("Diffuse"));
		sheet.SetVector("_Settings", new Vector4(2f, 2f, 0f, 0f));
		GameObject first = new GameObject("sheet");
		// The object stays inactive while its fields are set, so the animator's start-up runs with
		// them in place when the object is activated.
		first.SetActive(false);
		SpriteSheetShaderAnimator animator = first.AddComponent<SpriteSheetShaderAnimator>();
		animator.materialsToAnimate = new Material[] { sheet };
		animator.doUpdates = true;
		first.SetActive(true);

		FrameDriver.Step(0.1f);
		FrameDriver.Step(0.1f);
		// Only w of _Settings changes: it reads 1 after two 0.1 s steps and 0 again after two
		// more.
		Assert.Equal(new Vector4(2f, 2f, 0f, 1f), sheet.GetVector("_Settings"));
		FrameDriver.Step(0.1f);
		FrameDriver.Step(0.1f);
		Assert.Equal(new Vector4(2f, 2f, 0f, 0f), sheet.GetVector("_Settings"));

		// A second animator destroys its own object on its first frame, and Instance stays the
		// first one.
		GameObject second = new GameObject("sheet2");
		second.SetActive(false);
		second.AddComponent<SpriteSheetShaderAnimator>().materialsToAnimate = new Material[0];
		second.SetActive(true);
		FrameDriver.Step(0.1f);
		// second == null uses Unity's equality for destroyed objects, not a null reference check.
		Assert.True(second == null);
		Assert.Same(animator, SpriteSheetShaderAnimator.Instance);
	}
}
