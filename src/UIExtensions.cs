/*
 * Plays each tweener forward or in reverse. The list overload copies to an array and calls the
 * array version, and both return early on a null collection.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UIExtensions 
{
    public static void PlayTweeners(UITweener[] tweeners, bool forward)
    {
        if(tweeners == null)
            return;
        
        foreach(UITweener tween in tweeners)
        {
            tween.Play(forward);
        }
    }
    
    public static void PlayTweeners(this List<UITweener> tweeners, bool forward)
    {
        if(tweeners == null)
            return;
        
        PlayTweeners(tweeners.ToArray(), forward);
    }
}
