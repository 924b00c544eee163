/*
 * Serializable data for one drop-down entry. Code can change the title, while the sprite name and
 * index come only from serialized data.
 */
using System;
using UnityEngine;
[Serializable]
public class DropDownItem
{
    [SerializeField]
    private string title;
    [SerializeField]
    private string spriteName;

    [SerializeField]
    private int index;

    public string Title
    {
        get
        {
            return title;
        }

        set
        {
            title = value;
        }
    }

    public string SpriteName
    {
        get
        {
            return spriteName;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
    }
}
