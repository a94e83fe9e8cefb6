// Stand-in for the ex2D sprite asset: sprite, sprite font, sprite border and sprite animation components, holding state only (nothing is drawn).
using System;
using UnityEngine;

namespace ex2D
{
    // Placeholder so that `using ex2D;` compiles; the ex2D components themselves are global, as in the asset.
    public static class NamespaceStandIn {}
}

public class exSpriteBase : MonoBehaviour
{
    public Color color = Color.white;
}

public class exSprite : exSpriteBase
{
}

public class exSpriteBorder : exSpriteBase
{
}

public class exSpriteFont : exSpriteBase
{
    public string text = "";
    public Color topColor = Color.white;
    public Color botColor = Color.white;
}

[Serializable]
public class exSpriteAnimClip
{
    public string name = "";
}

public class exSpriteAnimation : MonoBehaviour
{
    public exSpriteAnimClip defaultAnimation = new exSpriteAnimClip();
    public string currentAnimation = "";
    public int currentFrame;

    public void SetFrame(string name, int frame)
    {
        currentAnimation = name;
        currentFrame = frame;
    }
}
