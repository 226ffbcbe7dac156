using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;

[System.Serializable]
public class ListScript : MonoBehaviour {

	/**********		INSTANCE VARIABLES		**********/
	public GUISkin gui_skin;
	protected List lines;
	protected int max_lines;
	public Rect draw_rect, layout_area;
	public Vector2 scroll_position;

	/**********		INSTANCE METHODS		**********/
	public void Start(){
		// Filling the list with max_lines empty strings lets LinesList index 0..max_lines-1 before
		// any text is added.
		lines=new List();
		max_lines=10;
		for(int i=0; i<max_lines; ++i) lines.Add(string.Empty);
	}

	public void AddLine(string text){
		lines.Add(text);
		// Dropping the oldest line keeps exactly max_lines entries, so the newest text is always
		// last.
		if(lines.Count>max_lines) lines=lines.GetRange(1);
		// A large y offset scrolls to the bottom; the scroll view clamps it to the content height.
		scroll_position.y=1000; //Since we can't reasonably expect the scroll bar to be taller than this thing.
	}

	//Typically, this method is where magic happens.
	public void OnGUI(){
		if(gui_skin) GUI.skin=gui_skin;
		GUILayout.Window(0,draw_rect,id => LinesList(),"Something");

		//This is just for the demonstration; normally, you'd extend your own class or IMonoBehaviour or have an external channel.
		if(GUI.Button(new Rect(0,0,150,75),"Click To Add")){
			int choice=Random.Range(0,4);
			if(choice==0) AddLine("So then I said, 'Oatmeal? Are you crazy!?'");
			else if(choice==1) AddLine("What is the airspeed velocity of an unladen swallow?");
			else if(choice==2) AddLine("I cast Magic Missle at the darkness!");
			else AddLine("Ulfric For High King 2016");
		}
	}

	public void LinesList(){
		// Reserves layout space in the window so it sizes to hold the area below.
		GUILayoutUtility.GetRect(layout_area.width,layout_area.height);
		GUILayout.BeginArea(layout_area);
		scroll_position=GUILayout.BeginScrollView(scroll_position,false,true);
		GUILayout.BeginVertical();
		for(int i=0; i<max_lines; ++i){
			GUILayout.Box(lines[i] as string);
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}
}
