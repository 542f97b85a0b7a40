// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName;
	[SerializeField] private float mFillAmount = 1f;
	[SerializeField] private UIAtlas mAtlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
}
