/*
 * Drives one computer-controlled car in a Unity racing game, steering it toward a looped list of
 * way points while counting checkpoints and laps. Each frame, Update lets the AI set thrust and
 * steering, then moveCar runs a hand-made physics step. Sphere casts under the four wheels place
 * them and feed suspension and tilt torque. The body is then levelled from the wheel positions and
 * pushed out of walls, and damage is applied. The public methods are hooks that pickups, hazards
 * and race code call to change speed, life, timers or held item; useItem spends the held item
 * during the race.
 */
using UnityEngine;

public class IA_Car : MonoBehaviour {
	public Transform[] wayPoints;
	/// <summary>
	/// Index into wayPoints of the point being steered toward; it wraps to 0 after the last one.
	/// </summary>
	private int nextWayPointNumber;

	public Transform[] checkPoints;
	/// <summary>
	/// Index into checkPoints of the next checkpoint to pass; together with lap it gives race
	/// progress.
	/// </summary>
	private int nextCheckPointNumber;
	private int lap;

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
	private ParticleSystem.EmissionModule particFR_em;
	private ParticleSystem.EmissionModule particFL_em;
	private ParticleSystem.EmissionModule particBR_em;
	private ParticleSystem.EmissionModule particBL_em;

	/// <summary>
	/// Ground contact point of each wheel from the last frame. moveCar averages these to set body
	/// height and builds the body's orientation from them.
	/// </summary>
	private Vector3 wheelFR_wPos;
	private Vector3 wheelFL_wPos;
	private Vector3 wheelBR_wPos;
	private Vector3 wheelBL_wPos;

	public ParticleSystem fireTrailR;
	public ParticleSystem fireTrailL;
	private ParticleSystem.EmissionModule fireTrailR_em;
	private ParticleSystem.EmissionModule fireTrailL_em;
	//power ******************
	public GameObject glue;
	public GameObject oil;
	public GameObject mine;
	public GameObject misil;
	public GameObject shield;
	public GameObject machineGun;
	public GameObject explosion;

	//______control
	private float turningPower;
	/// <summary>
	/// Negative values push forward, because moveCar adds forward * -thurstPower. For example, -0.3
	/// is normal cruising and -0.405 is the turbo target.
	/// </summary>
	private float thurstPower;
	private float _gravity= -0.55f; 
	private bool turningWheelOnGround;
	private float speedMultiplier = 1.1f;
	private float hitoRadius = 10f;
	public float speedreductorIA=1f;
	private float turboTime;
	private float oilTime;
	private float shieldTime;
	/// <summary>
	/// Displacement in world units per frame, added straight to position. Gravity and push forces
	/// are scaled by deltaTime before being added to it.
	/// </summary>
	private Vector3 _velocity = Vector3.zero;
	private Vector3 _torque = Vector3.zero;
	private float accelerationSmooth = 0.03f;
	public bool running;
	public GameObject sparcks;
	public Transform carrocerias;
	private float dist = 100f;
	private float dtime;
	private float life = 100f;
	private Vector3 auxF=Vector3.zero;
	private Vector3 auxR=Vector3.zero;
	private Vector3 auxB=Vector3.zero;
	private Vector3 auxL=Vector3.zero;
	private Vector3 aux_forward=Vector3.zero;
	private Vector3 aux_up=Vector3.zero;
	private Quaternion oldQuat;
	private Quaternion quat;
	private Vector3 left=Vector3.up;
	private Vector3 newForward=Vector3.up;
	private Vector3 gravy = Vector3.zero;
	private Vector3 vPos = Vector3.zero;
	public bool selRndCar=true;
	private float deadAngle = 3.3f;
	private float maxAngleThursting = 20f;
	/// <summary>
	/// Fuel for AI nitro bursts, from 0 to 100. getNitro refills it and IA_drive burns it.
	/// </summary>
	private float nitro = 90f;
	private bool inCurve;
	private bool useNitroSwitch;
	private bool useNitro;
	public AudioSource _audio1;
	public AudioSource _audio2;
	/// <summary>
	/// 0 means no item is held. getItem only fills an empty slot with a value from 1 to 8, and
	/// useItem clears it back to 0.
	/// </summary>
	private int itemType;
	private Vector3 hitoPos=Vector3.zero;
	private bool explosionHitted;
	public int raceMode;
	private Rigidbody rb;
	private bool hitted;
	private bool outOfTrack;

	void Start() {
		// Wheel positions are stored before the wheels are unparented. This gives moveCar valid
		// contact points on its first frame.
		wheelFR_wPos = wheelFR.transform.position;
		wheelFL_wPos = wheelFL.transform.position;
		wheelBR_wPos = wheelBR.transform.position;
		wheelBL_wPos = wheelBL.transform.position;
		Vector3 centroWheels=wheelFR.transform.position+wheelFL.transform.position+wheelBR.transform.position+wheelBL.transform.position; 
		centroWheels *= 0.25f;

		// Unparented wheels keep their world placement when the body moves or tilts. moveCar sets
		// their position and rotation itself every frame.
		wheelFR.transform.parent = null;
		wheelFL.transform.parent = null;
		wheelBR.transform.parent = null;
		wheelBL.transform.parent = null;
		particFR_em=particFR.emission;
		particFL_em=particFL.emission;
		particBR_em=particBR.emission;
		particBL_em=particBL.emission;
		fireTrailR_em=fireTrailR.emission;
		fireTrailL_em=fireTrailL.emission;
		// Values from globalVariables replace the field defaults above, so those defaults only
		// matter if the globals are not set.
		_gravity=globalVariables._gravity;
		hitoRadius = globalVariables.hitoRadius;
		accelerationSmooth=globalVariables.accelerationSmooth;

		raceMode=globalVariables.gameModeSelected;
		RandomCarSelection ();
		rb = GetComponent<Rigidbody> ();
	}

	void Update() {
		if (running) {
			run ();
			trackingCheckPoints();
		} else {
			// When not running, thrust eases toward 0 by 10% per frame. moveCar still runs, so the
			// car coasts and settles under gravity.
			thurstPower = Mathf.Lerp(thurstPower, 0f, 0.1f);
		}
		moveCar ();
		moveWheels ();
	}
	private void run(){
		IA_drive ();
	}
	/// <summary>
	/// Aims at the current way point, flattened to the car's height, and turns its angle into
	/// targets for steering and thrust. It also decides when to use nitro or the held item.
	/// </summary>
	private void IA_drive(){
		inCurve = false;
		useNitro = false;
		hitoPos = wayPoints[nextWayPointNumber].position;
		hitoPos.y = transform.position.y;
		dist = Vector3.Distance(transform.position, hitoPos);

		// Way points count as reached within 8 units on the horizontal plane. After the last one
		// the index wraps to 0.
		if (dist < 8f) {
			nextWayPointNumber++;
			if (nextWayPointNumber > wayPoints.Length - 1) {
				nextWayPointNumber = 0;
			}
		}
		Vector3 dir = transform.InverseTransformPoint(hitoPos);
		// Signed angle in degrees to the target in the car's own frame: positive means the target
		// is to the right, and 0 means straight ahead.
		float ang = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
		thurstPower = Mathf.Lerp(thurstPower, -0.30f, accelerationSmooth);

		if (ang > deadAngle) {
			// Steering eases 15% per frame toward a target that grows with the angle. For example,
			// ang = 10 gives 10*0.02+0.35 = 0.55, and thrust then aims at -0.3+10*0.0056 = -0.244,
			// so the car slows a little in turns.
			turningPower = Mathf.Lerp(turningPower, (ang * 0.02f) + 0.35f, 0.15f);
			// Past 20 degrees the car almost lifts off the throttle (target -0.01) and is marked
			// inCurve, which is when offensive items may be dropped.
			if (ang > maxAngleThursting) {
				thurstPower = Mathf.Lerp(thurstPower, -0.01f, accelerationSmooth);
				inCurve = true;
			} else {
				thurstPower = Mathf.Lerp(thurstPower, -0.300f + (ang * 0.0056f), accelerationSmooth);
			}
		} else if (ang < -deadAngle) {
			turningPower = Mathf.Lerp(turningPower, (ang * 0.02f) - 0.35f, 0.15f);
			if (ang < -maxAngleThursting) {
				thurstPower = Mathf.Lerp(thurstPower, -0.01f, accelerationSmooth);
				inCurve = true;
			} else {
				thurstPower = Mathf.Lerp(thurstPower, -0.300f -  (ang * 0.0056f), accelerationSmooth);
			}
		} else {
			// Only when roughly straight (within deadAngle). Each frame there is a 1.7% chance to
			// flip the nitro switch, so bursts come and go at random.
			if (Random.Range (0f, 100f) >98.3f) {
				useNitroSwitch = !useNitroSwitch;
			}
			// Nitro is used only with more than 3 fuel and with the way point between 21 and 99
			// units away, which keeps it off the final approach to a turn.
			if (nitro > 3f && useNitroSwitch && dist < 99f &&  dist>21f) {
				useNitro = true;
			}
		}
		// In race mode 3 the item replaces nitro. Random.Range(0, 100) returns 0 to 99, so "> 95"
		// fires on 4% of eligible frames. Items 1, 2, 5 and 8 go off in curves; items 3, 4, 6 and
		// 7 go off on straights.
		if (raceMode == 3) {
			if (inCurve && Random.Range (0, 100) > 95) {
				if (itemType == 1 || itemType == 2 || itemType == 5 || itemType == 8) {
					useItem ();
				}
			}
			if (useNitro && Random.Range (0, 100) > 95) {
				if (itemType == 3 || itemType == 4 || itemType == 6 || itemType == 7) {
					useItem ();
				}
			}
		} else {
			if (useNitro) {
				// A turboTime of 0.2 is above the 0.1 threshold used in moveCar, so thrust is
				// pulled toward -0.405 and the rear fire trails show while nitro is held.
				turboTime = 0.2f;
				nitro -= Time.deltaTime * 6f;
			}
		}
	}
	/// <summary>
	/// Runs one physics step. It integrates velocity, probes each wheel, adds thrust and steering,
	/// aligns the body to the wheels and the ground, resolves collisions, then updates damage,
	/// timers and audio.
	/// </summary>
	private void moveCar(){ 
		dtime = Time.deltaTime;
		gravy.Set (0f, _gravity*dtime, 0f);
		_velocity += gravy;
		// Air drag of 1.5% per frame.
		_velocity *= 0.985f;
		// With no thrust and under 0.06 units per frame, speed is halved each frame so the car
		// comes to rest instead of creeping.
		if (thurstPower>-0.001 && thurstPower<0.001 && _velocity.magnitude<0.06f) {
			_velocity *= 0.5f;
		}

		transform.position += _velocity;
		// Layer mask that excludes layers 2, 10 and 11 from the ground and sweep casts.
		int laycast = ~((1 << 2) | (1 << 10) | (1 << 11));
		RaycastHit hit;
		float distRay = 1f;
		float wheelR = 0.35f;
		float wheelLine = 0.3f;
		// The wheel sits 0.05 below its contact distance, which is the wheel radius minus the line
		// offset.
		float difSa_R = wheelR - wheelLine;
		turningWheelOnGround = false;
		bool drifting = false;
		bool tireSmoking = false;
		bool playAudio2 = false;
		Vector3 driftingDif = _velocity.normalized;
		driftingDif -= transform.forward;
		// Velocity direction and facing differ enough (more than 0.33 between the unit vectors) to
		// count as sliding, which turns on tire smoke and the skid sound.
		if (driftingDif.magnitude > 0.33f) {
			drifting = true;
			tireSmoking = true;
		}
		float surfaceMounting = 0f;
		_torque = Vector3.zero;

		outOfTrack = false;
		vPos = wheelFR_axis.position;
		// Each grounded wheel does the same things. It pushes the body up in proportion to its
		// compression (1 - hit distance) and adds roll and pitch torque with signs set by its
		// corner. It adds 1 to surfaceMounting on track and 0.62 off track, unless oil is active,
		// and softens downward velocity by 7%.
		if (Physics.SphereCast(vPos, wheelR, -transform.up, out hit, distRay, laycast)) {
			wheelFR.transform.position = vPos - transform.up * (hit.distance + difSa_R);
			float gTorque = (distRay - hit.distance) * 15f;
			_torque += new Vector3 (-gTorque, 0f, gTorque);
			_velocity += transform.up * (distRay - hit.distance) * dtime *0.3f;
			bool offTrack = false;
			if (oilTime < 0.1f) {
				if (hit.collider.tag == "raceTrack") {
					surfaceMounting += 1f;
				} else {
					outOfTrack = true;
					offTrack = true;
					surfaceMounting += 0.62f;
				}
			_velocity *= 0.993f;
				if (tireSmoking) {
					playAudio2 = true;
				}
			}
			if (_velocity.y < 0f) {
				_velocity.y *= 0.93f;
			}

			wheelFR_wPos = wheelFR.transform.position;
			turningWheelOnGround = true;
			if (drifting || offTrack) {
				particFR.transform.position = hit.point;
				particFR_em.enabled = true;
			} else {
				particFR_em.enabled = false;
			}
		} else {
			// An airborne corner adds a fixed torque of ±5 and hangs its wheel at full ray length.
			// Its contact point is set 0.8 below the axis so the body tilts toward that side.
			_torque += new Vector3 (5f, 0f, -5f);
			wheelFR.transform.position = vPos - transform.up * distRay;
			wheelFR_wPos = vPos - transform.up * 0.8f;
			particFR_em.enabled = false;
			_velocity.y -= 0.12f *dtime;
		} 
		vPos = wheelFL_axis.position;
		if (Physics.SphereCast(vPos, wheelR, -transform.up, out hit, distRay, laycast)) {
			wheelFL.transform.position = vPos - transform.up * (hit.distance + difSa_R);
			float gTorque = (distRay - hit.distance) * 15f;
			_torque += new Vector3 (-gTorque, 0f, -gTorque);
			_velocity += transform.up * (distRay - hit.distance) * dtime *0.3f;
			bool offTrack = false;
			if (oilTime < 0.1f) {
				if (hit.collider.tag == "raceTrack") {
					surfaceMounting += 1f;
				} else {
					outOfTrack = true;
					offTrack = true;
					surfaceMounting += 0.62f;
				}
				_velocity *= 0.993f;
				if (tireSmoking) {
					playAudio2 = true;
				}
			}
			if (_velocity.y < 0f) {
				_velocity.y *= 0.93f;
			}
			wheelFL_wPos = wheelFL.transform.position;
			turningWheelOnGround = true;
			if (drifting || offTrack) {
				particFL.transform.position = hit.point;
				particFL_em.enabled = true;
			} else {
				particFL_em.enabled = false;
			}
		} else {
			_torque += new Vector3 (5f, 0f, 5f);
			wheelFL.transform.position = vPos - transform.up * distRay;
			wheelFL_wPos = vPos - transform.up * 0.8f;
			particFL_em.enabled = false;
			_velocity.y -= 0.12f * dtime;
		} 
		vPos = wheelBR_axis.position;
		if (Physics.SphereCast(vPos, wheelR, -transform.up, out hit, distRay, laycast)) {
			wheelBR.transform.position = vPos - transform.up *(hit.distance+difSa_R);
			float gTorque = (distRay - hit.distance) * 15f;
			_torque += new Vector3 (gTorque, 0f, gTorque);
			_velocity += transform.up * (distRay - hit.distance) * dtime * 0.3f;
			bool offTrack = false;
			if (oilTime < 0.1f) {
				if (hit.collider.tag == "raceTrack") {
					surfaceMounting += 1f;
				} else {
					outOfTrack = true;
					offTrack = true;
					surfaceMounting += 0.62f;
				}
				_velocity *= 0.993f;
				if (tireSmoking) {
					playAudio2 = true;
				}
			}
			if (_velocity.y < 0f) {
				_velocity.y *= 0.93f;
			}

			wheelBR_wPos = wheelBR.transform.position;
			if (drifting || offTrack) {
				particBR.transform.position = hit.point;
				particBR_em.enabled = true;
			} else {
				particBR_em.enabled = false;
			}
			// Only rear wheels that touch the ground show fire trails during turbo.
			if (turboTime > 0.1f) {
				fireTrailR.transform.position = hit.point+new Vector3(0f,0.16f,0f);
				fireTrailR_em.enabled = true;
			} else {
				fireTrailR_em.enabled = false;
			}
		} else {
			_torque += new Vector3 (-5f, 0f, -5f);
			wheelBR.transform.position = vPos - transform.up * distRay;
			wheelBR_wPos = vPos - transform.up * 0.8f;
			particBR_em.enabled = false;
			_velocity.y -= 0.12f * dtime;
			fireTrailR_em.enabled = false;
		} 
		vPos = wheelBL_axis.position;
		if (Physics.SphereCast(vPos, wheelR, -transform.up, out hit, distRay, laycast)) {
			wheelBL.transform.position = vPos - transform.up * (hit.distance+difSa_R);
			float gTorque = (distRay - hit.distance) * 15f;
			_torque += new Vector3 (gTorque, 0f, -gTorque);
			_velocity += transform.up * (distRay - hit.distance) * dtime * 0.3f;
			bool offTrack = false;
			if (oilTime < 0.1f) {
				if (hit.collider.tag == "raceTrack") {
					surfaceMounting += 1f;
				} else {
					outOfTrack = true;
					offTrack = true;
					surfaceMounting += 0.62f;
				}
				_velocity *= 0.993f;
				if (tireSmoking) {
					playAudio2 = true;
				}
			}
			if (_velocity.y < 0f) {
				_velocity.y *= 0.93f;
			}
			wheelBL_wPos = wheelBL.transform.position;
			if (drifting || offTrack) {
				particBL.transform.position = hit.point;
				particBL_em.enabled = true;
			} else {
				particBL_em.enabled = false;
			}
			if (turboTime > 0.1f) {
				fireTrailL.transform.position = hit.point+new Vector3(0f,0.16f,0f);
				fireTrailL_em.enabled = true;
			} else {
				fireTrailL_em.enabled = false;
			}
			
		} else {
			_torque += new Vector3 (-5f, 0f, 5f);
			wheelBL.transform.position = vPos - transform.up * distRay;
			wheelBL_wPos = vPos - transform.up * 0.8f;
			particBL_em.enabled = false;
			_velocity.y -= 0.12f *dtime;
			fireTrailL_em.enabled = false;
		} 
		// Off-track driving costs 0.8 life per second.
		if (outOfTrack) {
			life -=0.8f*Time.deltaTime;
		}

		// Forward push scales with how many wheels grip. For example, thrust -0.3 with all four
		// wheels on track (surfaceMounting 4), multipliers 1.1 and 1, and dt 0.016 adds
		// 1.1*0.3*4*0.016 ≈ 0.021 per frame. Under oil, surfaceMounting stays 0, so there is no
		// push.
		_velocity += transform.forward * speedMultiplier * speedreductorIA * -thurstPower*surfaceMounting*dtime;
		// Only a front wheel on the ground sets turningWheelOnGround, so steering needs front
		// grip.
		if (turningWheelOnGround) {
			if (thurstPower > 0.05f || thurstPower < -0.05f || _velocity.magnitude > 0.04f) {
				// Steering eases off with speed. For example, |v| = 0.4 gives 1.35/1.2 = 1.125,
				// while a car at rest gets 1.35. Oil raises the yaw gain from 130 to 300, and the
				// extra z rotation leans the body into the turn.
				float ntp = 1.35f / ((_velocity.magnitude * 0.5f) + 1f);
				if (oilTime > 0.1f) {
					if (thurstPower > 0f) {
						transform.Rotate (0f, -turningPower * dtime * ntp * 300f, 0f);
						transform.Rotate(0f,0f,-turningPower*_velocity.magnitude*3.8f);
					} else {
						transform.Rotate (0f, turningPower * dtime * ntp * 300f, 0f);
						transform.Rotate(0f,0f,turningPower*_velocity.magnitude*3.8f);
					}
				} else {
					if (thurstPower > 0f) {
						transform.Rotate (0f, -turningPower * dtime * ntp * 130f, 0f);
						transform.Rotate(0f,0f,-turningPower*_velocity.magnitude*3.8f);
					} else {
						transform.Rotate (0f, turningPower * dtime * ntp * 130f, 0f);
						transform.Rotate(0f,0f,turningPower*_velocity.magnitude*3.8f);
					}
				}
			}
		}
		vPos = wheelFR_wPos + wheelFL_wPos + wheelBR_wPos + wheelBL_wPos;
		vPos *= 0.25f;
		// Height follows the wheels: position moves halfway to the centroid of the four contact
		// points.
		transform.position = (transform.position + vPos) * 0.5f;

		auxF = (wheelFR_wPos + wheelFL_wPos) * 0.5f;
		auxR = (wheelFR_wPos + wheelBR_wPos) * 0.5f;
		auxB = (wheelBR_wPos + wheelBL_wPos) * 0.5f;
		auxL = (wheelFL_wPos + wheelBL_wPos) * 0.5f;
		oldQuat = transform.rotation;
		// LookAt toward the front, right, back and left edge midpoints samples the wheel plane.
		// Forward is taken from front minus back, and up from the sum of the right and left looks.
		// The body then eases 15% toward that rotation.
		transform.LookAt (auxF);
		aux_forward = transform.forward;
		transform.LookAt (auxR);
		aux_up = transform.up;
		transform.LookAt (auxB);
		aux_forward -= transform.forward;
		transform.LookAt (auxL);
		aux_up += transform.up;
		quat = Quaternion.LookRotation (aux_forward, aux_up);
		transform.rotation = Quaternion.Lerp (oldQuat, quat, 0.15f);
		oldQuat = transform.rotation;
		//clampToGrouond
		vPos = transform.position + transform.up * 0.4f;
		// Ground under the body with normal.y above 0.35 counts as drivable and the body eases
		// toward its slope. Steeper ground, or no ground, eases it back toward world up. In the
		// air the nose also pitches and velocity grows 1% per frame.
		if (Physics.SphereCast (vPos, 0.1f, -Vector3.up, out hit, 1.25f, laycast)) {
			if (hit.normal.y > 0.35f) {
				if (transform.forward.y<-0.17f) {
					_velocity -= Vector3.up * 0.85f * Time.deltaTime;
				}
				left = Vector3.Cross (transform.forward, hit.normal);
				newForward = Vector3.Cross (hit.normal, left);
				oldQuat = transform.rotation;
				quat = Quaternion.LookRotation (newForward, hit.normal);
				transform.rotation = Quaternion.Lerp (oldQuat, quat, 0.05f);
			} else {
				quat = Quaternion.LookRotation (transform.forward, Vector3.up);
				transform.rotation = Quaternion.Lerp (oldQuat, quat, 0.035f);
			}
		} else {
			quat = Quaternion.LookRotation (transform.forward, Vector3.up);
			transform.rotation = Quaternion.Lerp (oldQuat, quat, 0.015f);
			transform.Rotate (15f*dtime, 0f, 0f);
			_velocity *= 1.01f;
		}
		// A steady pitch of 15 degrees per second about local x, reversed once forward.y drops to
		// -0.75 or below, which limits how far the nose tips.
		if (transform.forward.y > -0.75f) {
			transform.Rotate (15f*dtime, 0f, 0f);
		}else {
			transform.Rotate (-15f*dtime, 0f, 0f);
		}		//_____i_wheels
		wheelFR.transform.rotation = transform.rotation;
		wheelFL.transform.rotation = transform.rotation;
		wheelBR.transform.rotation = transform.rotation;
		wheelBL.transform.rotation = transform.rotation;
		// Only the front wheels turn visibly with steering, at 40 degrees per unit of
		// turningPower.
		wheelFR.transform.Rotate(0f, turningPower*40f, 0f);
		wheelFL.transform.Rotate(0f, turningPower*40f, 0f);
		//regate
		laycast = ~((1 << 2) | (1 << 10) | (1 << 11));
		// Sweeps backward along this frame's movement. If the car passed into geometry, it is
		// snapped to the hit point and slowed by 12%.
		if (Physics.SphereCast (vPos-_velocity, 0.3f, _velocity.normalized, out hit, _velocity.magnitude, laycast)) {
			transform.position = hit.point;
			_velocity *= 0.88f;
		}
		hitted=false;
		// Bumper probes use a mask that no longer excludes layer 11, so those objects now cause
		// bumps.
		laycast = ~((1 << 2) | (1 << 10));
		vPos = transform.position + transform.up * 0.6f;
		// Eight short probes, two each to the front, rear, right and left. Each hit pushes the car
		// along the surface normal, removes 12% of speed and spawns sparks. Side hits also add yaw
		// torque.
		if (Physics.SphereCast (vPos+transform.right*0.3f, 0.1f, transform.forward, out hit, 1.4f, laycast)) {
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		if (Physics.SphereCast (vPos+transform.right*-0.3f, 0.1f, transform.forward, out hit, 1.4f, laycast)) {
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		if (Physics.SphereCast (vPos+transform.right*0.3f, 0.1f, -transform.forward, out hit, 1.4f, laycast)) {
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		if (Physics.SphereCast (vPos+transform.right*-0.3f, 0.1f, -transform.forward, out hit, 1.4f, laycast)) {
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		if (Physics.SphereCast (vPos+transform.forward*0.4f, 0.1f, transform.right, out hit, 0.9f, laycast)) {
			_torque += new Vector3 (-0f, -5f, 0f);
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		if (Physics.SphereCast (vPos+transform.forward*-0.4f, 0.1f, transform.right, out hit, 0.9f, laycast)) {
			_torque += new Vector3 (-0f, 5f, 0f);
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		if (Physics.SphereCast (vPos+transform.forward*0.4f, 0.1f, -transform.right, out hit, 0.9f, laycast)) {
			_torque += new Vector3 (-0f, 5f, 0f);
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		if (Physics.SphereCast (vPos+transform.forward*-0.4f, 0.1f, -transform.right, out hit, 0.9f, laycast)) {
			_torque += new Vector3 (-0f, -5f, 0f);
			_velocity += hit.normal * 0.1f;
			_velocity *= 0.88f;
			Instantiate (sparcks, hit.point, transform.rotation);
			hitted=true;
		}
		// Any bump costs a flat 0.8 life per frame, not scaled by deltaTime.
		if (hitted) {
			life -=0.8f;
		}
		// hitted, which isHitted reports, also turns on for off-track driving and for one frame
		// after an explosion-type hit. explosionHitted is consumed here.
		if (outOfTrack || explosionHitted) {
			hitted = true;
			explosionHitted = false;
		}
		if (life < 0f) {
			explodeDead ();
		}
		// The summed suspension, air and bump torque goes to the Rigidbody. This runs after the
		// explicit rotation changes above.
		rb.AddRelativeTorque(_torque*10f);
		if (turboTime > 0f) {
			turboTime -= dtime;
			if (turboTime > 0.1f) {
				thurstPower = Mathf.Lerp (thurstPower, -0.405f, 0.09f);
			}
		}
		if (oilTime > 0f) {
			oilTime -= dtime;
		}
		if (shieldTime > 0f) {
			shieldTime -= dtime;
		}
		// Engine pitch follows thrust. For example, -0.3 gives |0.4-1.26| = 0.86.
		_audio1.pitch = Mathf.Abs(0.4f + thurstPower * 4.2f);
		if (playAudio2) {
			// The skid sound only plays when a wheel that grips is sliding. Its volume is 0.6
			// times speed, capped at 0.65.
			float audio = 0.6f * _velocity.magnitude;
			if (audio > 0.65f) {
				audio = 0.65f;
			}
			_audio2.volume = audio;
		} else {
			_audio2.volume = 0f;
		}
	}
	private void moveWheels(){
		// Spins each wheel's first child in proportion to thrust. For example, -0.3 at 60 fps
		// turns it 1080*0.0167 ≈ 18 degrees per frame.
		float sp = -thurstPower * 3600f * Time.deltaTime;
		wheelFR.transform.GetChild(0).transform.Rotate (0f, 0f, sp);
		wheelFL.transform.GetChild(0).transform.Rotate (0f, 0f, sp);
		wheelBR.transform.GetChild(0).transform.Rotate (0f, 0f, sp);
		wheelBL.transform.GetChild(0).transform.Rotate (0f,0f,  sp);
	}
	/// <summary>
	/// Returns total checkpoints passed in the race. For example, 10 checkpoints, lap 2 and next
	/// index 3 give 23.
	/// </summary>
	public int getNextWayP(){
		return nextCheckPointNumber+(lap*checkPoints.Length);
	}
	private void trackingCheckPoints(){
		hitoPos =checkPoints[nextCheckPointNumber].position;
		hitoPos.y=transform.position.y;
		dist=Vector3.Distance(transform.position,hitoPos);
		// Checkpoints use the horizontal distance against hitoRadius. Wrapping past the last one
		// counts a lap.
		if (dist<hitoRadius) {
			nextCheckPointNumber++;
			if (nextCheckPointNumber > checkPoints.Length - 1) {
				nextCheckPointNumber = 0;
				lap++;
			}
        }
	}
	public void turboBoost(){
		turboTime = 3f;
	}
	public void Jump(){
		rb.AddTorque(new Vector3(40f,0f,0f));
		float fac = _velocity.magnitude * 0.40f;
		_velocity += Vector3.up * fac+transform.forward*fac*0.1f;
		turboTime=0.1f;
	}
	public void shieldBumped(Vector3 hitDit){
		_velocity *= 0.65f;
		_velocity += hitDit * 0.7f;
		life -= 3f;
		hitted = true;
	}
	public void Mine(){
		// A shield time of 0.1 or more blocks the whole effect. Otherwise the car spins at random,
		// loses 12 life and 70% of its speed, and is kicked upward.
		if (shieldTime < 0.1f) { 
			rb.AddTorque(new Vector3(Random.Range(-210,210),Random.Range(-210,210),Random.Range(-410,410)));
			transform.Rotate (Random.Range (-20, 20), Random.Range (-20, 20), Random.Range (-40, 40));
			life -= 12;
			explosionHitted = true;
			_velocity *= 0.3f;
			_velocity += Vector3.up * 0.5f+transform.forward*0.2f;
		}
	}
	public void Oil(){
		// For 2 seconds wheels add no grip or drive, and steering gain rises in moveCar.
		oilTime = 2f;
	}
	public void Glue(){
		_velocity *= 0.55f;
	}
	public void getNitro(){
		nitro+=5f;
		if (nitro >100f) {
			nitro = 100f;
		}
	}
	public void getItem(){
		if (itemType == 0) {
			itemType = Random.Range (1, 9);
		}
	}
	public void hideWheels(){
		wheelFR.SetActive(false);
		wheelFL.SetActive(false);
		wheelBR.SetActive(false);
		wheelBL.SetActive(false);
	}
	public void SetSpeedMultiplier(float sMult) {
		speedMultiplier = sMult;
	}
	/// <summary>
	/// Keeps one body under carrocerias: a random child, or index 0 when selRndCar is false. All
	/// other children are destroyed.
	/// </summary>
	private void RandomCarSelection() {

		int total = carrocerias.childCount;
		int rnd = 0;
		if (selRndCar) {
			rnd = Random.Range (0, total); 
		}
		for (int i = total-1; i >-1 ; i--) {
			if (i == rnd) {
				carrocerias.GetChild (i).gameObject.SetActive(true);
			} else {
				Destroy (carrocerias.GetChild (i).gameObject);
			}
		}
		// For these body indices the wheels' first children are hidden.
		if (rnd==5 || rnd==6 || rnd==16 || rnd == 18 || rnd == 19 || rnd == 20) {
			wheelFR.transform.GetChild (0).gameObject.SetActive(false);
			wheelFL.transform.GetChild (0).gameObject.SetActive(false);
			wheelBR.transform.GetChild (0).gameObject.SetActive(false);
			wheelBL.transform.GetChild (0).gameObject.SetActive(false);
		}
	}
	public bool isHitted(){
		return hitted;
	}
	public float getLife(){
		return life;
	}
	public void restoreLife(){
		life = 100f;
		explosionHitted = true;
	}
	public void hitLife(float damage){
		if (shieldTime < 0.1f) {
			life -=damage;
			explosionHitted = true;
		}
	}
	public void respawn(){
		// Returns the car to the last checkpoint it passed, wrapping from index 0 to the last one.
		// It places the car 1 unit above with that checkpoint's rotation, stops it, and charges 15
		// life.
		life -= 15f;
		explosionHitted = true;
		int lp = nextCheckPointNumber;
		lp--;
		if (lp < 0) {
			lp = checkPoints.Length - 1;
		}
		transform.position = checkPoints [lp].position+Vector3.up;
		transform.rotation = checkPoints [lp].rotation;
		_velocity = Vector3.zero;
	}
	public void explodeDead(){
		hitted = false;
		Instantiate (explosion, transform.position, transform.rotation);
		// The unparented wheels become physical debris, thrown outward from their corners with
		// random spin. They stay in the scene after the body is deactivated below.
		wheelFR.GetComponent<Collider> ().enabled = true;
		wheelFR.GetComponent<Rigidbody> ().useGravity = true;
		wheelFR.GetComponent<Rigidbody> ().AddForce ((transform.up * 2f + transform.forward + transform.right) * 5000f);
		wheelFR.GetComponent<Rigidbody> ().AddTorque (Random.Range (-190, 190), Random.Range (-190, 190), Random.Range (-190, 190));
		wheelFL.GetComponent<Collider> ().enabled = true;
		wheelFL.GetComponent<Rigidbody> ().useGravity = true;
		wheelFL.GetComponent<Rigidbody> ().AddForce ((transform.up * 2f + transform.forward - transform.right) * 5000f);
		wheelFL.GetComponent<Rigidbody> ().AddTorque (Random.Range (-190, 190), Random.Range (-190, 190), Random.Range (-190, 190));
		wheelBR.GetComponent<Collider> ().enabled = true;
		wheelBR.GetComponent<Rigidbody> ().useGravity = true;
		wheelBR.GetComponent<Rigidbody> ().AddForce ((transform.up * 2f - transform.forward + transform.right) * 5000f);
		wheelBR.GetComponent<Rigidbody> ().AddTorque (Random.Range (-190, 190), Random.Range (-190, 190), Random.Range (-190, 190));
		wheelBL.GetComponent<Collider> ().enabled = true;
		wheelBL.GetComponent<Rigidbody> ().useGravity = true;
		wheelBL.GetComponent<Rigidbody> ().AddForce ((transform.up * 2f - transform.forward - transform.right) * 5000f);
		wheelBL.GetComponent<Rigidbody> ().AddTorque (Random.Range (-190, 190), Random.Range (-190, 190), Random.Range (-190, 190));

		gameObject.SetActive (false);
	}
	/// <summary>
	/// Spends the held item. Hazards spawn at the car with identity rotation, the missile spawns
	/// 2.1 units ahead, and the shield and gun are parented to the car so they follow it. The slot
	/// is cleared afterwards.
	/// </summary>
	private void useItem(){
		switch (itemType) {
			case 1: //glue
			Instantiate (glue, transform.position, new Quaternion ());
				break;
			case 2: //mine
			Instantiate (mine, transform.position, new Quaternion());
				break;
			case 3: //misil
			Instantiate (misil, transform.position + transform.forward * 2.1f, transform.rotation);
				break;
			case 4: //nitro
			turboBoost();
				break;
			case 5: //oil
			Instantiate (oil, transform.position, new Quaternion());
				break;
			case 6: //sheld
			GameObject shld = Instantiate (shield, transform.position, transform.rotation);
			shld.transform.parent = transform;
			// Nine seconds of shieldTime, during which Mine and hitLife have no effect.
			shieldTime = 9f;
				break;
			case 7: //machine gun
			GameObject gun = Instantiate (machineGun, transform.position, transform.rotation);
			gun.transform.position += transform.up*0.4f+transform.forward*1f;
			gun.transform.parent = transform;
				break;
			case 8: //life
			restoreLife ();
				break;
			default:
				break;
		}
		itemType = 0;
	}
}
