/*
 * Counts seconds of frame time while running, and keeps the total when paused.
 */
using UnityEngine;

public class MatchDurationTimer : MonoBehaviour
{
    float timeElapsed;
    bool isRunning;

    public MatchDurationTimer() { }

    public float TimeElapsed
    {
        get { return timeElapsed; }
        set { timeElapsed = value; }
    }

    public void Start()
    {
        // Unity's Start runs before the first Update and clears both fields, so a StartTimer call
        // made earlier is undone.
        timeElapsed = 0;
        isRunning = false;
    }

    public void Update()
    {
        if (isRunning)
        {
            timeElapsed += Time.deltaTime;
        }
    }

    public void ResetTimer()
    {
        // Clears the total without stopping the timer.
        timeElapsed = 0;
    }

    public void PauseTimer()
    {
        isRunning = false;
    }

    public void StartTimer()
    {
        isRunning = true;
    }
}
