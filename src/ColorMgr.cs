using UnityEngine;

public class ColorMgr : MonoBehaviour {
    public Color brightBorder;
    public Color brightFill;

    public Color darkBorder;
    public Color darkFill;

    public Material mat;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Exposed as inspector context-menu commands.
    /// </summary>
    [ContextMenu("Set Dark")]
    public void SetDark() {
        // Writes to the referenced material, so every renderer sharing it changes together.
        mat.SetColor("_ColorA", darkBorder);
        mat.SetColor("_ColorB", darkFill);
    }

    [ContextMenu("Set Light")]
    public void SetLight() {
        mat.SetColor("_ColorA", brightBorder);
        mat.SetColor("_ColorB", brightFill);
    }
}
