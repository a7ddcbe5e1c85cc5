/*
 * Tests for TangentMeasure and Spline that run one frame against the stubbed engine and check the
 * printed text. Run builds a GameObject with a TangentMeasure, gives its Spline the points,
 * applies the caller's field settings, then redirects Console.Out and sends OnValidate, Update,
 * OnGUI and OnDrawGizmos in that order. The label and gizmo lines printed during those messages
 * become the string that each test matches. SplineRules skips the frame and checks the Spline
 * maths directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IxberelCommonTools;
using UnityEngine;
using Xunit;

// One class, so that the tests that read Console.Out never run in parallel
public class TangentMeasureTests
{
	/// <summary>
	/// Each gizmo line ends with its colour's RGBA text, so the tests count and match lines by
	/// these suffixes.
	/// </summary>
	const string Blue = "RGBA(0.129, 0.588, 0.953, 1.000)", White = "RGBA(1.000, 1.000, 1.000, 1.000)";

	static Spline.Point P (float x, float y, float inX = 0, float outX = 0)
	{
		return new Spline.Point { position = new Vector3(x, y, 0), inTangent = new Vector3(inX, 0, 0), outTangent = new Vector3(outX, 0, 0) };
	}

	//! The straight segment from (0,0,0) to (3,0,0) with both tangents (3,0,0)
	static readonly Spline.Point[] Straight = { P(0, 0, 3, 3), P(3, 0, 3, 3) };

	//! Sends one frame's messages as the editor does and returns what was printed
	static string Run (Action<TangentMeasure> set, params Spline.Point[] points)
	{
		var gameObject = new GameObject("test");
		var measure = gameObject.AddComponent<TangentMeasure>();
		gameObject.GetComponent<Spline>().points = points;
		set(measure);
		var output = new StringWriter();
		// The redirect comes only after the components are added and the fields set, so only
		// output from the four frame messages is captured.
		Console.SetOut(output);
		foreach (string message in new[] { "OnValidate", "Update", "OnGUI", "OnDrawGizmos" })
			gameObject.SendMessage(message);
		return output.ToString();
	}

	/// <summary>
	/// Counts table rows by their start: two digits, two spaces, then a d.ddd number and a bar.
	/// With samples n the tests expect n + 1 rows, so 4 gives 5 and 5 gives 6.
	/// </summary>
	static int Rows (string output) { return Regex.Matches(output, @"^\d\d  \d\.\d{3} \|", RegexOptions.Multiline).Count; }

	[Fact]
	public void MeasurementShowsLengthAndTangentSum ()
	{
		string output = Run(m => m.samples = 4, Straight);
		Assert.Matches(@"\n +3\.000 +3\.000 \( *-?0\.000\)", output);
		Assert.Equal(5, Rows(output));
	}

	[Fact]
	public void ComparisonShowsRowsAndPrecise ()
	{
		string output = Run(m => { m.mode = TangentMeasure.Mode.Comparison; m.samples = 5; }, Straight);
		Assert.Equal(6, Rows(output));
		Assert.Matches(@"Precise:\n +3\.000 +-?0\.000 +-?0\.000", output);
	}

	[Fact]
	public void SegmentSelection ()
	{
		var open = new[] { P(0, 0), P(3, 0), P(3, 4) };
		// The open three-point spline has only segments 0 and 1, so segment 2 prints the label
		// with empty text. Closing it makes segment 2 run from (3,4) back to (0,0), which is
		// straight because all tangents are zero, so its length is 5.
		Assert.Equal("label at (8, 8) size 12\n\n", Run(m => m.segment = 2, open));
		Assert.Matches(@"\n +5\.000 ", Run(m => { m.segment = 2; m.GetComponent<Spline>().isClosed = true; }, open));
		Assert.Equal("label at (8, 8) size 12\n\n", Run(m => m.samples = 0, Straight));
	}

	[Fact]
	public void GizmosMarkPointsSamplesAndTangents ()
	{
		// The six blue lines are two three-line crosses, 0.4 wide, on the two points. The fifteen
		// white lines are three-line crosses at the five positions that samples = 4 gives. The
		// orange lines, in GColor.accentOrange, are tangents scaled by tangentScale: 3 × 0.5 = 1.5
		// long and 2 × 0.5 = 1 long.
		string[] lines = Run(m => { m.samples = 4; m.tangentScale = 0.5f; }, P(0, 0, 1, 3), P(3, 0, 2, 5)).Split('\n');
		Assert.Equal(6, lines.Count(l => l.EndsWith(Blue)));
		Assert.Contains("gizmo (-0.20, 0.00, 0.00) (0.20, 0.00, 0.00) " + Blue, lines);
		Assert.Contains("gizmo (2.80, 0.00, 0.00) (3.20, 0.00, 0.00) " + Blue, lines);
		Assert.Equal(3 * 5, lines.Count(l => l.EndsWith(White)));
		Assert.Contains("gizmo (0.00, 0.50, 0.00) (1.50, 0.50, 0.00) RGBA(1.000, 0.671, 0.251, 1.000)", lines);
		Assert.Contains("gizmo (3.00, 0.40, 0.00) (4.00, 0.40, 0.00) RGBA(1.000, 0.671, 0.251, 1.000)", lines);
	}

	[Fact]
	public void LabelAtScreenPositionWithNewFontSize ()
	{
		Assert.StartsWith("label at (20, 30) size 14\n", Run(m => { m.screenPosition = new Vector2(20, 30); m.fontSize = 14; }, Straight));
	}

	[Fact]
	public void SplineRules ()
	{
		Spline spline = new GameObject("spline").AddComponent<Spline>();
		Spline.Point p0 = P(0, 0, 0, 2), p1 = P(3, 1, -1, 0);
		// A Hermite segment starts at p0, ends at p1, and leaves and arrives along p0.outTangent
		// and p1.inTangent.
		Assert.True(Vector3.Distance(spline.GetPositionInSegment(p0, p1, 0), p0.position) < 1e-5f);
		Assert.True(Vector3.Distance(spline.GetPositionInSegment(p0, p1, 1), p1.position) < 1e-5f);
		Assert.True(Vector3.Distance(spline.GetTangentInSegment(p0, p1, 0), p0.outTangent) < 1e-5f);
		Assert.True(Vector3.Distance(spline.GetTangentInSegment(p0, p1, 1), p1.inTangent) < 1e-5f);
		// An end past 1 is clamped, so 1.5 measures the same length as 1.
		Assert.Equal(spline.ComputePartialSegmentLength(p0, p1, 1, 50), spline.ComputePartialSegmentLength(p0, p1, 1.5f, 50));
	}
}
