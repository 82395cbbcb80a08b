/*
 * Controls the player in a four-lane runner and owns the shared game state. The static pausa flag
 * is read by the moving obstacle scripts, which freeze while it is true. The static tempo rises by
 * acc per second up to 250 and falls by 30 on each trip. Score grows faster as tempo rises, and
 * the run ends when tempo reaches 10 or the player touches a Dedo. Button handlers change lanes,
 * jump, pause, resume and exit, and coroutines time the short effects, the pause screens and a 2
 * second start immunity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class PlayerMov : MonoBehaviour
{
    public Transform carril1;
    public Transform carril2;
    public Transform carril3;
    public Transform carril4;
    /// <summary>
    /// Lanes run from 1 to 4, and Update snaps the position to the matching lane transform every
    /// frame.
    /// </summary>
    public float carril = 2;
    /// <summary>
    /// Each flag blocks the boundary between two lanes: cuerda1 blocks 1 and 2, cuerda2 blocks 2
    /// and 3, and cuerda3 blocks 3 and 4.
    /// </summary>
    public bool cuerda1;
    public bool cuerda2;
    public bool cuerda3;
    public static float tempo;
    public float temp;
    public bool tropezao;
    public float acc;
    Rigidbody2D rb;
    public bool jump;
    public GameObject sombra;
    public GameObject jumpB;
    public GameObject upB;
    public GameObject downB;
    public GameObject gameOverB;
    public GameObject exitB;
    public GameObject reanudarB;
    public GameObject pausaB;
    public GameObject canvas;
    public GameObject canvas2;
    public SpriteRenderer sprRend;
    public float score;
    public float cont;
    public static bool pausa;
    public Text puntos;
    public Text puntosFinal;
    public Text tiempo;
    public AudioClip otherClip;
    public AudioClip saltoA;
    public AudioClip tropezaoA;
    public AudioClip muerteA;
    AudioSource audioSource;
    public bool inicio;
    public ParticleSystem system;
    public bool vivo;
    // Start is called before the first frame update
    void Start()
    {   
        vivo = true;
        cuerda1 = false;
        cuerda2 = false;
        cuerda3 = false;
        tropezao = false;
        jump = false;
        tempo = 30;
        sombra.SetActive(false);
        pausa = false;
        inicio = true;
        Time.timeScale = 1f;
        score = 0;
        rb = GetComponent<Rigidbody2D>();
        sprRend = gameObject.GetComponent<SpriteRenderer>();
        sprRend.drawMode = SpriteDrawMode.Sliced;
        cont = 300;

        audioSource = GetComponent<AudioSource>();
        audioSource.Play();
        gameOverB.SetActive(false);
        exitB.SetActive(false);
        reanudarB.SetActive(false);
        pausaB.SetActive(false);

        StartCoroutine(Inmune());
    }

    // Update is called once per frame
    void Update()
    {
        // cont drops by one each unpaused frame from 300, and 10 points are awarded when it
        // reaches tempo. At tempo 30 that takes 270 frames; at the 250 cap it takes 50. The
        // interval is counted in frames, so it depends on frame rate.
        if(cont <= tempo)
        {
            score += 10;
            cont = 300;
        }
        if(!pausa)
            cont--;
        // The label shows temp from the previous frame, because temp is updated further down.
        tiempo.text = "Tempo " + temp;
        puntos.text = score.ToString();
        // The cap is applied before this frame's increase, so tempo can briefly exceed 250 by one
        // frame's acc * deltaTime.
        if(tempo >= 250){
            tempo = 250;
        }
        // The p key calls Reanudar, which resumes rather than pauses, while the run is alive.
        if(Input.GetKeyDown("p") && vivo)
        {
            Reanudar();
        }
        if(carril == 1){
            transform.position = carril1.position;
        }
        if(carril == 2){
            transform.position = carril2.position;
        }
        if(carril == 3){
            transform.position = carril3.position;
        }
        if(carril == 4){
            transform.position = carril4.position;
        }
        tempo += acc * Time.deltaTime;
        temp = Mathf.FloorToInt(tempo);
        // Clearing vivo right after starting GameOver keeps later frames from starting it again.
        if(tempo <= 10 && vivo)
        {
            StartCoroutine(GameOver());
            vivo = false;
        }
    }

    public void MoveUp()
    {
        StartCoroutine(Up());
        // The else-if chain moves the player at most one lane per call, and does nothing at lane 1
        // or when the boundary flag is set.
        if(carril == 4 && !cuerda3){
            carril = 3;
        }
        else if(carril == 3 && !cuerda2){
            carril = 2;
        }
        else if(carril == 2 && !cuerda1){
            carril = 1;
        }
    }

    public void MoveDown()
    {
        StartCoroutine(Down());
        if(carril == 3 && !cuerda3){
            carril = 4;
        }
        else if(carril == 2 && !cuerda2){
            carril = 3;
        }
        else if(carril == 1 && !cuerda1){
            carril = 2;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Hitting a Traste costs tempo only when not jumping and after the start immunity; a jump
        // gives no protection against a Dedo.
        if(other.gameObject.tag == "Traste" && !jump && !inicio)
        {
            Tropezon();
        }

        else if(other.gameObject.tag == "Dedo" && !inicio)
        {
            StartCoroutine(GameOver());
            vivo = false;
        }
    }

    public void Tropezon()
    {
        Vibration.VibrateL(75);
        audioSource.PlayOneShot(tropezaoA);
        // tropezao is toggled rather than set, so it flips on each trip.
        tropezao = !tropezao;
        tempo -= 30;
        system.Play();
    }

    public void Jump()
    {
       // The guard keeps two jumps from overlapping, so the sprite size grows and shrinks by the
       // same 0.05 exactly once.
       if(!jump){
            StartCoroutine(Salto());
        }       
    }

    IEnumerator Salto()
    {
        Vibration.VibrateL(50);
        audioSource.PlayOneShot(saltoA, 0.7f);
        jump = true;
        sombra.SetActive(true);
        // Changing size affects the drawn sprite only because Start set the draw mode to Sliced.
        sprRend.size += new Vector2(0.05f, 0.05f);
        jumpB.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        jump = false;
        sombra.SetActive(false);
        sprRend.size -= new Vector2(0.05f, 0.05f);
        jumpB.SetActive(false);
    }

    IEnumerator GameOver()
    {
        Vibration.VibrateL(75);
        audioSource.PlayOneShot(muerteA, 1.5f);
        // Setting pausa at once freezes obstacles and the score counter, while the 0.7 second wait
        // still runs at scale 1 so the death sound plays before time stops.
        pausa = true;
        yield return new WaitForSeconds(0.7f);
        Time.timeScale = 0f;
        canvas2.SetActive(true);
        audioSource.Pause();
        puntosFinal.text = "Final score " + score;
    }

    public void Pausa()
    {
        if(!pausa){
            StartCoroutine(PausaE());
        }
    }
    public void Reanudar()
    {
        StartCoroutine(ReanudarE());
    }
    public void Exit()
    {
        Vibration.VibrateL(50);
        gameOverB.SetActive(true);
        SceneManager.LoadScene("MainMenu");
    }
    public void Salir()
    {
        Vibration.VibrateL(50);
        exitB.SetActive(true);
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// While inicio is true, collisions are ignored; Start sets it before this and this clears it
    /// after 2 seconds.
    /// </summary>
    IEnumerator Inmune(){
        inicio = true;
        yield return new WaitForSeconds(2f);
        inicio = false;
    }

    IEnumerator Up(){
        Vibration.VibrateL(25);
        upB.SetActive(true);
        yield return new WaitForSeconds(0.02F);
        upB.SetActive(false);
    }
    IEnumerator Down(){
        Vibration.VibrateL(25);
        downB.SetActive(true);
        yield return new WaitForSeconds(0.02F);
        downB.SetActive(false);
    }

    IEnumerator ReanudarE(){
        Vibration.VibrateL(50);
        pausa = false;
        reanudarB.SetActive(true);
        // The time scale is restored before the wait, because WaitForSeconds counts scaled time
        // and would never finish at scale 0.
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.2f);
        canvas.SetActive(false);
        reanudarB.SetActive(false);
        audioSource.UnPause();
    }
    IEnumerator PausaE(){
        Vibration.VibrateL(50);
        pausa = true;
        pausaB.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        pausaB.SetActive(false);
        // Time stops only after the wait, for the same reason ReanudarE restores it first.
        Time.timeScale = 0f;
        canvas.SetActive(true);
        audioSource.Pause();
    }
}
