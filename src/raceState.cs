/*
 * Runs one race: a countdown, starting the cars, ranking them by waypoint progress, counting laps,
 * and recording finish order, medals and time-attack records in globalVariables. Start reads the
 * selected mode, sizes the ranking arrays and loads any stored record. Update ticks raceTime and
 * then handles the rules for the current raceMode: 1 (time attack), 3 (item buttons instead of
 * nitro) and 9 (collecting quest items). The progress tracking runs through getWayPositions and
 * checkLap. When the player finishes, instanciarFuegosArtificiales runs three seconds later and
 * awards a medal from the finish order.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class raceState : MonoBehaviour {
	public Transform[] cars;
	public Text countDownText;
	public Text raceInfoText;
	public Text timeInfoText;
	public Image lifeCountRect;
	public Image lifeCount;
	private float lifeBarTimer;
	public Image nitroCount;
	public GameObject nitroButton;
	public GameObject itemButton;
	public GameObject winPartic;
	public GameObject medalSprite;
	public GameObject explosion;
	public Transform questItemsContainer;
	public Sprite[] itemSprites;
	private float timeAttackCountDown;
	private float life=100;

	public int raceMode=2;
	public float speedMultiplier=1.2f;
	public float timePerCheckPoint=10f;	
	public int laps=5;
	public int checkPointsLenght;
	private int currentLap=1;
	/// <summary>
	/// Starting at -3.9, the countdown (int)(1-raceTime) shows 4, 3, 2, 1 before the race starts at
	/// zero.
	/// </summary>
	private float raceTime =-3.9f;
	private string timeAttackRecord = string.Empty;


	private bool running;
	private int[] carsWayPositions;
	private int[] carsWayOldPositions;
	private int[] clasification;
	private int[] finalClasification;
	private int finalized;

	//FPS
	public Text fpsText;
	private float fpsTimeMeasure;
	private int fpsCount;

	// Use this for initialization
	void Start () {
		globalVariables.raceCount4Video++;
		carsWayPositions = new int[cars.Length];
		carsWayOldPositions = new int[cars.Length];
		clasification = new int[cars.Length];
		finalClasification = new int[cars.Length];
		for(int x=0;x<cars.Length;x++){
			clasification[x] = x;
			finalClasification[x] = -1;
			// The player car is found by the GameObject name "carPlayer". Every other car must
			// carry an IA_Car component.
			if(cars[x].name == "carPlayer"){
				cars[x].gameObject.GetComponent<PlayerCar>().SetSpeedMultiplier(speedMultiplier);
			}else{
				cars[x].gameObject.GetComponent<IA_Car>().SetSpeedMultiplier(speedMultiplier);
			}
		}
		raceMode = globalVariables.gameModeSelected;
		// Time attack starts with two checkpoints' worth of time. Each waypoint reached adds
		// timePerCheckPoint in getWayPositions.
		timeAttackCountDown = timePerCheckPoint*2;
		fpsTimeMeasure = Time.realtimeSinceStartup+1;
		if(raceMode < 4){
			Destroy(questItemsContainer.gameObject);
		}

		//TIME ATTACK RECORD
		if(raceMode == 1){
			string timeString = string.Empty;
			// Record slot = (cup-1)*4 + (track-1), so four tracks per cup with 1-based selections;
			// cup 2, track 3 gives slot 6.
			int raceMark = (globalVariables.cupSelected-1)*4+(globalVariables.trackSelected-1);
			raceMark = globalVariables.timeAttackRecords[raceMark];
			if(raceMark > 0){
				// Records are stored in hundredths of a second. For example, 7550 becomes 75.5 s,
				// which gives minutes 1, seconds 15 and hundredths 50, shown as "1:15.50".
				float timeRecord = raceMark;
				timeRecord *= 0.01f;
				int minutes = (int)(timeRecord/60f);
				int seconds = (int)(timeRecord-(minutes*60));
				int milli = ((int)(timeRecord*100))-((int)(timeRecord))*100;
				if(seconds < 10){
					timeString = string.Empty + minutes + ":0" + seconds;
				}else{
					timeString = string.Empty + minutes + ":" + seconds;
				}
				if(milli < 10){
					timeString = timeString + ".0" + milli;
				}else{
					timeString = timeString + "." + milli;
				}
				if(raceTime > 0){
					timeInfoText.text = timeString;
				}
				raceInfoText.text = timeString;
				timeAttackRecord = timeString;
				raceInfoText.fontSize = 38;
			}
		}
		// Mode 0 removes this component after the setup above has already run.
		if(raceMode == 0){
			Destroy(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
		raceTime += Time.deltaTime;
		//timer
		if(raceTime > 0 && raceTime < 1 && !running){
			running = true;
			for(int x=0;x<cars.Length;x++){
				if(cars[x].name == "carPlayer"){
					cars[x].gameObject.GetComponent<PlayerCar>().running = true;
				}else{
					cars[x].gameObject.GetComponent<IA_Car>().running = true;
				}
			}
			if(raceMode == 2){
				countDownText.enabled=false;
				countDownText.text = string.Empty;
			}
		}
		if(running){
			if(raceMode > 1){ //modes diferents to Time Attak
				raceInfoText.text = string.Empty;
			}
		}else if(raceTime < 1){
			countDownText.text = string.Empty + ((int)(1-raceTime));
		}

		// The quest is cleared when every child of questItemsContainer is gone. Setting raceMode
		// to 8 makes the cleared branch run only once; later frames take the waypoint branch.
		if(raceMode == 9){//quest mode
			raceInfoText.text = string.Empty;
			countDownText.text = string.Empty;
			timeInfoText.text = string.Empty;

			int remainingItems = questItemsContainer.childCount;
			if(remainingItems > 0){
				raceInfoText.text = "remaining: "+ remainingItems;
			}else{
				cars[0].gameObject.GetComponent<PlayerCar>().running = false;
				GetComponent<menuInGame>().invokePanelRetryNext();
				Instantiate(winPartic,cars[0].position+Vector3.up+cars[0].forward,transform.rotation);
				countDownText.text = "CLEARED";
				int mark = (globalVariables.cupSelected-1)*4+(globalVariables.trackSelected-1);
				globalVariables.questCompleted[mark] = 1;
				raceMode = 8;
			}
		}else{
			getWayPositions();
		}

		if(raceMode == 1){//time attack mode
			string timeString = string.Empty;
			int minutes = (int)(raceTime/60f);
			int seconds = (int)(raceTime-(minutes*60));
			// "milli" holds hundredths: for raceTime 12.34, 1234 - 1200 = 34.
			int milli = ((int)(raceTime*100))-((int)(raceTime))*100;
			if(seconds < 10){
				timeString = string.Empty + minutes + ":0" + seconds;
			}else{
				timeString = string.Empty + minutes + ":" + seconds;
			}
			if(milli < 10){
				timeString = timeString + ".0" + milli;
			}else{
				timeString = timeString + "." + milli;
			}
			if(raceTime > 0){
				timeInfoText.text = timeString;
			}
			// The time-attack countdown runs only while both the player car and the race are
			// running. Below 1 it would show as 0, so the player explodes at that point.
			if(cars[0].GetComponent<PlayerCar>().running && running){
				timeAttackCountDown -= Time.deltaTime;
				if(timeAttackCountDown < 1){
					cars[0].GetComponent<PlayerCar>().explodeDead();
					timeOver();
					countDownText.text = "TIME OVER";
					GetComponent<menuInGame>().invokePanelRetryNext();
					// Disabling this component stops Update, which freezes the timer display.
					this.enabled = false;
				}else{
					countDownText.text = string.Empty + ((int)timeAttackCountDown);
				}
			}
		}
		if(raceMode == 3){
			if(running){
				countDownText.text = string.Empty;
			}
			// GetPlayerItem returns 0 for no item. Otherwise the value is a 1-based index into
			// itemSprites.
			int buttonSprite = cars[0].gameObject.GetComponent<PlayerCar>().GetPlayerItem();
			if(buttonSprite > 0){
				itemButton.SetActive(true);
				itemButton.GetComponent<Image>().sprite = itemSprites[buttonSprite-1];
			}else{
				itemButton.SetActive(false);
			}
		}else{
			// The nitro bar is 2 UI units wide per unit of nitro.
			nitroCount.rectTransform.sizeDelta = new Vector2(globalVariables.nitro*2, 80);
		}

		//life
		life = cars[0].GetComponent<PlayerCar>().getLife();
		if(life < 0.01f){
			GetComponent<menuInGame>().invokePanelRetryNext();
			running = false;
		}
		// A hit shows the life bar for 1.5 s, and its width is 2 units per point of life.
		if(cars[0].GetComponent<PlayerCar>().isHitted()){
			lifeBarTimer = 1.5f;
		}
		if(lifeBarTimer > 0){
			lifeCountRect.enabled = true;
			lifeCount.enabled = true;
			lifeBarTimer -= Time.deltaTime;
			lifeCount.rectTransform.sizeDelta = new Vector2(life*2,22);
		}else{
			lifeCountRect.enabled = false;
			lifeCount.enabled = false;
		}

		//FPS
		fpsCount ++;
		// Counts frames until realtime passes the next one-second mark, then shows the count and
		// moves the mark forward by one second.
		if(Time.realtimeSinceStartup > fpsTimeMeasure){
			fpsTimeMeasure++;
			fpsText.text = string.Empty + fpsCount;
			fpsCount = 0;
		}
	}

	/// <summary>
	/// Keeps the previous waypoint indexes so only cars that advanced this frame get re-ranked.
	/// Cars that are not running count as waypoint 0.
	/// </summary>
	void getWayPositions(){
		for(int x=0;x<cars.Length;x++){
			carsWayOldPositions[x] = carsWayPositions[x];
		}
		for(int x=0;x<cars.Length;x++){
			if(cars[x].name == "carPlayer"){
				if(cars[x].gameObject.GetComponent<PlayerCar>().running){
					carsWayPositions[x] = cars[x].gameObject.GetComponent<PlayerCar>().getNextWayP();
				}else{
					carsWayPositions[x] = 0;
				}
			}else{
				if(cars[x].gameObject.GetComponent<IA_Car>().running){
					carsWayPositions[x] = cars[x].gameObject.GetComponent<IA_Car>().getNextWayP();
				}else{
					carsWayPositions[x] = 0;
				}
			}
		}
		for(int x=0;x<cars.Length;x++){
			// Rank starts at the last place and drops by one for every other car with a lower
			// waypoint, so the leader gets 0. checkLap runs once for each car this car is ahead
			// of.
			int position = cars.Length-1;
			if(carsWayPositions[x] > carsWayOldPositions[x]){
				if(raceMode == 1){
					timeAttackCountDown += timePerCheckPoint;
				}
				for(int z=0;z<cars.Length;z++){
					if(x != z && carsWayPositions[x] > carsWayPositions[z]){
						position--;
						checkLap(x);
					}
				}
				clasification[x] = position;
			}
		}
		// The lap comes from the player's waypoint count: with checkPointsLenght 20 and waypoint
		// 45, 45/20+1 = lap 3. It is capped at laps for display.
		int lap = cars[0].gameObject.GetComponent<PlayerCar>().getNextWayP()/checkPointsLenght + 1;
		if(lap > laps){
			lap = laps;
		}
		string clasificacionS = "lap " + lap + "/" + laps +"\n";
		// In modes 0 and 1 the lap line is shown under the stored time-attack record.
		if(raceMode > 1){
			raceInfoText.text = clasificacionS;
		}else{
			raceInfoText.text = timeAttackRecord + "\n" + clasificacionS;
		}

	}

	public Transform[] getCars(){
		return cars;
	}

	/// <summary>
	/// currentLap is shared by all cars and holds the highest lap any car has reached. Once it
	/// passes laps it is set back to laps, so every later finisher also triggers the finish branch.
	/// </summary>
	void checkLap(int car){
		int lap = carsWayPositions[car]/checkPointsLenght + 1;
		if(lap > currentLap){
			currentLap = lap;
			if(currentLap > laps){
				currentLap--;
				countDownText.enabled = true;
				if(cars[car].name == "carPlayer"){
					countDownText.text = "FINISH";
					if(raceMode == 1){//TimeAttack
						countDownText.text += "\n" + timeInfoText.text;
						int recordSlot = (globalVariables.cupSelected-1)*4+(globalVariables.trackSelected-1);
						// A record is written if the slot is unset (below 1) or this run's
						// hundredths are lower.
						if(globalVariables.timeAttackRecords[recordSlot] < 1 || globalVariables.timeAttackRecords[recordSlot] > (int)(raceTime*100)){
							globalVariables.timeAttackRecords[recordSlot] = (int)(raceTime*100);
						}
					}
					// The running check makes sure each car is added to finalClasification only
					// once, in finish order, with finalized as the next free slot.
					if(cars[car].gameObject.GetComponent<PlayerCar>().running){
						finalClasification[finalized] = car;
						finalized++;
						cars[car].gameObject.GetComponent<PlayerCar>().running = false;
					}
					Invoke("instanciarFuegosArtificiales",3);
				}else{
					if(cars[car].gameObject.GetComponent<IA_Car>().running){
						finalClasification[finalized] = car;
						finalized++;
						cars[car].gameObject.GetComponent<IA_Car>().running = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs 3 s after the player finishes. It shows the retry panel, spawns the win particles and a
	/// medal, and stores the medal in medals[mode-1, cup-1, track-1].
	/// </summary>
	void instanciarFuegosArtificiales(){
		for(int x=0;x<cars.Length;x++){
			if(cars[x].name == "carPlayer"){
				GetComponent<menuInGame>().invokePanelRetryNext();
				Instantiate(winPartic,cars[x].position+Vector3.up+cars[x].forward,transform.rotation);

				if(raceMode > 1){
					int playerClasification = getPlayerClasification(x);
					// Places 1, 2 and 3 map to medal values 3 (gold), 2 (silver) and 1 (bronze). A
					// stored medal is only ever raised, never lowered.
					if(playerClasification < 4){
						GameObject medal = Instantiate(medalSprite,cars[x].position+Vector3.up,transform.rotation); 
						if(playerClasification == 3){ //BRONZE
							medal.GetComponent<medal3dSprite>().setMedal(1);
							if(globalVariables.medals[globalVariables.gameModeSelected-1,globalVariables.cupSelected-1,globalVariables.trackSelected-1] < 1){
								globalVariables.medals[globalVariables.gameModeSelected-1,globalVariables.cupSelected-1,globalVariables.trackSelected-1] = 1;
							}
						}
						if(playerClasification == 2){ //SILVER
							medal.GetComponent<medal3dSprite>().setMedal(2);
							if(globalVariables.medals[globalVariables.gameModeSelected-1,globalVariables.cupSelected-1,globalVariables.trackSelected-1] < 2){
								globalVariables.medals[globalVariables.gameModeSelected-1,globalVariables.cupSelected-1,globalVariables.trackSelected-1] = 2;
							}
						}
						if(playerClasification == 1){ //GOLD
							medal.GetComponent<medal3dSprite>().setMedal(3);
							if(globalVariables.medals[globalVariables.gameModeSelected-1,globalVariables.cupSelected-1,globalVariables.trackSelected-1] < 3){
								globalVariables.medals[globalVariables.gameModeSelected-1,globalVariables.cupSelected-1,globalVariables.trackSelected-1] = 3;
								if(raceMode == 2){
								countDownText.text += "\nnew car avaliable";
								}
							}
						}
					}
				}else{
					// In modes 0 and 1 any finish earns gold and overwrites the stored value.
					GameObject medal = Instantiate(medalSprite,cars[0].position+Vector3.up,transform.rotation); 
					medal.GetComponent<medal3dSprite>().setMedal(3);
					globalVariables.medals[globalVariables.gameModeSelected-1,globalVariables.cupSelected-1,globalVariables.trackSelected-1] = 3;
				}
				
			}
		}
	}

	/// <summary>
	/// Returns the 1-based place of the first matching entry in finalClasification. It returns 1000
	/// if the car never finished (unfilled entries are -1), which leads to no medal.
	/// </summary>
	int getPlayerClasification(int carNumber){
		int result = 1000;
		for(int x=0;x<cars.Length;x++){
			if(finalClasification[x] == carNumber && result == 1000){
				result = x+1;
			}
		}
		return result;
	}

	public void checkGameMode(){
		raceMode = globalVariables.gameModeSelected;
		// Modes 1 and 9 hide the wheels of cars 1 to 5 and deactivate them, so cars must hold at
		// least six entries.
		if(raceMode == 1 || raceMode == 9){
			cars[1].gameObject.GetComponent<IA_Car>().hideWheels();
			cars[2].gameObject.GetComponent<IA_Car>().hideWheels();
			cars[3].gameObject.GetComponent<IA_Car>().hideWheels();
			cars[4].gameObject.GetComponent<IA_Car>().hideWheels();
			cars[5].gameObject.GetComponent<IA_Car>().hideWheels();
			cars[1].gameObject.SetActive(false);
			cars[2].gameObject.SetActive(false);
			cars[3].gameObject.SetActive(false);
			cars[4].gameObject.SetActive(false);
			cars[5].gameObject.SetActive(false);
		}
		if(raceMode == 3){
			nitroCount.transform.parent.gameObject.SetActive(false);
			nitroButton.SetActive(false);
			// Moves the item button up one level in the hierarchy before hiding it; Update shows
			// it again when the player holds an item.
			itemButton.transform.SetParent(itemButton.transform.parent.transform.parent);
			itemButton.SetActive(false);
		}else{
			nitroCount.rectTransform.sizeDelta = new Vector2(globalVariables.nitro*2, 80);
		}
	}

	private void timeOver(){
		cars[0].gameObject.GetComponent<PlayerCar>().running = false;
		countDownText.text = "TIME OVER";
		running = false;
		GetComponent<menuInGame>().invokePanelRetryNext();
	}

	public float getRaceTime(){
		return raceTime;
	}
}
