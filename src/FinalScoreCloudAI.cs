/*
 * Drifts clouds rightward behind the final score. Once a cloud passes local x 650, it respawns at
 * a random position off to the left with a new speed.
 */
using UnityEngine;

[System.Serializable]
public class FinalScoreCloudAI : MonoBehaviour {
    public float rscale;
    public float count;
    public float speed;
    public float yscale;
    public tk2dSprite sprite;
    public float currTargSpeed;
    
    public virtual void Start() {
    }
    
    public virtual void Update() {
        count = (count + (UnityEngine.Time.deltaTime * (currTargSpeed * 0.05f)));
        transform.Translate((speed * UnityEngine.Time.deltaTime), 0, 0);
        if ((transform.localPosition.x > 650)) {
            reset();
        }
    }
    
    public virtual void reset() {
        transform.localPosition = new UnityEngine.Vector3(UnityEngine.Random.Range(-2000, -500), UnityEngine.Random.Range(-450, 450), 20);
        float depthFactor = UnityEngine.Random.Range(0.75f, 1.2f);
        yscale = UnityEngine.Random.Range(0.5f, 1.250f);
        // Speed is an integer from 120 to 299 units per second.
        speed = UnityEngine.Random.Range(120, 300);
        // Depth is -10 times a random value from 0.75 to 1.2, so clouds sit between z -12 and
        // -7.5.
        UnityEngine.Vector3 pos = transform.localPosition;
        pos.z = (-depthFactor * 10);
        transform.localPosition = pos;
    }
}
