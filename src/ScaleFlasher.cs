/*
 * Pulses a target's local scale between min and max after an idle delay, and stops while this
 * object is pressed or hovered. Input handlers call maybeStopFlashing, which snaps the scale back
 * to min and disables the component, or maybeStartFlashing. That method schedules a new flash
 * delay seconds later, but only when the component is active, not pressed or hovered, and not
 * already flashing. Update does nothing until the scheduled start time passes.
 */
using UnityEngine;
using System;

public class ScaleFlasher : MonoBehaviour
{
    public GameObject target;
    public Vector3 min = Vector3.one;
    public Vector3 max = new Vector3(1.1f, 1.1f, 1.0f);
    public float duration = 1.0f;
    public float delay = 2.0f;
    public bool isActive = true;
    private bool pressed = false;
    private bool hover = false;
    [NonSerialized]
    public bool flashOnStart = true;

    private Transform targetWidget;
    private bool flashing = false;
    private float flashStartTime;

    void Awake()
    {
        // Update only runs while a flash is pending or running, so it stays off until
        // maybeStartFlashing; with flashOnStart it stays on so that Start runs and starts one.
        enabled = flashOnStart;
    }

    void Start()
    {
        targetWidget = target.transform;

        if (flashOnStart)
        {
            maybeStartFlashing();
        }
    }

    void OnPress(bool press)
    {
        pressed = press;
        if (press)
        {
            maybeStopFlashing();
        }
        else
        {
            maybeStartFlashing();
        }

    }

    void OnHover(bool hover)
    {
        this.hover = hover;
        if (hover)
        {
            maybeStopFlashing();
        }
        else
        {
            maybeStartFlashing();
        }
    }

    void Update()
    {
        float time = Time.time;
        if (time > flashStartTime)
        {
            this.flashing = true;
            // Each duration covers one full min-to-max-to-min cycle. For example, with duration 1
            // and 0.75s elapsed, deltaCycle is 1.5 and cycle 1 is odd, so delta = 1 - 0.5 = 0.5 on
            // the way back down.
            float delta = (time - flashStartTime) / duration;
            float deltaCycle = delta * 2.0f;
            int cycleNum = (int)deltaCycle;

            delta = deltaCycle - cycleNum;
            if (cycleNum % 2 != 0)
            {
                delta = 1.0f - delta;
            }

            flash(delta);
        }
    }

    public void maybeStopFlashing()
    {
        enabled = flashing = false;
        flash(0);
    }

    public void maybeStartFlashing()
    {
        if (isActive && !pressed && !hover && !flashing)
        {
            flashStartTime = Time.time + delay;
            enabled = true;
        }
    }

    /// <summary>
    /// Clears only the pressed and hover flags; it does not schedule a new flash.
    /// </summary>
    public void reset()
    {
        pressed = hover = false;
    }

    private void flash(float delta)
    {
        if (targetWidget != null)
        {
            targetWidget.localScale = Vector3.Lerp(min, max, delta);
        }
    }
}
