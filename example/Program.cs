// The host's part: builds the scenes that the Unity editor would hold and runs the engine's frame
// loop on typed input, printing what each frame draws.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene {
	public readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
	public GUIText money_counter;

	/// <summary>DialogSystem with its assets and layout, and the demo menu linked to it.</summary>
	public static Scene Dialog() {
		Scene scene = new Scene();
		GameObject dialog_object = new GameObject { name = "DialogSystem" };
		DialogSystem ds = dialog_object.AddComponent<DialogSystem>();
		dialog_object.AddComponent<AudioSource>();
		scene.money_counter = new GameObject { name = "MoneyCounter" }.AddComponent<GUIText>();
		ds.money_counter = scene.money_counter;
		ds.portraits = new Texture[] {
			new Texture { name = "Erik" }, new Texture { name = "Rozlo" },
			new Texture { name = "Haze" }, new Texture { name = "Haze_GreenHair" }
		};
		ds.images = new Texture[] { new Texture { name = "example_picture" } };
		ds.sound_effects = new AudioClip[] { new AudioClip { name = "win music 3" } };
		ds.PORTRAIT_LOCATION = new Rect(10, 10, 128, 128);
		ds.SPEAKER_NAME_LOCATION = new Rect(10, 140, 128, 25);
		ds.TEXT_BOX_LOCATION = new Rect(150, 10, 600, 200);
		ds.WINDOW_LOCATION = new Rect(50, 200, 700, 255);
		ds.IMAGE_LOCATION = new Rect(760, 10, 200, 200);
		ds.FIRST_BUTTON_LOCATION = new Rect(150, 220, 300, 30);
		ds.BUTTON_OFFSET = new Rect(0, 40, 0, 0);
		Conversations conversations = new GameObject { name = "ConversationHolder" }.AddComponent<Conversations>();
		conversations.ds = ds;
		scene.scripts.Add(ds);
		scene.scripts.Add(conversations);
		return scene;
	}

	public static Scene ListWindow() {
		Scene scene = new Scene();
		ListScript list = new GameObject { name = "List" }.AddComponent<ListScript>();
		list.draw_rect = new Rect(200, 0, 500, 400);
		list.layout_area = new Rect(10, 20, 480, 370);
		scene.scripts.Add(list);
		return scene;
	}

	void Call(string method) {
		foreach (MonoBehaviour script in scripts) script.GetType().GetMethod(method)?.Invoke(script, null);
	}

	public void Start() {
		Call("Start");
	}

	/// <summary>
	/// Runs one frame on a typed line: "space" presses Space, "click X Y" presses Mouse0 and clicks
	/// at (X, Y). Update, then OnGUI for the input event and for the repaint, whose record is printed.
	/// </summary>
	public void Frame(string input) {
		string[] words = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Input.keys_down.Clear();
		GUI.click = null;
		if (words.Length == 1 && words[0] == "space") Input.keys_down.Add(KeyCode.Space);
		if (words.Length == 3 && words[0] == "click") {
			Input.keys_down.Add(KeyCode.Mouse0);
			GUI.click = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
		}
		Call("Update");
		GUI.record.Clear();
		Call("OnGUI");
		GUI.click = null;
		GUI.record.Clear();
		Call("OnGUI");
		foreach (string line in GUI.record) Console.WriteLine(line);
		if (money_counter) Console.WriteLine("GUIText " + money_counter.text);
		Console.WriteLine();
	}

	public static void Main(string[] args) {
		Scene scene = args.Length > 0 && args[0] == "list" ? ListWindow() : Dialog();
		scene.Start();
		scene.Frame("");
		string line;
		while ((line = Console.ReadLine()) != null) scene.Frame(line);
	}
}
