/*
 * Runs a countdown that ticks every half second on a coroutine, passing the time left to its tick
 * listeners and calling the end callback once it reaches zero. Init loads the time and the
 * callbacks, StartCountDown begins ticking, Stop pauses, Resume continues from the time left, and
 * Reset clears the started flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CountDown : MonoBehaviour {

    private TimeSpan duration; // Maxima duración
    Action<TimeSpan> OnTickCallback; // Llamada en cada iteración del bucle
    Action OnEndCallback;
    TimeSpan timeLeft; // Tiempo restante a tiempo real
    Func<int> timeFunction;

    bool started = false;

    float currentTime;

    WaitForSeconds WaitHalfSecond = new WaitForSeconds(.5f);
    /// <summary>
    /// Paired with WaitHalfSecond: each wait of 0.5 s takes this 500 ms off timeLeft, and the
    /// cached WaitForSeconds is reused on every loop.
    /// </summary>
    TimeSpan halfSecond = new TimeSpan(0, 0, 0, 0, 500);

    public void Init(TimeSpan duration, Action<TimeSpan> OnTickCallback = null, Action OnEndCallback = null)
    {
        this.duration = duration;
        timeLeft = new TimeSpan(duration.Ticks);
        // A restart with the same callback keeps it registered once.
        RemoveOnTickListener(OnTickCallback);
        // Adding a listener also calls it at once with the current timeLeft.
        AddOnTickListener(OnTickCallback);

        if (OnEndCallback != null)
        {
            this.OnEndCallback = OnEndCallback;
            if (this.OnTickCallback != null)
            {
                this.OnTickCallback(timeLeft);
            }
        }

        // started is cleared so StartCountDown can run again, but a coroutine that is already
        // running keeps going.
        started = false;
    }

    public void AddOnTickListener(Action<TimeSpan> OnTickCallback)
    {

        if (OnTickCallback != null)
        {
            this.OnTickCallback += OnTickCallback;
            this.OnTickCallback(timeLeft);
        }
    }

    public void RemoveOnTickListener(Action<TimeSpan> OnTickCallback)
    {
        if (OnTickCallback != null)
        {
            this.OnTickCallback -= OnTickCallback;
        }
    }

    public void RemoveOnEndCallback(Action OnEndCallback)
    {
        this.OnEndCallback -= OnEndCallback;
    }

    public void StartCountDown()
    {
        // Unity cannot start a coroutine on an inactive GameObject, so in that case nothing starts
        // and started stays false.
        if (started || !gameObject.activeInHierarchy)
        {
            return;
        }

        started = true;
        StartCoroutine(DoTicks());
    }

    IEnumerator DoTicks()
    {
        // For example, 1.2 s ticks with 1.2, 0.7 and 0.2 s, then drops to -0.3 s, so the loop
        // exits and the end callback runs. Each tick reports the value from before the wait.
        while (timeLeft.Ticks > 0)
        {
            if (OnTickCallback != null)
            {
                OnTickCallback(timeLeft);
            }

            yield return WaitHalfSecond;

            timeLeft = timeLeft.Subtract(halfSecond);
        }

        if (OnEndCallback != null)
        {
            OnEndCallback();
        }
    }

    public void Stop()
    {
        // started stays true, so Resume can pick up from the remaining timeLeft.
        StopAllCoroutines();
    }

    /// <summary>
    /// Stops ticking and clears the flag; timeLeft is not restored, so call Init to restart from
    /// the full duration.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        started = false;
    }

    public void Resume()
    {
        // Resume only works after StartCountDown and before Reset or Init.
        if (!started)
        {
            return;
        }

        StartCoroutine(DoTicks());
    }
}
