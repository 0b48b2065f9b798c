/*
 * Runs the in-race menu. Start shows touch buttons only in control mode 0, asks raceState to check
 * the game mode and disables it, and about three seconds later startGo enables it again. In
 * control mode 1, Update handles pausing, exiting while paused and, once the end panel is open,
 * moving the cursor over retry, next and exit. invokePanelRetryNext opens that panel three seconds
 * later and offers next only if the current track has a medal or a completed quest. Every scene
 * load first sets Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class menuInGame : MonoBehaviour {
	public GameObject panelPause;
	public GameObject panelReady;
	public GameObject buttonExit;
	public GameObject botonesTouch;
	public GameObject panel_Retry_Next;
	public Image[] botonesRetryNextExit;
	private float actionTime=0;
	private bool raceEnded;
	private int cursorPosX=0;
	private float cursorRelease=0;
	private bool gamePaused=false;
	private string loadSceneName=string.Empty;
	private float automaticGoTimer=3f;
	// Use this for initialization
	void Start ()
	{
		
		if(globalVariables.controlMode==0)
		{
			botonesTouch.SetActive(true);
		}else
		{
			botonesTouch.SetActive(false);
		}
		GetComponent<raceState>().checkGameMode();
		GetComponent<raceState>().enabled=false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (actionTime > 0) {
			actionTime-=Time.deltaTime;
			
		}

		// Time.deltaTime follows timeScale, so a pause halts this countdown; startGo can run on
		// more than one frame before the timer drops to zero, and it only sets enabled.
		if (automaticGoTimer > 0) {
			automaticGoTimer-=Time.deltaTime;
			if(automaticGoTimer<0.1f)
			{
				startGo();
			}
		}
		if (globalVariables.controlMode == 1) {
			if(Input.GetButtonDown("Gamepad_Button_"+globalVariables.button_Pause_selected)||Input.GetKeyDown(KeyCode.Escape))
			{
				pauseGame();

			}

			// pauseGame sets timeScale to 0, so this branch means paused; the exit button is
			// highlighted green and button A leaves the race.
			if(Time.timeScale<0.5f)
			{
				buttonExit.GetComponent<Image>().color=new Color(0,1,0,1);
				if(Input.GetButtonDown("Gamepad_Button_"+globalVariables.button_A_selected))
				{
					exitToTrackSelectionMenu();
				}

			}

			if(raceEnded)
			{

				// Each cursor move starts a 0.3 second delay, and no input is read until it runs
				// out.
				if(cursorRelease>0)
				{
					cursorRelease-=Time.deltaTime;
				}else
				{
				
					// The cursor is clamped to 0 to 2, matching the three entries in
					// botonesRetryNextExit.
					if(Input.GetAxis("Horizontal")>0.1f)
					{
						cursorPosX +=1;
						if(cursorPosX>2)
						{
							cursorPosX=2;
						}
						cursorRelease=0.3f ;
					}
					if(Input.GetAxis("Horizontal")<-0.1f)
					{
						cursorPosX -=1;
						if(cursorPosX<0)
						{
							cursorPosX=0;
						}
						cursorRelease=0.3f ;
					}
					for(int i=0;i<3;i++)
					{

						if(i==cursorPosX)
						{
							botonesRetryNextExit[i].color=new Color(0,1,0,1);						
						}else
						{
							botonesRetryNextExit[i].color=new Color(1,1,1,1);												
						}

					}
					// Confirmation is read once the move delay has run out, and at once when the
					// panel opens.
					if(cursorRelease<= 0)
					{
						if(Input.GetButtonDown("Gamepad_Button_"+globalVariables.button_A_selected) || Input.GetButtonDown("Submit"))
						{


							// 0 is retry, 1 is next race and 2 is exit to track selection.
							switch(cursorPosX)
							{
								case 0:
									retryScene();
								break;
								case 1:
									nextRaceButton();
								break;
								case 2:
									exitToTrackSelectionMenu();
								break;
							default:
								break;

							}




							cursorRelease=0.3f;
						}
						

					}
				}
				
			}

		}
		
	}
	void startGo()
	{

		GetComponent<raceState> ().enabled = true;
	}
	/// <summary>
	/// timeScale is reset first so that leaving from a pause does not load a frozen scene.
	/// </summary>
	public void CargarEscena (string escena) {
		loadSceneName = escena;
		Time.timeScale = 1;
		
		SceneManager.LoadScene(loadSceneName);
	}	
	public void pauseGame()
	{
		gamePaused = !gamePaused;
		if(gamePaused)
		{
			Time.timeScale =0;
			buttonExit.SetActive(true);
			panelPause.SetActive(true);
		}else
		{
			Time.timeScale=1;
			buttonExit.SetActive(false);
			panelPause.SetActive(false);
			
		}
	
	}
	public void changeCamera()
	{

		GameObject.Find ("carPlayer").GetComponent<PlayerCar> ().nextCam ();
	}
	public void invokePanelRetryNext()
	{

		// Invoke looks the method up by name, so renaming OpenPanelRetryNext would silently stop
		// the panel from opening; the delay is counted in scaled time.
		Invoke ("OpenPanelRetryNext",3);

	}
	void OpenPanelRetryNext()
	{
		
		panel_Retry_Next.SetActive(true);
		// Modes below 9 read medals with 1-based mode, cup and track, each minus one; other modes
		// read questCompleted at (cup-1)*4+track-1, so cup 3, track 2 gives index 9.
		if (globalVariables.gameModeSelected < 9) {
			if(globalVariables.medals[(globalVariables.gameModeSelected-1),(globalVariables.cupSelected-1),(globalVariables.trackSelected -1)]>0)
			{
				botonesRetryNextExit[1].gameObject.SetActive(true);
			}else
			{
				botonesRetryNextExit[1].gameObject.SetActive(false);
			}
		} else {
			if(globalVariables.questCompleted[(globalVariables.cupSelected-1)*4+globalVariables.trackSelected -1]>0)
			{
				botonesRetryNextExit[1].gameObject.SetActive(true);
			}else
			{
				botonesRetryNextExit[1].gameObject.SetActive(false);
			}
		}
		
		// Setting this last means the panel's buttons are already shown or hidden before Update
		// starts reading navigation.
		raceEnded = true;
		
	}
	public void retryScene()
	{
		Time.timeScale = 1;
		
		// The scene name is zero-padded cup and track, so cup 2, track 3 loads "02_03"; this works
		// only for single-digit numbers.
		string loadTrack = "0"+globalVariables.cupSelected;
		loadTrack += "_0" + globalVariables.trackSelected;
		loadSceneName = loadTrack;
		SceneManager.LoadScene(loadSceneName);
		
	}
	public void exitToTrackSelectionMenu()
	{
		Time.timeScale = 1;
		globalVariables.exitingFromTrack = true;
		SceneManager.LoadScene("Select_Menu");
	}
	/// <summary>
	/// The next race goes up to track 4, then moves to track 1 of the next cup; at cup 8, track 4
	/// the button does nothing.
	/// </summary>
	public void nextRaceButton()
	{

		if (globalVariables.gameModeSelected < 9) {
			if (globalVariables.medals [(globalVariables.gameModeSelected - 1), (globalVariables.cupSelected - 1), (globalVariables.trackSelected - 1)]>0) {
				
				
				if (globalVariables.trackSelected < 4) {
					globalVariables.trackSelected += 1;
					retryScene ();
				} else {
					if(globalVariables.cupSelected < 8)
					{
					globalVariables.cupSelected +=1;
					globalVariables.trackSelected=1;
					retryScene();
					}
				}
			}
		} else if (globalVariables.questCompleted[(globalVariables.cupSelected-1)*4+globalVariables.trackSelected -1]>0) {

			if (globalVariables.trackSelected < 4) {
				globalVariables.trackSelected += 1;
				retryScene ();
			} else {
				if(globalVariables.cupSelected < 8)
				{
					globalVariables.cupSelected +=1;
					globalVariables.trackSelected=1;
					retryScene();
				}
			}




		}
	}
	public bool isFinished()
	{



		// raceEnded becomes true only when the end panel opens, three seconds after
		// invokePanelRetryNext.
		return raceEnded;
	}
}
