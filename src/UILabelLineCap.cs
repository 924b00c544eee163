/*
 * Each frame, trims the sibling UILabel's text when it has more than MaxNumberOfLines lines,
 * removing the excess from the top or the bottom according to Clamp. ClampMode.None has no
 * handler, so the text is then left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (UILabel))]
public class UILabelLineCap : MonoBehaviour {

	public enum ClampMode {
		None,
		Top,
		Bottom
	}

	[SerializeField]
	private ClampMode clamp;

	[SerializeField]
	private int maxNumberOfLines;

	private Dictionary<ClampMode, System.Action<int>> clampHandlers;
	private UILabel label;

	public ClampMode Clamp {
		get {
			return clamp;
		}
	}

	public int MaxNumberOfLines {
		get {
			return maxNumberOfLines;
		}
	}

	public Dictionary<ClampMode, System.Action<int>> ClampHandlers {
		get {
			return (clampHandlers ?? (clampHandlers = LoadClampHandlers()));
		}
	}

	private Dictionary<ClampMode, System.Action<int>> LoadClampHandlers( ) {
		var dictionary = new Dictionary<ClampMode, System.Action<int>>();
		dictionary[ClampMode.Top] = ClampTextTop;
		dictionary[ClampMode.Bottom] = ClampTextBottom;
		return dictionary;
	}

	public UILabel Label {
		get {
			return (label ?? (label = GetComponent<UILabel>()));
		}
	}

	public void Update( ) {
		ClampTextIfNeeded();
	}

	private void ClampTextIfNeeded( ) {
		System.Action<int> handler;
		if (ClampHandlers == null || Label == null || !ClampHandlers.TryGetValue(Clamp, out handler))
			return;
		// The count is of '\n' characters, so "a\nb\nc" counts as 2. With MaxNumberOfLines 1 it
		// exceeds by 1, and the handler is asked to remove 1. After trimming, the count equals the
		// maximum, so later frames change nothing until the text changes.
		int numberOfLines = GetNumberOfLines(Label.text);
		if (numberOfLines <= MaxNumberOfLines)
			return;
		handler(numberOfLines - MaxNumberOfLines);
	}

	private int GetNumberOfLines(string text) {
		if (string.IsNullOrEmpty(text))
			return 0;
		int counter = 0;
	    int index = 0;
	    while((index = text.IndexOf('\n', index)) != -1) {
	        counter++;
	        index++;
	    }
		return counter;
	}

	/// <summary>
	/// Skips past the first numberOfLinesToClamp newlines and keeps the rest. For example,
	/// "a\nb\nc" trimmed by 1 becomes "b\nc". If there are fewer newlines, index ends at 0 and the
	/// text is unchanged.
	/// </summary>
	private void ClampTextTop(int numberOfLinesToClamp) {
		string source = Label.text;
		int counter = 0;
	    int index = 0;
	    while(counter < numberOfLinesToClamp && (index = source.IndexOf('\n', index)) != -1) {
	        counter++;
	        index++;
	    }
    	Label.text = source.Substring(index);
	}

	/// <summary>
	/// Walks backward from the end over newlines and cuts at the last one reached. For example,
	/// "a\nb\nc" trimmed by 1 finds the newline at index 3 and keeps "a\nb".
	/// </summary>
	private void ClampTextBottom(int numberOfLinesToClamp) {
		string source = Label.text;
		int counter = 0;
		int startIndex = source.Length;
	    int index = 0;
	    while(startIndex > 0 && (index = source.LastIndexOf('\n', startIndex - 1)) != -1 && counter < numberOfLinesToClamp) {
	        counter++;
	        startIndex = index;
	    }
    	Label.text = source.Substring(0, startIndex);
	}
}
