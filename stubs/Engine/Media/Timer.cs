// Stand-in for UnityTimer's Timer (global namespace): timers counted down by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    static readonly List<Timer> timers = new List<Timer>();

    static Timer()
    {
        EngineLoop.OnFrame += UpdateAllTimers;
        EngineLoop.OnReset += CancelAllRegisteredTimers;
    }

    public bool isDone => isCompleted || isCancelled || isOwnerDestroyed;

    readonly float duration;
    readonly bool isLooped, usesRealTime;
    bool isCompleted, isPaused, isCancelled;
    readonly Action onComplete;
    readonly Action<float> onUpdate;
    readonly MonoBehaviour owner;
    readonly bool hasOwner;
    float elapsed;
    float lastRealTime;
    readonly int registeredFrame = Time.frameCount;

    bool isOwnerDestroyed => hasOwner && owner == null;

    Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, bool usesRealTime, MonoBehaviour owner)
    {
        this.duration = duration;
        this.onComplete = onComplete;
        this.onUpdate = onUpdate;
        this.isLooped = isLooped;
        this.usesRealTime = usesRealTime;
        this.owner = owner;
        hasOwner = !ReferenceEquals(owner, null);
        lastRealTime = Time.realtimeSinceStartup;
    }

    public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null,
        bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
    {
        var timer = new Timer(duration, onComplete, onUpdate, isLooped, useRealTime, autoDestroyOwner);
        timers.Add(timer);
        return timer;
    }

    public static void Cancel(Timer timer) { timer?.Cancel(); }

    public static void CancelAllRegisteredTimers()
    {
        foreach (var timer in timers) timer.isCancelled = true;
        timers.Clear();
    }

    public void Cancel() { isCancelled = true; }
    public void Pause() { if (!isDone) isPaused = true; }
    public void Resume() { isPaused = false; }

    static void UpdateAllTimers()
    {
        foreach (var timer in timers.ToArray())
        {
            try { timer.Update(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        timers.RemoveAll(t => t.isDone);
    }

    void Update()
    {
        // Time counts from the frame after the one that registered the timer.
        if (Time.frameCount == registeredFrame) return;
        float now = Time.realtimeSinceStartup;
        float step = usesRealTime ? now - lastRealTime : Time.deltaTime;
        lastRealTime = now;
        if (isDone || isPaused) return;
        elapsed += step;
        // onUpdate receives elapsed capped at duration, whereas UnityTimer passes the elapsed time
        // uncapped.
        onUpdate?.Invoke(Math.Min(elapsed, duration));
        if (elapsed < duration - 1e-4f || isDone) return;
        // A looped timer carries the time past duration into its next lap; UnityTimer instead
        // restarts the lap from the current time and drops that overshoot.
        if (isLooped) elapsed -= duration;
        else isCompleted = true;
        onComplete?.Invoke();
    }
}
