/*
 * Spawns copies of obj at this object's position, first after a coroutine delay, then in a chain
 * where each spawn schedules the next through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GeneradorDedos : MonoBehaviour
{
    public GameObject obj;
    bool fin = false;
    public float random2;
    void Start()
    {
        // The integer overload of Random.Range excludes the upper bound, so delays are whole
        // seconds from 2 to 7.
        random2 = Random.Range(2, 8);
        StartCoroutine(Wait());
    }

    // Update is called once per frame
    void Update()
    {
    }

    void GenerarD2()
    {
        if(!fin){
            Instantiate(obj, this.transform.position, Quaternion.identity);
            // Invoke takes random2 before it is redrawn, so each wait uses the value drawn during
            // the previous spawn.
            Invoke("GenerarD2", random2);
            random2 = Random.Range(2, 8);
        }
    }  
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(random2);
        GenerarD2();
    }

}
