/*
 * Switches an awards screen between a badge panel and a medal panel with one button whose label
 * names the panel it will show next. Start caches both canvases by name and hides the medal one.
 * Medals and Badges each show one canvas, hide the other and rewrite the label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class achievementscript : MonoBehaviour {

	GameObject badgeCanvas;
	GameObject medalCanvas; 

	// Use this for initialization
	void Start () {
		badgeCanvas = GameObject.Find ("badgeCanvas");
		medalCanvas = GameObject.Find("medalCanvas");
		medalCanvas.SetActive (false);
	}

	public void DynamicBtn(){
		string label = helperscript.GetText ("awardBtnTxt");
		// ToLower makes the match ignore case, and any other label, including an empty one, shows
		// medals.
		if(label.ToLower()=="awards"){
			Badges ();
		}else {
			Medals ();
		}
	}
	public void Medals(){
	helperscript.SetText ("awardBtnTxt", "awards");
		medalCanvas.SetActive(true);
		badgeCanvas.SetActive (false);
	}

	public void Badges(){
		helperscript.SetText ("awardBtnTxt", "medals");
		medalCanvas.SetActive(false);
		badgeCanvas.SetActive (true);
	}

	public void Menu(){
		helperscript.LoadLevelCustom (helperscript.lastScene);
	}
	public void BtnPressed(){ //Function to Get Currently Respected Button Name using EventSystem.Current.Currentlyselected(GameObject).Name.
		Debug.Log(EventSystem.current.currentSelectedGameObject.name);
	}
}
