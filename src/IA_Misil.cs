/*
 * Moves a projectile along the track's waypoint loop until a car comes close ahead, then homes in
 * on that car and calls its Mine method on contact. Start caches the car list from the "System"
 * object's raceState, copies tuning values from globalVariables and picks a starting waypoint.
 * Update needs both arrays filled. Each frame Update ages the projectile, steers with either
 * IA_drive or gotoCar, and then moveMisil applies the motion. IA_drive writes thurstPower and
 * _velocity, which moveMisil then uses to move the projectile.
 */
using UnityEngine;

public class IA_Misil : MonoBehaviour {
	public Transform[] wayPoints;
	public int nextWayPointNumber;
	public GameObject explosion;

	private float lifeTime;

	private Transform[] cars;

	float turningPower;
	float thurstPower = -0.5f;
	float _gravity=-0.55f;
	float speedMultiplier = 1.2f;
	float hitoRadius = 7f;
	float accelerationSmooth = 0.1f;
	int nearestCar=-1; 
	Vector3 _velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
		cars=GameObject.Find("System").GetComponent<raceState>().getCars();
		_gravity=globalVariables._gravity;
		hitoRadius=globalVariables.hitoRadius;
		accelerationSmooth=globalVariables.accelerationSmooth;
		_velocity = transform.forward * 1;
		FindWayPoints ();
	}
	
	// Update is called once per frame
	void Update () {
		lifeTime+=Time.deltaTime;
		// For the first half second nearestCar stays -1, so the projectile always follows
		// waypoints right after launch.
		if(lifeTime>0.5f) checkCarsPos();
		if(nearestCar<0)IA_drive();
		else gotoCar();

		moveMisil();

	}
	void checkCarsPos(){
		// Reset on every call, so once no car is in range the projectile goes back to waypoint
		// driving.
		nearestCar=-1;
		float carDistMin=10;
		for(int i=0;i<cars.Length;i++){
			// Distance is measured from a point 6 units ahead, and only cars within 10 units of
			// that point count.
			float d = Vector3.Distance(cars[i].position,transform.position+transform.forward*6f);
			if(d<carDistMin){
				carDistMin=d;
				nearestCar=i;
			}
		}
	}
	void moveMisil(){
		float forwardSpeed = 37f;
		Vector3 gravity = new Vector3 (0, _gravity * Time.deltaTime, 0);
		_velocity+=gravity*4f;
		// The two damping factors together keep 0.912 of the velocity each frame.
		_velocity*=0.95f;
		_velocity*=0.96f;
		// With thurstPower at -0.3 this adds 37 × 1.2 × 0.3 = 13.32 units per second of forward
		// push.
		_velocity+= transform.forward * forwardSpeed * speedMultiplier * -thurstPower*Time.deltaTime;
		// _velocity is added straight to the position, so it acts as a per-frame displacement.
		transform.position+=_velocity;

		LayerMask layerMask = (1<<2)|(1<<10)|(1<<11);
		// After inversion the casts hit every layer except 2, 10 and 11.
		layerMask=~layerMask;
		RaycastHit hit ;
		Quaternion startRot = transform.rotation;
		Quaternion endRot;
		Vector3 upP=Vector3.up;
		Vector3 upF=Vector3.up;
		Vector3 upO=transform.position + transform.up * 1f;
		if(Physics.SphereCast(upO,0.1f,-Vector3.up, out hit,3f,layerMask)){
			if(hit.distance<1.6){
				// Snaps the projectile 0.6 above the ground. upP is sideways, and upF is forward
				// along the surface. The rotation moves 12% toward that pose each frame.
				transform.position=hit.point+new Vector3(0,0.6f,0);
				upP=Vector3.Cross(transform.forward,hit.normal);
				upF= Vector3.Cross(hit.normal,upP);
				startRot = transform.rotation;
				endRot = Quaternion.LookRotation(upF, hit.normal);
				transform.rotation = Quaternion.Lerp(startRot, endRot, 0.12f);
				_velocity+=transform.up*Time.deltaTime*0.6f;
			}

		}
		else{//se cae rotando!
			// With no ground within 3 units, it levels toward world up and pitches 20 degrees per
			// second.
			endRot = Quaternion.LookRotation(transform.forward, Vector3.up);
			transform.rotation = Quaternion.Lerp(startRot, endRot, 0.2f);
			transform.Rotate(20f*Time.deltaTime,0,0);
		}

		if (Physics.SphereCast (transform.position,0.1f, transform.forward, out hit, 2.3f)) {
		}

	}
	void gotoCar(){
		float dist= Vector3.Distance(cars[nearestCar].position,transform.position);
		if(dist<1.1f){
			// The player car and "AI (1)" to "AI (5)" get Mine and an explosion. Any other name is
			// only destroyed, with no explosion.
			switch(cars[nearestCar].name){
				case "carPlayer":
				cars[nearestCar].gameObject.GetComponent<PlayerCar>().Mine();
				Instantiate (explosion, transform.position, transform.rotation);
				break;
				case "AI (1)":
				cars[nearestCar].gameObject.GetComponent<IA_Car>().Mine();
				Instantiate (explosion, transform.position, transform.rotation);
				break;
				case "AI (2)":
				cars[nearestCar].gameObject.GetComponent<IA_Car>().Mine();
				Instantiate (explosion, transform.position, transform.rotation);
				break;
				case "AI (3)":
				cars[nearestCar].gameObject.GetComponent<IA_Car>().Mine();
				Instantiate (explosion, transform.position, transform.rotation);
				break;
				case "AI (4)":
				cars[nearestCar].gameObject.GetComponent<IA_Car>().Mine();
				Instantiate (explosion, transform.position, transform.rotation);
				break;
				case "AI (5)":
				cars[nearestCar].gameObject.GetComponent<IA_Car>().Mine();
				Instantiate (explosion, transform.position, transform.rotation);
				break;
				default:					
				break;
			}

			Destroy(gameObject);
		}
		Quaternion startRot = transform.rotation;
		transform.LookAt(cars[nearestCar]);
		// Beyond 2.2 units, the turn toward the car is blended 25% per frame. Closer in, the full
		// LookAt is kept.
		if(dist>2.2f) transform.rotation = Quaternion.Lerp(startRot, transform.rotation, 0.25f);
	}
	void IA_drive(){
		float minDotToStopAccel=2.0f;
		float minDotToStopThurst=20;
		Vector3 nextPos=wayPoints[nextWayPointNumber].position;
		// Flattening to the projectile's height makes both the distance and the angle horizontal.
		nextPos.y=transform.position.y;
		float d = Vector3.Distance(transform.position,nextPos);
		if(d<hitoRadius){
			nextWayPointNumber++;
			if(nextWayPointNumber>(wayPoints.Length-1))nextWayPointNumber=0;		
		}
		Vector3 relativePoint = transform.InverseTransformPoint(nextPos);
		// Angle in degrees to the waypoint, positive to the right.
		float angle =Mathf.Atan2(relativePoint.x, relativePoint.z)*Mathf.Rad2Deg;
		thurstPower= Mathf.Lerp(thurstPower,-0.3f,accelerationSmooth);
		if(angle> minDotToStopAccel){
			turningPower=Mathf.Lerp(turningPower, angle*0.02f+0.35f, 0.15f);
			if(angle>minDotToStopThurst){
				thurstPower= Mathf.Lerp(thurstPower,0,accelerationSmooth);
				_velocity*=0.9f;
			}
			else thurstPower= Mathf.Lerp(thurstPower,-0.3f+angle*0.005f,accelerationSmooth);
		}
		else if(angle<-minDotToStopAccel){
			turningPower=Mathf.Lerp(turningPower, angle*0.02f-0.35f, 0.15f);	
			if(angle<-minDotToStopThurst){
				thurstPower= Mathf.Lerp(thurstPower,0,accelerationSmooth);
				_velocity*=0.9f;
			}
			else thurstPower= Mathf.Lerp(thurstPower,-0.3f+angle*0.005f,accelerationSmooth);
		}

		//ataque a curva....
		float minAngleToAtack=25;
		float atackRandom=0.2f;
		if(angle<minAngleToAtack && angle>-minAngleToAtack && Random.Range(0,100)>90){
			turningPower+=Random.Range(-atackRandom,atackRandom);	
		}

		//hacemos una inerpolacion
		Quaternion startRot = transform.rotation;
		transform.LookAt(nextPos);
		// Turns 10% of the way toward the waypoint each frame.
		transform.rotation = Quaternion.Lerp(startRot, transform.rotation, 0.1f);

	}
	void FindWayPoints(){
		GameObject wp = GameObject.Find("wayPoints");
		int n = wp.transform.childCount;
		wayPoints = new Transform[n];
		for(int i=0;i<n;i++){
			wayPoints[i]=wp.transform.GetChild(i).transform;
		}
		// Finds the waypoint closest to a point 10 units ahead, then targets the one after it. If
		// it is the last child, it wraps to index 0.
		Vector3 cp= transform.position+transform.forward*10;
		float distMin=1000;
		int n_wp_min=-1; 
		for(int i=0;i<n;i++){
			float d = Vector3.Distance(cp,wayPoints[i].position);
			if(d<distMin){
				distMin=d;
				n_wp_min=i;
			}
		}
		nextWayPointNumber=n_wp_min;
		nextWayPointNumber++;
		if(nextWayPointNumber>(wayPoints.Length-1))nextWayPointNumber=0;		
	}
}
