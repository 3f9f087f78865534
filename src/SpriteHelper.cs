/*
 * A serializable holder that pairs a sprite with a rotate flag, width and height; the two-argument
 * constructor leaves width and height at 0.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteHelper
{
    public Sprite sprite;
    public bool rotate;
    public float width;
    public float height;

    public SpriteHelper( Sprite spr, bool rot, float w, float h )
    {
        sprite = spr;
        rotate = rot;
        width = w;
        height = h;
    }

    public SpriteHelper( Sprite spr, bool rot )
    {
        sprite = spr;
        rotate = rot;
    }

    public SpriteHelper()
    {

    }
}
