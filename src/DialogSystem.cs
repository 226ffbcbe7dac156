using UnityEngine;

using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class DialogSystem : MonoBehaviour {

  //Inspector vars
  public GUISkin gui_skin;
  public bool skin_should_draw_window = false;
  public bool draw_box_for_speaker_name = false;
  public bool warn_about_missing_portraits = false; //Throw warnings when someone is talking, but we don't have the appropriate sprite to go with it.


  //state vars
  protected List lines;
  protected int current_line;
  protected int end_line;
  public bool showing = false;
  protected bool turned_page_last_frame = false; //You get to make changes to the conversation after it's stopped
                                         //That means we'll be showing the SAME line over and over again while it's going on!  This stops it.

  //information about text currently being shown
  protected string text_to_display;
  protected string speaker_name;
  protected Texture portrait_to_display, image_to_display;
  public List choices_to_display;
  public bool waiting_for_choice = false;

  //inputs from GUI that need to be handled in Update() or afterwards
  protected bool last_condition_checked_was_true = false; //Whether or not the user should see a given option.

  //CONSTANTS
  //GUI area constants - these matter even when user supplies their own style.
  //Remember, these are in PIXELS.
  public Rect SPEAKER_NAME_LOCATION;
  public Rect PORTRAIT_LOCATION;
  public Rect TEXT_BOX_LOCATION;
  public Rect WINDOW_LOCATION;
  public Rect FIRST_BUTTON_LOCATION;
  public Rect IMAGE_LOCATION;
  public Rect BUTTON_OFFSET;
  //Unfortunately, Unity only gives these as Int's...
  protected readonly int ADVANCE_PAGE_KEYCODE_1 = (int)KeyCode.Space;
  protected readonly int ADVANCE_PAGE_KEYCODE_2 = (int)KeyCode.Mouse0;

  //these are things dialog can request at runtime
  public Texture[] portraits;
  public Texture[] images;
  public AudioClip[] sound_effects; //Please, I MUST learn to pluralize names correctly.
  public Hash inventory = null;
  public GUIText money_counter;

  // Use this for initialization
  public void Start () {
    inventory = new Hash();
    if(gui_skin == null)
      money_counter.text = "Warning: No GUI skin installed. Heroic Speech won't look very good without one attached to the DialogSystem object's gui_skin field.";
  }

  /// <summary>
  /// Each entry of conversation is expected to be a Hash with keys such as "text", "speaker",
  /// "portrait", "choices", "jump", "end", "function", "sound", "image" and "label". An empty list
  /// leaves the dialog showing with nothing to index.
  /// </summary>
  public void StartConversation(List conversation){
    lines = conversation;
    current_line = 0;
    end_line = lines.Count;
    showing = true;
    // Set so the first OnGUI pass loads line 0 into the display fields.
    turned_page_last_frame = true;
    choices_to_display = null;
    waiting_for_choice = false;
    SetPaused(true);
  }

  //Update has some things to wait for because showing player input
  //can't be done from OnGUI without it choking.
  public void Update() {
    // While choices are on screen the advance key and click are ignored; only a choice button can
    // move the conversation on.
    if(showing && !waiting_for_choice) {
    	if(Input.GetKeyDown((KeyCode)ADVANCE_PAGE_KEYCODE_1) || Input.GetKeyDown((KeyCode)ADVANCE_PAGE_KEYCODE_2)) {
        // if this is the last page, close the conversation
        if ((lines[current_line] as Hash).ContainsKey("end")) {
          showing = false;
          SetPaused(false);
        }

        // should we move to a new line?
        object jump_to = (lines[current_line] as Hash)["jump"];
        // A truthy "jump" value moves to the labelled line; an unknown label lands on line 0.
        // Without it the next line follows in order.
        if ( RuntimeServices.ToBool(jump_to) ) current_line = FindLineWithLabel(jump_to as string);
        else current_line++;

        // flag that we have moved to the next page in the conversation
        turned_page_last_frame = true;

        // if we are at the end of the conversation, shut it down
        if (current_line == end_line) {
          showing = false;
          SetPaused(false);
        }
      }
    }
  }

  // Draws the current line and its choices
  public void OnGUI() {
    if(showing) {
    	if(gui_skin) GUI.skin = gui_skin;
    	// Line data is copied into the display fields once per page turn, so the "function"
    	// message and the sound fire once per line, not once per GUI event.
    	if(turned_page_last_frame) { //Only do this when the info on display will be changing.  User might change things between Updates.
      // get the current line and set text and speaker for display
      Hash line = lines[current_line] as Hash;
      text_to_display = line["text"] as string;
      speaker_name = (RuntimeServices.ToBool(line["speaker"]) ? line["speaker"] : string.Empty) as string;
      // get the right portrait if there is a speaker
      if (string.IsNullOrEmpty(speaker_name)) {
        portrait_to_display = null;
      } else {
				string portrait_name = (RuntimeServices.ToBool(line["portrait"]) ? line["portrait"] : string.Empty) as string;
        // A line's "portrait" overrides the lookup by speaker name; "none" in either shows no
        // portrait.
        portrait_to_display = GetPortrait(string.IsNullOrEmpty(portrait_name) ? speaker_name : portrait_name);
      }

      if (line.ContainsKey("choices")) {
        choices_to_display = line["choices"] as List;
        waiting_for_choice = true;
      } else {
        choices_to_display = null;
        waiting_for_choice = false;
      }

      turned_page_last_frame = false;

      // "function" holds a method name and one argument, sent to every component on this
      // GameObject.
      List function_call = line["function"] as List;
      //Call an arbitrary function relevant to this dialog event.
      if( function_call != null )
        gameObject.SendMessage(function_call[0] as string, function_call[1]);

      // play a sound effect if there is one
      string sound_name = (RuntimeServices.ToBool(line["sound"]) ? line["sound"] : string.Empty) as string;
      if (!string.IsNullOrEmpty(sound_name)) PlaySound(sound_name);
      // display an image if there is one
      if (line.ContainsKey("image")) image_to_display = GetImage(line["image"]);
      else image_to_display = null;
    	}

    	// draw speaker name
    	if (!string.IsNullOrEmpty(speaker_name)) {
      	if (draw_box_for_speaker_name) {
					GUI.Box(SPEAKER_NAME_LOCATION, speaker_name);
				} else {
					GUI.Label(SPEAKER_NAME_LOCATION, speaker_name);
				}
      }

      // draw character portrait
      if (portrait_to_display) GUI.Box(PORTRAIT_LOCATION, portrait_to_display);

      // draw the dialogue window or box depending on the skin settings
      if (skin_should_draw_window) {
				// use .NET delegate to call TextWindow in context
				GUI.Window(0, WINDOW_LOCATION, id => TextWindow(), string.Empty);
      } else {
				GUI.Box(TEXT_BOX_LOCATION, text_to_display);
      }

      // draw the image if there is one
      if (image_to_display) GUI.Label(IMAGE_LOCATION, image_to_display);

    	// draw the choice buttons if there are any
    	if (choices_to_display != null) {
      	Rect button_rect = FIRST_BUTTON_LOCATION;
      	// Each visible choice takes the next button slot, so hidden choices leave no gap. Example:
      	// FIRST_BUTTON_LOCATION y 300 with BUTTON_OFFSET y 40 puts the second shown button at y
      	// 340.
      	foreach (Hash choice_hash in choices_to_display) {
					List condition = choice_hash["condition"] as List;
					if(condition != null) {
						// The condition method, such as CheckItem, must set
						// last_condition_checked_was_true synchronously; SendMessage runs it
						// before the check below.
						gameObject.SendMessage(condition[0] as string, condition[1]);
						if(!last_condition_checked_was_true) //Don't draw this option: condition not met.
							continue;
					}

					// draw a button and if it ahs been clicked deal with it
					if (GUI.Button(button_rect, choice_hash["text"] as string)) {
						// shut down the conversation if needed
						if (RuntimeServices.ToBool(choice_hash["end"])) {
							SetPaused(false);
							showing = false;
							// Pinning current_line to end_line stops Update from advancing into
							// the list after an ending choice.
							current_line = end_line; // hopefully this is a good way to stop the next line from executing
						}

						// should we move to a new line?
						object jump_to = choice_hash["jump"];
						if (jump_to != null) {
            	current_line = FindLineWithLabel(jump_to as string);

            	// flag that we have moved to a new line in the conversation
            	turned_page_last_frame = true;
            	// Returning keeps the remaining buttons from drawing against data from the old
            	// line during this GUI pass.
            	return; // must return here because current_line got out of sync
          	}
					}

					// move to next button location
					button_rect.x += BUTTON_OFFSET.x;
					button_rect.y += BUTTON_OFFSET.y;
      	}
    	}
    }
  }

  public void TextWindow() {
    // draw the text box (as a part of the window)
    GUI.Box(TEXT_BOX_LOCATION, text_to_display);
  }

  /// <summary>
  /// Matches by texture asset name; returns null when nothing matches.
  /// </summary>
  public Texture GetPortrait(object name) {
    if(object.Equals(name, "none")) return null;
    foreach(Texture curr_texture in portraits) {
      if (object.Equals(curr_texture.name, name))
         return curr_texture;
    }
    if(warn_about_missing_portraits) Debug.LogWarning("Requested portrait '" + name + "' is missing.");
    return null; // couldn't find matching texture
  }

	public Texture GetImage(object name) {
		foreach (Texture current_texture in images) {
			if (object.Equals(current_texture.name, name)) return current_texture;
		}
    Debug.LogWarning("Requested image '" + name + "' is missing.");
		return null; // couldn't find a matching texture
	}

  public void PlaySound(object name) {
    foreach(AudioClip audio_clip in sound_effects) {
      if (object.Equals(audio_clip.name, name)) {
        audio.PlayOneShot(audio_clip, 1.0F);
        return;
      }
    }
    Debug.LogWarning("Requested sound effect '" + name + "' is missing.");
  }

  //This is presently a no-op and only here for possible expandability.
  //Unity already takes care of whether or not things are paused
  public void SetPaused(bool paused) {
    if (paused) {
    }
  }

	/// <summary>
	/// Scans only the first end_line entries of the current conversation; the first matching label
	/// wins.
	/// </summary>
	public int FindLineWithLabel(string label) {
  	// find the line for the desired label
  	for (int i = 0; i < end_line; i++) {
    	Hash line = lines[i] as Hash;
    	if (object.Equals(line["label"], label)) {
      	return i;
    	}
  	}

  	// couldn't find it? this is bad...pick the first line
  	Debug.LogError("A conversation line was looking for a line with label '" + label + "', but there isn't one.");
  	return 0;
	}

  /// <summary>
  /// name_and_amount is [item name, int amount]; a missing or zero count counts as 0. The money
  /// counter always shows the "money" entry, whatever item changed.
  /// </summary>
  public void GiveItem(List name_and_amount) {
    string name = name_and_amount[0] as string;
    int amount = (int) name_and_amount[1];

    int current_amount = (int)(RuntimeServices.ToBool(inventory[name]) ? inventory[name] : 0);
    inventory[name] = current_amount + amount;

    money_counter.text = "Uranium Pieces: " + (RuntimeServices.ToBool(inventory["money"]) ? inventory["money"] : 0);
  }

  //Not entire sure what the need for this was- hold on.  Oh!  There it is.
  //It's another point to have the tutorial tell us a player had an item in order to show
  //him something else interesting that wouldn't display otherwise.
  public void CheckItem(List name_and_amount) {
    string name = name_and_amount[0] as string;
    int amount = (int)name_and_amount[1];

    int current_amount = (int)(RuntimeServices.ToBool(inventory[name]) ? inventory[name] : 0);
    last_condition_checked_was_true = (current_amount >= amount);
  }

}
