/*
 * A component whose Start and Update are empty, so attaching it adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class FeelerAI : MonoBehaviour {
    public virtual void Start() {
    }
    
    public virtual void Update() {
    }
}
