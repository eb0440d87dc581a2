using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AndroidStandIns;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The framework's state graphs, messages, data helpers, hiscore client, analytics and Whispersync wrappers, used as a caller would.</summary>
	public class LibraryTests : GameTest
	{
		public class Walker : StateMachine<Walker>
		{
			/// <summary>
			/// Each state's Enter appends its name here, which gives the order of the transitions.
			/// </summary>
			public List<string> Trace = new List<string>();
		}

		public class Idle : State<Walker>
		{
			public override void Enter()
			{
				Owner.Trace.Add("Idle");
			}
		}

		public class Running : State<Walker>
		{
			public override void Enter()
			{
				Owner.Trace.Add("Running");
			}

			/// <summary>
			/// Handles only Reset: it logs "msg True" and returns true, and any other message logs
			/// "msg False" and is refused.
			/// </summary>
			public override bool OnMessage(Message msg)
			{
				Owner.Trace.Add("msg " + (msg.Msg == Messages.Reset));
				return msg.Msg == Messages.Reset;
			}
		}

		public class Receiver : Entity
		{
			public Message Last;

			/// <summary>
			/// Keeps only the most recent message and accepts every message.
			/// </summary>
			public override bool HandleMessage(Message msg)
			{
				Last = msg;
				return true;
			}
		}

		[Fact]
		public void StateGraphEventsMoveAlongTheStatesTransitionsThenTheGlobalOnes()
		{
			StateGraph graph = ScriptableObject.CreateInstance<StateGraph>();
			EventDefinition start = new EventDefinition { Name = "start" }, stop = new EventDefinition { Name = "stop" };
			graph.Events.AddRange(new[] { start, stop });
			StateDefinition idle = new StateDefinition { StateType = typeof(Idle), Transitions = new List<StateTransition>() };
			StateDefinition running = new StateDefinition { StateType = typeof(Running), Transitions = new List<StateTransition>() };
			graph.States.AddRange(new[] { idle, running, new StateDefinition() });
			// Idle's own "start" wins over the global "start", which leads back to Idle from anywhere else.
			idle.Transitions.Add(new StateTransition { EventID = start.UniqueID, StateID = running.UniqueID });
			graph.GlobalTransitions.Add(new StateTransition { EventID = start.UniqueID, StateID = idle.UniqueID });
			Walker walker = SceneKit.Set(new GameObject("walker").AddComponent<Walker>(), "m_graph", graph);

			// Enters Idle, the first state, before any event arrives.
			walker.StartEvent();
			walker.SendEvent("start");
			Assert.IsType<Running>(walker.m_currentState);
			Assert.IsType<Idle>(walker.m_previousState);
			// stop is a known event that Running has no transition for, while fly is not an event
			// of the graph at all.
			string log = Logged(() => { walker.SendEvent("stop"); walker.SendEvent("fly"); });
			Assert.Contains("Unsupported Transition : stop", log);
			Assert.Contains("Unknown Event : fly", log);
			walker.SendMessage(Messages.Reset);
			walker.SendMessage(Messages.HitBall);
			// Running has no start transition of its own, so the global one takes it back to Idle.
			walker.SendEvent("start");
			// A state set in code, not from the graph, takes the global transitions.
			walker.setState(new Running());
			walker.SendEvent("start");
			Assert.Equal(new[] { "Idle", "Running", "msg True", "msg False", "Idle", "Running", "Idle" }, walker.Trace);
			// StateName is keyed by the state type's GUID as a string.
			Assert.Equal("Idle", graph.StateName[walker.m_currentState.GetType().GUID.ToString()]);
		}

		[Fact]
		public void EntitiesDispatchHashedMessagesAndPausingStopsTime()
		{
			Receiver a = new GameObject("a").AddComponent<Receiver>(), b = new GameObject("b").AddComponent<Receiver>();
			a.SendMessage(b, Messages.HitBall);
			// The receiver gets the hash object itself along with the sending entity.
			Assert.Same(Messages.HitBall, b.Last.Msg);
			Assert.Same(a, b.Last.Sender);
			Material data = new Material(Shader.Find("Diffuse"));
			// The payload object arrives unchanged in m_Data.
			b.SendMessage(Messages.GameOver, data);
			Assert.Same(data, b.Last.m_Data);

			// The pause takes effect on the next frame, which sets the time scale to 0.
			Globals.GamePaused = true;
			Engine.Frame();
			Assert.Equal(0f, Time.timeScale);
		}

		[Fact]
		public void HashesIgnoreCaseChainFromTheirParentAndAreCachedByName()
		{
			// Upper and lower case give the same value.
			Assert.Equal(2146, Hash.MakeHash("ab").m_uHash);
			Assert.Equal(2146, Hash.MakeHash("AB").m_uHash);
			// Hashing "LibB" with "LibA" as parent equals hashing the joined text, and differs
			// from hashing "LibB" alone.
			Assert.Equal(Hash.MakeHash("LibALibB").m_uHash, Hash.MakeHash("LibB", Hash.MakeHash("LibA")).m_uHash);
			Assert.NotEqual(Hash.MakeHash("LibALibB").m_uHash, Hash.MakeHash("LibB").m_uHash);
			// Hashes are cached by name, so the same instance comes back.
			Assert.Same(Messages.Finished, Hash.MakeHash("Finished"));
			Hash[] all = { Messages.HitBall, Messages.Finished, Messages.Reset, Messages.BallThrown, Messages.PlayAgain, Messages.StartThrow,
				Messages.Activate, Messages.DeActivate, Messages.BinDiffused, Messages.BinExploded, Messages.GameOver };
			// No two of the eleven message hashes collide.
			Assert.Equal(all.Length, all.Select(h => h.m_uHash).Distinct().Count());
		}

		[Fact]
		public void JsonParsesNestedObjectsAndArraysKeepingValuesAsText()
		{
			// Braces, brackets and a colon inside a quoted string stay part of the value; numbers
			// and true are kept as text, and the empty string stays empty.
			Hashtable root = JSON.ParseJSON("{\"name\":\"A{b}[c]:d\",\"n\":12,\"e\":\"\",\"m\":[[1,2],[3]],\"list\":[{\"x\":\"y\"},true],\"o\":{\"k\":\"v\"},\"last\":\"z\"}");
			Assert.Equal("A{b}[c]:d", root["name"]);
			Assert.Equal("12", root["n"]);
			Assert.Equal("", root["e"]);
			ArrayList m = (ArrayList)root["m"];
			Assert.Equal(new object[] { "1", "2" }, ((ArrayList)m[0]).ToArray());
			Assert.Equal(new object[] { "3" }, ((ArrayList)m[1]).ToArray());
			ArrayList list = (ArrayList)root["list"];
			Assert.Equal("y", ((Hashtable)list[0])["x"]);
			Assert.Equal("true", list[1]);
			Assert.Equal("v", ((Hashtable)root["o"])["k"]);
			Assert.Equal("z", root["last"]);
			// An empty object gives an empty table, not null.
			Assert.Empty(JSON.ParseJSON("{}"));

			// Formatted text: the spaces and line breaks between tokens stay out of the values.
			Hashtable formatted = JSON.ParseJSON("{\n  \"n\": 12,\n  \"o\": { \"k\": \"v\" },\n  \"l\": [ 1, \"x y\" ]\n}\n");
			Assert.Equal(3, formatted.Count);
			Assert.Equal("12", formatted["n"]);
			Assert.Equal("v", ((Hashtable)formatted["o"])["k"]);
			Assert.Equal(new object[] { "1", "x y" }, ((ArrayList)formatted["l"]).ToArray());
		}

		[Fact]
		public void XmlNodePathsIndexListsAndStopAtValues()
		{
			XMLNode item0 = new XMLNode(), item1 = new XMLNode(), root = new XMLNode();
			item0["name"] = "first";
			item1["name"] = "second";
			XMLNodeList items = new XMLNodeList { item0, item1 };
			root["items"] = items;
			root["title"] = "T";
			// Steps are separated by '>', and a numeric step indexes into a node list.
			Assert.Equal("second", root.GetValue("items>1>name"));
			Assert.Same(items, root.GetNodeList("items"));
			Assert.Same(item0, root.GetNode("items>0"));
			Assert.Null(root.GetValue("missing"));
			string value = null;
			// A path that runs past a plain value logs the truncation and returns the value it
			// reached.
			Assert.Contains("xml path search truncated. Wanted: title>sub got: >title", Logged(() => value = root.GetValue("title>sub")));
			Assert.Equal("T", value);
		}

		[Fact]
		public void Md5PrefsReadBackWhatWasSetAndRejectTamperedValues()
		{
			// The standard MD5 digest of empty input.
			Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Util.encrypt(""));
			MD5Util.SetInt("coins", 250);
			MD5Util.SetFloat("speed", 0.1f);
			MD5Util.SetString("who", "Ann");
			MD5Util.SetBool("music", false);
			Assert.Equal(250, MD5Util.GetInt("coins", 0));
			Assert.Equal(0.1f, MD5Util.GetFloat("speed", 0f));
			Assert.Equal("Ann", MD5Util.GetString("who", ""));
			Assert.False(MD5Util.GetBool("music", true));
			// Writing the keys through plain PlayerPrefs skips the stored checksum, so the reads
			// fail the check and return the default given.
			PlayerPrefs.SetInt("coins", 99999);
			PlayerPrefs.SetString("who", "Eve");
			Assert.Equal(7, MD5Util.GetInt("coins", 7));
			Assert.Equal("none", MD5Util.GetString("who", "none"));
			Assert.Equal(5, MD5Util.GetInt("never set", 5));
		}

		[Fact]
		public void StringHelpersUnescapeTokeniseAndMeasure()
		{
			// Each entity is unescaped once: &amp;lt; becomes the text &lt;, not <.
			Assert.Equal("<b> \"x\" 'y' &lt;", "&lt;b&gt; &quot;x&quot; &apos;y&apos; &amp;lt;".UnescapeXML());
			// The empty pair from && is skipped, and a key with an empty value or with no '=' maps
			// to "".
			Dictionary<string, string> tokens = Globals.getTokens("result=ok&&profile_index=3&empty=&flag");
			Assert.Equal("ok", tokens["result"]);
			Assert.Equal("3", tokens["profile_index"]);
			Assert.Equal("", tokens["empty"]);
			Assert.Equal("", tokens["flag"]);
			Assert.Equal(2f, Globals.GetInches(216f));
			// Whole metres are cut off, not rounded (12.7 gives 12m); 2.5 keeps its decimal, and
			// under a metre 45.6 cm shows as 45cm.
			Assert.Equal("12m", Utils.FormatDistance(12.7f));
			Assert.Equal("2.5m", Utils.FormatDistance(2.5f));
			Assert.Equal("45cm", Utils.FormatDistance(0.456f));
			// Equals 3t² − 2t³ at t = 0.25: 0.1875 − 0.03125.
			Assert.Equal(0.15625f, Utils.EaseInOut(0.25f));
		}

		[Fact]
		public void HiScoresArePostedAndReadBackFromTheHiscoreServer()
		{
			using(Server.StubServer server = Server.StubServer.Start(0, "k"))
			{
				// Points the hiscore host name at the stub server's host and port, so the client's
				// requests go there.
				Engine.HostMap["hiscores.example"] = new Uri(server.Url).Authority;
				try
				{
					new HiScoreData("Ann", 500).postScore("g", "l");
					new HiScoreData("Bob", 700) { score3 = 4, data = 9 }.postScore("g", "l");
					// Only two scores come back below, so this name does not appear in the list.
					new HiScoreData("Enter Name", 900).postScore("g", "l");
					HiScoreData[] scores = null;
					// The posts complete later, so the fetch is repeated until both scores are
					// listed.
					Until(() =>
					{
						WWW www = HiScoreData.getScoresWWW("g", "l", 0, 10, null, null, false);
						Until(() => www.isDone);
						scores = HiScoreData.parseScores(www);
						return scores != null && scores.Length == 2;
					});
					// Listed highest score first, and the extra fields come back with the score.
					Assert.Equal(new[] { "Bob", "Ann" }, scores.Select(s => s.name));
					Assert.Equal(4, scores[0].score3);
					Assert.Equal(9, scores[0].data);

					// −2 stands for a callback that has not run yet.
					int rank = -2;
					MonoBehaviour runner = new GameObject("runner").AddComponent<Receiver>();
					// Asks for one score; the top entry comes back with rank 0, and the static
					// total is updated to 2.
					runner.StartCoroutine(HiScoreData.getRanking("g", "l", 1, false, (s, r) => { scores = s; rank = r; }));
					Until(() => rank != -2);
					Assert.Equal("Bob", scores.Single().name);
					Assert.Equal(0, rank);
					Assert.Equal(2, HiScoreData.totalScores);
				}
				finally
				{
					// Removes the mapping even if an assert fails, since the host map is shared.
					Engine.HostMap.Remove("hiscores.example");
				}
			}
		}

		[Fact]
		public void HiScoreRepliesAreParsedAndScoresKeptInPrefs()
		{
			// The first, total and profile fields fill the static counters, and score1 is missing
			// from the reply, so it stays 0.
			HiScoreData[] scores = HiScoreData.parseScores("total=3&first=1&profile_index=-1&scores=1&name=Zed&score0=9&score2=2&score3=3&data=7");
			Assert.Equal(3, HiScoreData.totalScores);
			Assert.Equal(1, HiScoreData.firstScore);
			Assert.Equal(-1, HiScoreData.profileScore);
			Assert.Equal(new[] { 9, 0, 2, 3, 7 }, new[] { scores[0].score0, scores[0].score1, scores[0].score2, scores[0].score3, scores[0].data });

			// Saves under the key "best" and loads back the name and each score.
			new HiScoreData("Cy", 42) { score1 = 3 }.Save("best");
			HiScoreData loaded = new HiScoreData();
			loaded.Load("best");
			Assert.Equal("Cy", loaded.name);
			Assert.Equal(42, loaded.score0);
			Assert.Equal(3, loaded.score1);
		}

		[Fact]
		public void AnalyticsSendNothingOffAnIosDevice()
		{
			string log = Logged(() =>
			{
				FlurryManager.FlurryConnect("key");
				FlurryManager.setUserId("me");
				FlurryManager.setAge(30);
				FlurryManager.setGender(FlurryGender.FEMALE);
				FlurryManager.logTimedEventWihParams("timed", "k", "v");
				AnalyticManager.logEvent("plain");
				AnalyticManager.logEvent("params", "who", "me");
				GameObject go = new GameObject("flurry");
				go.AddComponent<FlurryIOSUseexample>();
				Engine.Frame();
				go.SendMessage("reportEvents");
			});
			// Off device the wrappers log the device-only note and never the plugin's own tag.
			Assert.Contains("Note: events will be reported only from device", log);
			Assert.DoesNotContain("FLURRY", log);
		}

		[Fact]
		public void WhispersyncWrappersKeepAndReturnValues()
		{
			AGSSyncableNumber number = new AGSSyncableNumber(AndroidJavaObject.Wrap(new WhispersyncNumber()));
			Assert.False(number.IsSet());
			number.Set(2.75, new Dictionary<string, string> { { "by", "me" } });
			// AsInt cuts 2.75 down to 2, and AsDouble keeps it exactly.
			Assert.Equal(2, number.AsInt());
			Assert.Equal(2.75, number.AsDouble());

			AGSSyncableNumberList numbers = new AGSSyncableNumberList(AndroidJavaObject.Wrap(new WhispersyncNumberList()));
			// An empty list gives null, not an empty array.
			Assert.Null(numbers.GetValues());
			numbers.Add(1);
			numbers.Add(3.5, new Dictionary<string, string>());
			Assert.Equal(new[] { "1", "3.5" }, numbers.GetValues().Select(v => v.AsString()));

			AGSSyncableStringSet set = new AGSSyncableStringSet(AndroidJavaObject.Wrap(new WhispersyncStringSet()));
			set.Add("x");
			set.Add("y", new Dictionary<string, string>());
			Assert.True(set.Contains("y"));
			Assert.Equal("x", set.Get("x").GetValue());
			// A missing element gives null, and the order of GetValues is not fixed, hence the
			// sort.
			Assert.Null(set.Get("z"));
			Assert.Equal(new[] { "x", "y" }, set.GetValues().Select(e => e.GetValue()).OrderBy(s => s));
		}
	}
}
