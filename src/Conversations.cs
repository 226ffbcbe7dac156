/*
 * Holds a set of demo conversations as lists of Boo hash pages and draws an on-screen menu that
 * hands the chosen list to a linked DialogSystem. Each conversation is built once by field
 * initializers, and the constructor then gathers the six lists into a name-keyed table. On every
 * GUI pass, OnGUI checks the DialogSystem link first. It draws the menu buttons only while that
 * system reports it is not showing anything, so a conversation can only be started from an idle
 * state. The skin button rewrites several layout fields on the DialogSystem before starting its
 * own conversation, and a flag keeps that from happening more than once per component instance.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable()]
public class Conversations : MonoBehaviour {
	/// <summary>
	/// Receives every StartConversation call and the layout changes made by the skin button; it is
	/// public so it can be linked in the Inspector, and while it is unassigned OnGUI draws only an
	/// error label.
	/// </summary>
	public	DialogSystem	ds;
	
	/// <summary>
	/// Becomes true on the first click of the skin button; because it is tested before GUI.Button
	/// with a short-circuiting &amp;&amp;, the button is no longer drawn at all afterwards, rather
	/// than being drawn and ignored.
	/// </summary>
	protected bool already_changed_skin = false;
	/// <summary>
	/// Handed to the DialogSystem exactly as it stands when the skin button is clicked, so if
	/// nothing is linked in the Inspector the DialogSystem receives null as its skin.
	/// </summary>
	public GUISkin	OTHER_GUI_SKIN;
	
	/// <summary>
	/// Maps the short names "intro", "setup", "skins", "advanced", "basic example" and "skin test"
	/// to the conversation lists; being readonly, it can only get its value in an initializer or
	/// the constructor, which is where it is set.
	/// </summary>
	protected readonly Hash CONVERSATION_LIST;
	/// <summary>
	/// A conversation is an ordered List whose items are Hash pages keyed by strings; 'text' holds
	/// the page body, while 'speaker', 'portrait' and 'image' are optional per page, as the seventh
	/// page (all three set) and the tenth page (no 'speaker' at all) show.
	/// </summary>
	protected readonly List CONV_INTRO = new List(new object[] {
		new Hash { {"speaker", "Erik"}, {"text", "~ Heroic Speech, Intro ~\n\nHello! We retired adventurers welcome you to a demo of this Unity conversation system. It's designed for showing a series of pages of text, each with an optional character portrait and name, similar to a classic role-playing game conversation system. The code also allows for interactivity, in the form of loops and choice buttons.\n\nHit Space or click on this window to turn the page."} },
		new Hash { {"speaker", "Erik"}, {"text", "Conversations are stored as List objects in a code file, which is a simple enough format that you can write them in MonoDevelop or any plain text editor.\n\n(Don't like Boo? You can write conversations in another language, but you don't have to write any functions so it hardly matters.)"} },
		new Hash { {"speaker", "Rozlo"}, {"text", "As you'll see, each page of speech is a line of text in the editor, optionally broken up in any way Unity will understand. Each line is a Hash (dictionary) object with a set of key:value pairs, of which the most important is 'text'. That one determines what text is shown."} },
		new Hash { {"speaker", "Haze"}, {"text", "A typical line might be:\n\t{\"\"speaker\":\"Erik\", \"text\":\"Haze, you're way more awesome than me.\"}\n\tYou can enclose lines in triple \" marks if you need to say \"something in quotes\", and force new lines with backslash-n."} },
		new Hash { {"speaker", "Erik"}, {"text", "Haze... I mean, hey! Stop that."} },
		new Hash { {"speaker", "Rozlo"}, {"text", "The 'speaker' key picks a portrait and name to display. That is, where this conversation says 'Erik' as speaker, the code displays that name and looks for a portrait called 'Erik' to show.\n\nIf you want to have multiple faces for a character, you can specify the 'speaker' as usual but also specify 'portrait' to get, say, the name 'Erik' with the picture 'Erik_Cowering'."} },
		new Hash { {"speaker", "Haze"}, {"portrait", "Haze_GreenHair"}, {"image", "example_picture"}, {"text", "To show off the idea of multiple portraits: here's what I look like with green hair! Also, let's show off a gratuitous picture with this line. Just specify an 'image' with your line. (Best if you set the image as a 'sprite' rather than a 'texture' so it's not forced into a 1:1 aspect ratio.) You can specify the image location in the Inspector, and might especially want to fiddle with this setting depending on your planned screen resolution &c. It's meant for situations like showing pictures of some quest item."} },
		new Hash { {"speaker", "Erik"}, {"text", "Anyway, the interface's appearance depends on the GUISkin assigned. This demo and screenshots in the store use free skins from the Unity Asset Store. If you download this code, no skins will be included, but you can download them yourself."} },
		new Hash { {"speaker", "Erik"}, {"text", "In other conversations we'll demonstrate how to set this system up (easily) and how to do loops, choices, and function calling."} },
		new Hash { {"text", "That's the end of this conversation..."} },
		new Hash { {"speaker", "Erik"}, {"text", "Who said that?!"} },
		new Hash { {"speaker", "Haze"}, {"text", "*grins*\n\nSomeone who didn't specify a 'speaker'. Good for impartial narration. Notice that 'image' variable earlier, by the way? It works like the portraits, but more on that in a bit."} }
	}, true);
	
	/// <summary>
	/// Every page here uses only 'speaker' and 'text'; the numbered steps share pages, separated by
	/// \n\n inside one string instead of being split into separate pages.
	/// </summary>
	protected readonly List CONV_SETUP = new List(new object[] {
		new Hash { {"speaker", "Rozlo"}, {"text", "~ Setup ~\n\nMy turn! Let's talk about how to set things up. You could just modify this demo scene and use the prefabs, so that's the easy way. Here's a detailed walkthrough if you want to do it from scratch:"} },
		new Hash { {"speaker", "Rozlo"}, {"text", "(1) Make a new scene.\n\n(2) Create two blank GameObjects, which I'll call DialogSystem and ConversationHolder.\n\n(3) Select an object and look at it in the Inspector panel. Using drag-and-drop or the Add Component->Script button, put the DialogSystem script onto the DialogSystem object. Put the script holding your conversations (in this demo, Conversations.boo) onto the ConversationHolder object."} },
		new Hash { {"speaker", "Rozlo"}, {"text", "(4) Look at the DialogSystem object in the Inspector. Drag and drop your chosen GUISkin into the slot for that, if you want.\n\n(5) If using a skin, open the skin object in the Inspector, open 'Box', and check the 'Word Wrap' checkbox. I suggest setting 'Alignment' to 'Upper Left' too. If not using a skin, you won't have word wrap and you'll want to manually write newline characters in appropriate places, which is annoying."} },
		new Hash { {"speaker", "Rozlo"}, {"text", "(6) View DialogSystem in the Inspector again. Plug in location values for fields like SPEAKER_NAME_LOCATION, to say where you want them. Suggested values are shown where the variables are declared in DialogSystem.boo.\n\n(7) Drag and drop portrait images into the Portraits field of the DialogSystem. Change the Size field to make more slots appear."} },
		new Hash { {"speaker", "Rozlo"}, {"text", "(8) Finally, optionally, you can do what this demo does. Make a GUIText object and drag-and-drop that into the money_counter field of the DialogSystem. Then for the ConversationHolder, drag-and-drop the DialogSystem object into the slot labeled 'Ds' so that the demo code knows what object to poke to start conversations.\n\nNeither part of this step is actually needed to make your own conversations, but you'll want some similar way to tell DialogSystem to start conversations, and probably a similar way to interact with other objects such as a HUD or inventory system. A sample inventory system is built into this demo."} },
		new Hash { {"speaker", "Haze"}, {"text", "The most likely causes of errors are that you missed a } mark, confused a , with a :, or forgot to have a 'text': field before a line's text. The guy who wrote these conversations did that a lot. The good news is that Unity will tell you where to look for the mistake."} }
	}, true);
	
	/// <summary>
	/// Four pages, all from the same speaker and all using only the 'speaker' and 'text' keys.
	/// </summary>
	protected readonly List CONV_SKINS = new List(new object[] {
		new Hash { {"speaker", "Erik"}, {"text", "~ Skins ~\nGetting Heroic Speech to work with different skins takes a little effort. In the Inspector for the DialogSystem object you can set positions for the text window and so on, and select a skin."} },
		new Hash { {"speaker", "Erik"}, {"text", "With the Unity default skin you have no direct control over it. Heroic Speech will work, but you'll get centered text with no word wrap. Annoying. We suggest you download the Unity default skin from the asset store so you can fiddle with it directly.\n"} },
		new Hash { {"speaker", "Erik"}, {"text", "With JGUI (another free skin) things look pretty good without special setup besides checking Word Wrap under the Box settings, and setting the box padding to 16px all around. With the Necromancer skin, the Box UI element has no background because it's expected to be drawn over a Window. If you want it to look better, check 'skin_should_draw_window' in the Inspector, then set TEXT_BOX_LOCATION to some rect relative to the window position. (30,80,window_width-60,window_height-80) seems to work well."} },
		new Hash { {"speaker", "Erik"}, {"text", "In any case you'll want to tweak the position and skin settings to make things look just right with your chosen skin. Heroic Speech provides the logic for actually using the skins in conversation, though."} }
	}, true);
	
	/// <summary>
	/// Pages link by string: 'label' names a page, 'jump' names a target label, and 'choices' holds
	/// option Hashes with 'text' and 'jump', optionally gated by a 'condition' shaped like
	/// 'function', [name, argument]. Trace: "Nay!" goes to reject_quest, whose own jump returns to
	/// dragon_quest, so that pair loops. "Yea!" reaches accept_quest, which passes ["money", 100]
	/// to GiveItem and has no jump, and done_with_quest_example is next in list order.
	/// already_accepted_quest jumps straight to done_with_quest_example, skipping accept_quest,
	/// which follows it in the list. Each jump string must match a label exactly.
	/// </summary>
	protected readonly List CONV_ADVANCED = new List(new object[] {
		new Hash { {"speaker", "Haze"}, {"text", "~ Loops, Choices & Functions ~\n\nNow I will initiate you into the mysteries of branching conversations!"} },
		new Hash { {"speaker", "Haze"}, {"text", "If a line has a 'label' parameter, you can loop back to that line by giving another line a 'jump' parameter like so: 'jump':'line_to_return_to'."} },
		new Hash { {"speaker", "Haze"}, {"text", "That's useless unless there's a way to get past the loop, of course. So, make a line that has a 'choices' parameter. Its value is a List of Hash objects that each have 'text' and 'jump' fields."} },
		new Hash { {"speaker", "Haze"}, {"text", "Example:\n\t{\"speaker\":\"Erik\", \"text\":\"Which spell should I cast?\",\n\t\"choices\":[ {\"text\":\"Polymorph Otter\", \"jump\":\"pm_otter\"}, {\"text\":\"Teleport To Tropical Island\", \"jump\":\"teleport\"} ] }\n\t\t\n\tThis line will create two buttons and not advance the page until one of them is pressed. Button location is set by the FIRST_BUTTON_LOCATION (which also sets button size) and BUTTON_OFFSET variables. You'll see in the code for this conversation that it was helpful to break up the text into several lines using triple quotes. Let's try this choice out!"} },
		new Hash { {"speaker", "Erik"}, {"text", "As much as I'd like to oblige with those spells, I'd rather demonstrate something simpler: using a function from within a conversation. You do that by setting a field called 'function', whose value is a two-item List: ['FunctionName','parameter']."} },
		new Hash { {"speaker", "Erik"}, {"text", "So to have the DialogSystem object call GiveMoney(100), you'd say:\n\t\n\t{\"speaker\":\"Haze\", \"text\":\"Here's all my ill-gotten money!\", \"function\":[\"GiveMoney\",100] }\n\t\n\tIt's a little awkward, but you can give multiple parameters by using nested brackets like: \"function\":[\"GiveItem\",[\"fish\",42]]\n\tFor complex uses, you'll probably want to call a function that passes a message to an object other than the DialogSystem object, probably in a Hash form."} },
		new Hash { {"speaker", "Haze"}, {"text", "Let's put these advanced features together by implementing an RPG cliche: a false choice with a loop and a money reward. Rozlo, do the honors?"} },
		new Hash { {"speaker", "Rozlo"}, {"text", "Wilt thou agree to save the dragon?"}, {"label", "dragon_quest"}, {"choices", new List(new object[] {
			new Hash { {"text", "Yea!"}, {"jump", "accept_quest"} },
			new Hash { {"text", "Nay!"}, {"jump", "reject_quest"} },
			new Hash { {"text", "Already did this!"}, {"condition", new List(new object[] { "CheckItem", new List(new object[] { "money", 1 }, true) }, true)}, {"jump", "already_accepted_quest"} }
		}, true)} },

		new Hash { {"speaker", "Rozlo"}, {"label", "reject_quest"}, {"text", "What? You do realize I'm a quest giver, right? Let's try this again...\n\n(We'll jump back to the line with label 'dragon_quest' until you say yes.)"}, {"jump", "dragon_quest"} },

		new Hash { {"speaker", "Rozlo"}, {"label", "already_accepted_quest"}, {"text", "Oh yeah, you already accepted this. I know because you've got money! I'll keep paying you when you say yes, but that Yea option could also have been written to call a function checking that your money is below some value, so that it wouldn't show up. Or even more realistically you'd check some quest status variable."}, {"jump", "done_with_quest_example"} },

		new Hash { {"speaker", "Rozlo"}, {"label", "accept_quest"}, {"text", "Huzzah! Here, take these 100 coins to begin your quest!"}, {"sound", "win music 3"}, {"function", new List(new object[] { "GiveItem", new List(new object[] { "money", 100 }, true) }, true)} },

		new Hash { {"speaker", "Rozlo"}, {"label", "done_with_quest_example"}, {"text", "As you'll see in the code for this conversation, once you accepted the quest and jumped to the 'accept_quest' line, the normal pattern of showing lines in order resumed by default. If you want to force a conversation to end somewhere besides the last line, say 'end':true in that line, and the talk will end after it's shown."} },
		new Hash { {"speaker", "Rozlo"}, {"text", "Choices can be made to display only if some condition is met, by setting a 'condition' variable that calls a function you define. The function needs to set a boolean variable called 'last_condition_checked_was_true'. If you repeat this conversation you'll see a third choice that only shows up once you have money from the first time through.\n\nCareful though; you should arrange choices so that if there are any, at least one is always shown. Otherwise the system will freeze, waiting for the player to choose one of the zero available choices!"} },
		new Hash { {"speaker", "Haze"}, {"text", "There you have it. Heroic Speech lets you loop, offer choices, and call functions that affect events outside the conversation. These options should get you started toward having some basic RPG mechanics suitable for your game!"} },
		new Hash { {"speaker", "Erik"}, {"text", "You can contact me... er, the creator of this system at author@mail.example with questions or bugs. He'll try to repond to the store's comments section too, but that's less reliable. Feel free to leave a review!"} }
	}, true);
	
	/// <summary>
	/// Both pages keep a 'speaker' but set 'portrait' to the string "none", the pattern used for a
	/// named speaker who has no portrait image.
	/// </summary>
	protected readonly List CONV_BASIC_EXAMPLE = new List(new object[] {
		new Hash { {"speaker", "Villager"}, {"portrait", "none"}, {"text", "Welcome to our town!"} },
		new Hash { {"speaker", "Villager"}, {"portrait", "none"}, {"text", "Beware of the crazy adventurers staying at the inn.\n\n(Because I'm a generic villager with no defined portrait, I have 'portrait':'none' on my lines.)"} }
	}, true);
	
	/// <summary>
	/// Started by the skin button right after it rewrites the layout, so these two pages are the
	/// first ones drawn with OTHER_GUI_SKIN and the new rectangles.
	/// </summary>
	protected readonly List CONV_SKIN_TEST = new List(new object[] {
		new Hash { {"speaker", "Haze"}, {"text", "You've switched to a different skin, to show off the ability to use several skins with this system. If you're looking at this demo scene in a newly-purchased copy of Heroic Speech, nothing will have happened, because by default this skin ('Necromancer'; the other was 'JGUI') is not included or slotted into the ConversationHolder's 'OTHER_GUI_SKIN' variable. No worries; import that and drag-and-drop if you want to recreate the effect."} },
		new Hash { {"speaker", "Erik"}, {"text", "Realistically you'd probably want to pick one skin for your whole game rather than switching options on the fly, but you can do this if you want. Note that the portraits would probably look better with a border when using this skin. It's all a matter of finding a skin you like and picking the right layout."} }
	}, true);
	
	/// <summary>
	/// Field initializers run before the constructor body, so every CONV_ list already exists when
	/// the constructor places it in the table.
	/// </summary>
	public Conversations () {
		CONVERSATION_LIST = new Hash { {"intro", CONV_INTRO}, {"setup", CONV_SETUP}, {"skins", CONV_SKINS}, {"advanced", CONV_ADVANCED}, {"basic example", CONV_BASIC_EXAMPLE}, {"skin test", CONV_SKIN_TEST} };
	}
	
	/// <summary>
	/// Unity may call OnGUI several times per frame, once for each GUI event, but GUI.Button
	/// reports true only for the event that completes a click, so each click starts one
	/// conversation.
	/// </summary>
	public void OnGUI () {
		// The ! operator here uses UnityEngine.Object's bool conversion, so it is true both for a
		// field never assigned and for a DialogSystem object that has since been destroyed.
		if( !ds )
			GUI.Label( new Rect(0,200,500,100), "ERROR: Demo script Conversations.boo is not hooked up to an object with the DialogSystem script. Please add one to the scene and link it." );
		
		// Otherwise, proceed.
		else  {
			// While ds.showing is true, none of the six buttons is drawn, so the menu cannot start
			// a second conversation over one in progress; the menu returns on the first GUI pass
			// after showing goes false.
			if( !ds.showing ) {
				// The buttons form a grid of three 200-wide columns at x = 150, 350 and 550 and
				// two 50-high rows at y = 250 and 300, so neighbours touch edge to edge. Each
				// button passes its list field directly rather than looking it up in
				// CONVERSATION_LIST.
				if(GUI.Button(new Rect(150,250,200,50),"Basic Example")) ds.StartConversation(CONV_BASIC_EXAMPLE);
				if(GUI.Button (new Rect(350,250,200,50), "Introduction")) ds.StartConversation(CONV_INTRO);
				if(GUI.Button(new Rect(550,250,200,50),"Setup")) ds.StartConversation(CONV_SETUP);
				
				if(GUI.Button (new Rect(150,300,200,50), "About Skins")) ds.StartConversation(CONV_SKINS);
				if(GUI.Button(new Rect(350,300,200,50),"Loops, Choices & Functions")) ds.StartConversation(CONV_ADVANCED);
				// Only this button changes state beyond starting a conversation. Its body sets the
				// flag, the skin and the layout, and only then starts the conversation, so the
				// conversation never runs under a half-applied layout.
				if( !already_changed_skin && GUI.Button(new Rect(550,300,200,50), "Change Skin") ) {
					already_changed_skin = true;
					
					ds.gui_skin = OTHER_GUI_SKIN;
					// Switches the DialogSystem to drawing a window behind its contents, which the
					// TEXT_BOX_LOCATION set below is laid out to fit.
					ds.skin_should_draw_window = true;
					// The speaker name is drawn without its own box in this layout.
					ds.draw_box_for_speaker_name = false;
					// Portrait and name share one 150-wide column: the portrait fills y 0 to 150
					// and the 25-high name strip starts exactly at y = 150, so the two stack
					// without overlapping.
					ds.PORTRAIT_LOCATION = new Rect(0,0,150,150);
					ds.SPEAKER_NAME_LOCATION = new Rect(0,150,150,25);
					// The values follow the (30, 80, window_width - 60, window_height - 80)
					// pattern from the skins conversation: 640 + 60 and 175 + 80 give a 700 by 255
					// window.
					ds.TEXT_BOX_LOCATION = new Rect(30,80,640,175);
					
					// Called last, after every field above is assigned, so the first page of the
					// skin test already uses the new skin and positions.
					ds.StartConversation(CONV_SKIN_TEST);
				}
			}
		}
	}
}
