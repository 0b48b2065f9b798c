/*
 * A spinning pickup. When the player car or a named AI car touches it, it gives nitro in game
 * modes 1 and 2 or an item in mode 3, then hides for four seconds. Hiding moves it 1000 units
 * down; Update moves it back up when disabledTime runs out, and the same timer blocks triggers in
 * between. In mode 9 the coin destroys itself at start. Only colliders named "carPlayer" and "AI
 * (1)" to "AI (5)" are recognised.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
    /// <summary>
    /// Read once in Start, so a later change to globalVariables.gameModeSelected does not affect
    /// this coin.
    /// </summary>
    int gameMode;
    /// <summary>
    /// Seconds left while hidden; zero or less means active.
    /// </summary>
    float disabledTime;
    AudioSource _audio;

	void Start () {
        _audio = GetComponent<AudioSource>();
        gameMode = globalVariables.gameModeSelected;
        if (gameMode == 9)
            Destroy(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
        // Spins 180 degrees per second about the local z axis.
        transform.Rotate(0,0,Time.deltaTime*180);
        if(disabledTime>0)
        {
            disabledTime -= Time.deltaTime;
            // Restores the position exactly once. For example, 4 seconds at 0.02 s per frame
            // reaches zero after about 200 frames; after that the outer check fails, so the upward
            // move is not repeated.
            if (disabledTime <= 0)
            { 
                transform.position += new Vector3(0f, 1000f, 0f);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // Contacts are ignored while the coin is hidden, which also stops a second car from
        // collecting it in the same window.
        if(disabledTime<=0.001f)
        { 
            // In any mode other than 1, 2 or 3 the coin only spins and does nothing on contact.
            if(gameMode==1||gameMode==2)
            switch (other.name)
            {
                case "carPlayer":
                    // Only the player's pickup plays the sound; AI pickups are silent.
                    _audio.Play();
                    other.gameObject.GetComponent<PlayerCar>().getNitro();
                    // Drops the coin out of reach; Update adds the same 1000 back when the timer
                    // expires.
                    transform.position -= new Vector3(0f, 1000f, 0f) ;
                    disabledTime = 4F;
                    break;
                case "AI (1)":
                    other.gameObject.GetComponent<IA_Car>().getNitro();
                    transform.position -= new Vector3(0f, 1000f, 0f);
                    disabledTime = 4F;
                    break;

                case "AI (2)":
                    other.gameObject.GetComponent<IA_Car>().getNitro();
                    transform.position -= new Vector3(0f, 1000f, 0f);
                    disabledTime = 4F;
                    break;

                case "AI (3)":
                    other.gameObject.GetComponent<IA_Car>().getNitro();
                    transform.position -= new Vector3(0f, 1000f, 0f);
                    disabledTime = 4F;
                    break;

                case "AI (4)":
                    other.gameObject.GetComponent<IA_Car>().getNitro();
                    transform.position -= new Vector3(0f, 1000f, 0f);
                    disabledTime = 4F;
                    break;

                case "AI (5)":
                    other.gameObject.GetComponent<IA_Car>().getNitro();
                    transform.position -= new Vector3(0f, 1000f, 0f);
                    disabledTime = 4F;
                    break;

                default:
                    break;
            }
            // Item mode gives items instead of nitro and plays no sound for any car.
            if (gameMode == 3)
                switch (other.name)
                {
                    case "carPlayer":
                        other.gameObject.GetComponent<PlayerCar>().getItem();
                        transform.position -= new Vector3(0f, 1000f, 0f);
                        disabledTime = 4F;
                        break;
                    case "AI (1)":
                        other.gameObject.GetComponent<IA_Car>().getItem();
                        transform.position -= new Vector3(0f, 1000f, 0f);
                        disabledTime = 4F;
                        break;

                    case "AI (2)":
                        other.gameObject.GetComponent<IA_Car>().getItem();
                        transform.position -= new Vector3(0f, 1000f, 0f);
                        disabledTime = 4F;
                        break;

                    case "AI (3)":
                        other.gameObject.GetComponent<IA_Car>().getItem();
                        transform.position -= new Vector3(0f, 1000f, 0f);
                        disabledTime = 4F;
                        break;

                    case "AI (4)":
                        other.gameObject.GetComponent<IA_Car>().getItem();
                        transform.position -= new Vector3(0f, 1000f, 0f);
                        disabledTime = 4F;
                        break;

                    case "AI (5)":
                        other.gameObject.GetComponent<IA_Car>().getItem();
                        transform.position -= new Vector3(0f, 1000f, 0f);
                        disabledTime = 4F;
                        break;

                    default:
                        break;
                }
       }
    }

}
