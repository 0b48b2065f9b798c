/*
 * Reveals the exit button seven seconds after each time this object is enabled.
 */
using UnityEngine;

public class CanvasVideoReward : MonoBehaviour
{
    [SerializeField] private GameObject exitButton;
    private void OnEnable()
    {
        Invoke("ActivateExitButton", 7f);
    }

    void ActivateExitButton()
    {
        exitButton.SetActive(true);
    }

}
