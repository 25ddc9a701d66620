/*
 * Scrolls the water texture sideways over time and eases the mesh material's tint toward a dark
 * blue.
 */
using UnityEngine;

[System.Serializable]
public class DrownWaterAI : MonoBehaviour {
    public Texture2D water_texture;
    public float scrollSpeed;
    [System.NonSerialized]
    public static float target_level;
    public float _level;
    public Material _meshMaterial;
    
    public DrownWaterAI() {
        scrollSpeed = 1.65f;
    }
    
    public virtual void Update() {
        // The offset comes from total game time, so it never resets; at a rate of 1.65, one full
        // texture width passes about every 0.6 seconds.
        float offset = (UnityEngine.Time.time * scrollSpeed);
        renderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(offset, 0));
        if (PlayerAI._levelWon) {
            _meshMaterial.color = UnityEngine.Color.Lerp(_meshMaterial.color, new Color(0.2f, 0.2f, 0.5f, 1), (UnityEngine.Time.deltaTime * 2));
        }
        else {
            _meshMaterial.color = UnityEngine.Color.Lerp(_meshMaterial.color, new Color(0.2f, 0.2f, 0.5f, 1), (UnityEngine.Time.deltaTime * 2));
        }
    }
}
