using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu: play goes to the map, settings and social open their popups, achievements opens its screen.
/// </summary>
public class mainMenuController : MonoBehaviour {

    public Canvas popupCanvas;
    public GameObject settingsPopup;
    public GameObject socialPopup;

    public void onPlay() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        SceneManager.LoadScene("mapScene");
    }

    public void onSettings() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
        c_n.Push(Instantiate(settingsPopup));
    }

    public void onSocial() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
        c_n.Push(Instantiate(socialPopup));
    }

    public void onAchievements() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        // The achievements screen's back button returns here.
        GameManager.Instance.sceneToReturn = "mainMenuScene";
        SceneManager.LoadScene("achievementsScene");
    }
}
