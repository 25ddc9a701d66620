/*
 * A component whose Start and Update are empty, so attaching it adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class FeelerAI : MonoBehaviour {
    // method: System.Void Start()
    public virtual void Start() {
    }
    
    // method: System.Void Update()
    public virtual void Update() {
    }
}
