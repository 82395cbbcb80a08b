/*
 * Moves this object toward the object tagged Target by a per-frame step while the game is not
 * paused, and destroys it once its x drops below -12.
 */
using UnityEngine;
public class Traste : MonoBehaviour
{
    public float vel;
    public GameObject target;
    public float step;
    public bool meh;
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Target");
        // This value is replaced on the first Update, so the step in effect uses that frame's
        // deltaTime.
        step = Mathf.Clamp(vel / GeneradorTrastes.frecuencia * 100 * Time.deltaTime, 0.001f, 0.5f);
        meh = true;
    }
    void Update()
    {
        // meh makes the recalculation run exactly once; after it, step stays fixed for this
        // object's lifetime.
        if(meh){
            step = Mathf.Clamp(vel / GeneradorTrastes.frecuencia * 100 * Time.deltaTime, 0.001f, 0.5f);
            meh = false;
        }
        if(!PlayerMov.pausa){
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, step);
        }   
        if(transform.position.x < -12)
        {
            Destroy(gameObject);
        }
    }
}
