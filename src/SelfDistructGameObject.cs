/*
 * Adds up frame time from Start and destroys its own GameObject once the serialized timer is
 * reached.
 */
using UnityEngine;

public class SelfDistructGameObject : MonoBehaviour 
{
    [SerializeField]
    private float timerSeconds;

    private float timeElapsed;

    public float TimerSeconds
    {
        get
        {
            return this.timerSeconds;
        }
    }

    public void Start()
    {
        this.timeElapsed = 0;
    }

    public void Update()
    {
        this.timeElapsed += Time.deltaTime;

        // A timer of zero or less destroys the object on the first Update.
        if (this.timeElapsed >= this.TimerSeconds)
        {
            Destroy(this.gameObject);
        }
    }
}
