/*
 * Builds the framework's motion and geometry parts in code on the host engine and steps them with
 * Engine.Frame and Engine.Run, checking splines evaluated by arc length, a mesh ribbon, atlas
 * billboards with distance swaps, per-frame followers, camera, layer and tween helpers, smooth
 * noise, the instance pool and the persistent singletons. Spark counts the completion messages
 * that tweens send by name, and Near compares vectors within a distance, because curve samples and
 * rotations come out only approximately. The last test sets Engine.SceneBuilder, which is shared
 * engine state, and sets it back to null at the end.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The framework's geometry and motion parts, the pool and the persistent singletons, used as a caller would.</summary>
	public class LibraryMotionTests : GameTest
	{
		/// <summary>
		/// Used as the tween target in the Utils test and as the pooled component type; Arrived is
		/// reached only by its name as a message.
		/// </summary>
		public class Spark : MonoBehaviour
		{
			public int Arrivals;
			void Arrived()
			{
				Arrivals++;
			}
		}

		/// <summary>
		/// The tolerance is a radius around the expected vector, and a failure prints both vectors.
		/// </summary>
		static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
		{
			Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
		}

		/// <summary>
		/// Writes the type and a fresh, empty control point list straight into the fields, so every
		/// spline starts with zero sections.
		/// </summary>
		static Spline NewSpline(Spline.SplineType type)
		{
			Spline spline = new GameObject("path").AddComponent<Spline>();
			spline.m_splineType = type;
			spline.m_controlPoints = new List<Spline.ControlPoint>();
			return spline;
		}

		[Fact]
		public void SplinesAreEvaluatedByArcLength()
		{
			// Catmull-Rom: each added point after the first is an offset from the last one: sections of 1 and 2.
			Spline catmull = NewSpline(Spline.SplineType.CatmullRom);
			// The offsets 0, +1 and +2 give the absolute points 0, 1 and 3, so the length is 1 + 2
			// = 3.
			catmull.addControlPoint(Vector3.zero);
			catmull.addControlPoint(new Vector3(1, 0, 0));
			catmull.addControlPoint(new Vector3(2, 0, 0));
			Assert.Equal(3f, catmull.Length, 3);
			Vector3 up, dir;
			// Half the arc length is 1.5, which lies inside the second section; if the parameter
			// were split evenly by section, 0.5 would land on the joint at x = 1 instead.
			Near(new Vector3(1.5f, 0, 0), catmull.getPosition(0.5f, out up, out dir), 0.02f);
			Near(Vector3.up, up);
			Assert.True(dir.x > 0);
			// The last sampled point is expected to sit on the end point, x = 3.
			Near(new Vector3(3, 0, 0), catmull.m_points[9]);
			catmull.removeSection(0);
			catmull.removeSection(0);
			Assert.Equal(0, catmull.NumSections);

			// A Bezier section runs from the first anchor to each new one, its controls a third of the way along.
			Spline bezier = NewSpline(Spline.SplineType.Bezier);
			// The start anchor is the object origin, so the controls lie near 3 × 0.33 = 0.99 and
			// 2/3 of the way along, the assert allowing three decimals.
			bezier.addControlPoint(new Vector3(3, 0, 0));
			Assert.Equal(0.99f, bezier.m_controlPoints[1].X, 3);
			Assert.Equal(3f, bezier.Length, 3);
			// On a straight section a quarter of length 3 is x = 0.75.
			Near(new Vector3(0.75f, 0, 0), bezier.getPosition(0.25f), 0.02f);
			// A new anchor smooths the joint: the controls either side of it lie on one line.
			bezier.addControlPoint(new Vector3(3, 3, 0));
			Assert.Equal(2, bezier.NumSections);
			// Anchors sit at indices 0, 3 and 6, and 2 and 4 are the controls on either side of
			// anchor 3.
			Vector3 joint = bezier.m_controlPoints[3].p;
			Near((joint - bezier.m_controlPoints[2].p).normalized, (bezier.m_controlPoints[4].p - joint).normalized);
			Near(new Vector3(3, 3, 0), bezier.getPosition(1f));
			// The up vector turns between the anchors of the section the point lies in.
			Quaternion turned = Quaternion.AngleAxis(90, Vector3.forward);
			// Both anchors of the second section get the same turn, and t = 0.9 (5.4 of 6 units)
			// lies inside that section, so the up vector there is exactly the turned one.
			bezier.m_controlPoints[3].q = bezier.m_controlPoints[6].q = turned;
			bezier.getPosition(0.9f, out up, out dir);
			Near(turned * Vector3.up, up);

			// The path moves with its object.
			bezier.transform.position = new Vector3(0, 0, 5);
			Near(new Vector3(0, 0, 5), bezier.getPosition(0f));
			bezier.removeSection(1);
			Assert.Equal(1, bezier.NumSections);

			// Emptied, the path starts again at its object; a point near the start closes it, the last
			// anchor staying put and the closing one landing on the start.
			bezier.removeSection(0);
			Assert.Equal(0, bezier.NumSections);
			bezier.addControlPoint(new Vector3(3, 0, 5));
			Near(new Vector3(0, 0, 5), bezier.getPosition(0f));
			bezier.addControlPoint(new Vector3(3, 3, 5));
			// (0.05, 0, 5) is within closing distance of the start, so instead of a free end the
			// path gets a closing anchor on the start, and getPosition(1) returns the start.
			bezier.addControlPoint(new Vector3(0.05f, 0, 5));
			Assert.True(bezier.Closed);
			Near(new Vector3(3, 3, 0), bezier.m_controlPoints[6].p);
			Near(new Vector3(0, 0, 5), bezier.getPosition(1f));
		}

		[Fact]
		public void MeshStripBuildsARibbonAlongItsPathFadingOut()
		{
			GameObject go = new GameObject("trail");
			MeshStrip strip = new MeshStrip();
			strip.uvRepeat = new Vector2(1, 1);
			// A width of 0.2 puts the two edge vertices of each path point at ±0.1.
			strip.createMesh(go, 4, 0.2f, Color.white, new Material(Shader.Find("Diffuse")));
			strip.PathVerts = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0), new Vector3(4, 0, 0) };
			// After the shorter array is assigned, the test expects the mesh to still follow the
			// five-point path, as vertex 9 at x = 4 shows.
			strip.PathVerts = new Vector3[3];
			strip.updateMesh(0.5f, 1f);
			Mesh mesh = go.GetComponent<MeshFilter>().mesh;
			// 4 segments × 2 triangles × 3 indices = 24.
			Assert.Equal(24, mesh.triangles.Length);
			Near(new Vector3(0, -0.1f, 0), mesh.vertices[0]);
			Near(new Vector3(4, 0.1f, 0), mesh.vertices[9]);
			// Alpha is 1 up to the fade start at half the length (point 2) and falls linearly to 0
			// at the end: point 3 is at 0.75, giving (1 − 0.75) / (1 − 0.5) = 0.5.
			Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0f }, new[] { mesh.colors[0].a, mesh.colors[2].a, mesh.colors[4].a, mesh.colors[6].a, mesh.colors[8].a });
			Assert.Equal(0.8f, mesh.uv[8].y, 4);
		}

		[Fact]
		public void BillboardsPickTheirAtlasFrameFromTheViewDirection()
		{
			Engine.BeginLoad();
			Camera cam = SceneKit.UICamera("cam", null, 4f);
			Mesh mesh = new Mesh();
			BillboardScript board = new GameObject("board").AddComponent<BillboardScript>();
			// Four rotations share the atlas as four quarter-width frames, so frame n starts at u
			// = n × 0.25.
			board.m_numRotations = 4;
			board.m_uvs = new[] { new Rect(0, 0, 0.25f, 1), new Rect(0.25f, 0, 0.25f, 1), new Rect(0.5f, 0, 0.25f, 1), new Rect(0.75f, 0, 0.25f, 1) };
			board.m_meshes = new List<Mesh> { mesh };
			board.m_material = new Material(Shader.Find("Diffuse"));
			GameObject source = new GameObject("tree"), flat = new GameObject("flat");
			source.AddComponent<MeshRenderer>();
			flat.AddComponent<MeshRenderer>();
			// Placed at x = 200, far from the camera, so the billboard stands in for the source
			// renderer.
			BillboardInstance instance = SceneKit.Make("instance", null, 200, 0).AddComponent<BillboardInstance>();
			instance.m_source = source;
			instance.m_billboardElevations = new List<GameObject> { flat };
			// An instance with only its billboard (no source object) still swaps it by distance.
			GameObject lone = new GameObject("lone");
			lone.AddComponent<MeshRenderer>();
			BillboardInstance bare = SceneKit.Make("bare", null, 0, 0).AddComponent<BillboardInstance>();
			bare.m_billboardElevations = new List<GameObject> { lone };
			Engine.EndLoad();

			// Looking along +x (90 degrees round): frame 1, blending towards frame 2.
			cam.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, -0.001f));
			Engine.Frame();
			Assert.Equal(0.25f, mesh.uv[0].x);
			Assert.Equal(0.5f, mesh.uv1[0].x);

			Assert.False(source.renderer.enabled);
			// Far away, the flat billboard shows and is turned to face along the given direction.
			instance.setDirection(cam, new Vector3(-1, 0, 0));
			Assert.True(flat.renderer.enabled);
			Near(new Vector3(-1, 0, 0), flat.transform.forward);
			// Moved next to the camera, the instance swaps back to the source renderer and hides
			// the billboard.
			instance.transform.position = Vector3.zero;
			instance.setDirection(cam, new Vector3(-1, 0, 0));
			Assert.True(source.renderer.enabled);
			Assert.False(flat.renderer.enabled);
			// Without a source, the billboard is hidden up close and shown again at x = 200.
			bare.setDirection(cam, new Vector3(-1, 0, 0));
			Assert.False(lone.renderer.enabled);
			bare.transform.position = new Vector3(200, 0, 0);
			bare.setDirection(cam, new Vector3(-1, 0, 0));
			Assert.True(lone.renderer.enabled);
		}

		[Fact]
		public void FollowersTurnAndSpinEachFrame()
		{
			Camera cam = SceneKit.UICamera("cam", null, 4f);
			Transform ball = new GameObject("ball").transform;
			ball.position = new Vector3(1, 5, 2);
			BallShadow_Script shadow = new GameObject("shadow").AddComponent<BallShadow_Script>();
			shadow.toFollow = ball;
			LookAtScript look = new GameObject("look").AddComponent<LookAtScript>();
			look.target = ball;
			FaceCamera face = SceneKit.Make("face", null, 0, 0, 10).AddComponent<FaceCamera>();
			face.cam = cam;
			NebulaSpin spin = new GameObject("spin").AddComponent<NebulaSpin>();
			spin.orbitTime = 4f;
			// About 30 frames make one second, as the timer label in the singleton test shows.
			for(int i = 0; i < 30; i++)
			{
				Engine.Frame();
			}
			// The shadow takes the ball's x and z and sits at a height of 0.01.
			Near(new Vector3(1, 0.01f, 2), shadow.transform.position);
			Near(ball.position.normalized, look.transform.forward);
			Near(new Vector3(0, 0, -1), face.transform.forward);
			// One second is a quarter of the 4-second orbit, so the up vector turns 90° about z,
			// to −x.
			Near(new Vector3(-1, 0, 0), spin.transform.rotation * Vector3.up);
		}

		[Fact]
		public void UtilsFindCamerasAndParentsSetLayersAndTween()
		{
			GameObject root = new GameObject("root");
			Spark spark = root.AddComponent<Spark>();
			Camera first = SceneKit.Make("first", root.transform, 0, 0).AddComponent<Camera>();
			Camera hud = SceneKit.Make("hud", root.transform, 0, 0).AddComponent<Camera>();
			first.cullingMask = 1 << 8;
			hud.cullingMask = 1 << 9;
			GameObject item = SceneKit.Make("item", SceneKit.Make("panel", root.transform, 0, 0).transform, 0, 0);
			Transform lonely = SceneKit.Make("lonely", SceneKit.Make("top", null, 0, 0).transform, 0, 0).transform;
			// With mask 1 << 9 the hud camera is found from inside the root's children, and with
			// no mask the first camera is. The lonely transform has no camera above it but is
			// still expected to get hud.
			Assert.Same(hud, Utils.FindCamera(item.transform, 1 << 9));
			Assert.Same(first, Utils.FindCamera(item.transform));
			Assert.Same(hud, Utils.FindCamera(lonely, 1 << 9));
			// Walks up from item through its parents to the Spark on root.
			Assert.Same(spark, item.FindParentComponent<Spark>());

			// The first call puts every object under root on layer 8. The second only moves those
			// still on 8 to 9, so item, set to 5 in between, keeps 5.
			Utils.SetLayer(8, root);
			item.layer = 5;
			Utils.SetLayer(9, root, 8);
			Assert.Equal(new[] { 9, 9, 5 }, new[] { root.layer, hud.gameObject.layer, item.layer });

			// Both tweens last 0.5 seconds and name root as the target of Arrived, so the
			// one-second run delivers two arrivals.
			Utils.TweenPosition(item, new Vector3(2, 0, 0), 0.5f, iTween.EaseType.linear, false, root, "Arrived");
			Utils.TweenRotation(lonely.gameObject, new Vector3(0, 90, 0), 0.5f, iTween.EaseType.linear, true, root, "Arrived");
			float time = 0f;
			Engine.Frame();
			Assert.True(Utils.EaseInOut(ref time, 0.5f) > 0f);
			Engine.Run(1f);
			Near(new Vector3(2, 0, 0), item.transform.position);
			// A 90° turn about y leaves the forward vector pointing along +x.
			Near(new Vector3(1, 0, 0), lonely.forward);
			Assert.Equal(2, spark.Arrivals);
		}

		[Fact]
		public void SmoothRandomFollowsOneCurveOverTime()
		{
			// Within one frame the same period gives the same vector; only after time passes does
			// the value change.
			Vector3 first = SmoothRandom.GetVector3(3f);
			float value = SmoothRandom.Get(3f);
			Assert.Equal(first, SmoothRandom.GetVector3(3f));
			Engine.Run(2f);
			Vector3 later = SmoothRandom.GetVector3(3f);
			Assert.NotEqual(first, later);
			Assert.True(later.magnitude < 10f && !float.IsNaN(value));
		}

		[Fact]
		public void InstancePoolHandsOutClonesReusesReleasedOnesAndGrowsWhenEmpty()
		{
			GameObject prefab = new GameObject("spark");
			Engine.MakePrefab(prefab);
			Transform holder = new GameObject("holder").transform;
			Spark proto = prefab.AddComponent<Spark>();
			// Clones 2 instances up front under holder; the false argument's meaning is not
			// checked here.
			InstanceManager<Spark> pool = new InstanceManager<Spark>(proto, 2, false, holder);
			Assert.Equal(2, holder.childCount);
			Spark a = pool.GetInstance(), b = pool.GetInstance();
			Assert.NotSame(a, b);
			Assert.Same(holder, a.transform.parent);
			pool.Finished(a);
			// Releasing a twice does not queue it twice: the next request returns a, and the one
			// after needs a new clone.
			pool.Finished(a);
			Assert.Same(a, pool.GetInstance());
			// The pool is empty by now, so it grows and c is a third clone.
			Spark c = pool.GetInstance();
			Assert.NotSame(a, c);
			Assert.NotSame(b, c);
			Assert.True(pool.Contains(c));
			// The prototype passed in is not counted as a member.
			Assert.False(pool.Contains(proto));
			c.gameObject.SetActive(true);
			// FinishAll deactivates even a clone that was switched back on by hand.
			pool.FinishAll();
			Assert.False(c.gameObject.activeSelf);
		}

		[Fact]
		public void PersistentSingletonsKeepTheFirstAndSurviveALoad()
		{
			// Accepts any scene name, so the LoadLevel call below succeeds.
			Engine.SceneBuilder = name => true;
			Engine.BeginLoad();
			// SceneKit.Set fills the non-public field by name. For each type the first component
			// created is kept, and later copies are destroyed by the next frame.
			GlobalsScript globals = SceneKit.Set(new GameObject("globals").AddComponent<GlobalsScript>(), "m_GameName", "Dunk");
			SceneKit.Set(new GameObject("globals2").AddComponent<GlobalsScript>(), "m_GameName", "Other");
			PersistantTimer timer = new GameObject("timer").AddComponent<PersistantTimer>();
			TextMesh label = new GameObject("label").AddComponent<TextMesh>();
			SceneKit.Set(timer, "m_timeLbl", label);
			new GameObject("timer2").AddComponent<PersistantTimer>();
			PersistantData data = new GameObject("data").AddComponent<PersistantData>();
			new GameObject("data2").AddComponent<PersistantData>();
			Engine.EndLoad();
			Engine.Frame();
			Assert.Equal("Dunk", Globals.GameName);
			Assert.Same(timer, PersistantTimer.Instance);
			Assert.Same(data, PersistantData.Instance);
			Assert.Null(GameObject.Find("timer2"));
			Assert.Null(GameObject.Find("data2"));
			Assert.Null(GameObject.Find("globals2"));

			for(int i = 0; i < 30; i++)
			{
				Engine.Frame();
			}
			// After about one second of frames the timer label shows 1.
			Assert.Equal(1f, float.Parse(label.text), 1);
			Application.LoadLevel("Next");
			Engine.Frame();
			// Objects destroyed by the load compare false, so the timer and data singletons
			// survive it and the globals object does not.
			Assert.True(timer && data);
			Assert.False(globals);
			Engine.SceneBuilder = null;
		}
	}
}
