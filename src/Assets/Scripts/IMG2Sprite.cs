/*
 * Reads an image file into a new texture and wraps the whole texture in a sprite pivoted at its
 * bottom-left corner.
 */
using System.IO;
using UnityEngine;

public static class IMG2Sprite
{
    public static Sprite LoadNewSprite(string filePath, float pixelsPerUnit, SpriteMeshType spriteType)
    {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(filePath));
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), pixelsPerUnit, 0, spriteType);
    }
}
