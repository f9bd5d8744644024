/*
 * A Unity Slider whose pointer input moves only in whole steps. A press moves one stepSize toward
 * the pressed side, and a drag that began on the handle moves by rounded multiples of stepSize
 * from the value at press time. OnPointerDown and OnDrag don't call the base versions, so the
 * standard jump-to-pointer behaviour is replaced. Init sets range and step, and Increase, Decrease
 * and SetValueDirect clamp to the range for changes made from code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StepOnlySlider : Slider
{
    private float stepSize = 1f;
    private RectTransform rect;
    private bool isDragging = false;
    private float dragStartValue;
    private float dragStartPointerX;

    protected override void Awake()
    {
        // The rect is cached before base.Awake runs.
        rect = GetComponent<RectTransform>();
        base.Awake();
    }

    public void Init(float minValue, float maxValue, float stepSize)
    {
        this.minValue = minValue;
        this.maxValue = maxValue;
        SetStepSize(stepSize);
    }


    public void SetStepSize(float step)
    {
        this.stepSize = step;
    }

    private bool MayDrag(PointerEventData eventData)
    {
        return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
    }

    /// <summary>
    /// method to handle on click, move one step at time.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (!MayDrag(eventData)) return;

        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out localPoint);

        // Both values are positions from 0 to 1: with min 0, max 100 and value 50, a press at 70%
        // of the width steps up, and a press at or left of 50% steps down.
        float widthNormalized = ((localPoint.x - rect.rect.xMin) / rect.rect.width);
        float currentNormalized = ((value - minValue) / (maxValue - minValue));

        if (widthNormalized > currentNormalized)
            Increase();
        else
            Decrease();

        // The step is applied even when the handle is pressed, and only then does drag tracking
        // start; presses off the handle only step, and a slider without a handle always starts a
        // drag.
        if (IsPointerOverHandle(eventData))
        {
            isDragging = true;
            dragStartValue = value;
            dragStartPointerX = localPoint.x;
        }
    }

    /// <summary>
    /// method to handle drag, there should be step distance between points.
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        if (!MayDrag(eventData)) return;
        if (!isDragging)
        {
            return;
        }

        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out localPoint);

        float deltaPixels = localPoint.x - dragStartPointerX;
        float objWidth = rect.rect.width;

        float range = maxValue - minValue;

        // With width 200 px, range 100 and step 5, a 30 px move gives 30/200 × 100/5 = 3 steps, or
        // +15; rounding means the pointer must cover half a step in pixels before the value
        // changes.
        int steps = Mathf.RoundToInt((deltaPixels / objWidth) * range / stepSize);

        float newValue = dragStartValue + steps * stepSize;

        newValue = Mathf.Clamp(newValue, minValue, maxValue);

        value = newValue;
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        // Ends drag tracking so later OnDrag calls are ignored until the handle is pressed again.
        isDragging = false;
        base.OnPointerUp(eventData);
    }

    private bool IsPointerOverHandle(PointerEventData eventData)
    {
        if (handleRect == null)
            return true;

        return RectTransformUtility.RectangleContainsScreenPoint(handleRect, eventData.position, eventData.pressEventCamera);
    }

    /// <summary>
    /// method to increase slider value as a step.
    /// </summary>
    public void Increase(int steps = 1)
    {
        // Clamped at maxValue.
        float newValue = Mathf.Min(value + (stepSize * steps), maxValue);
        value = newValue;
    }

    /// <summary>
    /// method to decrease slider value as a step.
    /// </summary>
    public void Decrease(int steps = 1)
    {
        // Clamped at minValue.
        float newValue = Mathf.Max(value - (stepSize * steps), minValue);
        value = newValue;
    }

    public void SetValueDirect(float newValue)
    {
        // Only clamps to the range and does not round to a step.
        float clampedValue = Mathf.Clamp(newValue, minValue, maxValue);
        value = clampedValue;
    }
}
