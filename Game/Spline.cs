using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Control points are stored relative to the transform; getSection adds transform.position back, so
/// moving the object moves the whole path.
/// </summary>
[System.Serializable]
public class Spline : MonoBehaviour
{
	public enum SplineType
	{
		CatmullRom,
		Bezier
	}
	
	/// <summary>
	/// Bezier layout is anchor, control, control, anchor, sharing anchors: 3n+1 points make n
	/// sections, and anchors sit at multiples of 3.
	/// </summary>
	[SerializeField] public List<ControlPoint> m_controlPoints;
	[SerializeField] private float m_length;
	/// <summary>
	/// Cached count read by getSection to decide when the CatmullRom lookahead falls past the end
	/// and the extrapolated end point is used.
	/// </summary>
	[SerializeField] private int numControlPoints;
	/// <summary>
	/// Rebuilt by updateSpline whenever the section count changes; every lookup assumes one entry
	/// per section.
	/// </summary>
	[SerializeField] private Section[] m_sections;
	
	public int m_numPoints;
	public Vector3[] m_points;
	public Quaternion[] m_orientations;
	public Vector3[] m_directions;
	
	[System.Serializable]
	public class ControlPoint
	{
		public Vector3 p;
		public float angle;
		public Quaternion q = Quaternion.identity;
		
		public ControlPoint() { }
		public ControlPoint(Vector3 v)
		{
			p = v;
		}
		public ControlPoint(float x, float y, float z) { p = new Vector3(x, y, z); }
		
		public float X { get { return p.x; } }
		public float Y { get { return p.y; } }
		public float Z { get { return p.z; } }
	}

	[System.Serializable]
	public class Section
	{
		[SerializeField] public float m_length;
		[SerializeField] public float m_lengthU;
		[SerializeField] public float m_startU;
		/// <summary>
		/// Chord lengths of equal parameter steps, filled by calculateLength, so their sum equals
		/// m_length.
		/// </summary>
		[SerializeField] public float[] m_splitL;
		
		/// <summary>
		/// Maps a 0..1 fraction of section length to the curve parameter by walking the chord
		/// table. With 20 chords of 1, 1, 2, ... and u = 0.075 of a length of 20, length 1.5 lies
		/// halfway through chord 1, giving 0.05 + 0.5*0.05 = 0.075.
		/// </summary>
		public float ConvertLinear(float u)
		{
			float length = u * m_length;
			int L = m_splitL.Length;
			
			// Find fractional points across whole section that lie between both sub-centripetals
			u = 0;
			// Each chord covers an equal parameter step of 1/L.
			float linearU = 1.0f/L;
			float lengthU = 0;
			
			for (int i = 0; i < L; i++)
			{
				if (length >= lengthU && length < lengthU + m_splitL[i])
				{
					float length_u = (length-lengthU) / m_splitL[i];
					
					length_u = u + length_u*linearU; // scale in range of this sub-section
					return(length_u);
				}
				else
				{
					// Offset along entire section by length of this sub section
					lengthU += m_splitL[i];
					u += linearU;
				}
			}
			// Reached when length equals or exceeds the section length (u = 1 or rounding),
			// returning the full parameter.
			return u;
		}
	}
	
	public float Length { get { return m_length; } }
	public bool Closed { get; set; }
	/// <summary>
	/// CatmullRom has one section per consecutive pair of points; Bezier has one per group of three
	/// added points after the first anchor.
	/// </summary>
	public int NumSections
	{
		get
		{
			if (m_splineType == SplineType.CatmullRom)
				return System.Math.Max(m_controlPoints.Count - 1, 0);
			else
				return (m_controlPoints.Count - 1)/3;
		}
	}
	
	public Section[] Sections
	{
		get
		{
			return m_sections;
		}
	}

	// Sets the types of the section, allowing for faster interpolation (so long as it's linear)
	public SplineType m_splineType = SplineType.Bezier;
	public int m_numPointsPerSection = 5;
	private Vector3[] section_points = new Vector3[4]; // store current control points
	private Vector3 p0, p1; // constant ends for spline
	
	
	void Awake() 
	{

	}
	
	/// <summary>
	/// For Bezier, index is a section number and the three points after its start anchor are
	/// removed, which joins the previous anchor to the next section.
	/// </summary>
	public void removeSection(int index)
	{
		if (m_splineType == SplineType.CatmullRom)
		{
			m_controlPoints.RemoveAt(index);
		}
		else
		{
			// for Beziers, we'll have to figure out which control point we clicked on, then delete all four of them.
			index = index*3;
			m_controlPoints.RemoveRange(index, 3);
		}
		// A lone point cannot form a section, so it is dropped and the spline is emptied.
		if(m_controlPoints.Count == 1)
		{
			m_controlPoints.Clear();
		}
		updateSpline();
	}

	// Adds a control point at a position
	public void addControlPoint(Vector3 p)
	{
		// this is the intended end point - therefore, all points must be measured wrt this point
		// for this reason, we don't want spline to move with transform until we tell it
		p = p - transform.position;
		
		// CatmullRom input is taken as an offset from the previous point; the first point keeps
		// the transform-relative value.
		if (m_splineType == SplineType.CatmullRom)
		{
			ControlPoint cp = new ControlPoint(p);
			if(m_controlPoints != null && m_controlPoints.Count > 0)
				cp.p += m_controlPoints[m_controlPoints.Count-1].p; // offset to be in same reference frame as all other points
			m_controlPoints.Add(cp);
		}
		else
		{
			// Add the start point if it doesn't already exist
			if(m_controlPoints.Count == 0)
			{
				// Points are transform-relative, so the first anchor sits at the object itself.
				m_controlPoints.Add(new ControlPoint(Vector3.zero));
			}
			// First, the new end point, and update it
			// Next, control points and update them
			if(CheckForClosure(p))
			{
				p = m_controlPoints[0].p; // The closing anchor lands on the start of the spline
				Closed = true;
			}
			
			// Create the points (in global coordinates) and then update them
			// Add new control point and update based on the neighbouring points (both p's and c's)
			m_controlPoints.Add(new ControlPoint(p)); 
			// Add two initial control points, positioned directly above the new control point (in absolute coordinates)
			// This will get updated.
			m_controlPoints.Add(new ControlPoint(p));
			// Three points are appended: the new anchor sits last, the two before it are its
			// incoming controls, all seeded at p until UpdateTangent places them.
			m_controlPoints.Add(new ControlPoint(p));
			UpdatePoint(p); // update the new point, and then
		}
		updateSpline();
	}
	
	public bool CheckForClosure()
	{
		return CheckForClosure(m_controlPoints[m_controlPoints.Count-1].p);
	}
	
	/// <summary>
	/// Closure is tested on x and y only, within 0.1 of the first point, and only once more than
	/// four points exist; z is ignored.
	/// </summary>
	public bool CheckForClosure(Vector3 p)
	{
		if (m_controlPoints.Count > 4)
		{
			float x = System.Math.Abs(m_controlPoints[0].X-p.x);
			float y = System.Math.Abs(m_controlPoints[0].Y-p.y);
			if(x < 0.1f && y < 0.1f)
			{
				return true;
			}
		}
		return false;
	}
	
	public void UpdatePoint(Vector3 p)
	{
		// Update the last point.
		int i = m_controlPoints.Count-1;
		UpdatePoint(p, i);
	}
	public void UpdatePoint(ControlPoint cp)
	{
		int i = m_controlPoints.IndexOf(cp);
		UpdatePoint(cp.p, i);
	}
	
	/// <summary>
	/// index must be an anchor (a multiple of 3); moving it changes its tangents and those of the
	/// anchors three away on either side.
	/// </summary>
	public void UpdatePoint(Vector3 p, int index)
	{
		int i0 = index-3;
		int i2 = index+3;
		m_controlPoints[index].p = p; // Update the position
		UpdateTangent(index);
		
		// tangents have changed, so two curve sections have changed.
		if(i0 >= 0)
		{
			// Two curve sections are affected
			UpdateTangent(i0);
		}
		if(i2 < m_controlPoints.Count)
		{
			UpdateTangent(i2);
		}
	}

	// Updates a point and keeps the orientation but doesn't update neighbours.
	public void UpdateTangent(int index)
	{
		int i0 = index-3;
		int i2 = index+3;
		// Assume some z offset to produce docile re-orienting spline
		float s = 0.33f;
		
		// This guy can be part of two segments.
		// Update both to make it look nice
		if(i0 >= 0 && i2 < m_controlPoints.Count)
		{
			Vector3 forward = m_controlPoints[index].p - m_controlPoints[i0].p;
			Vector3 backward = m_controlPoints[i2].p - m_controlPoints[index].p;
			float mag1 = forward.magnitude;
			forward.Normalize();
			float mag2 = backward.magnitude;
			backward.Normalize();
			// Unit vectors are averaged so both sides share one tangent direction, while each side
			// keeps its own length through mag1 and mag2.
			Vector3 avg = (forward + backward);
			avg.Normalize();
			
			// Place control points as both above and below depending on the length of the lines
			m_controlPoints[index-1].p = m_controlPoints[index].p - avg*mag1*s;
			m_controlPoints[index+1].p = m_controlPoints[index].p + avg*mag2*s;
		}
		else if(i0 >= 0)
		{
			// End of the curve
			Vector3 backward = m_controlPoints[i0].p - m_controlPoints[index].p;
			// The last anchor has only an incoming control, set a third of the way back toward the
			// previous anchor.
			m_controlPoints[index-1].p = m_controlPoints[index].p + backward*s;
		}
		else if(i2 >= 0)
		{
			// Start of the bezier curve, need at least four points to get going.
			Vector3 forward = m_controlPoints[i2].p - m_controlPoints[index].p;
			// The first anchor only gets an outgoing control; i2 >= 0 always holds here, so this
			// branch runs whenever there is no previous anchor.
			m_controlPoints[index+1].p = m_controlPoints[index].p + forward*s;
		}
		return;
	}
	
	
	// The spline considers only the control points,
	// splits the spline into sections
	// then splits each segment into sections of equal length.
	public void updateSpline()
	{
		numControlPoints = m_controlPoints.Count;
		
		// Since catmull-rom has start and end points that aren't part of the spline, we must make sure that the
		// user has added more than 2 points and the sections are only until the second-last point.
		if(m_sections == null || m_sections.Length != NumSections)
		{
			// Done to ensure a constant section, pre-length
			m_sections = new Section[NumSections];
			for(int i = 0; i < NumSections; i++)
				m_sections[i] = new Section();
		}
		
		// update some rendering
		updateEndPoints();
		calculateLength();
		getPositions();
	}
	
	private void updateEndPoints()
	{
		// These points are only used for catmull-rom splines - CatmullRom have p1 and pn-1 as the starting points,
		// so two end points are needed to make up the edges.
		
		// For creation of the spline, we assume that we are in the non-transformed spline space
		if (m_splineType == SplineType.CatmullRom && m_controlPoints.Count > 1)
		{
			numControlPoints = m_controlPoints.Count;
			// Phantom end points mirror the second and second-last points, so the curve passes
			// through every real point.
			p0 = m_controlPoints[0].p - (m_controlPoints[1].p - m_controlPoints[0].p);
			p1 = m_controlPoints[numControlPoints-1].p + (m_controlPoints[numControlPoints-1].p - m_controlPoints[numControlPoints-2].p);
		}
	}
	
	/// <summary>
	/// Approximates each section length by 20 chords and builds the normalized start/length
	/// fractions used for arc-length lookup. A zero total length makes every fraction NaN.
	/// </summary>
	private void calculateLength()
	{
		// Local length, and section length
		Vector3[] section_s;
		int segments = 20; // number of segments to test in each section
		int NSections = m_sections.Length;
		
		m_length = 0f;
		for(int j = 0; j < NSections; j++)
		{
			section_s = getSection(j);
			
			m_sections[j].m_splitL = new float[segments];
			
			// Length distance
			Vector3 pos_u = m_splineType == SplineType.CatmullRom ? section_s[1] : section_s[0]; // Starts at 0 anyway.
			float section_centripetal = 0f;
			
			for(int i = 1; i <= segments; i++)
			{
				float _u = (float)i/(float)segments;
				Vector3 pos_uk = getPosition(section_s, _u);
				m_sections[j].m_splitL[i-1] = (pos_uk - pos_u).magnitude;
				section_centripetal += m_sections[j].m_splitL[i-1];
				pos_u = pos_uk;
			}
			m_sections[j].m_length = section_centripetal;
			m_length += section_centripetal;
		}
		
		// Section Length U
		float lengthSoFar = 0;
		for(int j = 0 ; j < NSections; j++)
		{
			// Fractions sum to 1; for sections of length 2, 6 and 2 the starts are 0, 0.2 and 0.8.
			m_sections[j].m_startU = lengthSoFar/m_length;
			m_sections[j].m_lengthU = m_sections[j].m_length/m_length;
			lengthSoFar += m_sections[j].m_length;
		}
	}
	
	// Gets a list of control points for the section
	// (for catmull-rom, includes extra points for generation at each end)
	public ControlPoint[] getSectionControlPoints(int i)
	{
		if (m_splineType == SplineType.CatmullRom)
		{
			List<ControlPoint> temp = new List<ControlPoint>();
			temp.Add(m_controlPoints[i]);
			temp.Add(m_controlPoints[i+1]);
			// The CatmullRom branch always returns null; callers must not rely on it for that
			// type.
			return null;
		}
		else
		{
			List<ControlPoint> temp = new List<ControlPoint>();
			
			i = i*3;
			temp.Add(m_controlPoints[i]); // start point
			temp.Add(m_controlPoints[i+1]); // control
			temp.Add(m_controlPoints[i+2]); // control
			temp.Add(m_controlPoints[i+3]); // end point
			return temp.ToArray();
		}
	}
	
	// Returns the four points of a section
	public Vector3[] getSection(int i)
	{
		if (m_splineType == SplineType.CatmullRom)
		{
			int i0 = i-1;
			int i1 = i;
			int i2 = i+1;
			int i3 = i+2;
			
			// end points are requred in this case
			section_points[0] = (i0 < 0) ? p0 : m_controlPoints[i0].p;
			section_points[1] = m_controlPoints[i1].p;
			section_points[2] = m_controlPoints[i2].p;
			section_points[3] = (i3 >= numControlPoints) ? p1 : m_controlPoints[i3].p;
		}
		else // Bezier, get a four
		{
			i = i*3;
			section_points[0] = m_controlPoints[i].p;
			section_points[1] = m_controlPoints[i+1].p;
			section_points[2] = m_controlPoints[i+2].p;
			section_points[3] = m_controlPoints[i+3].p;
		}
		section_points[0] += this.transform.position;
		section_points[1] += this.transform.position;
		section_points[2] += this.transform.position;
		section_points[3] += this.transform.position;
		
		return section_points;
	}
	
	// A method for returning the position along the curve at a certain position
	// This method assumes EVEN SPACING of control points about the curve ONLY. Curvature is not considered.
	public Vector3 getPosition(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
	{
		Vector3[] temp = {p0,p1,p2,p3};
		return getPosition(temp, u);
	}
	
	/// <summary>
	/// u is the curve parameter within one section (0..1), not an arc-length fraction.
	/// </summary>
	public Vector3 getPosition(Vector3[] p, float u)
	{
		if (m_splineType == SplineType.CatmullRom)
		{
			// Catmull-rom formula 
			Vector3 pos = 0.5f*(2*p[1] + 
				(-p[0]+p[2])*u + 
				(2*p[0]-5*p[1]+4*p[2]-p[3])*(u*u) + 
				(-p[0]+3*p[1]-3*p[2]+p[3])*(u*u*u));
			return pos;
		}
		else
		{
			// Bezier formula
			// same as Catmull-Rom, but we know the control points in relation to points
			float u_ = 1-u;
			float _u2 = u_*u_;
			float _u3 = _u2*u_;
			
			Vector3 p_b = p[0]*_u3 + (p[1])*3*_u2*u +
						  (p[2])*3*u_*u*u + p[3]*u*u*u;
			return p_b;
		}
	}
	
	// Gets the tangent at a point (of the control points)
	public Vector3 getTangent(Vector3[] p, float u)
	{
		if (m_splineType == SplineType.CatmullRom)
		{
			// Spline derivative - needed to work out the basis between the UP and the forwards.
			Vector3 dpos = 0.5f*( -p[0]+p[2] + 
				(2*(2*p[0]-5*p[1]+4*p[2]-p[3]))*u + 
				3*(-p[0]+3*p[1]-3*p[2]+p[3])*(u*u));
			
			return dpos;
		}
		else
		{
			// Derivative of the cubic Bezier basis with respect to u.
			float A1 =  -3.0f*u*u + 6.0f*u - 3.0f;
			float B1 = 9.0f*u*u -12* u + 3.0f;
			float C1 = -9.0f*u*u+6*u;
			float D1 = 3.0f*u*u;
			Vector3 dpos = p[0]*A1 + 
						   p[1]*B1 +
						   p[2]*C1 +
						   p[3]*D1;
			return dpos;
		}
	}
	
	// Gets the position on the spline as a fraction of the path length of the entire curve
	public Vector3 getPosition(float u)
	{
		Vector3 dummy_up = new Vector3(), dummy_dir = new Vector3();
		return getPosition(u, out dummy_up, out dummy_dir);
	}

	// Gets the position, and the up and direction vectors (in line with the arc length of each section)
	
	
	public Vector3 getPosition(float u, out Vector3 up, out Vector3 dir)
	{
		int NSections = m_sections.Length;
		u = Mathf.Clamp(u, 0, 1); // prevent from falling out of range.
		
		// Starts at mid-point for efficiency if possible
		int cur_section = Mathf.Clamp((int)(u*NSections), 0, NSections-1); // first guess (if u is linear)
		// The guess assumes equal sections, so both loops walk it to the section whose start does
		// not exceed u.
		for(; u < m_sections[cur_section].m_startU && cur_section > 0; cur_section--);
		for(; cur_section < NSections-1 && u >= m_sections[cur_section+1].m_startU; cur_section++);
		
		float u_ = m_sections[cur_section].m_startU;
		Vector3[] u_points = getSection(cur_section);
		
		u_ = (u-u_)/m_sections[cur_section].m_lengthU; // get in 01 range
		// up
		// u is the same as the section's u (if it's stretched out to be 01)
		u_ = m_sections[cur_section].ConvertLinear(u_); // convert to a centripetal section
		
		if (m_splineType == SplineType.CatmullRom)
		{
			// The up vector slerps between the section's end-point orientations by the curve
			// parameter, not by arc length.
			Quaternion q_u = Quaternion.Slerp(m_controlPoints[cur_section].q, m_controlPoints[cur_section+1].q, u_);
			up = q_u*(Vector3.up); // UP vector
		}
		else
		{
			Quaternion q_u = Quaternion.Slerp(m_controlPoints[cur_section*3].q, m_controlPoints[cur_section*3+3].q, u_);
			up = q_u*(Vector3.up); // UP vector
		}
		
		// get tangent first
		dir = getTangent(u_points, u_);
		
		return getPosition(u_points, u_);
	}
	
	// Gets a precomputed version of the splines - so the docking vehicle can look up the position
	// in a binary search, rather than iterating it always
	public void getPositions()
	{
		int NSections = m_sections.Length;
		m_numPoints = m_numPointsPerSection*NSections;
		
		m_points = new Vector3[m_numPoints];
		m_orientations = new Quaternion[m_numPoints];
		m_directions = new Vector3[m_numPoints];
		getPositions(m_points, m_orientations, m_directions);
	}
	
	public void getPositions(Vector3[] points, Quaternion[] orientations, Vector3[] directions)
	{
		// Samples run from u = 0 to 1 inclusive, so n intervals span n+1 points and the last point
		// is the curve end.
		int n = points.Length-1;
		Vector3[] u_points;
		int cur_section = 0;
		if (m_sections.Length == 0)
		{
			return;
		}
		
		// Starts at mid-point for efficiency if possible
		u_points = getSection(cur_section);
		float u_denominator = 1/m_sections[cur_section].m_lengthU; // compute once and reuse.
		int NSections = m_sections.Length;
		
		for (int i = 0; i <= n; i++)
		{
			float u = (float)i/(float)n;
			
			// Scale the u-factor to this section - useful when deciding which section to use.
			while(cur_section < NSections-1 && u >= m_sections[cur_section+1].m_startU)
			{
				cur_section++;
				u_points = getSection(cur_section);
				u_denominator = 1/m_sections[cur_section].m_lengthU; // compute once and reuse.
			}

			// Section of interest
			u = (u-m_sections[cur_section].m_startU)*u_denominator; // get in 01 range
			// up
			// u is the same as the section's u (if it's stretched out to be 01)
			u = m_sections[cur_section].ConvertLinear(u); // convert to a centripetal/chordal-section
			
			points[i] = getPosition(u_points, u);
			directions[i] = getTangent(u_points, u); // forwards vectors

			// get quaternion orientation
			if (m_splineType == SplineType.CatmullRom)
			{
				orientations[i] = Quaternion.Slerp(m_controlPoints[cur_section].q, m_controlPoints[cur_section+1].q, u);
			}
			else
			{
				// With the bezier curves, we don't get access to the control points, just the main section points
				int main_index = cur_section*3;
				int child_index = main_index + 3;
				orientations[i] = Quaternion.Slerp(m_controlPoints[main_index].q, m_controlPoints[child_index].q, u); 
			}

		}
	}

	// OLD, breakable version
	public Vector3 getPositionQuick(float u, out Vector3 up, out Vector3 dir)
	{
		// assume u is 0 to 1
		
		float delta = 1.0f/(m_numPoints-1);
		int index = (int)((m_numPoints-1)*u);
		// (int) truncation of (m_numPoints-1)*u gives m_numPoints-1 at most when u = 1.
		if(index >= m_numPoints) index = m_numPoints-1; // can only be 1, but be careful
		u = (u - index*delta)/delta; // range is 0 to 1
		if(index < m_numPoints-1)
		{
			up = Quaternion.Slerp(m_orientations[index], m_orientations[index+1], u)*Vector3.up;
			dir = (m_directions[index+1]-m_directions[index])*u + m_directions[index];
			return (m_points[index+1] - m_points[index])*u + m_points[index];
		}
		// exactly at the end
		up = m_orientations[index]*Vector3.up;
		dir = m_directions[index];
		return m_points[index]; 
	}
	
	// Draws the guide for the path
	void OnDrawGizmosSelected()
	{
		Vector3 cubeSize = new Vector3(0.1f, 0.1f, 0.1f);
		if (m_points != null)
		{
			for(int i = 0; i < m_points.Length-1; i++)
			{
				Gizmos.color = Color.red;
				Gizmos.DrawLine(m_points[i], m_points[i+1]);
				Gizmos.color = Color.green;
				Gizmos.DrawCube(m_points[i], cubeSize*0.5f);
			}
		}
	}
}
