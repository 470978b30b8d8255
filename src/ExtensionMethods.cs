/*
 * Adds an Image.SetSprite extension that writes the sprite only when it differs from the current
 * one, clearing the old sprite first.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods {

    public static void SetSprite(this Image image, Sprite sprite)
    {
        if (image.sprite != sprite)
        {
            image.sprite = null;
            if (sprite != null)
            {
                image.sprite = sprite;
            }
        }
    }
}
