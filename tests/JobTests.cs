/*
 * Drives the demo scenes through Scene.Frame with typed input, then checks the lines GUI.record
 * holds from the last repaint pass and the text the console has caught. The helpers start a scene
 * and run its first empty frame, repeat a frame, fetch the scene's DialogSystem, build Boo lists
 * and count drawn buttons. GUI.record, GUI.click and Input.keys_down are static, so each test's
 * assertions depend on the exact sequence of frames before them.
 */
using System;
using System.IO;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its GUI and input in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	/// <summary>
	/// Holds everything written since this test's constructor: warnings, errors, played sounds and
	/// every line that Frame prints.
	/// </summary>
	readonly StringWriter console = new StringWriter();

	public JobTests() {
		// Console.SetOut is process-wide, so it must run before Start for the scene's first
		// warnings to land in this writer.
		Console.SetOut(console);
	}

	/// <summary>
	/// Matches Main: Start, then one empty frame, so GUI.record already shows the opening state.
	/// </summary>
	static Scene Started(Scene scene) {
		scene.Start();
		scene.Frame("");
		return scene;
	}

	static void Frames(Scene scene, string input, int count) {
		for (int i = 0; i < count; i++) scene.Frame(input);
	}

	/// <summary>
	/// Scene.Dialog adds the DialogSystem first and Conversations second; on a ListWindow scene
	/// this cast throws.
	/// </summary>
	static DialogSystem Ds(Scene scene) {
		return (DialogSystem)scene.scripts[0];
	}

	/// <summary>
	/// The takeOwnership flag is ignored, and the items are copied into the list.
	/// </summary>
	static List L(params object[] items) {
		return new List(items, true);
	}

	/// <summary>
	/// Counts only the last repaint pass, because Frame clears the record before each OnGUI call.
	/// </summary>
	static int Buttons() {
		return GUI.record.Count(line => line.StartsWith("Button"));
	}

	[Fact]
	public void MenuStartsAConversationAndHidesWhileOneShows() {
		Scene scene = Started(Scene.Dialog());
		Assert.Equal(6, Buttons());
		// The click lands on a menu button, and then exactly two lines are drawn, so the menu
		// stays hidden while a line shows.
		scene.Frame("click 250 275");
		Assert.Contains("Label (10, 140, 128, 25) Villager", GUI.record);
		Assert.Contains("Box (150, 10, 600, 200) Welcome to our town!", GUI.record);
		Assert.Equal(2, GUI.record.Count);

		Scene unlinked = Scene.Dialog();
		((Conversations)unlinked.scripts[1]).ds = null;
		Started(unlinked);
		Assert.StartsWith("Label (0, 200, 500, 100) ERROR:", Assert.Single(GUI.record));
	}

	[Fact]
	public void PagesTurnOnSpaceAndClickUntilTheMenuIsBack() {
		Scene scene = Started(Scene.Dialog());
		scene.Frame("click 450 275");
		Assert.Contains("Label (10, 140, 128, 25) Erik", GUI.record);
		Assert.Contains("Box (10, 10, 128, 128) Erik", GUI.record);
		Assert.Contains("Hello! We retired adventurers", GUI.record[2]);
		scene.Frame("space");
		Assert.StartsWith("Box (150, 10, 600, 200) Conversations are stored", GUI.record[2]);
		// (900, 900) lies outside every drawn rect, yet the page still turns, so a press of Mouse0
		// alone advances the text.
		scene.Frame("click 900 900");
		Assert.Contains("Label (10, 140, 128, 25) Rozlo", GUI.record);
		Frames(scene, "space", 4);
		Assert.Contains("Label (10, 140, 128, 25) Haze", GUI.record);
		Assert.Contains("Box (10, 10, 128, 128) Haze_GreenHair", GUI.record);
		Assert.Contains("Label (760, 10, 200, 200) example_picture", GUI.record);
		Frames(scene, "space", 3);
		// The closing line is drawn with no speaker label or portrait.
		Assert.Equal(new[] { "Box (150, 10, 600, 200) That's the end of this conversation..." }, GUI.record);
		Frames(scene, "space", 2);
		Assert.Equal(0, Buttons());
		scene.Frame("space");
		Assert.Equal(6, Buttons());
	}

	[Fact]
	public void ChoicesJumpAndCallFunctions() {
		Scene scene = Started(Scene.Dialog());
		scene.Frame("click 450 325");
		Frames(scene, "space", 8);
		Assert.Contains("Button (150, 220, 300, 30) Yea!", GUI.record);
		Assert.Contains("Button (150, 260, 300, 30) Nay!", GUI.record);
		Assert.Equal(2, Buttons());
		// The first choice sits at y 220 to 250, and BUTTON_OFFSET's y of 40 puts the second at
		// 260 to 290, so (200, 270) picks "Nay!".
		scene.Frame("click 200 270");
		Assert.Contains("Box (150, 10, 600, 200) What? You do realize I'm a quest giver, right? Let's try this again...\n\n(We'll jump back to the line with label 'dragon_quest' until you say yes.)", GUI.record);
		scene.Frame("space");
		Assert.Contains("Box (150, 10, 600, 200) Wilt thou agree to save the dragon?", GUI.record);
		scene.Frame("click 200 230");
		Assert.Contains("Box (150, 10, 600, 200) Huzzah! Here, take these 100 coins to begin your quest!", GUI.record);
		// GiveItem of 100 money updates the counter and plays the clip through the AudioSource
		// that Scene.Dialog added.
		Assert.Equal("Uranium Pieces: 100", scene.money_counter.text);
		Assert.Contains("Sound: win music 3", console.ToString());

		Frames(scene, "space", 5);
		scene.Frame("click 450 325");
		Frames(scene, "space", 7);
		// The third choice is at y 220 + 2 × 40 = 300, so the click at y 310 hits it.
		Assert.Contains("Button (150, 300, 300, 30) Already did this!", GUI.record);
		scene.Frame("click 200 310");
		Assert.StartsWith("Box (150, 10, 600, 200) Oh yeah, you already accepted this.", GUI.record[2]);
	}

	[Fact]
	public void ChangeSkinAppliesTheNewLayoutOnce() {
		Scene scene = Started(Scene.Dialog());
		scene.Frame("click 650 325");
		// After the skin change, the name label and portrait move to new rects, and the text box
		// moves to (30, 80).
		Assert.Equal("Label (0, 150, 150, 25) Haze", GUI.record[0]);
		Assert.Equal("Box (0, 0, 150, 150) Haze", GUI.record[1]);
		Assert.Equal("Window (50, 200, 700, 255) ", GUI.record[2]);
		Assert.StartsWith("Box (30, 80, 640, 175) You've switched to a different skin", GUI.record[3]);
		Frames(scene, "space", 2);
		Assert.Equal(5, Buttons());
		// Five buttons are left, because the menu no longer offers the skin change.
		Assert.DoesNotContain(GUI.record, line => line.EndsWith("Change Skin"));
	}

	[Fact]
	public void StartWarnsOnlyWithoutASkin() {
		Scene scene = Started(Scene.Dialog());
		// Without gui_skin, Start puts its warning into the money counter; with a skin set, the
		// text stays null.
		Assert.StartsWith("Warning: No GUI skin installed.", scene.money_counter.text);

		Scene skinned = Scene.Dialog();
		Ds(skinned).gui_skin = new GUISkin { name = "skin" };
		skinned.Start();
		Assert.Null(skinned.money_counter.text);
	}

	[Fact]
	public void ListWindowKeepsTheTenNewestLines() {
		Scene scene = Started(Scene.ListWindow());
		string[] added = new string[11];
		for (int i = 0; i < 11; i++) {
			scene.Frame("click 10 10");
			// The next-to-last record line is the box just added; the last repaint line comes
			// after it.
			added[i] = GUI.record[GUI.record.Count - 2];
		}
		Assert.Contains(added[0], new[] {
			"Box So then I said, 'Oatmeal? Are you crazy!?'", "Box What is the airspeed velocity of an unladen swallow?",
			"Box I cast Magic Missle at the darkness!", "Box Ulfric For High King 2016" });
		Assert.Equal(added.Skip(1), GUI.record.Skip(1).Take(10));
	}

	[Fact]
	public void EndClosesAfterTheLineAndAnEndingChoiceClosesAtOnce() {
		Scene scene = Started(Scene.Dialog());
		// An end line still shows, and then one space returns the menu without showing "never".
		Ds(scene).StartConversation(L(new Hash { { "text", "last" }, { "end", true } }, new Hash { { "text", "never" } }));
		scene.Frame("");
		Assert.Contains("Box (150, 10, 600, 200) last", GUI.record);
		scene.Frame("space");
		Assert.Equal(6, Buttons());

		// A choice marked end closes the conversation as soon as it is clicked.
		Ds(scene).StartConversation(L(new Hash { { "text", "bye?" }, { "choices", L(new Hash { { "text", "Bye" }, { "end", true } }) } }, new Hash { { "text", "never" } }));
		scene.Frame("");
		scene.Frame("click 200 230");
		Assert.Equal(6, Buttons());
	}

	[Fact]
	public void UnknownLabelsGoToTheFirstLineAndLogAnError() {
		Scene scene = Started(Scene.Dialog());
		Ds(scene).StartConversation(L(new Hash { { "text", "first" } }, new Hash { { "text", "second" }, { "jump", "nowhere" } }));
		// Jumping to an unknown label shows the first line again and logs an error naming the
		// label.
		Frames(scene, "space", 2);
		Assert.Contains("Box (150, 10, 600, 200) first", GUI.record);
		Assert.Contains("Error: A conversation line was looking for a line with label 'nowhere', but there isn't one.", console.ToString());

		Ds(scene).StartConversation(L(new Hash { { "text", "pick" }, { "choices", L(new Hash { { "text", "Go" }, { "jump", "missing" } }) } }, new Hash { { "text", "second" } }));
		scene.Frame("");
		scene.Frame("click 200 230");
		Assert.Contains("Box (150, 10, 600, 200) pick", GUI.record);
		Assert.Contains("label 'missing'", console.ToString());
	}

	[Fact]
	public void MissingAssetsAreWarnedOfAndPortraitsOnlyWhenAsked() {
		Scene scene = Started(Scene.Dialog());
		// The portrait warning appears only after warn_about_missing_portraits is set.
		List conversation = L(new Hash { { "speaker", "Nobody" }, { "text", "hi" }, { "image", "nothing" }, { "sound", "silence" } });
		Ds(scene).StartConversation(conversation);
		scene.Frame("");
		Assert.Contains("Warning: Requested image 'nothing' is missing.", console.ToString());
		Assert.Contains("Warning: Requested sound effect 'silence' is missing.", console.ToString());
		Assert.DoesNotContain("portrait", console.ToString());

		Ds(scene).warn_about_missing_portraits = true;
		Ds(scene).StartConversation(conversation);
		scene.Frame("");
		Assert.Contains("Warning: Requested portrait 'Nobody' is missing.", console.ToString());
	}

	[Fact]
	public void OtherItemsLeaveMoneyAndConditionsHoldAtTheAmountHeld() {
		Scene scene = Started(Scene.Dialog());
		// A fish item leaves the money at 5, and CheckItem passes at exactly the amount held, so 5
		// passes and 6 fails, leaving only "Rich".
		Ds(scene).StartConversation(L(
			new Hash { { "text", "paid" }, { "function", L("GiveItem", L("money", 5)) } },
			new Hash { { "text", "fished" }, { "function", L("GiveItem", L("fish", 42)) } },
			new Hash { { "text", "rich?" }, { "choices", L(
				new Hash { { "text", "Rich" }, { "condition", L("CheckItem", L("money", 5)) }, { "jump", "x" } },
				new Hash { { "text", "Richer" }, { "condition", L("CheckItem", L("money", 6)) }, { "jump", "x" } }) } }));
		scene.Frame("");
		Assert.Equal("Uranium Pieces: 5", scene.money_counter.text);
		scene.Frame("space");
		Assert.Equal("Uranium Pieces: 5", scene.money_counter.text);
		scene.Frame("space");
		Assert.Contains("Button (150, 220, 300, 30) Rich", GUI.record);
		Assert.Equal(1, Buttons());
	}
}
