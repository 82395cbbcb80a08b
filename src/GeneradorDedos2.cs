/*
 * Spawns copies of obj at this object's position, first after a coroutine delay, then in a chain
 * where each spawn schedules the next through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GeneradorDedos2 : MonoBehaviour
{
    public GameObject obj;
    bool fin = false;
    public float random;
    void Start()
    {
        // The first delay is a float from 2.5 to 9.5 seconds; later delays use the integer
        // overload, giving whole seconds from 5 to 9.
        random = Random.Range(2.5f, 9.5f);
        StartCoroutine(Wait());
    }

    // Update is called once per frame
    void Update()
    {
    }

    void GenerarD()
    {
        if(!fin){
            Instantiate(obj, this.transform.position, Quaternion.identity);
            // The delay passed here is the value drawn by the previous call, since the redraw
            // follows it.
            Invoke("GenerarD", random);
            random = Random.Range(5, 10);
        }
    }  
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(random);
        GenerarD();
    }

}
