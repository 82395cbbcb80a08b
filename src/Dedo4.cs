/*
 * Moves this object toward the object tagged TargetD4 by a fixed distance each frame while the
 * game is not paused, and destroys it once its x drops below -12.
 */
using UnityEngine;
public class Dedo4 : MonoBehaviour
{
    public float vel;
    public GameObject targetD4;
    public float step;
    void Start()
    {
        targetD4 = GameObject.FindGameObjectWithTag("TargetD4");
        // The step is computed once, from the inspector value of vel before it is overwritten with
        // 2, so the later value never changes movement.
        step = Mathf.Clamp(vel / GeneradorTrastes.frecuencia * 100 * Time.deltaTime, 0.001f, 0.5f);
        vel = 2;
    }
    void Update()
    {
        if(!PlayerMov.pausa){
            transform.position = Vector3.MoveTowards(transform.position, targetD4.transform.position, step);
        }   
        if(transform.position.x < -12)
        {
            Destroy(gameObject);
        }
    }
}
