/*
 * Shows or hides a sprite and shifts the "_Mask" texture offset on its material to follow a given
 * position.
 */
using DG.Tweening;
using UnityEngine;

public class LightPos : Singleton<LightPos>
{
    public SpriteRenderer spriteRenderer;

    private void Awake()
    {
        this.spriteRenderer.material.SetTextureOffset("_Mask", new Vector2(2f, 2f));
    }
    private void Update()
    {
    }

    public void Show(Vector2 pos)
    {
        this.spriteRenderer.enabled = true;
        // Each coordinate is divided by the texture size in pixels and multiplied by 100, so x 128
        // on a 512-wide texture gives 25, which the next line sets as -25.
        Vector2 offset = new Vector2(pos.x / this.spriteRenderer.sprite.texture.width * 100f, pos.y / this.spriteRenderer.sprite.texture.height * 100f);
        this.spriteRenderer.material.SetTextureOffset("_Mask", -offset);
    }

    public void Close()
    {
        this.spriteRenderer.enabled = false;
    }
}
