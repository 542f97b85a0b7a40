// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using UnityEngine;

/// <summary>What panels and widgets share: their cached transform and game object.</summary>
public abstract class UIRect : MonoBehaviour
{
	[System.NonSerialized] private Transform mTrans;
	[System.NonSerialized] private GameObject mGo;

	public Transform cachedTransform
	{
		get {
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public GameObject cachedGameObject
	{
		get {
			if (mGo == null) mGo = gameObject;
			return mGo;
		}
	}
}
