/*
 * Builds small front-end scenes by hand and drives them with simulated taps, swipes, keys and
 * mouse states to check each menu widget: toggle groups, paging and smooth lists, drag pages,
 * scroll bars, drag items, item focus, scalers and anchors, panel transitions, value displays,
 * sliced sprites and the score popup. Scene runs a build callback between the engine's load
 * brackets, registers the panels it added, then runs a tenth of a second so the first panel is up.
 * Item gives each object a box collider sized for hit tests and adds the component under test.
 * Scenes of camera size 400 measure one world unit per pixel on the 480 x 800 screen, while size 4
 * gives a 4.8 x 8 view at 0.01 unit per pixel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Host.SceneKit;

namespace Game.Tests
{
	/// <summary>
	/// Each test builds its own scene; where one test needs two, Engine.Reset clears the first
	/// before the second is built.
	/// </summary>
	public class WidgetTests : GameTest
	{
		// What the widgets' callers supply: lists that fill their rows, receivers of their messages.
		public class RowList : FrontEndList
		{
			/// <summary>
			/// Naming each row by its index lets Rows read back which indices a list is showing.
			/// </summary>
			public override void setItem(FrontEndItem item, int index) { item.name = "Row" + index; }
		}

		public class SmoothRowList : FrontEndListSmooth
		{
			public override void setItem(FrontEndItem item, int index) { item.name = "Row" + index; }
		}

		/// <summary>
		/// Its private methods are reached by message name; got records the order of the messages,
		/// and scrolled sums the vertical parts of the scroll deltas.
		/// </summary>
		public class Receiver : MonoBehaviour
		{
			public List<string> got = new List<string>();
			public float scrolled;
			void scrollTable(Vector3 delta) { scrolled += delta.y; }
			void Up() { got.Add("Up"); }
			void Down() { got.Add("Down"); }
			/// <summary>
			/// Besides recording the message, this opens the "Dialog" panel through the tapped
			/// item, which is how the panel test brings up its popup.
			/// </summary>
			void OnAsk(FrontEndItem item) { got.Add("Ask"); item.gotoPanel("Dialog"); }
			void OnOk(UIItem item) { got.Add("Ok"); }
			void OnOver(UIItem item) { got.Add("Over"); }
		}

		/// <summary>A front end as a scene load builds it: UI camera, panel manager, the panels build adds.</summary>
		static FrontEndPanelManager Scene(float cameraSize, Action<Transform, Camera> build)
		{
			// The build callback runs between BeginLoad and EndLoad, so its objects come up as the
			// loaded scene that the summary describes.
			Engine.BeginLoad();
			GameObject root = Make("UI", (Transform)null, 0, 0);
			Camera cam = UICamera("UICamera", root.transform, cameraSize);
			FrontEndPanelManager manager = root.AddComponent<FrontEndPanelManager>();
			build(root.transform, cam);
			// getPanels runs only after build has added every panel, so the manager finds all of
			// them.
			manager.getPanels();
			Engine.EndLoad();
			// This tenth of a second lets the first panel become active, so ActivePanel is already
			// "Home" when a test first reads it.
			Engine.Run(0.1f);
			return manager;
		}

		/// <summary>
		/// The collider is w by h, with its centre pushed to z; a more negative z puts a collider
		/// in front of others, as the drag page scene uses it.
		/// </summary>
		static T Item<T>(string name, Component parent, float x, float y, float w, float h, float z = 0.0f) where T : Component
		{
			GameObject go = Make(name, parent, x, y);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(w, h, 0.1f);
			box.center = new Vector3(0, 0, z);
			// When T is BoxCollider itself, as for the scroll bar's content and track, the
			// collider just made is returned instead of adding a second one.
			return box as T ?? go.AddComponent<T>();
		}

		/// <summary>The shown rows of a list, top to bottom.</summary>
		static string Rows(Component list)
		{
			// Only direct, active children count, so the list's own transform and its hidden rows
			// are left out; sorting by descending world y puts the top row first.
			return string.Join(" ", list.GetComponentsInChildren<Transform>().Where(t => t.parent == list.transform && t.gameObject.activeSelf)
				.OrderBy(t => -t.position.y).Select(t => t.name));
		}

		[Fact]
		public void TogglesAndTextEntryInAGroupAreExclusive()
		{
			Scene(4, (root, cam) =>
			{
				FrontEndPanel page = Panel<FrontEndPanel>("Page", root);
				Transform choices = Make("Choices", page, 0, 0).transform;
				choices.gameObject.AddComponent<FrontEndToggleGroup>();
				Item<FrontEndToggleButton>("Small", choices, -1, 1, 1.5f, 0.5f);
				Item<FrontEndToggleButton>("Large", choices, 1, 1, 1.5f, 0.5f);
				Item<FrontEndTextEntry>("Name", choices, 0, 0, 3, 0.5f).m_textMesh = Text("NameText", choices, 0, 0, string.Empty);
			});
			FrontEndToggleButton small = Driver.Find("Small").GetComponent<FrontEndToggleButton>();
			FrontEndToggleButton large = Driver.Find("Large").GetComponent<FrontEndToggleButton>();
			FrontEndTextEntry entry = Driver.Find("Name").GetComponent<FrontEndTextEntry>();
			// The state string holds one letter for each checked member, so "S" means only Small
			// is checked.
			Func<string> state = () => (small.m_Checked ? "S" : "") + (large.m_Checked ? "L" : "") + (entry.m_Checked ? "N" : "");
			// The group starts with its first toggle checked.
			Assert.Equal("S", state());

			// A second tap on the toggle that is already checked leaves it checked.
			Driver.Tap("Large");
			Driver.Tap("Large");
			Assert.Equal("L", state());

			// Typing reaches the entry only once it is the checked item of the group.
			Driver.Key(KeyCode.Q);
			Driver.Tap("Name");
			Assert.Equal("N", state());
			// Trace: h and i give "hi", Backspace drops the i, o gives "ho", LeftArrow moves the
			// caret before the o, and x lands there, giving "hxo".
			foreach(KeyCode k in new[] { KeyCode.H, KeyCode.I, KeyCode.Backspace, KeyCode.O, KeyCode.LeftArrow, KeyCode.X })
			{
				Driver.Key(k);
			}
			Assert.Equal("hxo", Driver.TextOf("NameText"));

			// Tab moves the check to the next item, wrapping to the first.
			Driver.Key(KeyCode.Tab);
			// With the entry unchecked again, the Z keypress leaves its text as it was.
			Driver.Key(KeyCode.Z);
			Assert.Equal("S", state());
			Assert.Equal("hxo", Driver.TextOf("NameText"));
		}

		[Fact]
		public void ListsPageAndHiScoreTableScrollByDrag()
		{
			// These widgets measure in pixels: their scenes use a camera of one unit per pixel.
			RowList list = null;
			SmoothRowList smooth = null;
			Receiver table = null;
			Scene(400, (root, cam) =>
			{
				FrontEndPanel page = Panel<FrontEndPanel>("Page", root);
				// The template has no parent and is made a prefab, so the lists can copy their
				// rows from it; at 100 high, four rows fill a 400-high list.
				FrontEndItem template = Item<FrontEndItem>("RowTemplate", (Component)null, 0, 0, 140, 100);
				Engine.MakePrefab(template.gameObject);
				// The list's collider sits at z -1, in front of its rows at 0, so presses reach
				// the list. At one unit per pixel, world x -160 is screen x 80.
				list = Item<RowList>("List", page, -160, 0, 140, 400, -1);
				list.m_itemTemplate = template;
				smooth = Item<SmoothRowList>("Smooth", page, 0, 0, 140, 400, -1);
				smooth.m_itemTemplate = template;
				// The drag script sits on a child of Table, and Table's Receiver records the
				// messages it sends.
				table = Make("Table", page, 160, 0).AddComponent<Receiver>();
				Item<HiScoreTableDragScript>("TableDrag", table, 0, 0, 140, 400, -1);
			});
			list.ListSize = 10;
			smooth.ListSize = 10;
			Engine.Run(0.1f);
			// A 400-high list of 100-high rows shows four of its ten.
			Assert.Equal("Row0 Row1 Row2 Row3", Rows(list));

			// A drag scrolls whole rows as it covers them; a tap steps by the half it lands on.
			Driver.Swipe(80, 400, 80, 520, 0.2f);
			// The swipe covers 120 pixels, which is one whole row, so the list moves on by one
			// row.
			Assert.Equal("Row1 Row2 Row3 Row4", Rows(list));
			Driver.Tap(80, 550);
			// The tap at 550 lands in the half above the centre at 400 and steps forward one row.
			Assert.Equal("Row2 Row3 Row4 Row5", Rows(list));
			Driver.Tap(80, 250);
			// The tap at 250 steps back to Row1; then 540 pixels cover five whole rows, which
			// gives Row6 to Row9, the last four of the ten.
			Driver.Swipe(80, 250, 80, 790, 0.2f);
			Assert.Equal("Row6 Row7 Row8 Row9", Rows(list));
			Driver.Wait(0.1f);

			// The smooth list follows the finger, then settles on the nearest row.
			Driver.Swipe(240, 400, 240, 560, 0.2f);
			Driver.Wait(0.5f);
			Assert.Equal("Row2 Row3 Row4 Row5", Rows(smooth));
			smooth.jumpTo(7);
			Driver.Wait(0.5f);
			Assert.Equal("Row5 Row6 Row7 Row8", Rows(smooth));
			Driver.Wait(0.1f);

			// The table sits at world 160, which is screen x 400. A 60-pixel drag adds 60 world
			// units of scrollTable deltas. A tap above the centre sends Up, and a tap below it
			// sends Down.
			Driver.Swipe(400, 400, 400, 460, 0.2f);
			Assert.Equal(60, table.scrolled, 3);
			Driver.Tap(400, 550);
			Driver.Tap(400, 250);
			Assert.Equal(new[] { "Up", "Down" }, table.got);

			// A page hangs from the screen top and drags within its length.
			Engine.Reset();
			FrontEndPage tall = null;
			FrontEndPage low = null;
			Scene(400, (root, cam) =>
			{
				tall = Item<FrontEndPage>("Tall", Panel<FrontEndPanel>("Page", root), 0, 0, 480, 1600, -1);
				tall.cam = cam;
				// Moving the collider's centre 800 down makes the box run 1600 down from the
				// pivot, so the pivot is the page's top edge.
				tall.GetComponent<BoxCollider>().center = new Vector3(0, -800, -1);
				// A page shorter than the screen, in front of the tall one at its left.
				low = Item<FrontEndPage>("Low", tall.transform.parent, -190, 0, 100, 400, -2);
				low.cam = cam;
				low.GetComponent<BoxCollider>().center = new Vector3(0, -200, -2);
			});
			// The swipe at x 50 hits the low page; being no longer than the screen, it stays hung
			// at the top, and the tall page behind it does not move.
			Driver.Swipe(50, 500, 50, 700, 0.2f);
			Assert.Equal(401, low.transform.position.y, 3);
			Assert.Equal(401, tall.transform.position.y, 3);
			Driver.Swipe(240, 200, 240, 500, 0.2f);
			// Dragged up 300 pixels: 401 + 300 = 701.
			Assert.Equal(701, tall.transform.position.y, 3);
			Driver.Swipe(240, 700, 240, 50, 0.2f);
			// Dragging down past the top stops the page where it hangs from the screen top.
			Assert.Equal(401, tall.transform.position.y, 3);
			Driver.Swipe(240, 10, 240, 790, 0.3f);
			Driver.Swipe(240, 10, 240, 790, 0.3f);
			// Two 780-pixel drags would cover 1560, but the page stops at 401 + (1600 - 800) =
			// 1201, once its bottom edge is at the screen bottom.
			Assert.Equal(1201, tall.transform.position.y, 3);
		}

		[Fact]
		public void ScrollBarStepsAndThumbAndDragItemsFollowTheFinger()
		{
			FrontEndScrollBar bar = null;
			Transform card = null;
			// The build takes the content height as a parameter, so the same scroll bar can be
			// built again with content that just fits.
			Action<float> scene = contentHeight => Scene(4, (root, cam) =>
			{
				// A court camera elsewhere, of another scale, draws all but the HUD layer of the drag handle.
				Camera court = UICamera("Court", root, 8);
				court.transform.position = new Vector3(100, 0, -10);
				// The court camera leaves out the HUD layer, where the handle sits, so the handle
				// is seen only by the UI camera at 0.01 unit per pixel.
				court.cullingMask = ~(1 << Scenes.HudLayer);
				court.depth = -1;
				root.GetComponent<FrontEndPanelManager>().panelCameras = new[] { court, cam };
				FrontEndPanel page = Panel<FrontEndPanel>("Page", root);
				// The view is 3 by 4, centred at y 0.5, so its top is at 0.5 + 2 = 2.5.
				bar = Item<FrontEndScrollBar>("Scroller", page, -0.3f, 0.5f, 3, 4, 0.5f);
				bar.m_content = Item<BoxCollider>("Content", bar, 0, 0, 3, contentHeight, 0.5f);
				bar.m_track = Item<BoxCollider>("Track", bar, 1.8f, 0, 0.3f, 4, 0.5f);
				// Thumb height: track 4 times view 4 over content 12 gives 4/3.
				FrontEndDragItem thumb = Item<FrontEndDragItem>("Thumb", bar, 1.8f, 0, 0.3f, 4.0f / 3.0f);
				thumb.uiCamera = cam;
				thumb.OnDragEvent = "OnThumbDrag";
				bar.m_thumb = thumb.GetComponent<BoxCollider>();
				Button("StepBack", bar.transform, 0, -2.0f, null);
				Button("StepForward", bar.transform, 0, -2.7f, null);

				card = Make("Card", page, -1.5f, -3.3f).AddComponent<DragTarget>().transform;
				FrontEndDragItem handle = Item<FrontEndDragItem>("Handle", card, 0, 0, 0.5f, 0.5f);
				handle.target = card.GetComponent<DragTarget>();
				handle.gameObject.layer = Scenes.HudLayer;
			});
			scene(12);
			Transform thumbAt = Driver.Find("Thumb").transform;
			// The content's top starts level with the view's top, at 2.5.
			Assert.Equal(2.5f, bar.m_content.bounds.max.y, 3);

			// A press on the content that slides onto a button and lifts there is no step.
			Driver.Swipe(210, 450, 210, 250, 0.2f);
			Assert.Equal(0, bar.scrollPos, 3);

			// A step is three quarters of the view (4): content and thumb move by its share of 8.
			Driver.Tap("StepBack");
			// With content 12 and view 4, the range is 8; one step is 3/4 of 4, which is 3, so the
			// content's top rises to 2.5 + 3 = 5.5.
			Assert.Equal(3, bar.scrollPos, 3);
			Assert.Equal(5.5f, bar.m_content.bounds.max.y, 3);
			// The thumb starts with its top at the track's top, so its centre is at 2.5 - 2/3. It
			// moves 3/8 of the free track, 4 - 4/3 = 8/3, which is 1.
			Assert.Equal(2.5f - 2.0f / 3.0f - 1.0f, thumbAt.position.y, 3);
			Driver.Tap("StepBack");
			Driver.Tap("StepBack");
			// Three steps would reach 9; the range caps the position at 8.
			Assert.Equal(8, bar.scrollPos, 3);
			Driver.Wait(0.1f);
			Driver.Tap("StepForward");
			// One step forward takes the position back by 3, from 8 to 5.
			Assert.Equal(5, bar.scrollPos, 3);

			// The thumb stops at the track's top; a drag of a unit down scrolls 1/(4-4/3) of the range.
			Driver.Wait(0.1f);
			Vector3 p;
			Driver.ScreenPoint("Thumb", out p);
			// The drag up stops at the track's top, where the position is 0. The sideways 30
			// pixels leave the thumb on its track's column, at -0.3 + 1.8 = 1.5.
			Driver.Swipe(p.x, p.y, p.x + 30, 790, 0.2f);
			Assert.Equal(0, bar.scrollPos, 3);
			Assert.Equal(1.5f, thumbAt.position.x, 3);
			Driver.ScreenPoint("Thumb", out p);
			Driver.Swipe(p.x, p.y, p.x, p.y - 100, 0.2f);
			// 100 pixels is 1 unit at this scale, and 1 / (8/3) of the range 8 is 3.
			Assert.Equal(3, bar.scrollPos, 2);

			Driver.Wait(0.1f);
			Driver.ScreenPoint("Handle", out p);
			// The handle follows the UI camera's scale: 50 and 20 pixels are 0.5 and 0.2 units, so
			// the card moves from (-1.5, -3.3) to (-1.0, -3.1).
			Driver.Swipe(p.x, p.y, p.x + 50, p.y + 20, 0.2f);
			Assert.Equal(-1.0f, card.position.x, 3);
			Assert.Equal(-3.1f, card.position.y, 3);

			// Content that just fits the view: the thumb fills the track and a drag leaves it in place.
			Engine.Reset();
			// With content 4 the range is 0, so dragging the thumb leaves the content's top at
			// 2.5.
			scene(4);
			Driver.ScreenPoint("Thumb", out p);
			Driver.Swipe(p.x, p.y, p.x, p.y - 100, 0.2f);
			Assert.Equal(2.5f, bar.m_content.bounds.max.y, 3);
		}

		[Fact]
		public void ItemFocusScrollsTheRowToTheChosenItem()
		{
			Scene(4, (root, cam) =>
			{
				Transform carousel = Make("Carousel", Panel<FrontEndPanel>("Page", root), 0, 1).transform;
				FrontEndItemFocus focus = carousel.gameObject.AddComponent<FrontEndItemFocus>();
				// The items are spaced 1.5 apart from x 0, and each focus step moves the row so
				// that the chosen item is at x 0.
				focus.items = Enumerable.Range(0, 4).Select(i => Make("Item" + i, carousel, i * 1.5f, 0)).ToArray();
				focus.prevButton = Button("PrevItem", carousel, -1.2f, -2, null);
				focus.nextButton = Button("NextItem", carousel, 1.2f, -2, null);
			});
			// At the first item the previous button is hidden, so Find returns null.
			Assert.Null(Driver.Find("PrevItem"));
			Driver.Tap("NextItem");
			Driver.Wait(1.0f);
			// One step brings Item1 to 0, which leaves Item0 at -1.5.
			Assert.Equal(-1.5f, Driver.Find("Item0").transform.position.x, 2);
			Assert.NotNull(Driver.Find("PrevItem"));
			Driver.Tap("NextItem");
			Driver.Tap("NextItem");
			Driver.Wait(1.0f);
			Assert.Equal(0, Driver.Find("Item3").transform.position.x, 2);
			// On the last item the next button is hidden.
			Assert.Null(Driver.Find("NextItem"));
			Driver.Tap("PrevItem");
			Driver.Wait(1.0f);
			Assert.Equal(0, Driver.Find("Item2").transform.position.x, 2);
		}

		[Fact]
		public void ItemScalerStateAnchorAndGuiPositionPlaceTheirObjects()
		{
			FrontEndItemState locked = null;
			FrontEndAnchor corner = null;
			GUIPosScript hud = null;
			Scene(4, (root, cam) =>
			{
				FrontEndPanel page = Panel<FrontEndPanel>("Page", root);
				Button("Grow", page.transform, 0, 1, null).gameObject.AddComponent<FrontEndItemScaler>();
				FrontEndButton lockedButton = Button("Locked", page.transform, 0, -1, null);
				lockedButton.renderer.sharedMaterial = lockedButton.upMaterial = new Material(Shader.Find("Diffuse"));
				locked = lockedButton.gameObject.AddComponent<FrontEndItemState>();
				corner = Make("Corner", page, 0, 0).AddComponent<FrontEndAnchor>();
				Set(corner, "m_horizontalAnchor", FrontEndAnchor.HorizontalAnchor.Right);
				Set(corner, "m_verticalAnchor", FrontEndAnchor.VerticalAnchor.Top);
				Set(corner, "m_autoSize", true);
				hud = Make("Hud", page, 0, 0, 5).AddComponent<GUIPosScript>();
				hud.guiCamera = cam;
				hud.screenPosition = new Vector3(120, 200);
			});
			Transform grow = Driver.Find("Grow").transform;
			// At 0.01 unit per pixel, screen y 500 is world y 1, which is over Grow. Holding the
			// mouse there scales Grow up to 1.1, and releasing it returns the scale to 1.
			Engine.SetMouse(240, 500, true);
			Engine.Run(0.3f);
			Assert.Equal(1.1f, grow.localScale.x, 3);
			Engine.SetMouse(240, 500, false);
			Engine.Run(0.3f);
			Assert.Equal(1.0f, grow.localScale.x, 3);

			locked.Disable = true;
			// Disabling the item tints the material of its button grey.
			Assert.Equal(Color.grey, locked.renderer.sharedMaterial.color);

			// Top right of the 4.8 x 8 view, scaled for an 800-pixel screen against 640.
			Assert.Equal(new Vector3(2.4f, 4, 0), corner.transform.position);
			Assert.Equal(0.8f, corner.transform.localScale.x, 3);

			// A GUI position is a viewport point: (120, 200) of 480 x 800.
			Assert.Equal(new Vector3(0.25f, 0.25f, 5), hud.transform.position);
		}

		[Fact]
		public void PanelsTakeInputOnlyOnceTheirTransitionEnds()
		{
			FrontEndPanelManager manager = Scene(4, (root, cam) =>
			{
				Panel<FrontEndPanel>("Home", root);
				FrontEndPanelTween tweened = Panel<FrontEndPanelTween>("Tweened", root);
				// The slide tween is Tweened's forward entry transition, and the clip of 0.5 s is
				// Animated's.
				Set(tweened, "m_enterForwards", Make("Slide", tweened, 0, 0).AddComponent<TweenBase>());
				tweened.gameObject.AddComponent<Receiver>();
				Button("Ask", tweened.transform, 0, 0, null);

				FrontEndPanelAnimated animated = Panel<FrontEndPanelAnimated>("Animated", root);
				animated.enterForwards = new AnimationClip() { length = 0.5f };

				FrontEndPanel dialog = Panel<FrontEndPanel>("Dialog", root);
				dialog.IsPopup = true;
				dialog.gameObject.AddComponent<YesNoDialogScript>();
				Button("Yes", dialog.transform, -1, -1, null);
				Button("No", dialog.transform, 1, -1, null);
			});
			Receiver asker = manager.getPanel("Tweened").GetComponent<Receiver>();
			Assert.Equal("Home", manager.ActivePanel.name);

			manager.gotoPanel("Tweened");
			Driver.Wait(0.3f);
			// While the panel is entering, no panel is active, and the tap on Ask reaches no
			// receiver.
			Assert.Null(manager.ActivePanel);
			Driver.Tap("Ask");
			Assert.Empty(asker.got);
			Driver.Wait(0.3f);
			Assert.Equal("Tweened", manager.ActivePanel.name);

			// The yes/no popup opens over the panel and answers as it closes.
			Driver.Tap("Ask");
			Driver.Wait(0.1f);
			Assert.Equal("Dialog", manager.ActivePanel.name);
			// A popup leaves the panel beneath it in place, so Ask can still be found.
			Assert.NotNull(Driver.Find("Ask"));
			Driver.Tap("Yes");
			Driver.Wait(0.1f);
			Assert.Equal("Tweened", manager.ActivePanel.name);
			Assert.True(Driver.Find("Dialog") == null);
			// The dialog records the Yes answer, which getResult reads after the dialog has
			// closed.
			Assert.True(manager.getPanel("Dialog").GetComponent<YesNoDialogScript>().getResult());

			manager.gotoPanel("Animated");
			Driver.Wait(0.3f);
			// At 0.3 s the 0.5-second clip is still playing, so no panel is active until the next
			// wait.
			Assert.Null(manager.ActivePanel);
			Driver.Wait(0.3f);
			Assert.Equal("Animated", manager.ActivePanel.name);

			// A long walk forward still goes back to the panel before the last.
			for (int i = 0; i < 120; i++)
			{
				// The last pass, i = 119, is odd and goes to Animated, so the panel before it is
				// Home.
				manager.gotoPanel(i % 2 == 0 ? "Home" : "Animated");
			}
			Driver.Wait(0.6f);
			manager.goBack();
			Driver.Wait(0.1f);
			Assert.Equal("Home", manager.ActivePanel.name);
		}

		[Fact]
		public void UIItemManagerSendsItsItemsEvents()
		{
			Engine.BeginLoad();
			// This test builds its scene without Scene and without any panel manager;
			// UIItemManager does the hit testing with its own camera.
			Camera cam = UICamera("UICamera", null, 4);
			UIItemManager menu = Make("Menu", (Transform)null, 0, 0).AddComponent<UIItemManager>();
			Receiver listener = Make("Listener", (Transform)null, 0, 0).AddComponent<Receiver>();
			UIItem ok = Item<UIItem>("Ok", menu, 0, 0, 2, 0.5f);
			Set(ok, "m_receiver", listener.gameObject);
			// Each pair names an event field of the item and the receiver method that its handler
			// calls.
			foreach(string[] e in new[] { new[] { "onReleasedEvent", "OnOk" }, new[] { "onEnterEvent", "OnOver" } })
			{
				FrontEndEventHandler handler = ScriptableObject.CreateInstance<FrontEndEventHandler>();
				handler.Function = e[1];
				Set(ok, e[0], handler);
			}
			Engine.EndLoad();
			menu.UICamera = cam;
			// A mask of 1 selects layer 0, where Make leaves the item.
			menu.LayersMask = 1;
			menu.Add("buttons", ok);

			Engine.SetMouse(240, 400, false);
			Engine.Frame();
			// Hovering over the item without pressing sends only the enter event.
			Assert.Equal(new[] { "Over" }, listener.got);
			Driver.Tap(240, 400);
			// The tap adds only Ok, because the pointer is already over the item.
			Assert.Equal(new[] { "Over", "Ok" }, listener.got);
			Assert.True(ok.HasFocus);

			menu.HideItems("buttons");
			Assert.False(ok.gameObject.activeSelf);
			Driver.Tap(240, 400);
			// A hidden item gets no events, so the count stays at 2.
			Assert.Equal(2, listener.got.Count);
		}

		[Fact]
		public void ValueDisplaysLayOutTheirLabels()
		{
			// These totals feed the spinner's rows: 3 games, 40 shots and 10 hoops, so the success
			// rate is 10 / 40 = 25%.
			Settings.GamesPlayed = 3;
			Settings.TotalShots = 40;
			Settings.TotalHoops = 10;
			Settings.PlayerLevel = 7;
			StatValue[] stats = new StatValue[3];
			GameObject[] stars = null;
			GoldValue gold = null;
			Scene(4, (root, cam) =>
			{
				FrontEndPanel page = Panel<FrontEndPanel>("Page", root);
				for(int i = 0; i < 3; i++)
				{
					StatValue stat = Make("Stat" + i, page, 0, i).AddComponent<StatValue>();
					Set(stat, "m_label", Text("Stat" + i + "Label", stat.transform, 0, 0, string.Empty));
					Set(stat, "m_value", Text("Stat" + i + "Value", stat.transform, 1, 0, string.Empty));
					Set(stat, "m_spacing", 0.1f);
					stats[i] = stat;
				}
				StatsSpinner spinner = Make("Spinner", page, 0, 0).AddComponent<StatsSpinner>();
				Set(spinner, "m_stat0", stats[0]);
				Set(spinner, "m_stat1", stats[1]);
				Set(spinner, "m_textIds", new[] { "st_games", "st_shots", "st_hoops", "st_success" });

				LevelValue level = Make("Level", page, 0, -1).AddComponent<LevelValue>();
				Set(level, "m_statValue", stats[2]);
				stars = Enumerable.Range(0, 3).Select(i => Make("Star" + i, level, i, 0)).ToArray();
				Set(level, "m_stars", stars);

				gold = Make("Gold", page, 0, -2).AddComponent<GoldValue>();
				Set(gold, "m_text", Text("GoldText", gold.transform, 0, 0, string.Empty));
				Set(gold, "m_coin", Sprite("Coin", gold.transform, 0, 0, cam));
				Set(gold, "m_spacing", 0.1f);
			});
			Assert.Equal("st_games 3", Driver.TextOf("Stat0Label") + " " + Driver.TextOf("Stat0Value"));
			// The label sits left of the value by the value's width (1 glyph, 0.05) and the spacing.
			Assert.Equal(0.85f, Driver.Find("Stat0Label").transform.position.x, 3);

			// Each spin moves both rows on; the last pairs with the first and shows a percentage.
			Driver.Find("Spinner").SendMessage("OnSpinComplete");
			Assert.Equal("st_hoops", Driver.TextOf("Stat1Label"));
			Driver.Find("Spinner").SendMessage("OnSpinComplete");
			Driver.Find("Spinner").SendMessage("OnSpinComplete");
			// After three spins the first row shows success, at 25%, and the second row wraps
			// around to the games count.
			Assert.Equal("25%", Driver.TextOf("Stat0Value"));
			Assert.Equal("3", Driver.TextOf("Stat1Value"));
			// "25%" is three glyphs, which is 0.15 wide.
			Assert.Equal(1 - 0.15f - 0.1f, Driver.Find("Stat0Label").transform.position.x, 3);

			// Level 7 shows as 8: two stars of three.
			Assert.Equal("8", Driver.TextOf("Stat2Value"));
			Assert.Equal(new[] { true, true, false }, stars.Select(s => s.activeSelf));
			Settings.PlayerLevel = 11;
			Engine.Frame();
			Assert.Equal(new[] { true, true, true }, stars.Select(s => s.activeSelf));

			// Gold centres coin and value: "1,234" is 0.25 wide, the coin 1, with 0.1 spacings.
			gold.Value = 1234;
			Assert.Equal(-0.125f, Driver.Find("Coin").transform.localPosition.x, 3);
			// The text starts one spacing to the right of the coin's right edge: -0.125 + 0.5 +
			// 0.1 = 0.475.
			Assert.Equal(0.475f, Driver.Find("GoldText").transform.localPosition.x, 3);
		}

		[Fact]
		public void TextPanelWrapsSpriteSizesAndHiScoresMenuNamesTheMode()
		{
			TextPanelScript textPanel = null;
			FESprite sprite = null;
			HiScoresMenuScript menu = null;
			FrontEndPanelManager manager = Scene(400, (root, cam) =>
			{
				FrontEndPanel page = Panel<FrontEndPanel>("Page", root);
				// A plane mesh as a scene file holds it: sized in world units, its mesh built.
				PlaneMesh plane = Make("Box", page, 0, 0).AddComponent<PlaneMesh>();
				plane.SizeMode = PlaneMesh.SizeModes.WorldUnits;
				plane.Width = 300;
				plane.Height = 100;
				// addMesh is given the 800-pixel screen height, as it is for the sprite below.
				plane.addMesh(800);
				textPanel = plane.gameObject.AddComponent<TextPanelScript>();
				textPanel.panel = plane;
				textPanel.text = Text("Body", plane.transform, 0, 0, string.Empty);
				textPanel.text.characterSize = 10;
				sprite = Sprite("Bar", page.transform, 0, 200, cam);
				sprite.SizeMode = FESprite.SizeModes.Pixels;
				sprite.Anchor = TextAnchor.MiddleLeft;
				Set(sprite, "m_width", 100.0f);

				FrontEndPanel hiscores = Panel<FrontEndPanel>("HiScores", root);
				menu = hiscores.gameObject.AddComponent<HiScoresMenuScript>();
				menu.translator = Resources.Load("LocalizedText") as LocalizedTextAsset;
				menu.gameModeText = Text("ModeText", hiscores.transform, 0, 300, string.Empty);
				menu.gameModeMaterials = new Material[0];
				menu.hiScoreTable = Make("Table", hiscores, 0, 0).AddComponent<HiScoreTable>();
				menu.hiScoreTable.m_scoreItems = new HiScoreItemScript[0];
			});
			// 20 words of 4 letters: 11 to a line of 270 (90% of 300) at 5 per glyph.
			textPanel.setText(string.Join(" ", Enumerable.Repeat("abcd", 20)));
			string[] lines = textPanel.text.text.TrimEnd('\n').Split('\n');
			Assert.Equal(new[] { 11, 9 }, lines.Select(l => l.Trim().Split(' ').Length));
			// The panel's height is set to the text's height plus 4.
			Assert.Equal(textPanel.text.renderer.bounds.size.y + 4, textPanel.panel.renderer.bounds.size.y, 3);

			// A sprite in pixels over the screen's 800: drawn right of its pivot, and sliced.
			sprite.addMesh(800);
			// The sprite is 100 pixels, one unit each, and anchored middle-left at x 0, so its
			// centre is at 50.
			Assert.Equal(50, sprite.renderer.bounds.center.x, 3);
			sprite.horizontalSlice(0.4f);
			// Slicing at 0.4 keeps the left 40 of the 100.
			Assert.Equal(40, sprite.GetComponent<MeshFilter>().sharedMesh.vertices.Max(v => v.x), 3);

			Settings.GameType = Settings.GameTypes.Traditional;
			manager.gotoPanel("HiScores");
			Driver.Wait(0.1f);
			// The mode name comes from the text asset that is set as the menu's translator.
			Assert.Equal("25 Shots", Driver.TextOf("ModeText"));
		}

		[Fact]
		public void NineSlicedSpriteAndPlaneKeepTheirBordersAndClipByColumn()
		{
			FESprite sprite = null;
			PlaneMesh plane = null;
			Scene(400, (root, cam) =>
			{
				// 100x50 over a 64-pixel texture with borders of 8 left and right, 16 top and 4 bottom.
				Material skin = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(64, 64) };
				sprite = Sprite("Frame", root, 0, 0, cam);
				sprite.SizeMode = FESprite.SizeModes.Pixels;
				sprite.renderer.sharedMaterial = skin;
				Set(sprite, "m_width", 100.0f);
				Set(sprite, "m_height", 50.0f);
				Set(sprite, "m_slices", new FESprite.Slices { m_left = 8, m_right = 8, m_top = 16, m_bottom = 4 });
				plane = Make("Box", root, 0, 0).AddComponent<PlaneMesh>();
				plane.renderer.sharedMaterial = skin;
				plane.SizeMode = PlaneMesh.SizeModes.WorldUnits;
				plane.Width = 100;
				plane.Height = 50;
				plane.cornerSize = 1;
				plane.m_leftSlice = plane.m_rightSlice = 8;
				plane.m_topSlice = 16;
				plane.m_bottomSlice = 4;
			});
			sprite.addMesh(800);
			plane.addMesh(800);
			sprite.horizontalSlice(0.05f);
			// Slicing at 0.05 keeps the left 5 of the 100 width, from x -50 to -45, which falls
			// inside the 8-wide left border.
			plane.horizontalSlice(0.05f);
			foreach(Mesh mesh in new[] { sprite.GetComponent<MeshFilter>().sharedMesh, plane.GetComponent<MeshFilter>().sharedMesh })
			{
				// Rows run up from the bottom (y -25): the bottom border is 4 high, the top one 16.
				Assert.Equal(new[] { -21f, 9f, 4 / 64f, 0.75f }, new[] { mesh.vertices[4].y, mesh.vertices[8].y, mesh.uv[4].y, mesh.uv[8].y });
				// Cut 5 into the left border: every column right of it moves onto the cut.
				Assert.Equal(-45f, mesh.vertices.Max(v => v.x), 3);
				Assert.Equal(5 / 64f, mesh.uv.Max(u => u.x), 4);
			}
		}

		[Fact]
		public void ScorePopupFadesOnlyItsOwnText()
		{
			TextMesh label = null;
			AnimatedInfo info = null;
			Scene(400, (root, cam) =>
			{
				// The popup and a label drawn with one font's material.
				Material font = new Material(Shader.Find("Text"));
				label = Text("Label", root, 0, 0, "Score");
				label.renderer.sharedMaterial = font;
				info = Text("Popup", root, 0, 100, string.Empty).gameObject.AddComponent<AnimatedInfo>();
				info.renderer.sharedMaterial = font;
			});
			info.Show("4500", Color.yellow, Camera.main);
			Engine.Run(0.1f);
			// At 0.1 s the popup's colour is at half alpha, while the label, which was given the
			// same font material, stays white, so the popup's fade does not reach the label.
			Assert.Equal(0.5f, info.renderer.sharedMaterial.color.a, 2);
			Assert.Equal(Color.white, label.renderer.sharedMaterial.color);
		}
	}
}
