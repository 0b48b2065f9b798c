/*
 * Runs one mini-game scene. A countdown starts every car, and then, while running, a routine
 * chosen by miniGame updates the timer and HUD text each frame and decides when the round ends.
 * The modes share raceTime, life and bowlHitCount. Other scripts change these through the public
 * callbacks, which shift the clock or set the score. Most endings stop every car, and
 * OpenPanelRetryNext stores the best score for the mode in globalVariables.records and shows the
 * retry/next/exit panel, which gamepad mode navigates with a throttled cursor. Every scene load
 * here first sets Time.timeScale back to 1, so a pause does not carry into the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class miniGamesSystem : MonoBehaviour {

	/// <summary>
	/// infinite and infinitePlanar share one routine. Records slots in saveRecords do not follow
	/// declaration order, but Unity serializes enum fields as their integer value, so reordering
	/// these entries changes the mode picked in existing scenes.
	/// </summary>
	public enum miniGamesEnum {bowlling, football, shepherd, crossy, infinite, infinitePlanar, pacman, jumping, rally, rainbow, quest, tron, crossCountry };
	public miniGamesEnum miniGame = miniGamesEnum.infinite;

	public Text timeInfoText;
	public Text countDownText;
	public Image lifeCountRect;
	public Image lifeCount;
	/// <summary>
	/// Seconds the life bar stays visible after the player's life is re-read, set to 1.5 on each
	/// hit.
	/// </summary>
	float lifeBarTimer = 0;
	/// <summary>
	/// Cached player life. The bar width is life*2, so 100 gives 200 and 25 gives 50.
	/// </summary>
	float life = 100;
	public Image nitroCount;
	public GameObject panelPause;
	public GameObject buttonExit;
	public GameObject botonesTouch;
	public GameObject panel_Retry_Next;
	public Image[] botonesRetryNextExit;
	public GameObject[] cars;
	/// <summary>
	/// Counts pins through bowlHit. setPacmanScore also writes it, and it is shown and saved as the
	/// score for shepherd, quest and crossCountry.
	/// </summary>
	int bowlHitCount = 0;
	bool gamePaused = false;
	float actionTime = 0;
	bool running = false;
	/// <summary>
	/// Seconds since start, advanced only while running. Modes show limit - (int)raceTime, so
	/// subtracting from it (addTime, bowlHit, rallyCheckPoint) adds time and endTime forces the
	/// end.
	/// </summary>
	float raceTime = 0;
	/// <summary>
	/// Set by OpenPanelRetryNext. It enables panel navigation and keeps jumpingSystem from ending
	/// the round twice.
	/// </summary>
	bool raceEnded = false;
	string loadSceneName = string.Empty;
	public float speedMultiplier =1.3f;
	/// <summary>
	/// Input throttle in seconds: after each cursor move or submit, further input is ignored for
	/// 0.3 s.
	/// </summary>
	float cursorRelease = 0f;
	/// <summary>
	/// Pre-start delay. Digits appear once it drops below 4 s, and the cars start at 0.1 s.
	/// </summary>
	float automaticGoTimer = 6.6f;
	/// <summary>
	/// Panel cursor: 0 retry, 1 next, 2 exit. It starts on the middle button.
	/// </summary>
	int cursorPosX = 1;

	public Text fpsText;
	float fpsTimeMeasure = 0;
	int fpsCount = 0;

	int miniGameScore = 0;

	// Use this for initialization
	void Start () {
		// Counts one more race in the shared counter each time this scene starts.
		globalVariables.raceCount4Video++;
		fpsTimeMeasure = Time.realtimeSinceStartup;
		// Control mode 0 shows the on-screen touch buttons. Any other mode hides them and uses the
		// gamepad/keyboard branch in Update.
		if(globalVariables.controlMode == 0){
			botonesTouch.SetActive (true);
		}else{
			botonesTouch.SetActive (false);
		}
		// A car named "carPlayer" must carry PlayerCar and every other car IA_Car. Otherwise
		// GetComponent yields null and the call throws.
		for (int i = 0; i < cars.Length; i++) {
			if (cars [i].name == "carPlayer") {
				cars [i].gameObject.GetComponent<PlayerCar> ().SetSpeedMultiplier (speedMultiplier);
			} else {
				cars [i].gameObject.GetComponent<IA_Car> ().SetSpeedMultiplier (speedMultiplier);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (actionTime > 0)
			actionTime -= Time.deltaTime;

		if(automaticGoTimer > 0){
			// Shows the whole second rounded up: 3.5 shows (int)4.5 = 4, and 0.5 shows 1.
			if(automaticGoTimer < 4f)countDownText.text = string.Empty + ((int)(automaticGoTimer + 1));
			automaticGoTimer -= Time.deltaTime;
			// startGo can run on several frames until the timer passes zero. It only sets running
			// flags and clears the text.
			if(automaticGoTimer < 0.1f)startGo();
		}


		// Time.deltaTime is 0 while paused, so raceTime and every mode timer freeze during a
		// pause.
		if (running) {
			raceTime += Time.deltaTime;
			switch (miniGame) {
			case miniGamesEnum.bowlling:
				bowllingSystem ();
				break;
			case miniGamesEnum.football:
				soccerSystem ();
				break;
			case miniGamesEnum.infinite:
			case miniGamesEnum.infinitePlanar:
				infiniteSystem ();
				break;
			case miniGamesEnum.crossy:
				crossySystem ();
				break;
			case miniGamesEnum.jumping:
				jumpingSystem ();
				break;
			case miniGamesEnum.pacman:
				pacmanSystem ();
				break;
			case miniGamesEnum.shepherd:
				shepherdSystem ();
				break;
			case miniGamesEnum.rally:
				rallySystem ();
				break;
			case miniGamesEnum.quest:
				questSystem ();
				break;
			case miniGamesEnum.crossCountry:
				crossCountrySystem ();
				break;
			case miniGamesEnum.rainbow:
				rainbowSystem ();
				break;
			case miniGamesEnum.tron:
				tronSystem ();
				break;
			default:
				break;
			}

		}

		// Nitro bar width is nitro*2 at a fixed height of 80, so 30 nitro draws 60 wide.
		nitroCount.rectTransform.sizeDelta = new Vector2 (globalVariables.nitro*2, 80);

		fpsCount++;
		// Frames are counted per real-time second, which is independent of timeScale, so this
		// keeps updating while paused. Adding 1.0 instead of resetting keeps samples on a fixed
		// one-second grid.
		if (Time.realtimeSinceStartup > fpsTimeMeasure) {
			fpsTimeMeasure += 1.0f;
			fpsText.text = string.Empty + fpsCount;
			fpsCount = 0;
		}

		if(globalVariables.controlMode == 1){
			if (Input.GetButtonDown("Gamepad_Button_" + globalVariables.button_Pause_selected) || Input.GetKeyDown(KeyCode.Escape)){
				pauseGame ();
			}

			// A timeScale below 0.5 is read as paused. The exit button is tinted green and A
			// leaves to the menu.
			if(Time.timeScale < 0.5f){
				buttonExit.GetComponent <Image> ().color = new Color (0.5f, 1f, 0.5f, 1);
				if (Input.GetButtonDown ("Gamepad_Button_" + globalVariables.button_A_selected))exitToChallengesMenu ();	
			}

			if(raceEnded){
				if(cursorRelease > 0)cursorRelease -= Time.deltaTime;
				else {
					// Each push moves one step and clamps: from 1, right gives 2, and right again
					// stays 2. The 0.3 s release stops one held push from skipping buttons.
					if(Input.GetAxis("Horizontal") > 0.1f){
						cursorPosX++;
						if(cursorPosX > 2)cursorPosX = 2;
						cursorRelease = 0.3f;
					}
					if(Input.GetAxis("Horizontal") < -0.1f){
						cursorPosX--;
						if(cursorPosX < 0)cursorPosX = 0;
						cursorRelease = 0.3f;
					}

					// Requires botonesRetryNextExit to hold at least three images. The selected
					// one is green and the others white.
					for(int b = 0; b < 3; b++){
						if(b == cursorPosX){
							botonesRetryNextExit [b].color = new Color (0, 1, 0, 1);
						}else{
							botonesRetryNextExit [b].color = new Color (1, 1, 1, 1);
						}
					}


					// A submit is read once the throttle has run out, and at once when the panel
					// opens.
					if (cursorRelease <= 0) {

						if (Input.GetButtonDown ("Gamepad_Button_" + globalVariables.button_A_selected) || Input.GetButtonDown ("Submit")) {
							switch (cursorPosX) {
							case 0:
								retryScene ();
								break;
							case 1:
								break;
							case 2:
								exitToChallengesMenu ();
								break;

							default:
								break;
							}

							// Restarts the throttle so one press cannot fire twice.
							cursorRelease = 0.3f;
						}
					}
				}
			}
		}
	}

	public bool isRunning(){
		return running;
	}

	void tronSystem(){
	}

	void rainbowSystem(){
		// 40-second limit. At raceTime 39.7, timeLeft is 1 and play continues. At 40.0 it is 0 and
		// the round ends.
		int timeLeft = 40 - (int)raceTime;
		countDownText.text = string.Empty + timeLeft;
		if (timeLeft < 1 && running) {
			running = false;
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
			// cars[0] is assumed to be the player car here and in every mode routine.
			cars [0].gameObject.GetComponent<PlayerCar> ().explodeDead ();
			OpenPanelRetryNext ();
		}
	}

	void crossCountrySystem(){

		// Life is re-read when the player is hit or its object is inactive, and the bar is shown
		// for 1.5 s.
		if (cars [0].GetComponent<PlayerCar> ().isHitted () || !cars [0].activeSelf) {
			life = cars [0].GetComponent<PlayerCar> ().getLife ();
			lifeBarTimer = 1.5f;
		}


		if (lifeBarTimer > 0) {
			lifeCountRect.enabled = true;
			lifeCount.enabled = true;
			lifeBarTimer -= Time.deltaTime;
			lifeCount.rectTransform.sizeDelta = new Vector2 (life*2, 22);
		} else {
			lifeCountRect.enabled = false;
			lifeCount.enabled = false;
		}

		// endTime runs before timeLeft is computed, so a life of zero ends the round on this same
		// frame.
		if (life < 0.1f) {
			endTime ();
		}

		int timeLeft = 40 - (int)raceTime;
		// Shows the remaining seconds followed by the hit count in brackets.
		timeInfoText.text = string.Empty + timeLeft +"  (" + bowlHitCount + ")";
		if (timeLeft < 1 && running) {
			running = false;
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
			cars [0].gameObject.GetComponent<PlayerCar> ().explodeDead ();
			OpenPanelRetryNext ();
		}
	}

	void questSystem(){
		// Same life handling and 40-second end as crossCountrySystem.
		if (cars [0].GetComponent<PlayerCar> ().isHitted () || !cars [0].activeSelf) {
			life = cars [0].GetComponent<PlayerCar> ().getLife ();
			lifeBarTimer = 1.5f;
		}


		if (lifeBarTimer > 0) {
			lifeCountRect.enabled = true;
			lifeCount.enabled = true;
			lifeBarTimer -= Time.deltaTime;
			lifeCount.rectTransform.sizeDelta = new Vector2 (life*2, 22);
		} else {
			lifeCountRect.enabled = false;
			lifeCount.enabled = false;
		}

		if (life < 0.1f) {
			endTime ();
		}

		int timeLeft = 40 - (int)raceTime;
		timeInfoText.text = string.Empty + timeLeft +"  (" + bowlHitCount + ")";
		if (timeLeft < 1 && running) {
			running = false;
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
			cars [0].gameObject.GetComponent<PlayerCar> ().explodeDead ();
			OpenPanelRetryNext ();
		}
	}

	void rallySystem(){

		if (cars [0].GetComponent<PlayerCar> ().isHitted () || !cars [0].activeSelf) {
			life = cars [0].GetComponent<PlayerCar> ().getLife ();
			lifeBarTimer = 1.5f;
		}


		if (lifeBarTimer > 0) {
			lifeCountRect.enabled = true;
			lifeCount.enabled = true;
			lifeBarTimer -= Time.deltaTime;
			lifeCount.rectTransform.sizeDelta = new Vector2 (life*2, 22);
		} else {
			lifeCountRect.enabled = false;
			lifeCount.enabled = false;
		}

		// Setting raceTime to 40 makes timeLeft 0 below, ending the round this frame.
		if (life < 0.01f) {
			raceTime = 40;
		}

		if (cars [0].transform.position.y > 1.1f) {
			// Above a height of 1.1, the player is passed 1 * deltaTime each frame, which sums to
			// 1 per second.
			cars [0].gameObject.GetComponent<PlayerCar> ().hitLife (1 * Time.deltaTime);
		}
		int timeLeft = 40 - (int)raceTime;
		countDownText.text = string.Empty + timeLeft;
		if (timeLeft < 1 && running) {
			running = false;
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
			cars [0].gameObject.GetComponent<PlayerCar> ().explodeDead ();
			OpenPanelRetryNext ();
		}
	}

	void shepherdSystem(){
		
		if (cars [0].GetComponent<PlayerCar> ().isHitted () || !cars [0].activeSelf) {
			life = cars [0].GetComponent<PlayerCar> ().getLife ();
			lifeBarTimer = 1.5f;
		}


		if (lifeBarTimer > 0) {
			lifeCountRect.enabled = true;
			lifeCount.enabled = true;
			lifeBarTimer -= Time.deltaTime;
			lifeCount.rectTransform.sizeDelta = new Vector2 (life*2, 22);
		} else {
			lifeCountRect.enabled = false;
			lifeCount.enabled = false;
		}

		// This mode has no clock: only lost life ends it, without an explosion.
		if (life < 0.1f) {
			running = false;
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
			OpenPanelRetryNext ();
		}
		countDownText.text = string.Empty;
		timeInfoText.text = string.Empty + bowlHitCount;

	}

	void pacmanSystem(){
		
		// Random.Range(0, 100) gives 0–99, so values 81–99 pass. That is 19 in 100 frames, on
		// which every car gets restoreLife.
		if (Random.Range (0, 100) > 80) {
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().restoreLife ();
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().restoreLife ();
				}
			}
		}
		// The field wraps along z: crossing ±75 shifts the player 150 units to the opposite side.
		// The camera moves by the same offset so the view does not jump.
		if (cars [0].transform.position.z > 75) {
			cars [0].transform.position += new Vector3 (0, 0, -150);
			cars [0].gameObject.GetComponent <PlayerCar> ().traslateCam(new Vector3 (0, 0, -150));
		}
		if (cars [0].transform.position.z < -75) {
			cars [0].transform.position += new Vector3 (0, 0, 150);
			cars [0].gameObject.GetComponent <PlayerCar> ().traslateCam(new Vector3 (0, 0, 150));
		}
		// Checks cars 1 to 4 against the player, so at least five cars are needed. This routine
		// leaves running set, so the PlayerCar running check is what stops a catch from ending the
		// round again.
		for (int i = 1; i < 5; i++) {
			if ((cars [0].gameObject.GetComponent <PlayerCar> ().running) && Vector3.Distance (cars [0].transform.position, cars [i].transform.position) < 3.3f) {
				cars [0].gameObject.GetComponent <PlayerCar> ().explodeDead ();
				miniGameScore = bowlHitCount;
				OpenPanelRetryNext ();

				for (int b = 0; b < cars.Length; b++) {
					if (cars [b].name == "carPlayer") {
						cars [b].gameObject.GetComponent<PlayerCar> ().running = false;
					} else {
						cars [b].gameObject.GetComponent<IA_Car> ().running = false;
					}
				}
			}
		}
	}

	void jumpingSystem(){
		countDownText.text = string.Empty;
		timeInfoText.text = string.Empty + bowlHitCount;
		// running stays true after this ending, so raceEnded keeps the fall from being handled
		// again on later frames.
		if ( (cars [0].transform.position.y < -30) && (!raceEnded)) {
			cars [0].gameObject.GetComponent <PlayerCar> ().explodeDead();
			cars [0].transform.position += Vector3.up*2;
			miniGameScore = bowlHitCount;
			OpenPanelRetryNext ();

			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
		}
	}

	void bowllingSystem(){
		
		// Same 19-in-100 chance as pacman, but only the player's life is restored.
		if (Random.Range (0, 100) > 80) {
			cars [0].gameObject.GetComponent<PlayerCar> ().restoreLife ();
		}
		int timeLeft = 40 - (int)raceTime;
		countDownText.text = string.Empty + timeLeft;
		timeInfoText.text = string.Empty + bowlHitCount;
		// Ends on a fall or timeout. The running guard makes the ending run once, and only a fall
		// also explodes the car.
		if ((cars [0].transform.position.y < -30)||timeLeft < 1) {
			if (running) {
				running = false;
				for (int i = 0; i < cars.Length; i++) {
					if (cars [i].name == "carPlayer") {
						cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
					} else {
						cars [i].gameObject.GetComponent<IA_Car> ().running = false;

					}
				}
				countDownText.text = "hitted " + bowlHitCount+ " pins";

				miniGameScore = bowlHitCount;
				OpenPanelRetryNext ();
				if (cars [0].transform.position.y < -30)cars [0].gameObject.GetComponent<PlayerCar> ().explodeDead();
			}
		}
	}

	void soccerSystem(){
		// Football has a 200-second limit, shown in timeInfoText. countDownText holds the goals
		// from setSoccerScore.
		int timeLeft = 200 - (int)raceTime;
		timeInfoText.text = string.Empty + timeLeft;
		if (timeLeft < 1 && running) {
			running = false;
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;

				}
			}
			OpenPanelRetryNext ();
		}
	}


	void infiniteSystem(){

		// Unlike crossCountry and quest, an inactive player object does not trigger a life re-read
		// here.
		if (cars [0].GetComponent<PlayerCar> ().isHitted ()) {
			life = cars [0].GetComponent<PlayerCar> ().getLife ();
			lifeBarTimer = 1.5f;
		}


		if (lifeBarTimer > 0) {
			lifeCountRect.enabled = true;
			lifeCount.enabled = true;
			lifeBarTimer -= Time.deltaTime;
			lifeCount.rectTransform.sizeDelta = new Vector2 (life*2, 22);
		} else {
			lifeCountRect.enabled = false;
			lifeCount.enabled = false;
		}


		int timeLeft = 40 - (int)raceTime;
		countDownText.text = string.Empty + timeLeft;
		if (timeLeft < 1 && running) {
			running = false;
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;

				}
			}
			cars [0].gameObject.GetComponent <PlayerCar> ().explodeDead();
			OpenPanelRetryNext ();

		}
	}

	void crossySystem(){

		// A hit ends the round at once. This mode has no timer.
		if (cars [0].gameObject.GetComponent<PlayerCar> ().isHitted ()) {
			cars [0].gameObject.GetComponent <PlayerCar> ().explodeDead();
			OpenPanelRetryNext ();
		}
	}

	/// <summary>
	/// Sets the manager's and every car's running flag together.
	/// </summary>
	void startGo(){
		running = true;
		countDownText.text = string.Empty;
		for (int i = 0; i < cars.Length; i++) {
			if (cars [i].name == "carPlayer") {
				cars [i].gameObject.GetComponent<PlayerCar> ().running = true;
			} else {
				cars [i].gameObject.GetComponent<IA_Car> ().running = true;

			}
		}
	}


	public void CargarEscena(string escena){
		loadSceneName = escena;
		// Time.timeScale is global and survives scene loads, so it is reset first in case the game
		// is paused.
		Time.timeScale = 1;
		SceneManager.LoadScene (loadSceneName);
	}

	public void pauseGame(){
		// Toggles pause: a time scale of 0 stops deltaTime-driven timers. The pause panel and exit
		// button show only while paused.
		gamePaused = !gamePaused;
		if (gamePaused) {
			Time.timeScale = 0;
			buttonExit.SetActive (true);
			panelPause.SetActive (true);
		} else {
			Time.timeScale = 1;
			buttonExit.SetActive (false);
			panelPause.SetActive (false);
		}
	}

	public void changeCamera(){
		// Finds the player car by object name rather than through cars.
		GameObject.Find ("carPlayer").GetComponent<PlayerCar> ().nextCam ();
	}

	public void invokePanelRetryNext(){
		// The panel opens three seconds later. Invoke counts in scaled time, so a pause delays it.
		Invoke ("OpenPanelRetryNext", 3);
	}

	void OpenPanelRetryNext(){
		
		// Records are saved before the panel opens. A repeated call stores nothing new unless the
		// score rose.
		saveRecords ();
		raceEnded = true;

		panel_Retry_Next.SetActive (true);
	}

	public void retryScene(){	
		Time.timeScale = 1;

		string load = string.Empty;
		// Maps each mode to the scene that reloads it.
		switch (miniGame) {
		case miniGamesEnum.infinite:
				load = "infiniteRoad"; 
		break;
		case miniGamesEnum.shepherd:
			load = "shepherd"; 
			break;
		case miniGamesEnum.bowlling:
			load = "bowlingTime"; 
			break;
		case miniGamesEnum.rally:
			load = "rally"; 
			break;
		case miniGamesEnum.football:
			load = "footballTime"; 
			break;
		case miniGamesEnum.jumping:
			load = "jumpingFever"; 
			break;
		case miniGamesEnum.quest:
			load = "terrain"; 
			break;
		case miniGamesEnum.pacman:
			load = "pacman"; 
			break;
		case miniGamesEnum.infinitePlanar:
			load = "infiniteRoadPlain"; 
			break;
		case miniGamesEnum.crossy:
			load = "crossyRoad"; 
			break;
		case miniGamesEnum.rainbow:
			load = "rainbow"; 
			break;
		case miniGamesEnum.tron:
			load = "tron"; 
			break;
		case miniGamesEnum.crossCountry:
			load = "terrain02"; 
			break;
		default:
		break;
		}
		loadSceneName = load;

		SceneManager.LoadScene (loadSceneName);
	}

	public void exitToChallengesMenu(){

		Time.timeScale = 1;
		// Sets a shared flag before loading the menu scene.
		globalVariables.exitingFromTrack = true;
		SceneManager.LoadScene ("Select_Menu");
	}

	public void setDistanceRunned(float distanceR){
		// Truncates the distance: 123.9 is saved and shown as 123.
		miniGameScore = (int)distanceR;
		timeInfoText.text = string.Empty+ (int)distanceR + " meters";

	}

	public void setSoccerScore(int pScore, int iaScore){
		// Encodes goals as player*10 + bot: 3–1 gives 31.
		miniGameScore = (pScore * 10) + iaScore;
		countDownText.text = string.Empty+ pScore +" - " + iaScore;
	}

	public void setPacmanScore(int pScore){

		// The remaining-item count is shown against a total of 165 and is stored in bowlHitCount,
		// which pacmanSystem copies into miniGameScore when the round ends.
		bowlHitCount = pScore;
		timeInfoText.text = string.Empty + pScore + " / 165";
	}

	public void addTime(){
		// Lowering raceTime extends the countdown: raceTime 30 becomes 25, so 40-second modes go
		// from 10 s left to 15 s.
		raceTime -= 5;
		globalVariables.nitro += 5;
	}

	public void addXTime(float addTi){
		raceTime -= addTi;
	}

	public void rallyCheckPoint(){
		// A checkpoint grants 9 s and 5 nitro.
		raceTime -= 9;
		globalVariables.nitro += 5;
	}
	public void bowlHit(){
		bowlHitCount ++;
		// Each pin adds half a second. Because the display truncates, two hits move the shown time
		// by 1.
		raceTime -= 0.5f;
		globalVariables.nitro += 0.15f;
	}

	public void tronScore(int car0, int car1, int car2, int car3){
		miniGameScore = car0;
		timeInfoText.text = "collected:\nplayer =" + car0+"\nbot_1 = "+car1+"\nbot_2 = "+car2+"\nbot_3 = "+car3;

		// A total of 20 or more wins. The four checks are independent, so several winners in one
		// call each open the panel, and the last text set stays.
		if(car0 > 19){
			timeInfoText.text = "you win";
			OpenPanelRetryNext ();
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
		}
		if(car1 > 19){
			timeInfoText.text = "bot_1 wins";
			OpenPanelRetryNext ();
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
		}
		if(car2 > 19){
			timeInfoText.text = "bot_2 wins";
			OpenPanelRetryNext ();
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
		}
		if(car3 > 19){
			timeInfoText.text = "bot_3 wins";
			OpenPanelRetryNext ();
			for (int i = 0; i < cars.Length; i++) {
				if (cars [i].name == "carPlayer") {
					cars [i].gameObject.GetComponent<PlayerCar> ().running = false;
				} else {
					cars [i].gameObject.GetComponent<IA_Car> ().running = false;
				}
			}
		}
	}

	public bool isEnded(){
		return raceEnded;
	}

	void saveRecords(){
		// Keeps the higher of the current score and the stored slot. shepherd, quest and
		// crossCountry compare bowlHitCount. globalVariables.records needs at least 13 slots.
		switch (miniGame) {
		case miniGamesEnum.infinite:
			if (miniGameScore > globalVariables.records [0]) {
				globalVariables.records [0] = miniGameScore;
			}
			break;
		case miniGamesEnum.shepherd:
			if (bowlHitCount > globalVariables.records [1]) {
				globalVariables.records [1] = bowlHitCount;
			}
			break;
		case miniGamesEnum.bowlling:
			if (miniGameScore > globalVariables.records [2]) {
				globalVariables.records [2] = miniGameScore;
			}
			break;
		case miniGamesEnum.rally:
			if (miniGameScore > globalVariables.records [3]) {
				globalVariables.records [3] = miniGameScore;
			}
			break;
		case miniGamesEnum.football:
			if (miniGameScore > globalVariables.records [4]) {
				globalVariables.records [4] = miniGameScore;
			}
			break;
		case miniGamesEnum.jumping:
			if (miniGameScore > globalVariables.records [5]) {
				globalVariables.records [5] = miniGameScore;
			}
			break;
		case miniGamesEnum.quest:
			if (bowlHitCount > globalVariables.records [6]) {
				globalVariables.records [6] = bowlHitCount;
			}
			break;
		case miniGamesEnum.pacman:
			if (miniGameScore > globalVariables.records [7]) {
				globalVariables.records [7] = miniGameScore;
			}
			break;
		case miniGamesEnum.infinitePlanar:
			if (miniGameScore > globalVariables.records [8]) {
				globalVariables.records [8] = miniGameScore;
			}
			break;
		case miniGamesEnum.crossy:
			if (miniGameScore > globalVariables.records [9]) {
				globalVariables.records [9] = miniGameScore;
			}
			break;
		case miniGamesEnum.rainbow:
			if (miniGameScore > globalVariables.records [10]) {
				globalVariables.records [10] = miniGameScore;
			}
			break;
		case miniGamesEnum.tron:
			if (miniGameScore > globalVariables.records [11]) {
				globalVariables.records [11] = miniGameScore;
			}
			break;
		case miniGamesEnum.crossCountry:
			if (bowlHitCount > globalVariables.records [12]) {
				globalVariables.records [12] = bowlHitCount;
			}
			break;
		default:
			break;
		}
	}

	public void endTime(){
		// 40 matches the limit of the 40-second modes. Under football's 200-second limit, it would
		// leave 160 s.
		raceTime = 40;
	}

}
