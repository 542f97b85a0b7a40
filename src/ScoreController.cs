/*
 * Shows stars for a score. show resets every star to a small, dim, unclickable "star_bw" sprite,
 * then grows and fades in the panel over one second with DeltaAnimator. When that finishes,
 * showScore waits one frame and lights the stars one at a time through showStar. Each lit star
 * spawns an effect, plays a numbered sound and bounces its width over 0.8s before the next one
 * starts. After the last lit star, the callback passed to show runs. Lit stars become clickable
 * and replay their effect and sound when clicked.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    [SerializeField]
    private UISprite[] stars;
    [SerializeField]
    private GameObject effectPrefab;
    private UIWidget widget;
    private int _score = 0;
    private Transform thisTransform;
    private int currentStart;
    private Action callback;
    private DeltaAnimator animator;
    private int offSize = 80;
    private int onSize = 110;
    private float offAlpha = 0.75f;
    private Vector3 minScale = new Vector3(0.1f, 0.1f, 1);

    public int score
    {
        set
        {
            _score = value;
        }
    }

    void Awake()
    {
        widget = GetComponent<UIWidget>();
        thisTransform = transform;

        for (int i = 0; i < stars.Length; i++)
        {
            // Each star's name is set to its index so that onStarClick can recover the index with
            // int.Parse.
            stars[i].name = i.ToString();
            UIEventListener.Get(stars[i].cachedGameObject).onClick = onStarClick;
        }
    }

    public void show(Action callback)
    {
        this.callback = callback;

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].width = offSize;
            stars[i].alpha = offAlpha;
            stars[i].spriteName = "star_bw";
            stars[i].collider.enabled = false;
        }

        thisTransform.localScale = minScale;
        widget.alpha = 0.0f;
        gameObject.SetActive(true);

        animator = DeltaAnimator.createAndStart(gameObject, delegate(float delta, bool finished)
        {
            thisTransform.localScale = Vector3.Lerp(minScale, Vector3.one, delta);
            widget.alpha = delta;
            if (finished)
            {
                StartCoroutine(showScore()); 
            }
        }, 1.0f);
    }

    public void clear()
    {
        if(animator != null)
        {
            // Stops only the animator stored most recently, which is either the panel fade-in or
            // the current star's bounce.
            animator.enabled = false;
            Destroy(animator);
        }
    }
    
    public void hide()
    {
        gameObject.SetActive(false);
    }

    private void onStarClick(GameObject go)
    {
        // A name that does not parse throws, and the empty catch swallows that and any other
        // exception, so the click has no effect.
        try
        {
            int index = int.Parse(go.name);
            fireEvent(index);
            GameApplication.instance.playSound("star" + (index + 1) );
        }
        catch (Exception)
        {
        }
    }

    private IEnumerator showScore()
    {
        yield return null;
        StartCoroutine(showStar(0));
    }

    private IEnumerator showStar(int idx)
    {
        // Stars with an index below the score are lit; for example, a score of 2 lights stars 0
        // and 1, then the callback runs.
        if (idx < _score)
        {
            fireEvent(idx);
            yield return null;
            GameApplication.instance.playSound ("star" + (idx + 1));
            stars [idx].alpha = 1;
            stars [idx].spriteName = "star";
            stars[idx].collider.enabled = true;
            animator  = DeltaAnimator.createAndStart(gameObject, delegate(float delta, bool finished)
            {
                stars[idx].width = Utils.lerp(offSize, onSize, Utils.interpolateBounce(delta));
                // The Z rotation grows only from 0 to 1 degree over the course of the bounce.
                stars[idx].cachedTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, delta));

                if(finished)
                {
                    idx++;
                    StartCoroutine (showStar (idx));
                }

            }, 0.8f );
        }
        else
        {
            callback();
        }
    }

    private void fireEvent(int idx)
    {
        GameObject effect = Instantiate(effectPrefab) as GameObject;
        // The effect goes on layer 8 and is parented to the star at z = -100 in the star's local
        // space.
        effect.layer = 8;
        Transform effectTransform = effect.transform;
        effectTransform.parent = stars[idx].cachedTransform;
        effectTransform.localScale = Vector3.one;
        effectTransform.localRotation = Quaternion.identity;
        effectTransform.localPosition = new Vector3(0, 0, -100.0f);
    }
}
