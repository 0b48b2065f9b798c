/*
 * Shows a sliding logo and goes to "Select_Menu" after 2.4 seconds, or sooner on any touch, click
 * or confirm button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour {
    public GameObject cube;
    float tiempo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        cube.transform.position += cube.transform.right * Time.deltaTime * 2;
        tiempo += Time.deltaTime;

        if(tiempo>2.4f)
        {
            // timeScale is reset first because it carries over into the loaded scene.
            Time.timeScale = 1;
            SceneManager.LoadScene("Select_Menu");
        }
        // The gamepad button name is built from the index in globalVariables.button_A_selected.
        if(Input.touchCount>0 || Input.GetMouseButtonDown(0) || Input.GetButtonDown("Gamepad_Button_"+globalVariables.button_A_selected) || Input.GetButtonDown("Submit"))
        {
            Time.timeScale = 1;
            SceneManager.LoadScene("Select_Menu");
        }

    }
}
