/*
 * Scrolls the floor texture and bobs a target spot once OnGameStart sets updateMe, and freezes
 * while paused. It also eases _level toward the static target_level that all instances share.
 */
using UnityEngine;

[System.Serializable]
public class FloorMover : MonoBehaviour {
    public Texture2D water_texture;
    public float scrollSpeed;
    [System.NonSerialized]
    public static float target_level;
    public float _level;
    public Material _meshMaterial;
    public float offset;
    public bool _gameIsPaused;
    public GameObject _targetSpot;
    public bool updateMe;
    
    public FloorMover() {
        scrollSpeed = 0.5f;
    }
    
    public virtual void OnGameStart() {
        updateMe = true;
    }
    
    public void OnPauseGame () {
        _gameIsPaused = true;
    }
    
    public void OnResumeGame () {
        _gameIsPaused = false;
    }
    
    public virtual void OnGameWon() {
        Destroy(gameObject);
    }
    
    public virtual void Update() {
        if ((!(_gameIsPaused) && updateMe)) {
            offset += (scrollSpeed * UnityEngine.Time.deltaTime);
            if (_targetSpot) {
                // The spot bobs between y 146 and 154. Because offset grows 0.5 per second, the
                // sine advances 3.75 radians a second, about one bob every 1.7 seconds.
                UnityEngine.Vector3 spotPos = _targetSpot.transform.localPosition;
                spotPos.y = (150 + (UnityEngine.Mathf.Sin((offset * 7.5f)) * 4));
                _targetSpot.transform.localPosition = spotPos;
            }
            _level = UnityEngine.Mathf.Lerp(_level, target_level, UnityEngine.Time.deltaTime);
            renderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(offset, 0));
            // Clamping after the lerp keeps _level within -13 to -2; for example, a target_level
            // of -20 holds it at -13.
            _level = UnityEngine.Mathf.Clamp(_level, -13, -2);
        }
    }
}
