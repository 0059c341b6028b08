/*
 * Runs an explosion object. Start sets the main camera's PerlinShake values, chosen by this
 * object's clone name. ShowExplodedEnemy swaps the enemy's sprite for ExplodedSprite and starts a
 * fade-in, which Update runs each frame while isAnimating is set. ExplosionEnd removes the
 * explosion and asks the cannon to finish the round according to GameStatus.
 */
using UnityEngine;
using System;

public class boomscript : MonoBehaviour {

	private GameObject enemy;
	private bool isAnimating;
	private Action updateAction;
	private GameObject cam;
	public Sprite ExplodedSprite;

	// Use this for initialization
	void Start () {
		cam = GameObject.Find("Main Camera");
		ScreenShaking ();
		isAnimating = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (isAnimating) {
			updateAction();
		}

	}

	public void ExplosionEnd(){
		// Destroy takes effect after the current frame, so the checks below still run.
		Destroy(this.gameObject);
		if (helperscript.GetFeatures (false).IsFireB) {
			musicscript.Stop("fireEff");
		}


		GameObject cannon = GameObject.Find("cannon");
		if(cannon!=null){
			GameObject winningBlast = GameObject.Find("winningBlast");
			// When a winningBlast object exists, only the explosion named winningBlast may end the
			// round, and every other explosion returns here.
			if(winningBlast&&this.gameObject.transform.name!="winningBlast"){
				return;
			}
			cannonscript script = cannon.GetComponent<cannonscript>();
			if(helperscript.GameStatus==1){
				script.Won ();	
			} else if(helperscript.GameStatus==0){
				script.ManageEnd();
			}
		}

	}

	public void ScreenShaking(){
		if(this.transform.name=="explosion(Clone)"|| this.transform.name=="explosionCastle(Clone)") {
			cam.GetComponent <PerlinShake> ().duration = 1.0f;
			cam.GetComponent <PerlinShake> ().magnitude = 2.0f;
			cam.GetComponent <PerlinShake> ().speed = 10.0f;
			cam.GetComponent <PerlinShake> ().testRotation = true;
		}else if(this.transform.name=="smallExp(Clone)"){
			cam.GetComponent <PerlinShake> ().duration = 1.0f;
			cam.GetComponent <PerlinShake> ().magnitude = 5.0f;
			cam.GetComponent <PerlinShake> ().speed = 10.0f;
			cam.GetComponent <PerlinShake> ().testRotation = true;
		}

	}

	public void ShowExplodedEnemy(){
		enemy = GameObject.Find ("enemy");
		if (helperscript.GetFeatures (false).IsFireB) {
			musicscript.Stop("fireEff");
		}

		if (enemy != null) {
			if (enemy.transform.childCount > 0) {
				// Starting at 1 keeps child 0, which then replaces enemy as the sprite to fade.
				for (int i = 1; i < enemy.transform.childCount; ++i) {
					GameObject childGameObject = enemy.transform.GetChild (i).gameObject;
					Destroy (childGameObject);
				}
				enemy = enemy.transform.GetChild (0).gameObject;
			}
		}
		
		// An enemy already showing ExplodedSprite is skipped, so a second call cannot restart the
		// fade from zero alpha.
		if (enemy != null && enemy.GetComponent<SpriteRenderer> ().sprite != ExplodedSprite) {
			Color color = enemy.GetComponent<SpriteRenderer>().color;
			color.a = 0;
			enemy.GetComponent<SpriteRenderer>().color = color;
			enemy.transform.position = new Vector3(enemy.transform.position.x, enemy.transform.position.y, 0f);
			enemy.GetComponent<SpriteRenderer> ().sprite = ExplodedSprite;
			
			isAnimating = true;
			
			updateAction = IncreaseOpacity;
		}


	}

	private void IncreaseOpacity(){
		Color color = enemy.GetComponent<SpriteRenderer>().color;
		// Alpha rises by 0.8 per second, so from 0 it passes 0.9 after about 1.125 seconds.
		float incrementer = Time.deltaTime*0.8f;
		color.a = color.a + incrementer;
		enemy.GetComponent<SpriteRenderer>().color = color;
		if (color.a >= 0.9) {
			isAnimating = false;
			helperscript.GameStatus = 1;
			helperscript.lostStageCount = 0;
			helperscript.doFollowBall=false;
		}
	}

	private void DestroySelf(){
		Destroy(this.gameObject);
	}



}
