/*
 * Handles the option, feature and menu buttons, and fits the camera to a fixed portrait aspect.
 * Settings and feature state live in helperscript static fields, or are read with
 * helperscript.GetFeatures and written back with SetFeatures. Each feature toggle finds its button
 * by name and reads the cannon's cannonscript. It then flips the feature, moves a charge between
 * the stock counter and the active flag, and recolours the button orange for active or translucent
 * black for inactive. SetFeatures(void) repaints all buttons from the stored state, so a newly
 * shown panel matches the toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class configscript : MonoBehaviour {

	public configscript() {

	}

	/// <summary>
	/// Slider callback for turret speed. A missing cannon connection is first replaced by
	/// helperscript.DefaultCannon(1), so the write below always has a target. A value of exactly 0
	/// is stored as 0.1, so the speed is never zero.
	/// </summary>
	public void OnValueChanged(float newValue)
	{
		if (helperscript.cannConn == null) {
			helperscript.cannConn = helperscript.DefaultCannon (1);
		}
		

		if (newValue == 0) {
			newValue = 0.1f;
		}

		helperscript.cannConn.turretSpeed = newValue;
	}

	/// <summary>
	/// Letterboxes or pillarboxes this object's Camera to a 10:17 viewport, centred. Example:
	/// 1080x1920 gives aspect 0.5625 and scaleheight 0.956, so the viewport is full width, 0.956
	/// high and y 0.022. 1200x1920 gives scaleheight 1.0625 and scalewidth 0.941, so the viewport
	/// is full height with x 0.029.
	/// </summary>
	public void CameraSet() {
		float targetaspect = 10.0f / 17f;
		float cwindowaspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = cwindowaspect / targetaspect;
		Camera camera = this.GetComponent<Camera> ();
		// A screen narrower than 10:17 shrinks the height, with bars above and below. A wider one
		// takes the else branch and shrinks the width, with bars at the sides.
		if (scaleheight < 1.0f) {
			Rect rect = camera.rect;
			rect.width = 1f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			camera.rect = rect;
		} else {
			float scalewidth = 1.0f / scaleheight;

			Rect rect = camera.rect;
			rect.width = scalewidth;
			rect.height = 1f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0f;
			camera.rect = rect;
		}
	}

	/// <summary>
	/// Syncs the two option button labels with the current music and effects flags without changing
	/// them.
	/// </summary>
	public void SetSoundStatus() {
		if (helperscript.music) {
			helperscript.SetButtonValue ("musicBtn", "On");
		} else {
			helperscript.SetButtonValue ("musicBtn", "Off");
		}

		if (helperscript.sEffects) {
			helperscript.SetButtonValue ("effBtn", "On");
		} else {
			helperscript.SetButtonValue ("effBtn", "Off");
		}
	}

	/// <summary>
	/// The laser has no charge count. It flips cannonscript.isLaserOpen and mirrors the result into
	/// features.Laser. Features are saved even when the button isn't found, unchanged in that case.
	/// </summary>
	public void LaserToggle() {
		GameObject beLsr = GameObject.Find ("lsrBtn");
		Features features = helperscript.GetFeatures (false);

		if (beLsr != null) {
			// Clears any earlier message so only this toggle's result is shown.
			helperscript.SetText ("featTxt", "");

			helperscript.SetText ("featTxt", "");
			cannonscript cannonSc = GameObject.Find ("cannon").GetComponent<cannonscript> ();
			if (cannonSc.isLaserOpen) {

				helperscript.LogEvent ("Gameplay", "Laser", "DeActivate");
				beLsr.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
				features.Laser = false;
				cannonSc.isLaserOpen = false;
			} else {
				helperscript.LogEvent ("Gameplay", "Laser", "Activate");
				beLsr.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
				features.Laser = true;
				cannonSc.isLaserOpen = true;
				helperscript.SetText ("featTxt", "Activated");
				helperscript.SetTextColor ("featTxt", Color.green);
			}
		}

		helperscript.SetFeatures (features);
	}

	/// <summary>
	/// Nothing changes unless the cannon's shotNumber is 1. Otherwise the features are saved back
	/// untouched.
	/// </summary>
	public void Shots2Toggle() {
		GameObject beShots2 = GameObject.Find ("shots2Btn");
		if (beShots2 != null) {
			helperscript.SetText ("featTxt", "");
			Features features = helperscript.GetFeatures (false);
			cannonscript cannonSc = GameObject.Find ("cannon").GetComponent<cannonscript> ();
			if (cannonSc.shotNumber == 1) {
				// An active feature is compared with the copy from GetFeatures(true). Equal counts
				// keep it on, re-save and show a message. A difference turns it off and refunds
				// the charge it used.
				if (features.IsShots2) {
					Features savedFeatures = helperscript.GetFeatures (true);
					if (savedFeatures.CountShots2 == features.CountShots2) {
						helperscript.SetFeatures (features);
						helperscript.SetText ("featTxt", "Double shots already activated!");
						helperscript.SetTextColor ("featTxt", Color.red);
					} else {
						beShots2.GetComponent<Image> ().color = new Color (0f, 0f, 0f, 0.5f);
						features.IsShots2 = false;
						// The refund matches the activation cost: 2 charges when
						// staticdatascript.isAdFree is set, otherwise 1.
						if (staticdatascript.isAdFree) {
							features.CountShots2 = features.CountShots2 +2;
						} else {
							features.CountShots2 = features.CountShots2 + 1;
						}
						helperscript.SetText ("featTxt", "");
					}
				} else if(features.CountShots2 >= (staticdatascript.isAdFree ? 2 : 1)) {
					helperscript.LogEvent ("Gameplay", "DoubleShots", "Activate");
					beShots2.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
					features.IsShots2 = true;
					if (staticdatascript.isAdFree) {
						features.CountShots2 = features.CountShots2 - 2;
					} else {
						features.CountShots2 = features.CountShots2 - 1;
					}
					helperscript.SetText ("featTxt", "Activated");
					helperscript.SetTextColor ("featTxt", Color.green);
				} else {
					helperscript.SetText ("featTxt", "Get it from Market");
					helperscript.SetTextColor ("featTxt", Color.red);
				}
				// Updates the visible counter on every path inside the shotNumber check, including
				// the refusal paths.
				helperscript.SetText ("shots2Count", features.CountShots2. ToString());
			}
			helperscript.SetFeatures (features);
		}
	}

	/// <summary>
	/// Same pattern as Shots2Toggle, without the shotNumber check, and always costing and refunding
	/// exactly one charge.
	/// </summary>
	public void Laser2Toggle() {
		GameObject beLsr2 = GameObject.Find ("lsr2Btn");
		if (beLsr2 != null) {
			helperscript.SetText ("featTxt", "");

			Features features = helperscript.GetFeatures (false);
			cannonscript cannonSc = GameObject.Find ("cannon").GetComponent<cannonscript> ();

			// Turning off works only when this count differs from the GetFeatures(true) copy.
			// Equal counts leave it active with a red message.
			if(features.IsLaser2) {
				Features savedFeatures = helperscript.GetFeatures (true);
				if (savedFeatures.CountLaser2 == features.CountLaser2) {
					helperscript.SetFeatures (features);
					helperscript.SetText ("featTxt", "Double laser already activated!");
					helperscript.SetTextColor ("featTxt", Color.red);
				} else {
					beLsr2.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
					features.IsLaser2 = false;
					features.CountLaser2 = features.CountLaser2 + 1;
					helperscript.SetText ("featTxt", "");
				}
			} else if(features.CountLaser2 > 0 ) {
				helperscript.LogEvent ("Gameplay", "DoubleLaser", "Activate");
				beLsr2.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
				features.IsLaser2 = true;
				features.CountLaser2 = features.CountLaser2 - 1;
				helperscript.SetText ("featTxt", "Activated");
				helperscript.SetTextColor ("featTxt", Color.green);
			} else {
				helperscript.SetText ("featTxt", "Get it from Market");
				helperscript.SetTextColor ("featTxt", Color.red);
			}
			helperscript.SetText ("lsr2Count", features.CountLaser2. ToString());
			helperscript.SetFeatures (features);
		}
	}

	/// <summary>
	/// One-charge toggle for the missile feature with the same activate, refund and refuse branches
	/// as Laser2Toggle.
	/// </summary>
	public void MissileToggle() {
		GameObject beMisile = GameObject.Find ("missileBtn");
		if (beMisile != null) {
			helperscript.SetText ("featTxt", "");
			Features features = helperscript.GetFeatures (false);
			cannonscript cannonSc = GameObject.Find ("cannon").GetComponent<cannonscript> ();
			if (features.IsMissile == true) {
				Features savedFeatures = helperscript.GetFeatures (true);
				if (savedFeatures.CountMissile == features.CountMissile) {
					helperscript.SetFeatures (features);
					helperscript.SetText ("featTxt", "Missile already activated!");
					helperscript.SetTextColor ("featTxt", Color.red);
				} else {
					beMisile.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
					features.IsMissile = false;
					features.CountMissile = features.CountMissile + 1;
					helperscript.SetText ("featTxt", "");
				}
			} else if(features.CountMissile > 0 ) {
				helperscript.LogEvent ("Gameplay", "Missile", "Activate");
				beMisile.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
				features.IsMissile = true;
				features.CountMissile = features.CountMissile - 1;
				helperscript.SetText ("featTxt", "Activated");
				helperscript.SetTextColor ("featTxt", Color.green);
			} else {
				helperscript.SetText ("featTxt", "Get it from Market");
				helperscript.SetTextColor ("featTxt", Color.red);
			}
			helperscript.SetText ("missileCount", features.CountMissile. ToString());
			helperscript.SetFeatures (features);
		}
	}

	/// <summary>
	/// One-charge toggle for the fireball feature, built the same way as MissileToggle.
	/// </summary>
	public void FireBToggle() {
		GameObject beFireB = GameObject.Find ("fireBBtn");
		if (beFireB != null) {
			helperscript.SetText ("featTxt", "");
			Features features = helperscript.GetFeatures (false);
			cannonscript cannonSc = GameObject.Find ("cannon").GetComponent<cannonscript> ();
			if (features.IsFireB == true) {
				Features savedFeatures = helperscript.GetFeatures (true);
				if (savedFeatures.CountFireB == features.CountFireB) {
					helperscript.SetFeatures (features);
					helperscript.SetText ("featTxt", "Fireball already activated!");
					helperscript.SetTextColor ("featTxt", Color.red);
				} else {
					beFireB.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
					features.IsFireB = false;
					features.CountFireB = features.CountFireB + 1;
					helperscript.SetText ("featTxt", "");
				}
			} else if(features.CountFireB > 0 ) {
				helperscript.LogEvent ("Gameplay", "FireBall", "Activate");
				beFireB.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
				features.IsFireB = true;
				features.CountFireB = features.CountFireB - 1;
				helperscript.SetText ("featTxt", "Activated");
				helperscript.SetTextColor ("featTxt", Color.green);
			} else {
				helperscript.SetText ("featTxt", "Get it from Market");
				helperscript.SetTextColor ("featTxt", Color.red);
			}
			helperscript.SetText ("fireBCount", features.CountFireB. ToString());
			helperscript.SetFeatures (features);
		}
	}

	/// <summary>
	/// Restores normal time, which a pause may have set to 0, and sets GameStatus to -1.
	/// </summary>
	public void MainMenu() {
		Time.timeScale = 1;
		singeltonscript.MusicIfAllowed ();
		helperscript.GameStatus = -1;
		// With no balls left the game returns to scene 0. Otherwise the cannon resumes through its
		// timer rather than leaving the scene.
		if (helperscript.BallCount () < 1) {
			helperscript.LoadLevelCustom (0);
		} else {
			cannonscript cannonSc = GameObject.Find ("cannon").GetComponent<cannonscript> ();
			if (cannonSc != null) {
				cannonSc.ConitnueFromTimer ();
			}
		}
	}

	/// <summary>
	/// Repaints every feature button that exists in the current scene without changing any state.
	/// Missing buttons are skipped.
	/// </summary>
	public void SetFeatures() {
		
		GameObject beLsr = GameObject.Find ("lsrBtn");
		Features features = helperscript.GetFeatures (false);

		if (beLsr != null) {
			cannonscript cannonSc = GameObject.Find ("cannon").GetComponent<cannonscript> ();
			// The laser colour follows the cannon's isLaserOpen, not features.Laser. The other
			// buttons use the stored flags.
			if (cannonSc.isLaserOpen) {
				beLsr.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
			} else {
				beLsr.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
			}
		}

		GameObject beShots2 = GameObject.Find ("shots2Btn");
		if (beShots2 != null) {
			if (features.IsShots2) {
				beShots2.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
			} else {
				beShots2.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
			}
			// The counters are refreshed together with the colours so the panel shows current
			// stock.
			helperscript.SetText ("shots2Count", features.CountShots2. ToString());
		}

		GameObject beLsr2 = GameObject.Find ("lsr2Btn");
		if (beLsr2 != null) {
			if(features.IsLaser2) {
				beLsr2.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
			} else {
				beLsr2.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
			}
			helperscript.SetText ("lsr2Count", features.CountLaser2. ToString());
		}

		GameObject beMisile = GameObject.Find ("missileBtn");
		if (beMisile != null) {
			if(features.IsMissile == true) {
				beMisile.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
			} else {
				beMisile.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
			}
			helperscript.SetText ("missileCount", features.CountMissile. ToString());
		}

		GameObject beFireB = GameObject.Find ("fireBBtn");
		if (beFireB != null) {
			if(features.IsFireB == true) {
				beFireB.GetComponent<Image> ().color = new Color (1f,0.5f,0f,1f);
			} else {
				beFireB.GetComponent<Image> ().color = new Color (0f,0f,0f,0.5f);
			}
			helperscript.SetText ("fireBCount", features.CountFireB. ToString());
		}
	}

	/// <summary>
	/// Logs the visit as a screen event, then opens the external social page.
	/// </summary>
	public void FB() {
		helperscript.LogScreen ("Facebook Visit");
		Application.OpenURL ("https://www.facebook.com/examplestudio/"); 
	}

	/// <summary>
	/// Chooses the store page from the helperscript.appStore string with exact, case-sensitive
	/// matches. An empty string or any value other than the five listed falls back to Store2.
	/// </summary>
	public void StoreLinkManage() {
		if (helperscript.appStore == "slide") {
			Store ();
		} else if(helperscript.appStore == "getjar") {
			StoreGetJar ();
		} else if(helperscript.appStore == "aptoide") {
			StoreAptoide ();
		} else if(helperscript.appStore == "bemobi") {
			Storebemobi ();
		} else if(helperscript.appStore == "amazon") {
			StoreAmazon ();
		} else {
			Store2 ();
		}
	}

	/// <summary>
	/// Each store method logs its own screen name before opening the matching listing, so visits
	/// can be told apart.
	/// </summary>
	public void StoreAmazon() {
		helperscript.LogScreen ("Amazon Visit");
		Application.OpenURL("https://www.amazon.com/dp/EXAMPLE0000"); 
	}

	public void Store() {
		helperscript.LogScreen ("Slidemestore Visit");
		Application.OpenURL("http://slideme.org/application/example-game"); 
	}

	/// <summary>
	/// Logs the visit, then opens the privacy policy page.
	/// </summary>
	public void PrivacyPolicy() {
		helperscript.LogScreen ("PrivacyPolicy Visit");
		Application.OpenURL("http://www.studio.example/privacy.html"); 
	}

	public void Store2() {
		helperscript.LogScreen ("Playstore Visit");
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game"); 
	}

	public void StoreGetJar() {
		helperscript.LogScreen ("GetJar Visit");
		Application.OpenURL("https://www.getjar.com/categories/all-games/example-game-000000"); 
	}

	public void StoreAptoide() {
		helperscript.LogScreen ("Aptoide Visit");
		Application.OpenURL("https://example-game.en.aptoide.com/"); 
	}

	public void Storebemobi() {
		helperscript.LogScreen ("Bemobi Visit");
		Application.OpenURL("http://android.oms.apps.bemobi.com/en_us/example_game.html"); 
	}

	/// <summary>
	/// Moves the slider to the stored turret speed. Unlike OnValueChanged, it reads
	/// helperscript.cannConn without creating a default, so a connection must already exist.
	/// </summary>
	public void SetTurretSpeedAndOthers() {
		GameObject slide = GameObject.Find ("Slider");
		if (slide != null) {
			slide.GetComponent<Slider> ().value = helperscript.cannConn.turretSpeed;
		}
	}
		
	/// <summary>
	/// Flips the sound-effects flag, logs the new state and relabels the button. The click sound
	/// plays after the flip.
	/// </summary>
	public void SoundEffect() {
		if (helperscript.sEffects == true) {
			helperscript.LogEvent ("Options", "Effects", "Off");
			helperscript.sEffects = false;
			helperscript.SetButtonValue ("effBtn", "Off");
		} else {
			helperscript.LogEvent ("Options", "Effects", "On");
			helperscript.sEffects = true;
			helperscript.SetButtonValue ("effBtn", "On");
		}
		musicscript.Play ("click", 1f);
	}

	/// <summary>
	/// Plays the click, then loads scene 9.
	/// </summary>
	public void GetFeatures() {
		musicscript.Play ("click", 1f);
		helperscript.LoadLevelCustom (9);
	}

	/// <summary>
	/// Scene 10 loads only after the connectivity check passes. Otherwise a red message is written
	/// to "waitTimer" and the scene stays.
	/// </summary>
	public void LeaderBoard() {
		
		bool hasConn = helperscript.CheckForInternetConnection ();
		if (hasConn) {
			musicscript.Play ("click", 1f);
			helperscript.LoadLevelCustom (10);
		} else {
			helperscript.SetText ("waitTimer", "Please Connect to internet");
			helperscript.SetTextColor ("waitTimer", Color.red);
		}
	}
		
	/// <summary>
	/// Flips the music flag and logs it. Music is muted directly when turned off and restarted
	/// through MusicIfAllowed when turned on.
	/// </summary>
	public void Sound() {
		if (helperscript.music == true) {
			helperscript.music = false;
			helperscript.LogEvent ("Options", "Music", "Off");
			helperscript.SetButtonValue ("musicBtn", "Off");
			singeltonscript.MuteMusic ();
		} else {
			helperscript.LogEvent ("Options", "Music", "On");
			helperscript.music = true;
			helperscript.SetButtonValue ("musicBtn", "On");
			singeltonscript.MusicIfAllowed ();
		}
		musicscript.Play ("click", 1f);

	}
}
