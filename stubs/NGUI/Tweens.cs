// Stand-in for NGUI: tweens. While enabled, a tween waits its delay, then moves its factor by
// deltaTime / duration each frame, forward or in reverse, and applies from -> to through its
// curve. Once stops at the end and turns itself off; Loop starts over; PingPong turns back.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;

    private float _factor;
    private int _direction = 1;
    private bool _started;
    private float _startTime;
    private int _lastFrame = -1;

    /// <summary>
    /// Setting it applies the tween at that point at once.
    /// </summary>
    public float tweenFactor
    {
        get => _factor;
        set
        {
            _factor = Mathf.Clamp01(value);
            Sample(_factor);
        }
    }

    public void PlayForward() => Play(true);

    public void PlayReverse() => Play(false);

    public void Play(bool forward)
    {
        _direction = forward ? 1 : -1;
        _started = false;
        enabled = true;
        Advance();
    }

    public void ResetToBeginning()
    {
        _started = false;
        _factor = _direction < 0 ? 1f : 0f;
        Sample(_factor);
    }

    /// <summary>
    /// Plays the other way from where it stands.
    /// </summary>
    public void Toggle()
    {
        _direction = _factor > 0f ? -1 : 1;
        enabled = true;
    }

    private void Update() => Advance();

    private void Advance()
    {
        if (!_started)
        {
            _started = true;
            _startTime = Time.time + delay;
            _lastFrame = Host.frameCount;
        }
        if (Time.time < _startTime || _lastFrame == Host.frameCount) return;
        _lastFrame = Host.frameCount;
        _factor += _direction * (duration > 0f ? Time.deltaTime / duration : 1f);
        if (style == Style.Loop && (_factor > 1f || _factor < 0f))
        {
            _factor -= (float)System.Math.Floor(_factor);
        }
        else if (style == Style.PingPong && (_factor > 1f || _factor < 0f))
        {
            _factor = _factor > 1f ? 2f - _factor : -_factor;
            _direction = -_direction;
        }
        else if (style == Style.Once && (_factor >= 1f || _factor <= 0f))
        {
            _factor = Mathf.Clamp01(_factor);
            Sample(_factor);
            enabled = false;
            return;
        }
        Sample(_factor);
    }

    private void Sample(float factor) => OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor);

    protected abstract void OnUpdate(float factor);
}

/// <summary>
/// Fades the widget on its object, or else the panel.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get => GetComponent<UIWidget>() is UIWidget w ? w.alpha : GetComponent<UIPanel>() is UIPanel p ? p.alpha : 0f;
        set
        {
            if (GetComponent<UIWidget>() is UIWidget w) w.alpha = value;
            else if (GetComponent<UIPanel>() is UIPanel p) p.alpha = value;
        }
    }

    protected override void OnUpdate(float factor) => value = Mathf.Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get => transform.localScale;
        set => transform.localScale = value;
    }

    protected override void OnUpdate(float factor) => value = from * (1f - factor) + to * factor;
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) => transform.localPosition = from * (1f - factor) + to * factor;
}

/// <summary>
/// Colours the widget on its object, or else the renderer's material.
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        var value = Color.Lerp(from, to, factor);
        if (GetComponent<UIWidget>() is UIWidget w) w.color = value;
        else if (GetComponent<Renderer>() is Renderer r) r.material.color = value;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) => transform.localEulerAngles = from * (1f - factor) + to * factor;
}

public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor) => GetComponent<UISprite>().fillAmount = Mathf.Lerp(from, to, factor);
}
