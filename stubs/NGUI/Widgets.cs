// Stand-in for NGUI: widgets and panels. Nothing is drawn; a widget keeps its colour (its alpha
// is the colour's alpha), size, sprite name, text or texture, and a panel its alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _width = 100;
    [SerializeField] private int _height = 100;

    public Color color
    {
        get => _color;
        set => _color = value;
    }

    public float alpha
    {
        get => _color.a;
        set => _color.a = value;
    }

    public int width
    {
        get => _width;
        set => _width = value;
    }

    public int height
    {
        get => _height;
        set => _height = value;
    }

    /// <summary>
    /// Tells the widget to find its panel again; without a renderer there is nothing to redo.
    /// </summary>
    public void ParentHasChanged()
    {
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

/// <summary>
/// A text field; the game only holds it.
/// </summary>
public class UIInput : MonoBehaviour
{
}
