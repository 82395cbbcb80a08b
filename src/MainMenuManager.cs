/*
 * Drives the main menu: it starts the menu music and shows the first canvas, and its public button
 * handlers load the game scene, quit, or swap between the two canvases. Each handler vibrates and
 * activates a matching pressed-state object first. The canvas swaps wait briefly so that object is
 * visible before the switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class MainMenuManager : MonoBehaviour
{
    public AudioClip otherClip;
    public GameObject canvas1;
    public GameObject canvas2;
    public GameObject play;
    public GameObject options;
    public GameObject exit;
    public GameObject returnB;

    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global and survives scene loads, so this resets the 0 left behind by a
        // pause or game over in the game scene.
        Time.timeScale = 1f;
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Play();
        canvas2.SetActive(false);
        canvas1.SetActive(true);
        // These pressed-state objects start hidden and are shown only by their matching handler.
        play.SetActive(false);
        options.SetActive(false);
        exit.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void Inicio(){
        Vibration.VibrateL(25);
        play.SetActive(true);
        SceneManager.LoadScene("Game");
    }
    public void Options(){
        StartCoroutine(OptionsE());
    }
    public void Exit(){
        Vibration.VibrateL(25);
        exit.SetActive(true);
        Application.Quit();
    }
    public void Return(){
        StartCoroutine(ReturnE());
    }
    IEnumerator OptionsE(){
        Vibration.VibrateL(25);
        options.SetActive(true);
        // This wait counts scaled time, which is 1 here because Start reset it, so the swap
        // happens after 0.2 seconds.
        yield return new WaitForSeconds(0.2f);
        canvas1.SetActive(false);
        canvas2.SetActive(true);
    }
    /// <summary>
    /// Undoes OptionsE: after the same 0.2 second delay it restores the first canvas and hides both
    /// pressed-state objects.
    /// </summary>
    IEnumerator ReturnE(){
        Vibration.VibrateL(25);
        returnB.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        canvas2.SetActive(false);
        returnB.SetActive(false);
        canvas1.SetActive(true);
        options.SetActive(false);
    }
}
