// Stand-in for the NGUI plug-in: widgets that hold what the HUD shows. NGUI's event delivery is
// the host's part: it sets UICamera's touch and sends OnPress/OnClick/OnDrag with SendMessage.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget { }

public class UIProgressBar : UIWidget
{
    /// <summary>The bar that is reporting a change; the host sets it while it calls the listener.</summary>
    public static UIProgressBar current;
    public float value;
}

public class UISlider : UIProgressBar
{
    public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
