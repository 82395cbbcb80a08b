using System.Collections;
using UnityEngine;
public class GeneradorTrastes : MonoBehaviour
{
    public GameObject obj;
    bool fin = false;
    // Seconds between two frets: one a beat at the run's tempo. The movers divide their speed by it.
    public static float frecuencia;
    void Start()
    {
        StartCoroutine(Wait());
    }

    void GenerarT()
    {
        if(!fin){
            frecuencia = 60 / PlayerMov.tempo;
            Instantiate(obj, this.transform.position, Quaternion.identity);
            Invoke("GenerarT", frecuencia);
        }
    }
    IEnumerator Wait()
    {
        // PlayerMov.Start sets the run's tempo during the first frame, so the first fret waits for the next.
        yield return null;
        GenerarT();
    }

}
