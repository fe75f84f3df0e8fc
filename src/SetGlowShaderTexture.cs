/*
 * Puts a sprite on the attached Image and its texture into a named material property, then
 * restores that property's starting texture on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGlowShaderTexture : MonoBehaviour {

    private Texture prevTex;
    private Image im;

	void Start () {
        im = GetComponent<Image>();
        prevTex = im.material.GetTexture("Texture2D_6C807599");
    }

    public void SetTexture(Sprite tex)
    {
        // Fetched again here so SetTexture works even if called before Start.
        im = GetComponent<Image>();
        im.sprite = tex;
        im.material.SetTexture("Texture2D_6C807599", tex.texture);
	}

    private void OnDestroy()
    {
        im.material.SetTexture("Texture2D_6C807599", prevTex);
    }
}
