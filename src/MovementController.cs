/*
 * Moves a transform from a start point to a target point over a duration, shaped by a tweening
 * function, and raises events at begin, on each step, at end and on cancel. BeginMoving schedules
 * CommitMovementBeginning after MovementDelay through Unity's Invoke. The commit captures the
 * start and target positions, snaps to the tween's first sample and sets movementStarted, which
 * gates the per-frame update. Each frame, UpdateMovement advances elapsed and shifts the transform
 * by the difference between consecutive tween samples. EndMoving then snaps to the target once
 * elapsed reaches the duration. CancelMoving drops a pending start or halts a running move in
 * place.
 */
using System;
using UnityEngine;

public class MovementController : MonoBehaviour
{
    public event Action<MovementController> MovementBegan;
    public event Action<MovementController> MovementUpdated;
    public event Action<MovementController> MovementEnded;
    public event Action<MovementController> MovementCanceled;

    [SerializeField] private Transform fromTransform;
    public Transform FromTransform
    {
        get
        {
            return this.fromTransform;
        }

        set
        {
            this.fromTransform = value;
        }
    }

    [SerializeField] private Transform toTransform;
    public Transform ToTransform
    {
        get
        {
            return this.toTransform;
        }

        set
        {
            this.toTransform = value;
        }
    }

    [SerializeField] private FloatLinearAttribute movementDelay;
    public FloatLinearAttribute MovementDelay
    {
        get
        {
            return this.movementDelay;
        }
    }

    [SerializeField] private FloatLinearAttribute movementDuration;
    public FloatLinearAttribute MovementDuration
    {
        get
        {
            return this.movementDuration;
        }

        set
        {
            this.movementDuration = value;
        }
    }

    [SerializeField] private Transform controlledTransform;
    public Transform ControlledTransform
    {
        get
        {
            // Falls back to this component's own transform when none is assigned, and caches it in
            // the field.
            if (this.controlledTransform == null)
            {
                this.controlledTransform = this.transform;
            }

            return this.controlledTransform;
        }

        set
        {
            this.controlledTransform = value;
        }
    }


    [SerializeField] private bool alwaysUpdateMovementOffset = false;
    public bool AlwaysUpdateMovementOffset
    {
        get
        {
            return this.alwaysUpdateMovementOffset;
        }
        set
        {
            this.alwaysUpdateMovementOffset = value;
        }
    }
    [SerializeField] private Tweening.Function tweeningFunction;
    public Tweening.Function TweeningFunction { get { return this.tweeningFunction; } }
    private bool movementStarted = false;
    public bool MovementStarted
    {
        get
        {
            return this.movementStarted;
        }
    }

    private float elapsed = 0f;

    private Vector3 fromPosition;
    public Vector3 FromPosition
    {
        get
        {
            return this.fromPosition;
        }
    }

    private Vector3 ComputeFromPosition()
    {
        if (this.FromTransform == null)
        {
            // With no FromTransform, the move starts wherever the controlled transform currently
            // is.
            return this.ControlledTransform.position;
        }
        else
        {
            return this.FromTransform.position;
        }
    }

    private Vector3 toPosition;
    public Vector3 ToPosition
    {
        get
        {
            return this.toPosition;
        }
    }

    private Vector3 ComputeToPosition()
    {
        if (this.ToTransform == null)
        {
            // TransformPoint reads TargetOffset as local to the transform. For example, an offset
            // of (0,1,0) on an unrotated, unscaled object at (5,0,0) gives a target of (5,1,0).
            return this.ControlledTransform.TransformPoint(this.TargetOffset);
        }
        else
        {
            return this.ToTransform.TransformPoint(this.TargetOffset);
        }
    }

    [SerializeField] private Vector3 targetOffset;
    public Vector3 TargetOffset
    {
        get
        {
            return this.targetOffset;
        }

        set
        {
            this.targetOffset = value;
        }
    }

    public void Update()
    {
        this.UpdateMovement();
    }

    public virtual void BeginMoving()
    {
        if (this.movementStarted)
        {
            return;
        }

        // Cancelling first means repeated calls before the delay expires restart the delay instead
        // of queuing several commits. The method is found by its name string, so renaming
        // CommitMovementBeginning means updating these strings.
        this.CancelInvoke("CommitMovementBeginning");
        this.Invoke("CommitMovementBeginning", this.MovementDelay.CompositeValue);
    }

    public void CommitMovementBeginning()
    {
        if (this.movementStarted)
        {
            return;
        }

        this.movementStarted = true;
        this.elapsed = 0f;

        // Positions are captured here, at commit time after the delay, not when BeginMoving was
        // called.
        this.fromPosition = this.ComputeFromPosition();
        this.toPosition = this.ComputeToPosition();

        // Places the object at the tween sample for elapsed 0 before any frame step runs.
        this.UpdateMovementOffset();

        EventUtilities.Notify(this.MovementBegan, this);
    }

    private void UpdateMovementOffset()
    {
        this.ControlledTransform.position = this.GetDesiredPosition();
    }

    private Vector3 GetDesiredPosition()
    {
        // Progress is elapsed divided by duration. For example, 0.25s into a 1s move samples the
        // tween at 0.25.
        return Tweening.GetValue(this.TweeningFunction, this.fromPosition, this.toPosition, this.elapsed / this.MovementDuration.CompositeValue);
    }

    public void UpdateMovement()
    {
        if (!this.movementStarted || this.ControlledTransform == null)
        {
            return;
        }

        // With this flag set, the target is recomputed every frame, so the move follows a
        // ToTransform that is itself moving.
        if (this.alwaysUpdateMovementOffset)
        {
            this.toPosition = this.ComputeToPosition();
        }

        // Shifting by the delta between two samples, instead of assigning the sampled position,
        // keeps any other change made to the position this frame.
        Vector3 from = this.GetDesiredPosition();
        float modifiedMovementDuration = this.MovementDuration.CompositeValue;
        // Clamping keeps progress from passing 1. For example, with duration 1, elapsed 0.98 and
        // deltaTime 0.05, elapsed becomes 1, not 1.03.
        this.elapsed = Mathf.Clamp(this.elapsed + Time.deltaTime, 0f, modifiedMovementDuration);
        Vector3 to = this.GetDesiredPosition();

        Vector3 deltaMove = to - from;

        this.ControlledTransform.position += deltaMove;

        EventUtilities.Notify(this.MovementUpdated, this);

        // This is reached in the same frame as the last step, so MovementUpdated fires before
        // MovementEnded.
        if (this.elapsed >= modifiedMovementDuration)
        {
            this.EndMoving();
        }
    }

    public void EndMoving()
    {
        if (!this.movementStarted)
        {
            return;
        }

        // Snaps exactly to the stored target, discarding any drift left by the delta-based steps.
        this.ControlledTransform.position = this.toPosition;
        this.movementStarted = false;
        EventUtilities.Notify(this.MovementEnded, this);
    }

    public void CancelMoving()
    {
        // A start still waiting on MovementDelay is dropped as well.
        this.CancelInvoke("CommitMovementBeginning");

        if (!this.movementStarted)
        {
            return;
        }

        // The object stays where it is.
        this.movementStarted = false;
        EventUtilities.Notify(this.MovementCanceled, this);
    }
}
