/*
 * Moves this object toward the object tagged TargetP at 0.08 units per unpaused frame. Once x
 * drops below -12 it wraps back to x 22, keeping y and z, rather than being destroyed.
 */
using UnityEngine;
public class Punto : MonoBehaviour
{
    public float vel;
    public GameObject targetp;
    public float step;
    void Start()
    {
        targetp = GameObject.FindGameObjectWithTag("TargetP");
        step = 0.08f;
    }
    void Update()
    { 
        if(!PlayerMov.pausa)
            transform.position = Vector3.MoveTowards(transform.position, targetp.transform.position, step);   
        if(transform.position.x < -12)
        {
            transform.position = new Vector3(22, transform.position.y, transform.position.z);
            // After the first wrap the step comes from vel and the shared frecuencia, clamped to
            // 0.001 to 0.5 units per frame.
            step = Mathf.Clamp(vel / GeneradorTrastes.frecuencia * 100 * Time.deltaTime, 0.001f, 0.5f);
        }

    }
}
