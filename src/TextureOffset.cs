/*
 * Scrolls the renderer's main texture sideways at speed units per second, and sets the offset back
 * to zero when disabled.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour {
    private Renderer rend;

    public float speed;
    private Vector2 offset;

    void Start() {
        rend = GetComponent<Renderer>();
    }

    void Update() {
        // Reading rend.material works on this renderer's own material instance, so the offset
        // builds up frame by frame without touching other objects.
        offset = rend.material.GetTextureOffset("_MainTex");
        offset.x += speed * Time.deltaTime;
        rend.material.SetTextureOffset("_MainTex", offset);
    }

    private void OnDisable() {
        if(rend != null)
            rend.material.SetTextureOffset("_MainTex", Vector2.zero);
    }
}
