/*
 * Runs the game's main menu scene: it shows one panel at a time, eases a camera toward one of
 * several anchor transforms, and reads and writes settings and progress held in the static
 * globalVariables. Public methods switch panels, browse cars, toggle options, redefine gamepad
 * buttons and load scenes. In control mode 1, Update also runs SelectWhitGamePad, which moves a
 * grid cursor over the active menu's buttons and calls those same public methods on confirm. Five
 * bool flags say which menu the cursor drives, and every panel method sets all five together and
 * resets the cursor. Unlocks come from counting gold medals (value 3) in the race-mode row of
 * globalVariables.medals, plus the videosForCars and videosForChallenges counters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps no progress of its own: fields hold scene references, the gamepad cursor, the redefine
/// step and timers, while everything that survives a scene load is read from and written to
/// globalVariables.
/// </summary>
public class menuSelect : MonoBehaviour {
	

	public Text textControlModeSelected;
	public GameObject panelRedefine;
	/// <summary>
	/// Shown only in gamepad mode and hidden while a redefinition is running; Update sets it every
	/// frame.
	/// </summary>
	public GameObject botonRedefine;
	/// <summary>
	/// panel2 is the cup list opened by gameModeSelect and panel3 the track list opened by
	/// cupSelect; each navigation method turns on one panel and turns off the ones it leaves.
	/// </summary>
	public GameObject panelStart,panel2,panel3,panelCarSelection,panelMiniGames,panelOptions,panelCredits,panelHelp,panelAreYouSure;

	/// <summary>
	/// While carSelectionMenu is true, Update places the camera relative to this object's position.
	/// </summary>
	public GameObject car;
	public Text musicOnOffText;
	public Text shadowsOnOffText;
	public Text instrunccionesText;
	
	public Text modeSelectedText,cupSelectedText,carNameText;
	/// <summary>
	/// Indexed by globalVariables.carSelected, so it needs one entry for each selectable child of
	/// carroceriasSelect.
	/// </summary>
	public string[] carNames;

	public Transform cam;
	/// <summary>
	/// camPosNum picks the anchor the camera eases toward: 0 for the start menu, 1 for the cup
	/// list, 2 for the track or challenge list.
	/// </summary>
	public Transform[] camPositions;	
	int camPosNum;
	
	/// <summary>
	/// Seconds left of the "OK" pause after a control is bound or skipped; Update counts it down
	/// and redefine prompts for nothing until it reaches zero.
	/// </summary>
	float actionTime;
	/// <summary>
	/// Index of the control being redefined, 0 to 4; going past 4 ends the redefine flow.
	/// </summary>
	int step;
	/// <summary>
	/// True while buttons are being collected; it stops gamepad menu navigation and hides the
	/// redefine button.
	/// </summary>
	bool redefiniendo;
	
	/// <summary>
	/// False until the first touch, click or confirm opens the start panel; Start sets it when
	/// returning from a track so that first step is skipped.
	/// </summary>
	bool startTouched;

	public RawImage medalImage1,medalImage2,medalImage3,medalImage4;
	/// <summary>
	/// Indexed by medal value minus one, so medal values 1 to 3 need at least three textures.
	/// </summary>
	public Texture2D[] medalTextures;
	bool carSelectionMenu;
	/// <summary>
	/// Each child is one car body, and after any car change only the child at index carSelected is
	/// active.
	/// </summary>
	public Transform carroceriasSelect;

	/// <summary>
	/// Its width is redrawn every frame from the shared nitro value.
	/// </summary>
	public Image nitroCount;
	public AudioSource clickAudio;

	bool menuStartActive;
	/// <summary>
	/// Which menu the gamepad cursor drives; with none of them true, SelectWhitGamePad still moves
	/// the cursor but no menu block runs and confirm does nothing.
	/// </summary>
	bool menuSelectCupActive, menuSelectTrackActive, menuChallengesActive, menuCarSelectActive;
	/// <summary>
	/// Each array's indices match the cursor cell numbers computed for that menu in
	/// SelectWhitGamePad, not the buttons' screen order.
	/// </summary>
	public Image[] botonesMenuStart, botonesMenuSelectCup, botonesMenuSelectRace, botonesMenuChallenges, botonesMenuCarSelect;
	/// <summary>
	/// Lock labels for start buttons 1, 2, 3 and 5, in that order.
	/// </summary>
	public GameObject[] lockedText;

	/// <summary>
	/// Four sprites per cup, read at (cup - 1) * 4 + track index.
	/// </summary>
	public Sprite[] trackSprites;

	int cursorPosX;
	/// <summary>
	/// Row and column of the gamepad cursor; each menu block clamps or wraps them into its own
	/// layout before use.
	/// </summary>
	int cursorPosY = 1;
	/// <summary>
	/// Seconds before the stick can move the cursor again; confirm is also only accepted once it
	/// drops below zero, so a press just after a move or a confirm is ignored.
	/// </summary>
	float cursorRelease;

	/// <summary>
	/// putMiniGamesRecords reads 16 entries, so this array needs at least 16 labels.
	/// </summary>
	public Text[] minigameRecordsTexts; 
	/// <summary>
	/// One label per track of the selected cup.
	/// </summary>
	public Text[] timeRecordsTexts;

	public GameObject lockImage;
	public GameObject selectThisCar;
	/// <summary>
	/// Shown only on the first locked car, the one right after the last unlocked index.
	/// </summary>
	public GameObject buttonVideo4Car;


	string loadSceneName = string.Empty;

	// Use this for initialization
	void Start () {

		// Applying the saved shadow choice to QualitySettings here makes it take effect each time
		// the menu loads, not only when the toggle is pressed.
		if (globalVariables.shadowsActive) {
			QualitySettings.shadows = ShadowQuality.HardOnly;
			shadowsOnOffText.text = "Shadows On";
		} else {
			QualitySettings.shadows = ShadowQuality.Disable;
			shadowsOnOffText.text = "Shadows Off";
		}
		
		if (globalVariables.musicActive) {
			musicOnOffText.text = "Music On";
		} else {
			musicOnOffText.text = "Music Off";
		}
		
		// Control modes 0, 1 and 2 map to touch, gamepad and gyroscope; any other value leaves the
		// label as it is in the scene.
		if (globalVariables.controlMode == 0) {
			textControlModeSelected.text = "TOUCH MODE";
		}
		if (globalVariables.controlMode == 1) {
			textControlModeSelected.text = "GAMEPAD MODE";
		}
		if (globalVariables.controlMode == 2) {
			textControlModeSelected.text = "Gyroscope";
		}

		// Hide every car body, then show the selected one; carSelected must be a valid child
		// index.
		for (int i = 0; i < carroceriasSelect.childCount; i++) {
			carroceriasSelect.GetChild(i).gameObject.SetActive(false);
		}
		carroceriasSelect.GetChild(globalVariables.carSelected).gameObject.SetActive(true);

		//NO RODAR CILINDRICO
		if (globalVariables.carSelected == 5 || globalVariables.carSelected == 6 || globalVariables.carSelected == 16 || globalVariables.carSelected == 18 || globalVariables.carSelected == 19 || globalVariables.carSelected == 20) {
			// For the car indices listed in the condition the first child of each wheel is hidden,
			// for all others it is shown; GameObject.Find only returns active objects, so the four
			// wheel objects must be active.
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (false);	
		} else {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (true);	
		}

		// After a race or challenge the menu reopens at the list that launched it instead of the
		// splash; clearing the flag makes a later load start normally.
		if (globalVariables.exitingFromTrack) {


			globalVariables.exitingFromTrack = false;

			startTouched = true;
			//menu común
			menuStartActive = false;
			menuSelectCupActive = false;
			menuSelectTrackActive = true;
			menuChallengesActive = false;
			menuCarSelectActive = false;
			cursorPosX = 0;
			cursorPosY = 0;
			// A fresh cursor delay keeps the confirm press that may still be held from acting on
			// the list that opens.
			cursorRelease = 0.3f;



				// Mode 0 marks the challenge list, as set by openMiniGamesPanel; any other mode
				// reopens the track list of the stored cup.
				if (globalVariables.gameModeSelected == 0) {
					panelStart.SetActive (false);
					panel2.SetActive (false);
					panel3.SetActive (false);
					panelMiniGames.SetActive (true);
					minigamesShowUnlocked();
					menuStartActive = false;
					menuSelectCupActive = false;
					menuSelectTrackActive = false;
					menuChallengesActive = true;
					menuCarSelectActive = false;
					camPosNum = 2;
				} else {
					panelStart.SetActive (false);
					panel2.SetActive (false);
					panel3.SetActive (true);
					
					// Title text is "CUP n" on its own line, then the mode name and "Select Race"
					// for modes 9, 1, 2 and 3; other modes get only the cup line.
					string cupText = "CUP " + globalVariables.cupSelected + "\n";
			
					if (globalVariables.gameModeSelected == 9) {
						cupText = cupText + "freeWalk Mode" + "\n" + "Select Race";
					}
					if (globalVariables.gameModeSelected == 1) {
						cupText = cupText + "TimeAttack Mode" + "\n" + "Select Race";
					}
					if (globalVariables.gameModeSelected == 2) {
						cupText = cupText + "Race Mode" + "\n" + "Select Race";
					}
					if (globalVariables.gameModeSelected == 3) {
						cupText = cupText + "Battle Mode" + "\n" + "Select Race";
					}
					//texto titulo arriba

					cupSelectedText.text = cupText;

					camPosNum = 2;
			
					// Track locks, medal icons and time records are rebuilt from the stored cup,
					// since cupSelect did this before the race scene replaced this one.
					checkUnlockedScenes ();
					changeMedalsImages ();
					changeTimeRecords ();
				}
		}

		// Records are always filled in, whichever panel opens.
		putMiniGamesRecords ();

		if(globalVariables.raceCount4Video > 0) {
			globalVariables.raceCount4Video = 0;
		}

		carNameText.text = carNames[globalVariables.carSelected];

		// Start buttons unlock by gold count: button 1 needs at least 1 gold medal, button 3 at
		// least 2, button 5 at least 3 and button 2 at least 7. SelectWhitGamePad repeats these
		// thresholds on confirm.
		int goldMedals = getNumberOfGoldMedals ();

		if (goldMedals > 0) {
			botonesMenuStart[1].gameObject.GetComponent<Button>().interactable = true;
			lockedText[0].SetActive(false);
		} else {
			botonesMenuStart[1].gameObject.GetComponent<Button>().interactable = false;
			lockedText[0].SetActive(true);
		}

		if (goldMedals > 6) {
			botonesMenuStart[2].gameObject.GetComponent<Button>().interactable = true;
			lockedText[1].SetActive(false);
		} else {
			botonesMenuStart[2].gameObject.GetComponent<Button>().interactable = false;
			lockedText[1].SetActive(true);
		}

		if (goldMedals > 1) {
			botonesMenuStart[3].gameObject.GetComponent<Button>().interactable = true;
			lockedText[2].SetActive(false);
		} else {
			botonesMenuStart[3].gameObject.GetComponent<Button>().interactable = false;
			lockedText[2].SetActive(true);
		}


		if (goldMedals > 2) {
			botonesMenuStart[5].gameObject.GetComponent<Button>().interactable = true;
			lockedText[3].SetActive(false);
		} else {
			botonesMenuStart[5].gameObject.GetComponent<Button>().interactable = false;
			lockedText[3].SetActive(true);
		}


	}

	// Update is called once per frame
	void Update () {

		// Counts down the redefine "OK" pause; redefine treats any value above zero as still
		// waiting.
		if (actionTime > 0) {
			actionTime-=Time.deltaTime;
		}

		if (redefiniendo) {
			redefine ();
		}

		// The redefine button is only offered in gamepad mode and never while a redefinition is
		// running.
		if (globalVariables.controlMode == 1 && !redefiniendo) {
			botonRedefine.SetActive(true);
		} else {
			botonRedefine.SetActive(false);
		}

		// Any touch, left click, the bound accelerate button or Submit dismisses the splash, once.
		if (!startTouched) {
			if (Input.touchCount > 0 || Input.GetMouseButtonDown (0) || Input.GetButtonDown ("Gamepad_Button_"+globalVariables.button_A_selected) || Input.GetButtonDown ("Submit")) {
				startTouched = true;
				panelStart.SetActive(true);

				menuStartActive = true;
				menuSelectCupActive = false;
				menuSelectTrackActive = false;
				menuChallengesActive = false;
				menuCarSelectActive = false;
				cursorPosX = 0;
				cursorPosY = 1;
				// The 0.3 s delay keeps the same press from also confirming the first start
				// button.
				cursorRelease = 0.3f;
			}
		}
		
		// A factor of 0.1 per frame closes a tenth of the remaining gap each frame, so the camera
		// eases in and the speed depends on frame rate.
		cam.position = Vector3.Lerp (cam.position, camPositions[camPosNum].position, 0.1f);
		cam.rotation = Quaternion.Lerp (cam.rotation, camPositions[camPosNum].rotation, 0.1f);

		// In car selection the eased position is overwritten: the camera stays 4 units back along
		// its own forward axis from the car and 1.8 units up, keeping the eased rotation.
		if (carSelectionMenu) {
			cam.position = car.transform.position - cam.forward * 4 + Vector3.up * 1.8f;
		}

		// Gamepad navigation is paused while buttons are being redefined, so the presses used for
		// binding do not also move the cursor or confirm.
		if (globalVariables.controlMode == 1 && !redefiniendo) {
			SelectWhitGamePad ();
		}

		// Width is twice the nitro value and height 30; for example nitro 50 gives a bar 100 wide.
		nitroCount.rectTransform.sizeDelta = new Vector2 (globalVariables.nitro*2,30);
	}//fin del update
	


	/// <summary>
	/// Starts the flow at step 0 with no pause; from here Update calls redefine every frame until
	/// step passes 4.
	/// </summary>
	public void openRedefinePanel() {
		step = 0;
		actionTime = 0;
		botonRedefine.SetActive (false);
		panelStart.SetActive (false);
		panelRedefine.SetActive (true);
		redefiniendo = true;
		clickAudio.Play ();
	}

	/// <summary>
	/// Moves past the current control without changing its binding, showing OK for 1.2 s; skipping
	/// past step 4 closes the flow the same way the last binding does.
	/// </summary>
	public void skipNextControl() {
		
		if(redefiniendo) {
			actionTime = 1.2f;
			step++;
			clickAudio.Play ();
			if (step > 4) {
				redefiniendo = false;
				actionTime = 1.2f;
				botonRedefine.SetActive(true);
				panelStart.SetActive(true);
				panelRedefine.SetActive(false);
			}
		}
	}//fin de skipNextControl


	/// <summary>
	/// During the pause it only shows OK; afterwards it prompts for the control at the current step
	/// and stores the first gamepad button pressed, in the order accelerate, brake/reverse,
	/// nitro/item, pause, camera switch.
	/// </summary>
	void redefine() {

		if (actionTime > 0) {
			instrunccionesText.text = "OK";
		} else {
			// Steps are tested from 4 down to 0, so a step raised inside one block is not prompted
			// again in the same frame; in rising order, one press would still read as down and
			// bind two controls at once.
			if (step == 4) {
				instrunccionesText.text = "press Camera Switch (button)";
				int b = detectButton();
				if (b > -1) {
					clickAudio.Play ();
					globalVariables.button_Camera_selected = b;
					actionTime = 1.2f;
					step++;
					// Binding the camera button ends the flow and restores the start panel and
					// redefine button.
					redefiniendo = false;
					actionTime = 1.2f;
					botonRedefine.SetActive(true);
					panelStart.SetActive(true);
					panelRedefine.SetActive(false);
				}		
			}//fin de paso 4
			
			if (step == 3) {
				instrunccionesText.text = "press Pause (button)";
				int b = detectButton();
				if (b > -1) {
					clickAudio.Play ();
					globalVariables.button_Pause_selected = b;
					actionTime = 1.2f;
					step++;
				}		
			}//fin de paso 3
			
			if (step == 2) {
				instrunccionesText.text = "press use Nitro/Item (button)";
				int b = detectButton();
				if (b > -1) {
					clickAudio.Play ();
					globalVariables.button_C_selected = b;
					actionTime = 1.2f;
					step++;
				}		
			}//fin de paso 2
			
			if (step == 1) {
				instrunccionesText.text = "press Brake/Reverse (button)";
				int b = detectButton();
				if (b > -1) {
					clickAudio.Play ();
					globalVariables.button_B_selected = b;
					actionTime = 1.2f;
					step++;
				}		
			}//fin de paso 1
			
			if (step == 0) {
				instrunccionesText.text = "press Acelerate (button)";
				int b = detectButton();
				if (b > -1) {
					clickAudio.Play ();
					globalVariables.button_A_selected = b;
					actionTime = 1.2f;
					step++;
				}		
			}//fin de paso 0

		}//fin de else actionTime

	}//fin de redefine

	/// <summary>
	/// Polls Gamepad_Button_0 to Gamepad_Button_15, which must be defined as Input Manager buttons;
	/// returns -1 when none went down this frame, and the highest index when several did.
	/// </summary>
	int detectButton() {
		int b = -1;
		for (int i = 0; i < 16; i++) {
			if (Input.GetButtonDown("Gamepad_Button_"+i)) {
				b = i;
			}
		}
		return b;
	}//fin de detectButton



	public void changeControlMode() {
		clickAudio.Play ();
		globalVariables.controlMode++;
		// Cycles 0, 1, 2, then back to 0.
		if (globalVariables.controlMode > 2) {
			globalVariables.controlMode = 0;
		}
		if (globalVariables.controlMode == 0) {
			textControlModeSelected.text = "TOUCH MODE";
		}
		if (globalVariables.controlMode == 1) {
			textControlModeSelected.text = "GAMEPAD MODE";
		}
		if (globalVariables.controlMode == 2) {
			textControlModeSelected.text = "Gyroscope";
		}
	}//fin de changeControlMode



	/// <summary>
	/// Loads the named scene at once, replacing this menu.
	/// </summary>
	public void CargarEscena(string escena){
		clickAudio.Play ();
		loadSceneName = escena;
		SceneManager.LoadScene(loadSceneName);
	}//fin de CargarEscena


	/// <summary>
	/// Stores the mode and opens the cup list; the start menu passes 2 for race, 1 for time attack,
	/// 3 for battle and 9 for free walk.
	/// </summary>
	public void gameModeSelect(int num) {

		clickAudio.Play ();
		globalVariables.gameModeSelected = num;
		panelStart.SetActive (false);
		panel2.SetActive (true);
		panel3.SetActive (false);

		menuStartActive = false;
		menuSelectCupActive = true;
		menuSelectTrackActive = false;
		menuChallengesActive = false;
		menuCarSelectActive = false;
		cursorPosX = 0;
		cursorPosY = 0;

		// Must follow the assignment above, since the cup locks are read for
		// globalVariables.gameModeSelected.
		checkUnlockedCups ();

		if (num == 9) {
			modeSelectedText.text = "freeWalk Mode"+"\n"+"Select Cup";
		} 
		if (num == 1) {
			modeSelectedText.text = "TimeAttack Mode"+"\n"+"Select Cup";
		}
		if (num == 2) {
			modeSelectedText.text = "Race Mode"+"\n"+"Select Cup";
		}
		if (num == 3) {
			modeSelectedText.text = "Battle Mode"+"\n"+"Select Cup";
		}

		// Anchor 1 is the cup list view.
		camPosNum = 1;

	}
	
	public void exitToStartMenu() {
		
		clickAudio.Play ();
		// Clearing this lets Update ease the camera to anchor 0 instead of holding it on the car.
		carSelectionMenu = false;

		panelStart.SetActive(true);
		panel2.SetActive (false);
		panel3.SetActive (false);
		panelCarSelection.SetActive (false);
		menuStartActive = true;
		menuSelectCupActive = false;
		menuSelectTrackActive = false;
		menuChallengesActive = false;
		menuCarSelectActive = false;
		cursorPosX = 0;
		cursorPosY = 0;
		camPosNum = 0;



		// Unlocked cars are indices 0 to 2 + gold + videosForCars, capped at the last child; for
		// example 3 gold medals and 1 video give indices 0 to 6. A selection beyond that is
		// replaced by changeCarToLastAvaliable.
		int numOfCars = 2 + getNumberOfGoldMedals();
		numOfCars += globalVariables.videosForCars;

		if (numOfCars > carroceriasSelect.childCount-1) {
			numOfCars = carroceriasSelect.childCount-1;
		}
		if (globalVariables.carSelected > numOfCars) {
			changeCarToLastAvaliable();
		}

	}//fin de exitToStartMenu




	/// <summary>
	/// Sets cup buttons 1 to 7 by the previous cup's last track; button 0, the first cup, is not
	/// changed here.
	/// </summary>
	void checkUnlockedCups() {
	
		// Modes 1 to 3 give g 0 to 2 and read medals; mode 9 gives g 8 and reads questCompleted
		// instead.
		int g = globalVariables.gameModeSelected-1;

		//carreras mini juegos
		if (g < 3) {
			// Cup button i opens when track index 3 of cup i - 1 has any medal; for example button
			// 3 reads medals[g, 2, 3].
			for (int i = 1; i < 8; i++) {
				if (globalVariables.medals[g, i - 1, 3] > 0) {
					botonesMenuSelectCup[i].GetComponent<Button>().interactable = true;
				} else {
					botonesMenuSelectCup[i].GetComponent<Button>().interactable = false;
				}
			}

		} else {
			// questCompleted holds four entries per cup, so button i reads entry (i - 1) * 4 + 3,
			// e.g. button 3 reads entry 11.
			for (int i = 1; i < 8; i++) {
				if (globalVariables.questCompleted[(i - 1) * 4 + 3] > 0) {
					botonesMenuSelectCup[i].GetComponent<Button>().interactable = true;
				} else {
					botonesMenuSelectCup[i].GetComponent<Button>().interactable = false;
				}
			}
		}


	}//fin de checkUnlockedCups

	/// <summary>
	/// Each track opens when the track before it has a result: track 1 of a cup needs the previous
	/// cup's fourth track, or is always open in cup 1, and tracks 2 to 4 need the track before them
	/// in the same cup.
	/// </summary>
	void checkUnlockedScenes() {

		// g and c are zero-based mode and cup indices into medals.
		int g = globalVariables.gameModeSelected-1;
		int c = globalVariables.cupSelected - 1;

		//carreras mini juegos
		if (g < 3) {
		
		// Button 0 is the cup's first track; for cup 1 (c 0) it has no previous cup to check.
		if (c > 0) {
		if (globalVariables.medals [g, c - 1, 3] > 0) {
			botonesMenuSelectRace [0].GetComponent<Button>().interactable = true;
		} else {
			botonesMenuSelectRace [0].GetComponent<Button>().interactable = false;
		}
		} else {
						botonesMenuSelectRace [0].GetComponent<Button>().interactable = true;
				}

		// Buttons 1 to 3 open when tracks 0 to 2 of this cup have a medal.
		if (globalVariables.medals [g, c, 0] > 0) {
			botonesMenuSelectRace [1].GetComponent<Button>().interactable = true;
		} else {
			botonesMenuSelectRace [1].GetComponent<Button>().interactable = false;
		}
		
		if (globalVariables.medals [g, c, 1] > 0) {
			botonesMenuSelectRace [2].GetComponent<Button>().interactable = true;
		} else {
			botonesMenuSelectRace [2].GetComponent<Button>().interactable = false;
		}

		if (globalVariables.medals [g, c, 2] > 0) {
			botonesMenuSelectRace [3].GetComponent<Button>().interactable = true;
		} else {
			botonesMenuSelectRace [3].GetComponent<Button>().interactable = false;
		}

		} else {

			// Same chain as above using questCompleted at four entries per cup, e.g. cup 3 (c 2)
			// reads entries 7, 8, 9 and 10.
			if (c > 0) {
				if (globalVariables.questCompleted [(c - 1) * 4 + 3] > 0) {
					botonesMenuSelectRace [0].GetComponent<Button>().interactable = true;
				} else {
					botonesMenuSelectRace [0].GetComponent<Button>().interactable = false;
				}
			} else {
				botonesMenuSelectRace [0].GetComponent<Button>().interactable = true;
			}
			
			if (globalVariables.questCompleted [c * 4] > 0) {
				botonesMenuSelectRace [1].GetComponent<Button>().interactable = true;
			} else {
				botonesMenuSelectRace [1].GetComponent<Button>().interactable = false;
			}
			
			if (globalVariables.questCompleted [c * 4 + 1] > 0) {
				botonesMenuSelectRace [2].GetComponent<Button>().interactable = true;
			} else {
				botonesMenuSelectRace [2].GetComponent<Button>().interactable = false;
			}
			
			if (globalVariables.questCompleted [c * 4 + 2] > 0) {
				botonesMenuSelectRace [3].GetComponent<Button>().interactable = true;
			} else {
				botonesMenuSelectRace [3].GetComponent<Button>().interactable = false;
			}
		}//fin del if mini juegos


	}//fin de checkUnlockedScenes
	
	
	
	public void cupSelect(int num) {
		clickAudio.Play ();
		// Stored before the refreshes below, which all read globalVariables.cupSelected.
		globalVariables.cupSelected = num;
		panelStart.SetActive (false);
		panel2.SetActive (false);
		panel3.SetActive (true);
		
		menuStartActive = false;
		menuSelectCupActive = false;
		menuSelectTrackActive = true;
		menuChallengesActive = false;
		menuCarSelectActive = false;
		cursorPosX = 0;
		cursorPosY = 0;
		
		checkUnlockedScenes ();
		string cupText = "CUP " + num + "\n";
		
		if (globalVariables.gameModeSelected == 9) {
			cupText = cupText + "freeWalk Mode" + "\n" + "Select Race";
		}
		if (globalVariables.gameModeSelected == 1) {
			cupText = cupText + "TimeAttack Mode" + "\n" + "Select Race";
		}
		if (globalVariables.gameModeSelected == 2) {
			cupText = cupText + "Race Mode" + "\n" + "Select Race";
		}
		if (globalVariables.gameModeSelected == 3) {
			cupText = cupText + "Battle Mode" + "\n" + "Select Race";
		}
		//texto titulo arriba
		
		cupSelectedText.text = cupText;
		
		// Anchor 2 is the track list view.
		camPosNum = 2;
		
		changeMedalsImages ();
		changeTimeRecords ();
		// Only in race mode can the sixth track-list button appear.
		checkMedalsForButtonChampionship ();
		
	}
	
	public void exitToCupMenu() {
		
		clickAudio.Play ();
		panelStart.SetActive(false);
		panel2.SetActive (true);
		panel3.SetActive (false);
		menuStartActive = false;
		menuSelectCupActive = true;
		menuSelectTrackActive = false;
		menuChallengesActive = false;
		menuCarSelectActive = false;
		cursorPosX = 0;
		cursorPosY = 0;
		// Reopens the cup list for the mode still stored, refreshing its locks.
		checkUnlockedCups ();
		camPosNum = 1;
	}//fin de exitToCupMenu
	
	public void raceSelect(int num) {
		
		clickAudio.Play ();
		globalVariables.trackSelected = num;
		// Scene names are "0" + cup + "_0" + track; for example cup 3 track 2 loads "03_02".
		loadSceneName = "0" + globalVariables.cupSelected;
		loadSceneName = loadSceneName + "_0" + num;    
		SceneManager.LoadScene(loadSceneName);
	}//fin de raceSelect
	
	
	
	
	
	/// <summary>
	/// Shows the four track results of the selected cup and sets the four track buttons' sprites.
	/// </summary>
	void changeMedalsImages() {
		
		// Modes below 9 read medals[mode - 1, cup - 1, track], a value from 0 to 3.
		if(globalVariables.gameModeSelected < 9) {
			int m1 = globalVariables.medals[globalVariables.gameModeSelected-1, globalVariables.cupSelected -1, 0];
			int m2 = globalVariables.medals[globalVariables.gameModeSelected-1, globalVariables.cupSelected -1, 1];
			int m3 = globalVariables.medals[globalVariables.gameModeSelected-1, globalVariables.cupSelected -1, 2];
			int m4 = globalVariables.medals[globalVariables.gameModeSelected-1, globalVariables.cupSelected -1, 3];
		
		
			// A nonzero medal value v shows medalTextures[v - 1]; 3 is gold, as
			// getNumberOfGoldMedals counts it, and 0 hides the icon.
			if (m1 > 0) {
				medalImage1.texture = medalTextures[m1-1];
				medalImage1.enabled = true;
			} else {

				medalImage1.enabled = false;
			}

			if (m2 > 0) {
				medalImage2.texture = medalTextures[m2-1];
				medalImage2.enabled = true;
			} else {
				
				medalImage2.enabled = false;
			}

			if (m3 > 0) {
				medalImage3.texture = medalTextures[m3-1];
				medalImage3.enabled = true;
			} else {
				
				medalImage3.enabled = false;
			}

			if (m4 > 0) {
				medalImage4.texture = medalTextures[m4-1];
				medalImage4.enabled = true;
			} else {
				
				medalImage4.enabled = false;
			}
		} else {


			// Free walk stores a completion flag per track, four per cup; cup 2 reads entries 4 to
			// 7.
			int p = (globalVariables.cupSelected-1) * 4;

					int m1 = globalVariables.questCompleted[p];
					int m2 = globalVariables.questCompleted[p+1];
					int m3 = globalVariables.questCompleted[p+2];
					int m4 = globalVariables.questCompleted[p+3];
		
			
			// Any completed track shows medalTextures[2], the same texture as a medal value of 3.
			if (m1 > 0) {
				medalImage1.texture = medalTextures[2];
				medalImage1.enabled = true;
			} else {
				
				medalImage1.enabled = false;
			}
			
			if (m2 > 0) {
				medalImage2.texture = medalTextures[2];
				medalImage2.enabled = true;
			} else {
				
				medalImage2.enabled = false;
			}
			
			if (m3 > 0) {
				medalImage3.texture = medalTextures[2];
				medalImage3.enabled = true;
			} else {
				
				medalImage3.enabled = false;
			}
			
			if (m4 > 0) {
				medalImage4.texture = medalTextures[2];
				medalImage4.enabled = true;
			} else {
				
				medalImage4.enabled = false;
			}
		}
		// Track button j of cup c shows trackSprites[(c - 1) * 4 + j]; cup 2 uses sprites 4 to 7.
		for (int j = 0; j < 4; j++) {
			int n = (globalVariables.cupSelected - 1) * 4 + j;
			botonesMenuSelectRace[j].sprite = trackSprites[n];
		}
	}//fin de changeMedalsImages

	void changeCarToLastAvaliable() {
		// Same count as the unlock limit elsewhere, 2 + gold + videosForCars, used directly as the
		// new selection.
		int numOfCars = 2 + getNumberOfGoldMedals() + globalVariables.videosForCars;
		globalVariables.carSelected = numOfCars;
		for (int i = 0; i < carroceriasSelect.childCount; i++) {
			carroceriasSelect.GetChild(i).gameObject.SetActive(false);
		}
		carroceriasSelect.GetChild(globalVariables.carSelected).gameObject.SetActive(true);
		
		//NO RODAR CILINDRICO
		if (globalVariables.carSelected == 5 || globalVariables.carSelected == 6 || globalVariables.carSelected == 16 || globalVariables.carSelected == 18 || globalVariables.carSelected == 19 || globalVariables.carSelected == 20) {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (false);	
		} else {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (true);	
		}
	}//fin de changeCarToLastAvaliable

	/// <summary>
	/// Redraws the car panel for the current carSelected without changing it: body, wheels, lock
	/// state, video button and name.
	/// </summary>
	public void reFreshCars () {
		for (int i = 0; i < carroceriasSelect.childCount; i++) {
			carroceriasSelect.GetChild(i).gameObject.SetActive(false);
		}
		carroceriasSelect.GetChild(globalVariables.carSelected).gameObject.SetActive(true);
		
		//NO RODAR CILINDRICO
		if (globalVariables.carSelected == 5 || globalVariables.carSelected == 6 || globalVariables.carSelected == 16 || globalVariables.carSelected == 18 || globalVariables.carSelected == 19 || globalVariables.carSelected == 20) {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (false);	
		} else {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (true);	
		}
		
		// n is the highest unlocked car index, as in exitToStartMenu.
		int n = 2 + getNumberOfGoldMedals();
		n += globalVariables.videosForCars;
		
		if (n > carroceriasSelect.childCount-1) {
			n = carroceriasSelect.childCount-1;
		}
		
		// A car past n shows the lock image in place of the select control.
		if (globalVariables.carSelected > n) {
			lockImage.SetActive(true);
			selectThisCar.SetActive(false);
		} else {
			lockImage.SetActive(false);
			selectThisCar.SetActive(true);
		}	
		
		// Only the first locked car offers the video button; with n 4 it appears on car 5 alone.
		if (globalVariables.carSelected == n + 1) {
			buttonVideo4Car.SetActive(true);
		} else {
			buttonVideo4Car.SetActive(false);
		}
		
		carNameText.text = carNames[globalVariables.carSelected];
	}//fin de reFreshCars







	/// <summary>
	/// Browses to the next body even if it is locked; the checks below decide whether it can be
	/// picked.
	/// </summary>
	public void nextCar() {
		clickAudio.Play ();
		globalVariables.carSelected++;

		// Past carsAvaliables the selection wraps to car 0, so carsAvaliables must not exceed the
		// last child index.
		if (globalVariables.carSelected > globalVariables.carsAvaliables) {
			globalVariables.carSelected = 0;
		}
		
		for (int i = 0; i < carroceriasSelect.childCount; i++) {
			carroceriasSelect.GetChild(i).gameObject.SetActive(false);
		}
		carroceriasSelect.GetChild (globalVariables.carSelected).gameObject.SetActive (true);

			//NO RODAR CILINDRICO
		if (globalVariables.carSelected == 5 || globalVariables.carSelected == 6 || globalVariables.carSelected == 16 || globalVariables.carSelected == 18 || globalVariables.carSelected == 19 || globalVariables.carSelected == 20) {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (false);	
		} else {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (true);	
		}

		// Same lock and video-button rules as reFreshCars.
		int n = 2 + getNumberOfGoldMedals();
		n += globalVariables.videosForCars;

		if (n > carroceriasSelect.childCount-1) {
			n = carroceriasSelect.childCount-1;
		}

		if (globalVariables.carSelected > n) {
			lockImage.SetActive(true);
			selectThisCar.SetActive(false);
		} else {
			lockImage.SetActive(false);
			selectThisCar.SetActive(true);
		}	

		if (globalVariables.carSelected == n + 1) {
			buttonVideo4Car.SetActive(true);
		} else {
			buttonVideo4Car.SetActive(false);
		}
		
		carNameText.text = carNames[globalVariables.carSelected];
	}//fin de nextCar

	public void previousCar() {
		clickAudio.Play ();
		globalVariables.carSelected--;

		// Below 0 the selection wraps to carsAvaliables, the mirror of nextCar.
		if (globalVariables.carSelected < 0) {
			globalVariables.carSelected = globalVariables.carsAvaliables;
				}
		
		for (int i = 0; i < carroceriasSelect.childCount; i++) {
			carroceriasSelect.GetChild(i).gameObject.SetActive(false);
		}
		carroceriasSelect.GetChild (globalVariables.carSelected).gameObject.SetActive (true);

			//NO RODAR CILINDRICO
		if (globalVariables.carSelected == 5 || globalVariables.carSelected == 6 || globalVariables.carSelected == 16 || globalVariables.carSelected == 18 || globalVariables.carSelected == 19 || globalVariables.carSelected == 20) {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (false);	
		} else {
			GameObject.Find ("wheel FR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel FL").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BR").transform.GetChild (0).gameObject.SetActive (true);
			GameObject.Find ("wheel BL").transform.GetChild (0).gameObject.SetActive (true);	
		}

		
		int n = 2 + getNumberOfGoldMedals();
		n += globalVariables.videosForCars;
		
		if (n > carroceriasSelect.childCount-1) {
			n = carroceriasSelect.childCount-1;
		}
		
		if (globalVariables.carSelected > n) {
			lockImage.SetActive(true);
			selectThisCar.SetActive(false);
		} else {
			lockImage.SetActive(false);
			selectThisCar.SetActive(true);
		}	
		
		if (globalVariables.carSelected == n + 1) {
			buttonVideo4Car.SetActive(true);
		} else {
			buttonVideo4Car.SetActive(false);
		}
		
		carNameText.text = carNames[globalVariables.carSelected];
	}//fin de previousCar

	public void openCarSelectionPanel() {
		clickAudio.Play ();
		// Update keeps the camera behind the car while this is true.
		carSelectionMenu = true;

		panelStart.SetActive(false);
		panel2.SetActive (false);
		panel3.SetActive (false);
		panelCarSelection.SetActive (true);

		menuStartActive = false;
		menuSelectCupActive = false;
		menuSelectTrackActive = false;
		menuChallengesActive = false;
		menuCarSelectActive = true;
		cursorPosX = 0;
		cursorPosY = 0;
		
		// The lock and video controls start in the unlocked state until the first browse
		// recomputes them.
		lockImage.SetActive(false);
		selectThisCar.SetActive(true);
		buttonVideo4Car.SetActive (false);
	}//fin de openCarSelectionPanel

	public void openMiniGamesPanel() {
		clickAudio.Play ();

		panelMiniGames.SetActive(true);
		panelStart.SetActive (false);
		
		menuStartActive = false;
		menuSelectCupActive = false;
		menuSelectTrackActive = false;
		menuChallengesActive = true;
		menuCarSelectActive = false;
		cursorPosX = 0;
		cursorPosY = 0;



		camPosNum = 2;



		// Mode 0 marks the challenge list, so Start reopens it after a challenge scene.
		globalVariables.gameModeSelected = 0;

		minigamesShowUnlocked ();

	}//fin de openMiniGamesPanel


	/// <summary>
	/// Enables the first gold + 1 + videosForChallenges of the 16 challenge buttons; for example 2
	/// gold medals and 1 video enable buttons 0 to 3.
	/// </summary>
	public void minigamesShowUnlocked() {

		for (int i = 0; i < 16; i++) {
			if (i < (getNumberOfGoldMedals () + 1 + globalVariables.videosForChallenges)) {
				botonesMenuChallenges [i].gameObject.GetComponent<Button> ().interactable = true;
			} else {
				botonesMenuChallenges [i].gameObject.GetComponent<Button> ().interactable = false;
			}
		}
	}//fin de minigamesShowUnlocked

	public void closeMiniGamesPanel() {
		clickAudio.Play ();



		panelMiniGames.SetActive(false);
		panelStart.SetActive (true);

		menuStartActive = true;
		menuSelectCupActive = false;
		menuSelectTrackActive = false;
		menuChallengesActive = false;
		menuCarSelectActive = false;
		cursorPosX = 0;
		cursorPosY = 0;

		// Anchor 0 is the start menu view.
		camPosNum = 0;
	}//fin de closeMiniGamesPanel





	/// <summary>
	/// Application.Quit has no effect inside the Unity editor.
	/// </summary>
	public void exitGame() {

		Application.Quit ();

	}//fin de exitGame

	public void openOptionsPanel() {

		clickAudio.Play ();
		// Clearing menuStartActive takes the gamepad cursor off the start buttons while options
		// are shown.
		menuStartActive = false;
		panelStart.SetActive (false);
		panelOptions.SetActive (true);

	}//menu Options

	public void closeOptionsPanel() {
		
		
		clickAudio.Play ();
		// Restores the start menu flag cleared by openOptionsPanel.
		menuStartActive = true;
		panelStart.SetActive (true);
		panelOptions.SetActive (false);
	}//menu Options close
	
	
	/// <summary>
	/// Flips the shared music flag and relabels it; playback is not changed here.
	/// </summary>
	public void shitchMusicOnOff() {
		
		clickAudio.Play ();
		globalVariables.musicActive = !globalVariables.musicActive;
		
		if (globalVariables.musicActive) {
			musicOnOffText.text = "music on";
		} else {
			musicOnOffText.text = "music off";
		}
	}//change Music On/Off
	
	public void shitchShadowsOnOff() {
		
		clickAudio.Play ();
		
		globalVariables.shadowsActive = !globalVariables.shadowsActive;
		
		if (globalVariables.shadowsActive) {
			shadowsOnOffText.text = "shadows on";
			// Applied at once to QualitySettings, and Start applies it again on each menu load.
			QualitySettings.shadows = ShadowQuality.HardOnly;
		} else {
			shadowsOnOffText.text = "shadows off";
			QualitySettings.shadows = ShadowQuality.Disable;
		}
		
	}//Shadows On/Off

	public void openCreditsPanel() {
		clickAudio.Play ();
		
		panelCredits.SetActive(true);
		panelOptions.SetActive (false);
	}//openCredits
	
	
	/// <summary>
	/// Returns to options, the panel that opened credits.
	/// </summary>
	public void exitCredits() {
		
		panelCredits.SetActive(false);
		panelOptions.SetActive (true);
	}//fin de exitCredits




	

	/// <summary>
	/// Each frame, the stick first moves the cursor at most one cell per 0.3 s; then the block for
	/// the active menu clamps or wraps the cursor into that menu's layout, paints the selected
	/// button green and the others white, and on confirm calls the matching public method.
	/// </summary>
	void SelectWhitGamePad() {




		if (cursorRelease > 0) {
			cursorRelease-= Time.deltaTime;
		} else {

			// Horizontal and Vertical beyond 0.1 count as a push; a held stick repeats every 0.3
			// s.
			if (Input.GetAxis ("Horizontal") > 0.1f) {
				cursorPosX++;
				cursorRelease = 0.3f;
				
			}
			
			if (Input.GetAxis ("Horizontal") < -0.1f) {
				cursorPosX--;
				cursorRelease = 0.3f;
			}

			// In the start, challenge and cup menus up raises cursorPosY; in the track and car
			// menus up lowers it.
			if (menuStartActive || menuChallengesActive || menuSelectCupActive) {
			
			if (Input.GetAxis ("Vertical") > 0.1f) {
				cursorPosY++;
				cursorRelease = 0.3f;
			}
			
			if (Input.GetAxis ("Vertical") < -0.1f) {
				cursorPosY--;
				cursorRelease = 0.3f;
			}
		
			} else {

				if (Input.GetAxis ("Vertical") > 0.1f) {
					cursorPosY--;
					cursorRelease = 0.3f;
				}
				
				if (Input.GetAxis ("Vertical") < -0.1f) {
					cursorPosY++;
					cursorRelease = 0.3f;
				}
			}
		}


		//check en menues
		if (menuChallengesActive) {//menu mini juegos
			// Challenges form 4 columns by 4 rows, with row -1 as the back button.
			if (cursorPosY > 3) {
				cursorPosY = 3;
			}
			
			if (cursorPosY < -1) {
				cursorPosY = -1;
			}
			
			if (cursorPosX > 3) {
				cursorPosX = 3;
			}
			
			if (cursorPosX < 0) {
				cursorPosX = 0;
			}
			
			// Cell number is row * 4 + column; for example row 2 column 1 is challenge 9.
			int p = cursorPosY * 4 + cursorPosX;



			// Row -1 always selects the back button at index 16 and forces column 0.
			if (cursorPosY < 0) {
				p = 16;
				cursorPosX = 0;
				for (int i = 0; i < 16; i++) {
					botonesMenuChallenges[i].color = new Color(1,1,1,1);
				}
				botonesMenuChallenges[16].color = new Color(0,1,0,1);
			} else {
			
			for (int i = 0; i < 17; i++) {
				if (i == p) {
					botonesMenuChallenges[i].color = new Color(0,1,0,1);
				} else {
					botonesMenuChallenges[i].color = new Color(1,1,1,1);
				}
			}
			}
			
			// Confirm is ignored while the move delay is still running.
			if (cursorRelease < 0) {
				if (Input.GetButtonDown ("Gamepad_Button_" + globalVariables.button_A_selected) || Input.GetButtonDown ("Submit")) {
					
					// The first gold+1+videosForChallenges challenges start, as minigamesShowUnlocked
					// opens them for touch.
					if (p < (getNumberOfGoldMedals () + 1 + globalVariables.videosForChallenges)) {

						// Cells 0 to 12 each load one challenge scene; other cells load nothing
						// here.
						switch (p) {
						case 0:
							SceneManager.LoadScene("infiniteRoad");
							break;
							
						case 1:
							SceneManager.LoadScene ("shepherd");
							break;
							
						case 2:
							SceneManager.LoadScene("bowlingTime");
							break;
							
						case 3:
							SceneManager.LoadScene("rally");
							break;
							
						case 4:
							SceneManager.LoadScene("footballTime");
							break;
							
						case 5:
							SceneManager.LoadScene("jumpingFever");
							break;
							
						case 6:
							SceneManager.LoadScene("terrain");
							break;
							
						case 7:
							SceneManager.LoadScene("pacman");
							break;
							
						case 8:
							SceneManager.LoadScene("infiniteRoadPlain");
							break;
							
						case 9:
							SceneManager.LoadScene("crossyRoad");
							break;
							
						case 10:
							SceneManager.LoadScene("rainbow");
							break;
							
						case 11:
							SceneManager.LoadScene("tron");
							break;
							
						case 12:
							SceneManager.LoadScene("terrain02");
							break;
						default:
							break;
						}
					}
					
						// The back row closes the list even when the unlock test above fails.
						if(cursorPosY < 0) {
						closeMiniGamesPanel();
					}
					cursorRelease = 0.3f;
				}
			}
			
			
		}//fin de menu mini juegos
		
		
		
		
		// Columns 0 and 1 are previous and next car and wrap into each other; row -1 is the exit
		// button (q 2) and row 1 a second exit control (q 3).
		if (menuCarSelectActive) {//menu car select
			if (cursorPosX > 1) {
				cursorPosX = 0;
			}
			
			if (cursorPosX < 0) {
				cursorPosX = 1;
			}

			// Rows wrap back to 0 from either side.
			if (cursorPosY < -1) {
				cursorPosY = 0;
			}
			
			if (cursorPosY > 1) {
				cursorPosY = 0;
			}
			
			int n = 2 + getNumberOfGoldMedals();
			n += globalVariables.videosForCars;
			
			if (n > carroceriasSelect.childCount-1) {
				n = carroceriasSelect.childCount-1;
			}
			
			// While a locked car is shown, row -1 is pushed back to 0, so only row 1 leads out.
			if (globalVariables.carSelected > n) {
				if (cursorPosY < 0) {
					cursorPosY = 0;
				}
			}

			// Row 1 has a single control, so the column is forced to 0.
			if (cursorPosY == 1) {
				cursorPosX = 0;
			}

			int q = cursorPosX;

			// Index 3 is painted here because the loop below only covers indices 0 to 2.
			if (cursorPosY == 1) {
				q = 3;
				botonesMenuCarSelect[3].color = new Color(0,1,0,1);
			} else {
				botonesMenuCarSelect[3].color = new Color(1,1,1,1);
			}

			if (cursorPosY == -1) {
				q = 2;
			}

			for (int i = 0; i < 3; i++) {
				if (i == q) {
					botonesMenuCarSelect[i].color = new Color(0,1,0,1);
				} else {
					botonesMenuCarSelect[i].color = new Color(1,1,1,1);
				}
			}

			if (cursorRelease < 0) {
				if (Input.GetButtonDown ("Gamepad_Button_" + globalVariables.button_A_selected) || Input.GetButtonDown ("Submit")) {
					// Both exits go through exitToStartMenu, which moves a locked choice back to
					// the last unlocked car.
					switch (q) {
					case 0:
						previousCar();
						break;
					case 1:
						nextCar();
						break;
					case 2:
						exitToStartMenu();
						break;
					case 3:
						exitToStartMenu();
						break;
					default:
						break;
					}
					cursorRelease = 0.3f;
				}
			}


		}//fin de menu car select
		
		
		// Row 0 holds the four tracks (s 0 to 3) and row 1 the back button (s 4).
		if (menuSelectTrackActive) {//menu select track
			
			if (cursorPosY < 1) {
				cursorPosY = 0;
				if (cursorPosX > 3) {
					cursorPosX = 3;
				}
				
				if (cursorPosX < 0) {
					cursorPosX = 0;
				}
				
			}
			if (cursorPosY > 0) {
				cursorPosY = 1;
				cursorPosX = 0;
				
			}
			
			int s = cursorPosY * 4 + cursorPosX;
			
			// Only indices 0 to 4 are highlighted; the championship button at index 5 is never
			// under the cursor.
			for (int i = 0; i < 5; i++) {
				if (i == s) {
					botonesMenuSelectRace[i].color = new Color(0,1,0,1);
				} else {
					botonesMenuSelectRace[i].color = new Color(1,1,1,1);
				}
			}
			if (cursorRelease < 0) {
				if (Input.GetButtonDown ("Gamepad_Button_" + globalVariables.button_A_selected) || Input.GetButtonDown ("Submit")) {
					// Confirm only acts on an interactable button, so tracks locked by
					// checkUnlockedScenes cannot be started from the pad.
					if (botonesMenuSelectRace [s].gameObject.GetComponent<Button>().interactable) {
						// Cell s starts track s + 1.
						switch (s) {
						case 0:
							raceSelect(1);
							break;
						case 1:
							raceSelect(2);
							break;
						case 2:
							raceSelect(3);
							break;
						case 3:
							raceSelect(4);
							break;
						case 4:
							exitToCupMenu();
							break;
						default:
							break;
						}
						cursorRelease = 0.3f;
					}
				}
			}
			
			
		}//fin de menu select track
		
		
		
		// Rows 0 and 1 hold cups 1 to 8 and row 2 the back button at index 8; rows wrap from 2 to
		// 0 and from 0 to 2.
		if (menuSelectCupActive) {//menu select cup
			if (cursorPosY < 2) {
				
				if (cursorPosX > 3) {
					cursorPosX = 3;
				}
				
				if (cursorPosX < 0) {
					cursorPosX = 0;
				}
				
			}
			
			if (cursorPosY > 2) {
				cursorPosY = 0;
				
			}
			
			if (cursorPosY < 0) {
				cursorPosY = 2;
			}
			
			if (cursorPosY == 2) {
				cursorPosX = 0;
			}
			
			// m = row * 4 + column; for example row 1 column 2 is m 6, which selects cup 7.
			int m = cursorPosY * 4 + cursorPosX;
			
			for (int i = 0; i < 9; i++) {
				if (i == m) {
					botonesMenuSelectCup[i].color = new Color(0,1,0,1);
				} else {
					botonesMenuSelectCup[i].color = new Color(1,1,1,1);
				}
			}
			// A locked cup ignores confirm, as a locked track does.
			if (cursorRelease < 0 && botonesMenuSelectCup [m].gameObject.GetComponent<Button>().interactable) {
				if (Input.GetButtonDown ("Gamepad_Button_" + globalVariables.button_A_selected) || Input.GetButtonDown ("Submit")) {
					// Cell m selects cup m + 1 and cell 8 returns to the start menu.
					switch (m) {
					case 0:
						cupSelect(1);
						break;
					case 1:
						cupSelect(2);
						break;
					case 2:
						cupSelect(3);
						break;
					case 3:
						cupSelect(4);
						break;
					case 4:
						cupSelect(5);
						break;
					case 5:
						cupSelect(6);
						break;
					case 6:
						cupSelect(7);
						break;
					case 7:
						cupSelect(8);
						break;
					case 8:
						exitToStartMenu();
						break;
					default:
						break;
					}
					cursorRelease = 0.3f;
				}
			}
			
			
		}//fin de menu select cup
		
		
		
		
		// Start buttons are laid out in two columns of four; rows clamp at 0 and 3 and columns
		// wrap.
		if (menuStartActive) {//menu start
			if (cursorPosY > 3) {
				cursorPosY = 3;
			}
			
			if (cursorPosY < 0) {
				cursorPosY = 0;
			}
			
			
			if (cursorPosX > 1) {
				cursorPosX = 0;
			}
			
			if (cursorPosX < 0) {
				cursorPosX = 1;
			}
			
			// Numbering runs down each column, k = column * 4 + row; column 1 row 1 is k 5.
			int k = cursorPosX * 4 + cursorPosY;
			
			for (int i = 0; i < 8; i++) {
				if (i == k) {
					botonesMenuStart[i].color = new Color(0,1,0,1);
				} else {
					botonesMenuStart[i].color = new Color(1,1,1,1);
				}
			}
			if (cursorRelease < 0) {
				if (Input.GetButtonDown ("Gamepad_Button_" + globalVariables.button_A_selected) || Input.GetButtonDown ("Submit")) {
					// Gated modes are rechecked with the same gold thresholds as Start, since this
					// path calls the methods directly and does not look at Button.interactable; k
					// 6 does nothing and k 7 quits.
					switch (k) {
					case 0:
						gameModeSelect(2);
						break;
					case 1:
						if (getNumberOfGoldMedals() > 0) {
							gameModeSelect(1);
						}
						break;
					case 2:
						if (getNumberOfGoldMedals() > 6) {
							gameModeSelect(3);
						}
						break;
					case 3:
						if (getNumberOfGoldMedals() > 1) {
							openMiniGamesPanel();
						}
						break;
					case 4:
						openCarSelectionPanel();
						break;
					case 5:
						if (getNumberOfGoldMedals() > 2) {
							gameModeSelect(9);
						}
						break;
					case 6:
						break;
					case 7:
						exitGame();
						break;
					default:
						break;
					}
					cursorRelease = 0.3f;
				}
			}
			
			
		}//fin de menu start
		
	}//fin de SelectWhitGamePad
	
	
	
	/// <summary>
	/// Fills the challenge record labels from globalVariables.records, one unit suffix per
	/// challenge, then blanks every label whose record is below 1 so unplayed challenges show
	/// nothing.
	/// </summary>
	void putMiniGamesRecords() {
		
		int auxA = 0;
		
		minigameRecordsTexts[0].text = string.Empty+globalVariables.records[0] + " m";
		
		minigameRecordsTexts[1].text = string.Empty+globalVariables.records[1] + " flocks";
		
		minigameRecordsTexts[2].text = string.Empty+globalVariables.records[2] + " pins";
		
		minigameRecordsTexts[3].text = string.Empty+globalVariables.records[3] + " m";
		
		// Record 4 holds two digits as tens and units; 32 shows as "3 - 2".
		auxA = globalVariables.records[4]/10;
		minigameRecordsTexts[4].text = string.Empty+auxA + " - " + (globalVariables.records[4] - auxA*10);
		
		minigameRecordsTexts[5].text = string.Empty+globalVariables.records[5] + " jumps";
		
		minigameRecordsTexts[6].text = string.Empty+globalVariables.records[6] + " quests";
		
		minigameRecordsTexts[7].text = string.Empty+globalVariables.records[7] + " / 165";
		
		minigameRecordsTexts[8].text = string.Empty+globalVariables.records[8] + " m";
		
		minigameRecordsTexts[9].text = string.Empty+globalVariables.records[9] + " m";
		
		minigameRecordsTexts[10].text = string.Empty+globalVariables.records[10] + " m";
		
		minigameRecordsTexts[11].text = string.Empty+globalVariables.records[11] + " / 20";
		
		minigameRecordsTexts[12].text = string.Empty+globalVariables.records[12] + " checks";






		// Runs over all 16 records and labels, including those not filled in above.
		for (int i = 0; i < 16; i++) {
			if (globalVariables.records[i] < 1) {
				minigameRecordsTexts[i].text = string.Empty;
			}
		}
		
		
		
	}//fin de putMiniGamesRecords
	
	
	/// <summary>
	/// Time records show only in time attack (mode 1); a zero record means none and leaves the
	/// label empty.
	/// </summary>
	void changeTimeRecords() {

		for (int i = 0; i < 4; i++) {

			// Entry for track i of cup c is (c - 1) * 4 + i; cup 2 track 3 (i 2) reads entry 6.
			int p = i + (globalVariables.cupSelected - 1) * 4;
			if (globalVariables.gameModeSelected == 1 && globalVariables.timeAttackRecords[p] > 0 ) {
					timeRecordsTexts[i].text = intToTime(globalVariables.timeAttackRecords[p]);
			} else {
				timeRecordsTexts[i].text = string.Empty;
			}
		}



	}






	/// <summary>
	/// Input is hundredths of a second; 12345 becomes 123.45 s, giving minutes 2, seconds 3,
	/// hundredths 45 and the text "2:03.45".
	/// </summary>
	string intToTime(int timeInt) {
		
		string result = string.Empty;
				
		float timeFloat = timeInt;
		timeFloat = timeFloat*0.01f;
		
		int minutes = (int)(timeFloat / 60);
		int seconds = (int)(timeFloat - minutes * 60);
		// The hundredths come from the whole input, so float rounding cannot take one off.
		int decimales = timeInt % 100;
		
		// Seconds and hundredths below 10 get a leading zero so each always shows two digits.
		if (seconds < 10) {
						result = string.Empty + minutes + ":0" + seconds;
				} else {
						result = string.Empty + minutes + ":" + seconds;
				}
		if (decimales < 10) {
						result = result + ".0" + decimales;
				} else {
						result = result + "." + decimales;
				}
		return result;
	}

	/// <summary>
	/// Shows the sixth track-list button only in race mode, when every track of the cup has a
	/// medal.
	/// </summary>
	void checkMedalsForButtonChampionship() {
		
		if (globalVariables.gameModeSelected == 2) {

			int p = globalVariables.cupSelected - 1;
			// Row 1 of medals is race mode, since rows are mode minus 1.
			if (globalVariables.medals[1,p,0] > 0 && globalVariables.medals[1,p,1] > 0 && globalVariables.medals[1,p,2] > 0 && globalVariables.medals[1,p,3] > 0) {
				botonesMenuSelectRace [5].gameObject.SetActive(true);
			} else {
				botonesMenuSelectRace [5].gameObject.SetActive(false);
			}
		} else {
			botonesMenuSelectRace [5].gameObject.SetActive(false);
		}
	}//fin de checkMedalsForButtonChampionship

	/// <summary>
	/// Counts medal value 3 in the race-mode row over 8 cups by 4 tracks, so the result is 0 to 32;
	/// the start menu, car and challenge unlocks all depend on it.
	/// </summary>
	int getNumberOfGoldMedals() {
		
		int result = 0;

		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < 4; j++) {
				if (globalVariables.medals[1, i, j] == 3) {
					result++;
				}
			}
		}

		return result;
		
		
	}//fin de getNumberOfGoldMedals




	public void UnlockAll() {
		clickAudio.Play ();
		
		// Sets every medal of modes 1 to 3 to 3, which makes getNumberOfGoldMedals return 32.
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < 8; j++) {
				for (int k = 0; k < 4; k++) {
					globalVariables.medals[i, j, k] = 3;
				}
			}
		}

		// Opens the four gated start buttons at once; car and challenge limits follow the next
		// time they are recounted.
		botonesMenuStart[1].gameObject.GetComponent<Button>().interactable = true;

		botonesMenuStart[2].gameObject.GetComponent<Button>().interactable = true;

		botonesMenuStart[3].gameObject.GetComponent<Button>().interactable = true;

		botonesMenuStart[5].gameObject.GetComponent<Button>().interactable = true;

		lockedText[0].SetActive(false);
		lockedText[1].SetActive(false);
		lockedText[2].SetActive(false);
		lockedText[3].SetActive(false);

	}

	/// <summary>
	/// Clears medals, records and video counters and selects car 0, then loads Select_Menu so Start
	/// rebuilds its labels from the cleared values.
	/// </summary>
	public void ResetAll() {
		clickAudio.Play ();
		
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < 8; j++) {
				for (int k = 0; k < 4; k++) {
					globalVariables.medals[i, j, k] = 0;
				}
			}
		}
		// Clears all 16 challenge records, the same range putMiniGamesRecords reads.
		for (int i = 0; i < 16; i++) {
						globalVariables.records[i] = 0;
				}
		globalVariables.videosForCars = 0;
		globalVariables.videosForChallenges = 0;
		globalVariables.carSelected = 0;
		
		SceneManager.LoadScene("Select_Menu");
	}


	/// <summary>
	/// Only shows the help overlay; the gamepad flags are untouched, so the cursor still drives the
	/// menu underneath.
	/// </summary>
	public void OpenHelpPanel() {
		panelHelp.SetActive (true);
	}

	public void CloseHelpPanel() {
		panelHelp.SetActive (false);
	}

	/// <summary>
	/// Only shows the confirmation overlay; what it confirms depends on the buttons placed on it.
	/// </summary>
	public void OpenPanelAreYouSure() {
		panelAreYouSure.SetActive (true);
	}

	public void ClosePanelAreYouSure() {
		panelAreYouSure.SetActive (false);
	}
}//end class menuSelect
