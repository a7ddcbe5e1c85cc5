using UnityEngine;
using IxberelCommonTools;

/// <summary>
/// Visualize and measure curve tangents
/// </summary>
[ExecuteInEditMode, RequireComponent(typeof(Spline))]
public class TangentMeasure : MonoBehaviour
{
	/// <summary>
	/// The selected point in the curve to be measured/inspected
	/// </summary>
	[Range(0, 10)]
	public int segment;

	/// <summary>
	/// Should only the tangent be calculated or should a segment's travelled distance be compared?
	/// </summary>
	public Mode mode;

	/// <summary>
	/// In Measurement mode: number of interpolation samples to take in between points
	/// In Comparison mode: Segments of the curve to divide into.
	/// </summary>
	[Range(1, 50), Space(5)]
	public int samples = 10;

	/// <summary>
	/// Additional subdivisions per sample. Used to calculate a "precise" value for comparisons. split_in_samples * this = subdiv of the curve
	/// </summary>
	[Range(1, 200)]
	public int resolutionPerSample = 30;

	[Space(5), Range(0.1f, 2)]
	public float tangentScale = 1;

	public enum Mode
	{
		Measurement,
		Comparison,
	}

	[Header("Data")]
	public Vector2		screenPosition = new Vector2(8, 8);
	public Font			font;
	public int			fontSize = 12;

	private GUIStyle    m_textStyle = new GUIStyle();
	private string		m_text; // data to display on screen
	private Spline		m_spline;

	// ------------------------------------------------------------------------

	void OnEnable ()
	{
		UpdateTextStyle();
		m_spline = GetComponent<Spline>();
	}

	void Update ()
	{
		// Cleared every frame; if the segment is invalid the label stays empty instead of showing
		// stale data.
		m_text = "";

		Spline.Point p0, p1;
		if (!GetSegmentPoints(out p0, out p1))
			return;

		switch (mode)
		{
			case Mode.Measurement:
				TangentMeasurement(p0, p1);
				break;

			case Mode.Comparison:
				TangentComparison(p0, p1);
				break;

			default:
				break;
		}
	}

	//! Compare the tangent's length to the distance travelled in a segment
	void TangentComparison (Spline.Point p0, Spline.Point p1)
	{
		// samples is at least 1 here because GetSegmentPoints rejects smaller values before either
		// mode runs.
		float interval = 1 / (float)samples;

		// Sum the travelled distance from cummulating tangent sizes.
		float travelled = 0;
		float travelled_tangent = 0;

		m_text += " #    s   |   d      dl  |   t      tl  |   diff    \n";
		m_text += "    ------|--------------|--------------|-----------\n";

		for (int i = 0; i < samples; ++i)
		{
			// a "perfect" distance
			float s = (float)i / samples;
			Vector3 point = m_spline.GetPositionInSegment(p0, p1, s);
			Vector3 point_next = m_spline.GetPositionInSegment(p0, p1, s + interval);
			float distance = Vector3.Distance(point, point_next);

			// tangent sampled at the middle of the interval
			Vector3 tangent = m_spline.GetTangentInSegment(p0, p1, s + interval*0.5f);

			float d_tangent_length = tangent.magnitude * interval;
			float diff = d_tangent_length - distance;

			m_text += string.Format ("{0:00}  {1:0.000} |{2,6:0.000} {3,6:0.000} |{4,6:0.000} {5,6:0.000} |{6,7:0.000}\n", i, s, travelled, distance, travelled_tangent, d_tangent_length, diff);

			// Cummulate distance and d_distance travelled
			travelled += distance;
			travelled_tangent += d_tangent_length;
		}

		// Uses samples * resolutionPerSample subdivisions, e.g. 10 * 30 = 300, as the reference
		// length the per-sample sums are checked against.
		float p = m_spline.ComputePartialSegmentLength(p0, p1, 1, samples * resolutionPerSample);

		// Add one row for a 1.0 value, the full tangent length of the segment
		m_text += string.Format ("{0:00}  {1:0.000} |{2,6:0.000}        |{3,6:0.000}        |{4,7:0.000}\n\n", samples, 1, travelled, travelled_tangent, travelled_tangent - travelled);
		m_text += string.Format("Precise:\n   {0,6:0.000}  {1,6:0.000}         {2,6:0.000}\n", p, travelled - p, travelled_tangent - p);
	}

	void TangentMeasurement (Spline.Point p0, Spline.Point p1)
	{
		float segment_length = m_spline.ComputePartialSegmentLength(p0, p1, 1, samples * resolutionPerSample);
		float tangent_sum = 0;
		float interval = 1 / (float)samples;

		for (int i = 0; i < samples; ++i)
		{
			float s = (float)i / samples;
			Vector3 tangent = m_spline.GetTangentInSegment(p0, p1, s + interval*0.5f);
			tangent_sum += tangent.magnitude * interval;
		}

		float diff = tangent_sum - segment_length;


		m_text += " #    t   |   s      sl  |   tl           tsl     diff  |  tl_c         tsl_c    diff \n";
		m_text += "    ------|--------------|------------------------------|-----------------------------\n";

		// rolling values
		float sum = 0, // s
			  sum_l = 0, // sl
			  sum_tangents = 0, // tl
			  sum_tangents_err = 0, // tsl
			  sum_clamped = 0, // tsl_c
			  sum_clamped_err = 0, // error of tsl_c
			  min_distance = segment_length, // min_value of ds
			  max_distance = 0; // max_value of ds

		// Runs one extra pass (i == samples) so the final row shows the completed sums; that row's
		// tangent values are zeroed below and it is kept out of the min/max spread.
		for (int i = 0; i <= samples; ++i)
		{
			float s = (float)i / samples;
			// Length is measured from 0 to the end of this interval, with subdivisions growing
			// with i, so the difference from the previous total gives this interval's distance.
			float actual_length = m_spline.ComputePartialSegmentLength(p0, p1, s + interval, (i + 1) * resolutionPerSample);
			float distance = actual_length - sum_l;
			sum_l = actual_length;

			Vector3 tangent = m_spline.GetTangentInSegment(p0, p1, s + interval * 0.5f);
			float tangent_length = tangent.magnitude * interval;
			float diff_local = tangent_length - distance; // ds

			// the local tangent subject to correction
			float tangent_corr = tangent.magnitude - diff;
			float tangent_corr_l = tangent_corr * interval;
			float diff_local_corr = tangent_corr_l - distance;

			if (i >= samples)
			{
				tangent_length = 0;
				diff_local = 0;

				tangent_corr_l = 0;
				diff_local_corr = 0;
			}
			else
			{
				// min_distance starts at the full segment length, so any real interval distance
				// lowers it; MaxDiff is then the spread between the longest and shortest interval.
				if (distance < min_distance) min_distance = distance;
				if (distance > max_distance) max_distance = distance;
			}

			// Data Table
			m_text += string.Format("{0:00}  {1:0.000} |{2,6:0.000}  {3:0.000} | {4,6:0.000} {5,6:0.000} {6:0.000} {7,7:0.000}", 
									i, s, sum, distance, tangent.magnitude, sum_tangents, tangent_length, diff_local);

			// Corrected Tangent vs Distance:
			//		adding up this:  tangent_length - diff_local_corr
			m_text += string.Format ("  | {0,6:0.000} {1,6:0.000} {2:0.000} {3,7:0.000}",
									 tangent_corr, sum_clamped, tangent_corr_l, diff_local_corr);

			m_text += "\n";

			// Add-up accumulators
			sum += distance;
			sum_tangents += tangent_length;
			sum_tangents_err += Mathf.Abs(diff_local);
			sum_clamped += tangent_corr_l;
			sum_clamped_err += Mathf.Abs(diff_local_corr);
		}

		// Nice "header" summing up the totals
		string header = string.Format("            {0:0.000}                  {1:0.000} ({2,6:0.000})                 {3:0.000} ({4,6:0.000})\n", 
							   segment_length, tangent_sum, diff, sum_clamped, sum_clamped - segment_length);

		header += string.Format("          MaxDiff: {0:0.000}                   Err: {1,6:0.000}                    Err: {2,6:0.000}\n", 
								max_distance - min_distance, sum_tangents_err, sum_clamped_err);

		// Divides by segment_length, so a zero-length segment gives infinite or NaN percentages.
		header += string.Format("                                                ({0:0.0%})                         ({1:0.0%})\n\n",
			sum_tangents_err / segment_length, sum_clamped_err / segment_length);

		// The summary lines need the totals from the loop, so they are built last and put in front
		// of the table.
		m_text = header + m_text;
	}

	bool GetSegmentPoints (out Spline.Point p0, out Spline.Point p1)
	{
		p0 = p1 = null;

		// Check if points are available
		if (!m_spline.isClosed && segment > m_spline.points.Length - 2
			|| (m_spline.isClosed && segment > m_spline.points.Length - 1)
		    || samples < 1 || resolutionPerSample < 1)
			return false;

		int p0_index = segment;
		// Wraps to point 0 only when segment is the last index, which the check above allows only
		// for a closed curve.
		int p1_index = (segment < m_spline.points.Length - 1) ? segment + 1 : 0;
		p0 = m_spline.points [p0_index];
		p1 = m_spline.points [p1_index];

		return true;
	}

	void OnGUI ()
	{
		GUI.Label(new Rect(screenPosition.x, screenPosition.y, Screen.width, Screen.height),
		          m_text, m_textStyle);
	}

	void OnDrawGizmos ()
	{
		// Gizmos can be drawn before OnEnable has fetched the curve, so m_spline may still be
		// null.
		if (!this.isActiveAndEnabled || m_spline == null || !m_spline.isActiveAndEnabled)
			return;
		
		// Draw selected points
		Spline.Point p0, p1;
		if (!GetSegmentPoints(out p0, out p1))
			return;

		Gizmos.color = GColor.ParseColorHex("#2196F3");
		DebugUtility.CrossMarkGizmo(p0.position, 0.4f);
		DebugUtility.CrossMarkGizmo(p1.position, 0.4f);

		// Draw interpolations
		Gizmos.color = GColor.white;

		// Inclusive bound so both end points, s = 0 and s = 1, get a marker.
		for(int i = 0; i <= samples; ++i)
		{
			float s = (float)i / samples;

			// Interpolated position
			Vector3 i_point = m_spline.GetPositionInSegment(p0, p1, s);
			DebugUtility.CrossMarkGizmo(i_point, 0.2f);
		}

		GizmosDrawTangent(p0.position, p0.outTangent, 0.5f);
		GizmosDrawTangent(p1.position, p1.inTangent, 0.4f);
	}

	void GizmosDrawTangent (Vector3 position, Vector3 tangent, float offset)
	{
		// Lifts the tangent marker above the point so it does not overlap the cross drawn on the
		// point itself; the different offsets keep the two tangents apart.
		Vector3 p = position + Vector3.up * offset;
		Gizmos.color = GColor.orange * 0.5f;
		DebugUtility.CrossMarkGizmo(p, 0.2f);

		Gizmos.color = GColor.accentOrange;
		Gizmos.DrawLine(p, p + tangent * tangentScale);
	}

	void OnValidate ()
	{
		// Keeps the label style in step with font and size edits made in the inspector.
		UpdateTextStyle ();
	}

	void UpdateTextStyle ()
	{
		m_textStyle.font = font;
		m_textStyle.fontSize = fontSize;
		m_textStyle.normal.textColor = Color.white;
	}
}
