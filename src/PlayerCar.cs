/*
 * Drives a player race car each frame: touch, gamepad/keyboard or gyro input sets a steering value
 * (turningPower) and a thrust value (thurstPower). moveCar turns those into a hand-made per-frame
 * displacement (_velocity), using sphere casts under four wheel axes for suspension, traction and
 * body tilt, and further casts for walls and bumps. The four wheel objects are unparented in Start
 * and placed in world space by moveCar, and the body is then fitted between them. Shared timers
 * (turboTime, oilTime, shieldTime), life and the hit flags link moveCar to the public item, hazard
 * and respawn methods that other scripts call. Checkpoint tracking counts laps, and cameraFollow
 * places the camera in one of four modes.
 */
using UnityEngine;

public class PlayerCar : MonoBehaviour {
	
	

	/// <summary>
	/// 0 is touch screen, 1 is gamepad/keyboard axes and buttons, 2 is gyro steering with touch
	/// buttons; Start overwrites this from globalVariables.
	/// </summary>
	public int controlMode;
	public Transform gyroTransform;

	/// <summary>
	/// Checkpoints are reached in array order; reaching the last one wraps to index 0 and adds a
	/// lap.
	/// </summary>
	public Transform[] checkPoints;   // arrastramos aqui los Checkpoints

	private int nextCheckPointNumber;
	private int lap;

	public GameObject cam;
	
	public GameObject wheelFR;
	public GameObject wheelFL;
	public GameObject wheelBR;
	public GameObject wheelBL;
	
	public Transform wheelFR_axis;
	public Transform wheelFL_axis;
	public Transform wheelBR_axis;
	public Transform wheelBL_axis;
	
	public ParticleSystem particFR;
	public ParticleSystem particFL;
	public ParticleSystem particBR;
	public ParticleSystem particBL;
	/// <summary>
	/// Emission modules are cached in Start so moveCar can switch each wheel's dust on and off
	/// without reading the particle systems again.
	/// </summary>
	ParticleSystem.EmissionModule particFR_em;
	ParticleSystem.EmissionModule particFL_em;
	ParticleSystem.EmissionModule particBR_em;
	ParticleSystem.EmissionModule particBL_em;
	
	/// <summary>
	/// World positions of the wheels after each frame's suspension pass; moveCar averages them to
	/// place and tilt the body, and Start seeds them.
	/// </summary>
	Vector3 wheelFR_wPos;
	Vector3 wheelFL_wPos;
	Vector3 wheelBR_wPos;
	Vector3 wheelBL_wPos;
	
	public ParticleSystem fireTrailR;
	public ParticleSystem fireTrailL;
	ParticleSystem.EmissionModule fireTrailR_em;
	ParticleSystem.EmissionModule fireTrailL_em;
	
	
	public GameObject glue;
	public GameObject oil;
	public GameObject mine;
	public GameObject misil;
	public GameObject shield;
	public GameObject machineGun;
	public GameObject explosion;
	
	/// <summary>
	/// Steering from -1 to 1, eased by Lerp in getControls so it never jumps straight to the
	/// target.
	/// </summary>
	float turningPower;
	/// <summary>
	/// Negative values push the car forward (gas targets -0.3), positive values push it backward;
	/// moveCar multiplies by -thurstPower.
	/// </summary>
	float thurstPower;
	
	/// <summary>
	/// Set only by the two front wheel casts; the car can steer only while one of them touches
	/// ground.
	/// </summary>
	bool turningWheelOnGround;
	
	
	/// <summary>
	/// Smoothed copy of the car position that the chase cameras orbit; it eases toward the car in
	/// cameraFollow and is moved directly by traslateCam and respawn.
	/// </summary>
	Vector3 camFollower;
	
	/// <summary>
	/// Seconds left; moveCar counts each down by the frame time, and effects apply only while the
	/// value is above 0.1.
	/// </summary>
	float turboTime;
	float oilTime;
	float shieldTime;
	
	
	public bool running;
	
	public GameObject sparcks;
	
	public Transform carrocerias;
	public Transform[] volantes;
	
	float dtime;
	
	
	public AudioSource _audio1;
	public AudioSource _audio2;
	public AudioSource _audio3;
	
	
	/// <summary>
	/// 0 means no item; getItem fills it only when empty and useItem clears it after use.
	/// </summary>
	int itemType;  // 1glue 2mine 3misil 4turbo 5oil 6shield 7machineGun 8life
	
	
	/// <summary>
	/// Set by Mine, restoreLife, hitLife and respawn, then turned into hitted and cleared on the
	/// next moveCar pass.
	/// </summary>
	bool explosionHitted;
	bool hitted;
	bool outOfTrack;
	
	
	public float camDist = 6.2f;
	public float camHeight = 3.5f;
	
	Quaternion oldQuat;
	Quaternion quat;
	
	
	////////////////////////////// NUEVO
	
	Rigidbody rb;
	
	/// <summary>
	/// Default only; Start replaces it with the value from globalVariables.
	/// </summary>
	private float _gravity = -0.55f;
	
	private float speedMultiplier = 1.1f;
	/// <summary>
	/// Displacement added to the position once per frame, so it is in units per frame, not per
	/// second.
	/// </summary>
	private Vector3 _velocity = Vector3.zero;
	/// <summary>
	/// Rebuilt from zero on every moveCar call and applied once to the Rigidbody at its end.
	/// </summary>
	private Vector3 _torque = Vector3.zero;
	
	
	/// <summary>
	/// Horizontal distance within which a checkpoint counts as reached.
	/// </summary>
	private float hitoRadius = 10f;
	
	private float accelerationSmooth = 0.03f;
	
	private float dist = 100.0f;
	private float life = 100f;
	
	
	
	private Vector3 auxF = Vector3.zero;
	private Vector3 auxR = Vector3.zero;
	private Vector3 auxB = Vector3.zero;
	private Vector3 auxL = Vector3.zero;
	private Vector3 aux_forward = Vector3.zero;
	private Vector3 aux_up = Vector3.zero;
	private Vector3 left = Vector3.up;
	private Vector3 newForward = Vector3.up;
	private Vector3 gravy = Vector3.zero;
	private Vector3 vPos = Vector3.zero;
	private Vector3 hitoPos = Vector3.zero;
	
	
	void Start(){

		camFollower = transform.position;

		// Seeding the wheel positions keeps the first body fit in moveCar from averaging zero
		// vectors.
		wheelFR_wPos = wheelFR.transform.position;
		wheelFL_wPos = wheelFL.transform.position;
		wheelBR_wPos = wheelBR.transform.position;
		wheelBL_wPos = wheelBL.transform.position;
		
		Vector3 pos = wheelFR.transform.position + wheelFL.transform.position + wheelBR.transform.position + wheelBL.transform.position;
		pos *= 0.25f;
		
		

		// Unparented wheels do not follow the body's transform; moveCar places them itself, and
		// explodeDead can throw them free after the car is disabled.
		wheelFR.transform.parent = null;
		wheelFL.transform.parent = null;
		wheelBR.transform.parent = null;
		wheelBL.transform.parent = null;
		
		particFR_em = particFR.emission;
		particFL_em = particFL.emission;
		particBR_em = particBR.emission;
		particBL_em = particBL.emission;
		
		fireTrailR_em = fireTrailR.emission;
		fireTrailL_em = fireTrailL.emission;
		
		
		
		///NUEVO
		_gravity = globalVariables._gravity;
		// Physics tuning and the control mode come from globalVariables, so the inspector defaults
		// above are replaced here.
		hitoRadius = globalVariables.hitoRadius;
		accelerationSmooth = globalVariables.accelerationSmooth;
		controlMode = globalVariables.controlMode;

		// Gives the camera the car's heading and then turns it 180 degrees about Y.
		cam.transform.eulerAngles = new Vector3(cam.transform.eulerAngles.x, transform.eulerAngles.y, cam.transform.eulerAngles.z);
		cam.transform.Rotate(0f, 180f, 0f);


		showSelectedCar();

		// moveCar adds torque through this Rigidbody every frame, so it must be fetched before the
		// first Update.
		rb = GetComponent<Rigidbody>();
	}
	
	

	void Update(){

		// While not running, input and checkpoints are skipped and thrust eases toward zero at 10%
		// per frame, but the car is still simulated and the camera still updated.
		if(running){
			run();
			trackingCheckPoints();
		}
			else thurstPower = Mathf.Lerp(thurstPower, 0f, 0.1f);
			
		
		moveCar();
		moveWheels();
		cameraFollow();


		
	}
	
	
	void run(){
		
		
		getControls();
		
		

		
	}
	
	void getControls(){

		// Touch layout: the left half steers (the leftmost fifth turns to -1, the rest of that
		// half to +1); on the right half the bottom third is gas and the middle third is gas plus
		// item or nitro.
		if(controlMode==0){
			Input.gyro.enabled = false;
			bool isOnGas = false;
			bool axisScreen = false;
			for(int x=0; x<Input.touchCount; x++){
				Vector2 touchPos = Input.GetTouch(x).position;
				// Screen.width and Screen.height are ints, so these screen splits use integer
				// division.
				if(touchPos.x<Screen.width/2){
					if(touchPos.x<Screen.width/5){
						turningPower = Mathf.Lerp(turningPower, -1.00f, 0.15f);
						axisScreen = true;
					}
					else{
						turningPower = Mathf.Lerp(turningPower, 1.0f, 0.15f);
						axisScreen = true;
					}
				}
				else{
					if(touchPos.y<Screen.height/3) isOnGas = true;
					if(touchPos.y>Screen.height/3  &&  touchPos.y<(Screen.height/3)*2){
						// Game mode 3 uses held items instead of nitro; useItem clears itemType,
						// so holding the button uses the item only once.
						if(globalVariables.gameModeSelected==3){
							useItem();
						}
						else{
							// While held with more than 3 nitro, turboTime is refreshed to 0.2
							// each frame, staying over moveCar's 0.1 threshold, and nitro drains
							// at 6 per second.
							if(globalVariables.nitro>3f){
								turboTime = 0.2f;
								globalVariables.nitro -= Time.deltaTime*6f;
							}
						}
						isOnGas = true;
					}
				}
				
			}
			
			
			// The accelerationSmooth fraction per frame sets how fast thrust builds toward the
			// forward target of -0.3 and how fast it dies away on release.
			if(isOnGas) thurstPower = Mathf.Lerp(thurstPower, -0.3f, accelerationSmooth);
				else thurstPower = Mathf.Lerp(thurstPower, 0f, accelerationSmooth);
			
			// With no steering touch, turningPower loses 15% of its value per frame toward
			// straight ahead.
			if(!axisScreen){
				turningPower = Mathf.Lerp(turningPower, 0.0f, 0.15f);
			}
		}
		
		
		
		if(controlMode==1){
			Input.gyro.enabled = false;
			turningPower = Mathf.Lerp(turningPower, Input.GetAxis("Horizontal"), 0.15f);
			
			
			bool lessThurst = false;
			
			
			
			// Button names are built from the bindings in globalVariables, so remapping changes
			// the logical axis name each frame.
			if(Input.GetButton("Gamepad_Button_"+globalVariables.button_B_selected))
				thurstPower = Mathf.Lerp(thurstPower, 1.0f, accelerationSmooth);
			else{
				if(Input.GetButton("Gamepad_Button_"+globalVariables.button_A_selected)  ||  Input.GetButton("Fire1")){
					lessThurst = true;
				}
				if(Input.GetButton("Gamepad_Button_"+globalVariables.button_C_selected)  ||  Input.GetButton("Fire3")){
					lessThurst = true;
					if(globalVariables.gameModeSelected==3){
						useItem();
					}
					else{
						if(globalVariables.nitro>3f){
							turboTime = 0.2f;
							globalVariables.nitro -= Time.deltaTime*6f;
						}
					}
				}
			}

			if(Input.GetButtonDown("Gamepad_Button_"+globalVariables.button_Camera_selected))
			{ nextCam(); }
			if(Input.GetKeyDown(KeyCode.C)){
				nextCam();
			}


			// Reverse thrust is capped at 0.12, well under the 0.3 magnitude of forward thrust.
			if(thurstPower>0.12f) thurstPower = 0.12f;
			
			
			if(lessThurst)
				thurstPower = Mathf.Lerp(thurstPower, -0.3f, accelerationSmooth);
				else thurstPower = Mathf.Lerp(thurstPower, 0f, accelerationSmooth);
		}
		
		
		
		if(controlMode==2){


			// Only this mode switches the gyroscope on; modes 0 and 1 turn it off every frame.
			Input.gyro.enabled = true;



			bool isOnGas = false;
			for(int x=0; x<Input.touchCount; x++){
				Vector2 touchPos = Input.GetTouch(x).position;
				// The left half is ignored here because steering comes from the gyro.
				if(touchPos.x<Screen.width/2) continue;
				else{
					if(touchPos.y<Screen.height/3) isOnGas = true;
					if(touchPos.y>Screen.height/3  &&  touchPos.y<(Screen.height/3)*2){
						if(globalVariables.gameModeSelected==3){
							useItem();
						}
						else{
							if(globalVariables.nitro>3f){
								turboTime = 0.2f;
								globalVariables.nitro -= Time.deltaTime*6f;
							}
						}
						isOnGas = true;
					}
				}
				
			}
			
			
			if(isOnGas) thurstPower = Mathf.Lerp(thurstPower, -0.3f, accelerationSmooth);
				else thurstPower = Mathf.Lerp(thurstPower, 0f, accelerationSmooth);
			
			



			bool axisScreen = false;
			float minGyroPos = 0.12f;

			Gyroscope gyro = Input.gyro;
			gyroTransform.rotation = gyro.attitude;

			// Tilt is read from the world Y of a transform given the gyro attitude; values between
			// -0.12 and 0.12 are a dead zone.
			float iy = -gyroTransform.up.y;
			if(iy > minGyroPos){
				// Tilt is tripled and clamped, e.g. 0.2 gives 0.6 and 0.5 gives 1.5, clamped to 1.
				iy *= 3f;
				if(iy>1f) iy = 1f;
				turningPower = Mathf.Lerp(turningPower, iy, 0.15f);
				axisScreen = true;
			}
			
			// A positive iy that passed the first test is never below -0.12, so only one branch
			// runs per frame.
			if(iy < -minGyroPos){
				iy *= 3f;
				if(iy<-1f) iy = -1f;
				turningPower = Mathf.Lerp(turningPower, iy, 0.15f);
				axisScreen = true;
			}
			
			if(!axisScreen){
				turningPower = Mathf.Lerp(turningPower, 0.0f, 0.15f);
			}
		}
		
		
	}
	

	

	
	
	
	
	/// <summary>
	/// Runs every frame: wheel suspension and traction, thrust, steering, fitting body position and
	/// tilt to the wheels, ground alignment, wall probes, damage, timers and sounds, in that order.
	/// </summary>
	void moveCar(){
		
		dtime = Time.deltaTime;
		
		
		// Gravity lowers the per-frame displacement by _gravity times the frame time.
		gravy.Set(0.0f, _gravity*dtime, 0.0f);
		_velocity += gravy;
		
		// Drag is a fixed 1.5% per frame and is not scaled by frame time.
		_velocity *= 0.985f;
		
		
		// With no thrust and a speed under 0.06, speed halves each frame so the car settles
		// instead of creeping.
		if(thurstPower>-0.001  &&  thurstPower<0.001  &&  _velocity.magnitude<0.06f){
			_velocity *= 0.5f;
		}
		
		transform.position += _velocity;
		
		
		
		// Casts hit every layer except 2, 10 and 11.
		LayerMask layMask = 1 << 2;
		layMask = layMask | (1 << 10);
		layMask = layMask | (1 << 11);
		layMask = ~layMask;
		RaycastHit hit;
		
		
		
		// Suspension length: a wheel cast reaches 1 unit below its axis with a 0.35 radius, and
		// the wheel sits 0.05 below the cast's contact distance.
		float hitTestMag = 1.0f;
		
		float _wheelSize = 0.35f;
		float _suspentionAxisSize = 0.3f;
		float _suspentionSize = _wheelSize - _suspentionAxisSize;

		turningWheelOnGround = false;
		
		
		bool outTrack = false;
		
		bool glueOrNoTrackDown = false;
		
		bool breakMotion = false;
		

		// Compares the direction of travel with the facing; the difference passes 0.33 when they
		// differ by about 19 degrees or more, which counts as sliding. A car at rest gives a zero
		// normalized vector, so the difference is 1 and also counts.
		Vector3 vel = _velocity.normalized;
		vel -= transform.forward;
		
		if(vel.magnitude>0.33f){
			breakMotion = true;
			glueOrNoTrackDown = true;
		}
		
		
		// Sums traction: 1 per wheel on a collider tagged raceTrack, 0.56 per wheel on any other
		// surface, nothing for airborne wheels or while oiled, so full thrust needs four wheels on
		// track.
		float wheelsOnGround = 0f;
		_torque = Vector3.zero;
		
		
		outOfTrack = false;
		
		float _speedSuspentionControl = 15f;
		// Traction per wheel when the cast hits something not tagged raceTrack.
		float _noTrackControl = 0.56f;
		
		float _glueControl = 0.993f;
		bool glueTrack = false;
		
		float _glueDownControl = 0.93f;

		
		
		
		
		
		
		/////////////////////////////////   FRONT RIGHT WHEEL   ////////////////////////////
		vPos = wheelFR_axis.position;
		// Each wheel has the same block; only the torque signs, particle system and (for back
		// wheels) fire trail differ.
		if(Physics.SphereCast(vPos, _wheelSize, -transform.up, out hit, hitTestMag, layMask)){
			
			
			outTrack = false;
			
			wheelFR.transform.position = vPos - transform.up*(hit.distance+_suspentionSize);
			
			
			// Compression scales torque: a hit at distance 0.4 gives (1 - 0.4) * 15 = 9, so this
			// wheel adds (-9, 0, 9).
			float xx = (hitTestMag-hit.distance) * _speedSuspentionControl;
			
			_torque += new Vector3(-xx, 0, xx);
			
			
			var auxvel = transform.up*(hitTestMag-hit.distance);
			// Compression also lifts the car: the same 0.6 pushes 0.18 * frame time along the
			// car's up.
			_velocity += auxvel * dtime *0.3f;
			
			
			
			
			// While oilTime is 0.1 or more the wheel gives no traction and no sliding friction.
			if(oilTime<0.1f){
				
				if(hit.collider.tag=="raceTrack"){
					
					wheelsOnGround += 1f;
					
				}
				else{
					
					outOfTrack = true;
					outTrack = true;
					wheelsOnGround += _noTrackControl;
					
				}
				
				
				// Each grounded wheel with traction removes 0.7% of speed, up to four times per
				// frame.
				_velocity *= _glueControl;
				if(glueOrNoTrackDown){
					glueTrack = true;
				}
				
			}
			
			
			
			// Each grounded wheel removes 7% of downward speed, damping landings.
			if(_velocity.y<0f) _velocity.y *= (_glueDownControl);
			
			
			wheelFR_wPos = wheelFR.transform.position;
			turningWheelOnGround = true;
			
			// Dust shows at the contact point while sliding or off track.
			if(breakMotion  ||  outTrack){
				particFR.transform.position = hit.point;
				particFR_em.enabled = true;}
			else particFR_em.enabled = false;
		}
		else{
			
			// An airborne wheel adds a fixed torque of 5 per axis, hangs at full length and
			// records 0.8 below its axis for the body fit.
			_torque += new Vector3(5f, 0, -5f);
			
			wheelFR.transform.position = vPos - transform.up*hitTestMag;
			wheelFR_wPos = vPos - transform.up*0.8f;
			particFR_em.enabled = false;
			_velocity.y -= 0.12f*dtime;
		}
		/////////////////////////////////   FRONT RIGHT WHEEL   ////////////////////////////
		
		
		
		
		
		
		
		/////////////////////////////////   FRONT LEFT WHEEL   ////////////////////////////
		vPos = wheelFL_axis.position;
		if(Physics.SphereCast(vPos, _wheelSize, -transform.up, out hit, hitTestMag, layMask)){


			
			outTrack = false;
			
			wheelFL.transform.position = vPos - transform.up*(hit.distance+_suspentionSize);
			
			
			float xx = (hitTestMag-hit.distance) * _speedSuspentionControl;
			
			_torque += new Vector3(-xx, 0, -xx);
			
			
			var auxvel = transform.up*(hitTestMag-hit.distance);
			_velocity += auxvel * dtime *0.3f;
			
			
			
			if(oilTime<0.1f){
				
				
				if(hit.collider.tag=="raceTrack"){
					
					wheelsOnGround += 1f;
					
				}
				else{
					outOfTrack = true;
					outTrack = true;
					wheelsOnGround += _noTrackControl;
					
				}
				

				

				_velocity *= _glueControl;
				if(glueOrNoTrackDown){
					glueTrack = true;
				}
				
			}
			
			
			
			if(_velocity.y<0f) _velocity.y *= (_glueDownControl);


			wheelFL_wPos = wheelFL.transform.position;
			turningWheelOnGround = true;
			
			if(breakMotion  ||  outTrack){
				particFL.transform.position = hit.point;
				particFL_em.enabled = true;}
			else particFL_em.enabled = false;
		}
		else{
			
			_torque += new Vector3(5f, 0, 5f);
			
			wheelFL.transform.position = vPos - transform.up*hitTestMag;
			wheelFL_wPos = vPos - transform.up*0.8f;
			particFL_em.enabled = false;
			_velocity.y -= 0.12f*dtime;
		}
		/////////////////////////////////   FRONT LEFT WHEEL   ////////////////////////////
		
		
		
		
		
		/////////////////////////////////   BACK RIGHT WHEEL   ////////////////////////////
		vPos = wheelBR_axis.position;
		if(Physics.SphereCast(vPos, _wheelSize, -transform.up, out hit, hitTestMag, layMask)){
			
			
			outTrack = false;
			
			wheelBR.transform.position = vPos - transform.up*(hit.distance+_suspentionSize);
			

			float xx = (hitTestMag-hit.distance) * _speedSuspentionControl;
			
			_torque += new Vector3(xx, 0, xx);
			
			
			var auxvel = transform.up*(hitTestMag-hit.distance);
			_velocity += auxvel * dtime *0.3f;
			
			
			if(oilTime<0.1f){
				
				
				if(hit.collider.tag=="raceTrack"){
					
					wheelsOnGround += 1f;
					
				}
				else{
					outOfTrack = true;
					outTrack = true;
					wheelsOnGround += _noTrackControl;
					
				}
				
				
				_velocity *= _glueControl;
				if(glueOrNoTrackDown){
					glueTrack = true;
				}
				
			}
			
			
			
			if(_velocity.y<0f) _velocity.y *= (_glueDownControl);
			
			
			wheelBR_wPos = wheelBR.transform.position;
			
			if(breakMotion  ||  outTrack){
				particBR.transform.position = hit.point;
				particBR_em.enabled = true;}
			else particBR_em.enabled = false;
			
			// Fire trails on the back wheels show only while turboTime is above 0.1 and the wheel
			// is grounded.
			if(turboTime>0.1f){
				fireTrailR.transform.position = hit.point + new Vector3(0, 0.16f, 0);
				fireTrailR_em.enabled = true;
			}
			else fireTrailR_em.enabled = false;
		}
		else{
			
			_torque += new Vector3(-5f, 0, -5f);
			
			wheelBR.transform.position = vPos - transform.up*hitTestMag;
			wheelBR_wPos = vPos - transform.up*0.8f;
			particBR_em.enabled = false;
			_velocity.y -= 0.12f*dtime;
			
			fireTrailR_em.enabled = false;
		}
		/////////////////////////////////   BACK RIGHT WHEEL   ////////////////////////////
		
		
		
		
		
		
		/////////////////////////////////   BACK LEFT WHEEL   ////////////////////////////
		vPos = wheelBL_axis.position;
		if(Physics.SphereCast(vPos, _wheelSize, -transform.up, out hit, hitTestMag, layMask)){
			
			
			outTrack = false;
			
			wheelBL.transform.position = vPos - transform.up*(hit.distance+_suspentionSize);
			
			
			float xx = (hitTestMag-hit.distance) * _speedSuspentionControl;
			
			_torque += new Vector3(xx, 0, -xx);
			
			var auxvel = transform.up*(hitTestMag-hit.distance);
			_velocity += auxvel * dtime *0.3f;
			
			
			if(oilTime<0.1f){
				
				
				if(hit.collider.tag=="raceTrack"){
					
					wheelsOnGround += 1f;
					
				}
				else{
					outOfTrack = true;
					outTrack = true;
					wheelsOnGround += _noTrackControl;
					
				}
				
				

				_velocity *= _glueControl;
				if(glueOrNoTrackDown){
					glueTrack = true;
				}
				
			}
			
			
			
			if(_velocity.y<0f) _velocity.y *= (_glueDownControl);
			
			
			wheelBL_wPos = wheelBL.transform.position;
			
			
			if(breakMotion  ||  outTrack){
				particBL.transform.position = hit.point;
				particBL_em.enabled = true;}
			else particBL_em.enabled = false;
			
			if(turboTime>0.1f){
				fireTrailL.transform.position = hit.point + new Vector3(0, 0.16f, 0);
				fireTrailL_em.enabled = true;
			}
			else fireTrailL_em.enabled = false;
		}
		else{
			
			_torque += new Vector3(-5f, 0, 5f);
			
			wheelBL.transform.position = vPos - transform.up*hitTestMag;
			wheelBL_wPos = vPos - transform.up*0.8f;
			particBL_em.enabled = false;
			_velocity.y -= 0.12f*dtime;
			
			fireTrailL_em.enabled = false;
		}




		/////////////////////////////////   BACK LEFT WHEEL   ////////////////////////////

		
		
		
		
		
		

		
		
		
		if(outOfTrack){
			// Off track costs 0.8 life per second; wall hits below cost 0.8 per frame.
			life -= 0.8f* Time.deltaTime;
		}
		
		// Forward push equals speedMultiplier * -thurstPower * wheelsOnGround * frame time, e.g.
		// 1.1 * 0.3 * 4 = 1.32 units per second each second with four wheels on track.
		_velocity += transform.forward*speedMultiplier*-thurstPower*wheelsOnGround*dtime;
		
		
		if(turningWheelOnGround){
			if(thurstPower>0.05f  || thurstPower<-0.05f  ||  _velocity.magnitude>0.04f){
				
				// Turn rate falls with speed: 1.35 at rest, 1.35 / 1.1 ≈ 1.23 at 0.2 units per
				// frame.
				float velAux = 1.35f / (_velocity.magnitude*0.5f+1f);
				
				// Oiled cars yaw at up to 300 degrees per second times velAux, otherwise 130; the
				// sign flips when thrust is positive so reversing steers the other way, and a roll
				// of turningPower * speed * 3.8 degrees is added each frame.
				if(oilTime>0.1f){
					
					if(thurstPower>0f)transform.Rotate(0f, (-turningPower*dtime*velAux*300f), 0f);
					else transform.Rotate(0f, (turningPower*dtime*velAux*300f), 0f);
					
					if(thurstPower>0f)transform.Rotate(0f, 0f, (-turningPower*_velocity.magnitude*3.8f));
					else transform.Rotate(0f, 0f, (turningPower*_velocity.magnitude*3.8f));
				}
				else{

					if(thurstPower>0f) transform.Rotate(0f, (-turningPower*dtime*velAux*130f), 0f);
					else transform.Rotate(0f, (turningPower*dtime*velAux*130f), 0f);
					if(thurstPower>0f) transform.Rotate(0f, 0f, (-turningPower*_velocity.magnitude*3.8f));
					else transform.Rotate(0f, 0f, (turningPower*_velocity.magnitude*3.8f));
				}
				
				
				
				
			}
		}
		
		
		
		
		
		
		
		// The body moves halfway toward the centre of the four wheels, so suspension heights set
		// its position.
		vPos = wheelFR_wPos + wheelFL_wPos + wheelBR_wPos + wheelBL_wPos;
		vPos *= 0.25f;
		transform.position = (transform.position + vPos)*0.5f;
		
		
		
		// Midpoints of the front, right, back and left wheel pairs give the vectors for the body's
		// orientation.
		auxF = (wheelFR_wPos+wheelFL_wPos)*0.5f;
		auxR = (wheelFR_wPos+wheelBR_wPos)*0.5f;
		auxB = (wheelBR_wPos+wheelBL_wPos)*0.5f;
		auxL = (wheelFL_wPos+wheelBL_wPos)*0.5f;


		
		// LookAt overwrites the rotation, so the pre-fit rotation is saved to blend from.
		oldQuat = transform.rotation;
		
		
		// Forward comes from the direction to the front midpoint minus the direction to the back
		// one; up is the sum of the up vectors found when facing the right and left midpoints.
		transform.LookAt(auxF);
		aux_forward = transform.forward;
		
		transform.LookAt(auxR);
		aux_up = transform.up;
		
		transform.LookAt(auxB);
		aux_forward -= transform.forward;
		
		transform.LookAt(auxL);
		aux_up += transform.up;
		
		quat = Quaternion.LookRotation(aux_forward, aux_up);
		
		// Moves 15% of the way to the wheel-fitted rotation each frame.
		transform.rotation = Quaternion.Lerp(oldQuat, quat, 0.15f);
		
		oldQuat = transform.rotation;
		
		vPos = transform.position + transform.up*0.4f;
		// A thin cast down from 0.4 above the body decides how the body aligns with the ground
		// beneath it.
		if(Physics.SphereCast(vPos, 0.1f, -Vector3.up, out hit, 1.25f, layMask)){
			
			
			// A normal with Y above 0.35 (surface up to about 69 degrees) counts as drivable;
			// pointing nose-down past -0.17 adds extra downward speed, and the body eases 5% per
			// frame toward the surface plane.
			if(hit.normal.y>0.35f){
				
				
				if(transform.forward.y<-0.17f) _velocity -= Vector3.up*0.85f*Time.deltaTime;
				
				
				// The two cross products project the current forward onto the surface plane while
				// keeping the car's heading.
				left = Vector3.Cross(transform.forward, hit.normal);
				newForward = Vector3.Cross(hit.normal, left);
			
				oldQuat = transform.rotation;
				quat = Quaternion.LookRotation(newForward, hit.normal);
				transform.rotation = Quaternion.Lerp(oldQuat, quat, 0.05f);
				
				
			}
			else{
				
				// On steeper surfaces the body eases toward world-up at 3.5% per frame.
				quat = Quaternion.LookRotation(transform.forward, Vector3.up);
				transform.rotation = Quaternion.Lerp(oldQuat, quat, 0.035f);
				
			}
			
		}
		else{	
			// With no ground below, the car eases toward level, pitches 15 degrees per second and
			// gains 1% speed per frame.
			quat = Quaternion.LookRotation(transform.forward, Vector3.up);
			transform.rotation = Quaternion.Lerp(oldQuat, quat, 0.015f);
			transform.Rotate(15f*dtime, 0f, 0f);
			_velocity *= 1.01f;
		}
		
		
		
		
		// A positive X rotation pitches the nose down at 15 degrees per second until forward.y
		// falls to -0.75, where it reverses.
		if(transform.forward.y>-0.75f) transform.Rotate(15f*dtime, 0f, 0f);
		else transform.Rotate(-15f*dtime, 0f, 0f);
		
		
		
		
		
		
		
		
		
		wheelFR.transform.rotation = transform.rotation;
		wheelFL.transform.rotation = transform.rotation;
		wheelBR.transform.rotation = transform.rotation;
		wheelBL.transform.rotation = transform.rotation;
		
		
		
		// Front wheels yaw up to 40 degrees with the steering value.
		wheelFR.transform.Rotate(0f, turningPower*40f, 0f);
		wheelFL.transform.Rotate(0f, turningPower*40f, 0f);
		
		
		
		var _bounce = 0.3f;
		layMask = 1 << 2;
		layMask = layMask | (1 << 10);
		layMask = layMask | (1 << 11);
		layMask = ~layMask;
		// The cast sweeps the frame's displacement from 0.4 above the body; on a hit the car snaps
		// to the contact point and keeps 88% of its speed, so it does not pass through thin
		// geometry.
		if(Physics.SphereCast(vPos-_velocity, _bounce, _velocity.normalized, out hit, _velocity.magnitude, layMask)){
			
			transform.position = hit.point;
			_velocity *= 0.88f;
			
		}
		
		
		hitted = false;
		// Wall probes use a mask that excludes only layers 2 and 10, so layer 11 is hit here,
		// unlike the ground casts.
		layMask = 1 << 2;
		layMask = layMask | (1 << 10);
		layMask = ~layMask;
		
		
		vPos = transform.position + transform.up*0.6f;
		// Four probes reach 1.4 ahead and behind from points 0.3 to each side; each hit pushes 0.1
		// along the surface normal, keeps 88% of speed, spawns sparks and marks the car as hit.
		if(Physics.SphereCast(vPos + transform.right*0.3f, 0.1f, transform.forward, out hit, 1.4f, layMask)){
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		if(Physics.SphereCast(vPos + transform.right*-0.3f, 0.1f, transform.forward, out hit, 1.4f, layMask)){
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		
		if(Physics.SphereCast(vPos + transform.right*0.3f, 0.1f, -transform.forward, out hit, 1.4f, layMask)){
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		if(Physics.SphereCast(vPos + transform.right*-0.3f, 0.1f, -transform.forward, out hit, 1.4f, layMask)){
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		
		
		// Four side probes reach 0.9 from points 0.4 ahead and behind, also adding a yaw torque of
		// 5 that turns the car away from the wall.
		if(Physics.SphereCast(vPos + transform.forward*0.4f, 0.1f, transform.right, out hit, 0.9f, layMask)){
			
			_torque += new Vector3(0.0f, -5f, 0f);
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		if(Physics.SphereCast(vPos + transform.forward*-0.4f, 0.1f, transform.right, out hit, 0.9f, layMask)){
			
			_torque += new Vector3(0.0f, 5f, 0f);
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		if(Physics.SphereCast(vPos + transform.forward*0.4f, 0.1f, -transform.right, out hit, 0.9f, layMask)){
			
			_torque += new Vector3(0.0f, 5f, 0f);
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		
		if(Physics.SphereCast(vPos + transform.forward*-0.4f, 0.1f, -transform.right, out hit, 0.9f, layMask)){
			
			_torque += new Vector3(0.0f, -5f, 0f);
			
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate(sparcks, hit.point, transform.rotation);
			
			hitted = true;
		}
		
		
		
		

		
		
		if(hitted){
			// Each frame with a wall hit costs 0.8 life regardless of frame time.
			life -= 0.8f;
		}
		

		// Off-track and explosion events report as hitted only after the damage above, so they do
		// not cost the 0.8 wall penalty.
		if(outOfTrack || explosionHitted){
			hitted = true;
			explosionHitted = false;
		}
		
		// Once life is below zero the car explodes; explodeDead deactivates it, which stops
		// further updates.
		if(life<0f){
			explodeDead();
		}
		

		// All torque from suspension, airborne wheels and wall probes is applied once, scaled by
		// 10, relative to the car.
		rb.AddRelativeTorque(_torque*10f);
		
		
		
		if(turboTime>0f){
			turboTime -= dtime;
			if(turboTime>0.1f){
				// While turbo is above 0.1, thrust grows 1.5% and moves 9% toward -0.395, a
				// stronger forward target than normal gas.
				thurstPower *= 1.015f;
				thurstPower = Mathf.Lerp(thurstPower, -0.395f, 0.09f);
			}
		}
		
		if(oilTime>0f) oilTime -= dtime;
		
		if(shieldTime>0f) shieldTime -= dtime;
		
		

		
		// Engine pitch follows thrust: 0.4 at idle, |0.4 - 0.3 * 4.2| = 0.86 at full gas.
		_audio1.pitch = Mathf.Abs(0.4f+thurstPower*4.2f);
		
		
		
		// The slide sound plays only when a grounded wheel with traction was sliding, at 0.6 *
		// speed capped at 0.65.
		if(glueTrack){
			
			float xVol = 0.6f*_velocity.magnitude;
			if(xVol>0.65f) xVol = 0.65f;
			_audio2.volume = xVol;
		}
		else _audio2.volume = 0f;
		
		
		
		
		

		
		
	}
	
	

	
	
	
	/// <summary>
	/// Wheel meshes spin from thrust, not from speed, at 3600 degrees per second per unit of thrust
	/// about their local Z.
	/// </summary>
	void moveWheels(){
		
		float value = -thurstPower*3600f*Time.deltaTime;
		
		wheelFR.transform.GetChild(0).transform.Rotate(0f, 0f, value);
		wheelFL.transform.GetChild(0).transform.Rotate(0f, 0f, value);
		wheelBR.transform.GetChild(0).transform.Rotate(0f, 0f, value);
		wheelBL.transform.GetChild(0).transform.Rotate(0f, 0f, value);

	}
	
	
	/// <summary>
	/// Total checkpoints passed as one rising number, e.g. 10 checkpoints, lap 2, next index 3
	/// gives 23.
	/// </summary>
	public int getNextWayP(){
		return nextCheckPointNumber + lap*checkPoints.Length;
	}
	
	
	void trackingCheckPoints(){
		
		
		// devolvemos la distancia hacia el siguiente Checkpoint (recorrido completo del circuito)
		
		hitoPos = checkPoints[nextCheckPointNumber].position;
		// Height is ignored, so the check is a horizontal circle around the checkpoint.
		hitoPos.y = transform.position.y;
		dist = Vector3.Distance(transform.position, hitoPos);
		
		// At most one checkpoint can be taken per frame.
		if( dist < hitoRadius )
		{
			nextCheckPointNumber++;
			
			_audio3.Play();
			
			// si hemos dado toda la vuelta al circuito
			if (nextCheckPointNumber > (checkPoints.Length -1))
			{
				
				nextCheckPointNumber = 0;
				
				lap++;
				
			}
		}
		
		
	}
	
	
	
	
	void cameraFollow(){


		
		if(running){
			
			// Modes 0 and default are a chase view, 1 a fixed-pitch view from above and behind, 2
			// a cockpit view with a per-car offset, 3 a hood view with the body hidden.
			switch(globalVariables.cameraModeSelected) {
				
			case 0:
				
				carrocerias.gameObject.SetActive(true);

				// The offsets use the camera's own axes, so the camera orbits the smoothed follow
				// point and turns 10% per frame toward the car's rotation.
				cam.transform.position = camFollower + -cam.transform.forward * camDist + cam.transform.up * camHeight;
				
				cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, transform.rotation, 0.1f);
				
				break;
				
				
			case 1:
				
				cam.transform.position = camFollower;
				
				Quaternion auxR = cam.transform.rotation;
				
				// Pitch is fixed at 12 degrees and only the car's yaw is followed, blended 10% per
				// frame before stepping 9 back and 6 up.
				cam.transform.eulerAngles = new Vector3(12f, transform.eulerAngles.y, 0f);
				cam.transform.rotation = Quaternion.Lerp(auxR, cam.transform.rotation, 0.1f);
				
				cam.transform.position -= cam.transform.forward * 9f;
				cam.transform.position += cam.transform.up * 6f;
				
				
				break;
				
			case 2:
				
				// Cockpit offsets are indexed by the selected car, matching the body kept by
				// showSelectedCar.
				int indx = globalVariables.carSelected;
				
				switch (indx) {
					
				case 0:
					cam.transform.position = transform.position + cam.transform.up*0.95f - transform.forward*0.1f - transform.right*0.15f;
					break;
					
				case 1:
					cam.transform.position = transform.position + cam.transform.up*0.85f - transform.forward*0.6f;
					break;
					
				case 2:
					cam.transform.position = transform.position + cam.transform.up*0.95f + transform.forward*0.1f;
					break;
					
				case 3:
					cam.transform.position = transform.position + cam.transform.up*1.15f + transform.forward*0.4f - transform.right*0.4f;
					break;
					
				case 4:
					cam.transform.position = transform.position + cam.transform.up*0.75f - transform.forward*0.15f - transform.right*0.35f;
					break;
					
				case 5:
					cam.transform.position = transform.position + cam.transform.up*0.8f + transform.forward*0.15f - transform.right*0.15f;
					break;
					
				case 6:
					cam.transform.position = transform.position + cam.transform.up*0.95f + transform.forward*0.15f - transform.right*0.15f;
					break;
					
				case 7:
					cam.transform.position = transform.position + cam.transform.up*0.78f + transform.forward*0.45f - transform.right*0.3f;
					break;
					
				case 8:
					cam.transform.position = transform.position + cam.transform.up*0.7f + transform.forward*0.2f;
					break;
					
				case 9:
					cam.transform.position = transform.position + cam.transform.up*0.85f + transform.forward*0.15f - transform.right*0.35f;
					break;
					
				case 10:
					cam.transform.position = transform.position + cam.transform.up*0.78f + transform.forward*0.45f - transform.right*0.3f;
					break;
					
				case 11:
					cam.transform.position = transform.position + cam.transform.up*0.78f + transform.forward*0.45f - transform.right*0.3f;
					break;
					
				case 12:
					cam.transform.position = transform.position + cam.transform.up*0.85f + transform.forward*0.45f - transform.right*0.3f;
					break;
					
				case 13:
					cam.transform.position = transform.position + cam.transform.up*1.05f + transform.forward*0.05f - transform.right*0.3f;
					break;
					
				case 14:
					cam.transform.position = transform.position + cam.transform.up*1.05f + transform.forward*0.25f - transform.right*0.3f;
					break;
					
				case 15:
					cam.transform.position = transform.position + cam.transform.up*0.95f + transform.forward*0.05f - transform.right*0.2f;
					break;
					
				case 16:
					cam.transform.position = transform.position + cam.transform.up*0.78f + transform.forward*0.05f - transform.right*0.2f;
					break;

				case 17:
					cam.transform.position = transform.position + cam.transform.up*0.78f - transform.forward*0.05f;
					break;

				case 18:
					cam.transform.position = transform.position + cam.transform.up*0.9f - transform.forward*0.45f;
					break;

				case 19:
					cam.transform.position = transform.position + cam.transform.up*0.9f - transform.forward*0.65f;
					break;

				case 20:
					cam.transform.position = transform.position + cam.transform.up*1.05f + transform.forward*0.25f - transform.right*0.16f;
					break;

				case 21:
					cam.transform.position = transform.position + cam.transform.up*1.0f + transform.forward*1.05f - transform.right*0.22f;
					break;

				case 22:
					cam.transform.position = transform.position + cam.transform.up*0.85f + transform.forward*0.5f - transform.right*0.2f;
					break;
				}
				
				// The selected car's steering wheel model turns 50 degrees per unit of steering.
				volantes[indx].eulerAngles = new Vector3(volantes[indx].eulerAngles.x, volantes[indx].eulerAngles.y, turningPower*-50);
				
				cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, transform.rotation, 0.5f);
				
				cam.transform.Rotate(-10f, 0f, 0f);
				

				break;
				
			case 3:
				
				carrocerias.gameObject.SetActive(false);

				cam.transform.position = transform.position + cam.transform.up*0.9f + transform.forward*0.7f;

				cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, transform.rotation, 0.5f);

				cam.transform.Rotate(-10f, 0f, 0f);
				
				break;
				
				
				
			default:
				
				carrocerias.gameObject.SetActive(true);

				cam.transform.position = camFollower + -cam.transform.forward * camDist + cam.transform.up * camHeight;
				
				cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, transform.rotation, 0.1f);
				
				
				break;
			}
			
			
			
			

			// For the two outside views, a ray from car to camera moves the camera to one unit
			// past any blocking geometry along its forward, in front of the obstacle.
			if (globalVariables.cameraModeSelected < 2){
				
				LayerMask layerMask = 1 << 2;
				layerMask = layerMask | (1 << 10);
				layerMask = layerMask | (1 << 11);
				layerMask = ~layerMask;
				RaycastHit hit;
				Vector3 auxDir = cam.transform.position - transform.position;
				if(Physics.Raycast(transform.position, auxDir.normalized, out hit, auxDir.magnitude, layerMask)){
					
					cam.transform.position = hit.point + cam.transform.forward;
					
				}
			}
			
			// The follow point moves 25% toward the car each frame after the camera is placed, so
			// the chase views lag slightly.
			camFollower = Vector3.Lerp(camFollower, transform.position, 0.25f);
			
		}
		else{



			// Before or after a race the camera orbits the car at 26 degrees per second.
			carrocerias.gameObject.SetActive(true);

			cam.transform.position = transform.position;
			
			cam.transform.Rotate(0f, 26f*Time.deltaTime, 0f);

			cam.transform.position += -cam.transform.forward * camDist + cam.transform.up *camHeight;

			
		}
		
		
	}


	public void traslateCam(Vector3 despl){
		// camFollower otherwise only eases toward the car, so this shifts the chase camera's
		// centre by the whole offset in one step.
		camFollower += despl;
	}
	
	
	
	
	
	
	
	public void nextCam(){
		// Cycles modes 0 to 3 and wraps after 3, so the default camera case is not reached from
		// here.
		globalVariables.cameraModeSelected ++;
		
		if(globalVariables.cameraModeSelected > 3) globalVariables.cameraModeSelected = 0;
	}
	
	
	
	
	
	
	
	
	public void turboBoost(){
		turboTime = 3f;
	}
	
	
	
	
	
	////// ENTRAR en el trigger de una rampa
	
	public void Jump(){
		
		// The lift scales with speed: at 0.5 units per frame, 0.2 up and 0.02 forward are added.
		rb.AddTorque(new Vector3(40f, 0f, 0f));
		float mag = (_velocity.magnitude*0.4f); 
		_velocity += Vector3.up * mag + transform.forward*mag*0.1f;
		
		
		turboTime = 0.1f;
	}
	
	
	
	
	
	
	
	////// un escudo ataca tu coche
	
	public void shieldBumped(Vector3 hitDit){
		
		// Keeps 65% of speed, adds 0.7 of the given direction and costs 3 life.
		_velocity *= 0.65f;
		_velocity += hitDit*0.7f;
		life -= 3f;
		hitted = true;
		
	}

	
	
	
	
	
	
	
	////// IMPACTO EN UNA MINA
	
	public void Mine(){
		
		// An active shield (shieldTime 0.1 or more) blocks the whole effect.
		if(shieldTime<0.1f){
			rb.AddTorque(new Vector3(UnityEngine.Random.Range(-210, 210), UnityEngine.Random.Range(-210, 210), UnityEngine.Random.Range(-410, 410)));
			transform.Rotate(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-40, 40));
			// Costs 12 life, keeps 30% of speed and adds an upward kick of 0.5 and 0.2 forward.
			life -= 12f;
			
			explosionHitted = true;
			_velocity *= 0.3f;
			
			_velocity += Vector3.up * 0.5f + transform.forward*0.2f;
		}
		
		
	}
	
	
	
	
	
	
	////// PISAR UN CHARCO ACEITOSO
	
	public void Oil(){
		
		// For two seconds the wheels give no traction and steering switches to the faster
		// 300-degree rate.
		oilTime = 2f;
	}
	
	
	
	
	
	////// ALCANZAR UN CHICLE
	
	public void Glue(){
		
		// A one-off loss of 45% of current speed.
		_velocity *= 0.55f;
	}
	
	
	
	////// COGER NITRO
	
	public void getNitro(){
		// Each pickup adds 10 nitro, capped at 100.
		globalVariables.nitro += 10f;
		if(globalVariables.nitro>100f) globalVariables.nitro = 100f;
	}
	
	
	
	
	
	
	
	public void getItem(){
		
		// Random.Range with ints excludes the upper bound, so the roll is 1 to 8, matching every
		// item type; a held item is never replaced.
		if(itemType==0) itemType = UnityEngine.Random.Range(1, 9);
		
		
	}
	
	
	
	
	
	public void SetSpeedMultiplier(float sMult){
		
		speedMultiplier = sMult;

	}
	
	
	
	
	/// <summary>
	/// Keeps only the body child whose index equals carSelected and destroys the others, walking
	/// from the last index down.
	/// </summary>
	void showSelectedCar(){

		int count = carrocerias.childCount;
		
		for(int x=count-1; x>-1; x--){
			
			if(x==globalVariables.carSelected) carrocerias.GetChild(x).gameObject.SetActive(true);
			else Destroy(carrocerias.GetChild(x).gameObject);
			
			
		}

		
		
		
		// These car indices hide the first child (the mesh spun by moveWheels) of every wheel.
		if(globalVariables.carSelected==5  ||  globalVariables.carSelected==6  ||  globalVariables.carSelected==16  ||  globalVariables.carSelected==18  ||  globalVariables.carSelected==19  ||  globalVariables.carSelected==20){
			
			wheelFR.transform.GetChild(0).gameObject.SetActive(false);
			wheelFL.transform.GetChild(0).gameObject.SetActive(false);
			wheelBR.transform.GetChild(0).gameObject.SetActive(false);
			wheelBL.transform.GetChild(0).gameObject.SetActive(false);
			
		}
		
	}
	
	
	
	
	
	public bool isHitted(){
		
		// moveCar resets this at its wall-probe stage, so it reports the latest frame's hits,
		// off-track state or explosion.
		return hitted;
		
	}
	
	
	
	
	public float getLife(){
		return life;
		
	}
	
	
	
	////// ALCANZAR UNA CAJITA CON LIFE   //////
	
	public void restoreLife(){
		
		// Restores full life and flags an explosion so the next frame reports the car as hit.
		life = 100f;
		explosionHitted = true;
	}
	
	
	
	
	////// un impacto de una bala en el coche   //////
	
	public void hitLife(float damage){
		
		// Damage is ignored while a shield is active.
		if(shieldTime < 0.1f){
			life -= damage;
			explosionHitted = true;
		}
	}
	
	
	
	
	

	public void respawn(){
		
		life -= 15f;
		explosionHitted = true;
		
		
		// Returns the car to the checkpoint before the next one, wrapping from 0 to the last
		// index, one unit above it; it costs 15 life and clears speed.
		int aux = nextCheckPointNumber;
		aux--;
		if(aux<0) aux = checkPoints.Length-1;

		transform.position = checkPoints[aux].position + Vector3.up;
		transform.rotation = checkPoints[aux].rotation;

		_velocity = Vector3.zero;
		// Moving the follow point and camera directly stops the camera sweeping across the track.
		camFollower = transform.position;
		cam.transform.position = transform.position;

	}
	
	
	
	
	
	
	
	public void explodeDead(){
		
		hitted = false;
		
		Instantiate(explosion, transform.position, transform.rotation);

		
		
		// The unparented wheels get colliders and gravity, are pushed up and diagonally outward
		// from their corner with random spin, and stay in the scene after the car is deactivated.
		wheelFR.GetComponent<Collider>().enabled = true;
		wheelFR.GetComponent<Rigidbody>().useGravity = true;
		wheelFR.GetComponent<Rigidbody>().AddForce((transform.up*2f + transform.forward + transform.right)*5000f);
		wheelFR.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190));
		
		wheelFL.GetComponent<Collider>().enabled = true;
		wheelFL.GetComponent<Rigidbody>().useGravity = true;
		wheelFL.GetComponent<Rigidbody>().AddForce((transform.up*2f + transform.forward - transform.right)*5000f);
		wheelFL.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190));
		
		wheelBR.GetComponent<Collider>().enabled = true;
		wheelBR.GetComponent<Rigidbody>().useGravity = true;
		wheelBR.GetComponent<Rigidbody>().AddForce((transform.up*2f - transform.forward + transform.right)*5000f);
		wheelBR.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190));
		
		wheelBL.GetComponent<Collider>().enabled = true;
		wheelBL.GetComponent<Rigidbody>().useGravity = true;
		wheelBL.GetComponent<Rigidbody>().AddForce((transform.up*2f - transform.forward - transform.right)*5000f);
		wheelBL.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190), UnityEngine.Random.Range(-190, 190));
		

		gameObject.SetActive(false);
	}
	
	
	
	
	
	
	
	public int GetPlayerItem(){
		
		return itemType;
		
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Spawns or applies the held item; glue, mine and oil drop at the car with identity rotation,
	/// the missile starts 2.1 ahead, and shield and machine gun attach to the car.
	/// </summary>
	void useItem(){
		
		
		switch(itemType){
			
			
		case 1:
			Instantiate(glue, transform.position, new Quaternion());
			break;
			
		case 2:
			Instantiate(mine, transform.position, new Quaternion());
			break;
			
		case 3:
			Instantiate(misil, transform.position + transform.forward*2.1f, transform.rotation);
			break;
			
		case 4:
			turboBoost();
			break;
			
		case 5:
			Instantiate(oil, transform.position, new Quaternion());
			break;
			
		case 6:
			GameObject st = Instantiate(shield, transform.position, transform.rotation);
			st.transform.parent = transform;
			// Sets the nine-second protection window that Mine and hitLife check.
			shieldTime = 9f;
			break;
			
		case 7:
			GameObject smg = Instantiate(machineGun, transform.position, transform.rotation);
			smg.transform.position += transform.up*0.4f + transform.forward*1f;
			smg.transform.parent = transform;
			break;
			
		case 8:
			restoreLife();
			break;
			
		default:
			break;
		}
		
		// The item slot empties even when nothing was held.
		itemType = 0;
		
		
	}
	
	
}
