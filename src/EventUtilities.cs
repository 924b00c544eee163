/*
 * Null-safe helpers for raising events. Each Notify overload takes an Action with zero to four
 * arguments and invokes it only when it isn't null, so an event with no subscribers can be raised
 * without a check at the call site. The sender-first overloads pass the component itself as the
 * first argument and hand off to the action-first forms. The bool-first forms also skip the call
 * when the caller's flag is false.
 */
using System;
using UnityEngine;

public static class EventUtilities
{
    public static void Notify(this Action action)
    {
        // action is a parameter, so a subscriber leaving the event after this check cannot make it
        // null before the call.
        if (action != null)
        {
            action();
        }
    }

    public static void Notify<ActionArgType>(this Action<ActionArgType> action, ActionArgType arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    public static void Notify<ActionArgType1, ActionArgType2>(this Action<ActionArgType1, ActionArgType2> action, ActionArgType1 arg1, ActionArgType2 arg2)
    {
        if (action != null)
        {
            action(arg1, arg2);
        }
    }

    public static void Notify<ActionArgType1, ActionArgType2, ActionArgType3>(this Action<ActionArgType1, ActionArgType2, ActionArgType3> action, ActionArgType1 arg1, ActionArgType2 arg2, ActionArgType3 arg3)
    {
        if (action != null)
        {
            action(arg1, arg2, arg3);
        }
    }

    public static void Notify<ActionArgType1, ActionArgType2, ActionArgType3, ActionArgType4>(this Action<ActionArgType1, ActionArgType2, ActionArgType3, ActionArgType4> action, ActionArgType1 arg1, ActionArgType2 arg2, ActionArgType3 arg3, ActionArgType4 arg4)
    {
        if (action != null)
        {
            action(arg1, arg2, arg3, arg4);
        }
    }

    /// <summary>
    /// Sender-first form, for events whose first argument is the sender: this.Notify(Pressed) and
    /// this.Notify(StepStarted, step). Limited to components so it never competes with the
    /// action-first overloads above.
    /// </summary>
    public static void Notify<SenderType>(this SenderType sender, Action<SenderType> action) where SenderType : Component
    {
        // Resolves to the one-argument action-first overload, which does the null check, so this
        // method needs none of its own.
        Notify(action, sender);
    }

    public static void Notify<SenderType, ActionArgType>(this SenderType sender, Action<SenderType, ActionArgType> action, ActionArgType arg) where SenderType : Component
    {
        Notify(action, sender, arg);
    }

    /// <summary>
    /// needed is tested first, so a false flag skips the call whatever the action holds.
    /// </summary>
    public static void NotifyIfNeeded(bool needed, Action action)
    {
        if (needed && action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Not an extension method, so it is called as EventUtilities.Notify(needed, ...); with needed
    /// false nothing runs.
    /// </summary>
    public static void Notify<ActionArgType>(bool needed, Action<ActionArgType> action, ActionArgType arg)
    {
        if (needed && action != null)
        {
            action(arg);
        }
    }

    public static void Notify<ActionArgType1, ActionArgType2>(bool needed, Action<ActionArgType1, ActionArgType2> action, ActionArgType1 arg1, ActionArgType2 arg2)
    {
        if (needed && action != null)
        {
            action(arg1, arg2);
        }
    }

    public static void Notify<ActionArgType1, ActionArgType2, ActionArgType3>(bool needed, Action<ActionArgType1, ActionArgType2, ActionArgType3> action, ActionArgType1 arg1, ActionArgType2 arg2, ActionArgType3 arg3)
    {
        if (needed && action != null)
        {
            action(arg1, arg2, arg3);
        }
    }
}
