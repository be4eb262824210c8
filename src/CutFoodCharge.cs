using UnityEngine;

/// <summary>
/// Shows progress by cropping the sprite's texture from the left to the fraction curVal/maxVal.
/// </summary>
public class CutFoodCharge : Singleton<CutFoodCharge>
{
	//动态改变原始资源图片的宽
	public SpriteRenderer sr;
	// The sprite made by the last SetValue, released when the next one replaces it.
	Sprite spMade;

	// Use this for initialization
	void Start () 
	{
		SetValue (0,1);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	public void SetValue(float curVal, float maxVal)
	{
		Texture2D t2d = sr.sprite.texture;
		float tH = t2d.height;
		float tW = t2d.width * ( curVal / maxVal);
		// Width is kept between 1 and the full texture width, since a zero-width rect cannot make
		// a sprite; e.g. 0/6 gives 1 pixel.
		tW = (tW <= 0f)?1:tW;
		tW = (tW >= t2d.width)?t2d.width:tW;
		// A new Sprite is made on every call, which happens each frame while cutting; the one it
		// replaces is released.
		Sprite sp = Sprite.Create (t2d,new Rect(0, 0, tW, tH),new Vector2 (0,0.5f));
		Destroy (spMade);
		spMade = sp;
		sr.sprite = sp;
    }
}
