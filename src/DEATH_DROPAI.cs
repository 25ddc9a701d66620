/*
 * Makes a drop fall with steadily growing speed and destroys it once it drops below y -200.
 */
using UnityEngine;

[System.Serializable]
public class DEATH_DROPAI : MonoBehaviour {
    public float speed;
    
    public virtual void Start() {
        speed = UnityEngine.Random.Range(-100, -200);
    }
    
    public virtual void Update() {
        transform.Translate(0, (speed * UnityEngine.Time.deltaTime), 0);
        // Speed becomes 250 more negative each second, so the fall keeps accelerating.
        speed = (speed - (250 * UnityEngine.Time.deltaTime));
        if ((transform.position.y < -200)) {
            Destroy(gameObject);
        }
    }
}
