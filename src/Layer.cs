/*
 * Applies an inspector-chosen sorting layer and order to this object's Renderer at start.
 */
using UnityEngine;

public class Layer : MonoBehaviour { //Sorting Layer 의 쉬운 설정 및 표기

    public enum Layers
    {
        Background,
        Foreground,
        Monster,
        Player,
        UI
    }
    public Layers LayerName;

    public int SortingOrder;

    void Start()
    {
        // The enum's text is used as the layer name, so each enum name must match a sorting layer
        // name in the project.
        gameObject.GetComponent<Renderer>().sortingLayerName = LayerName.ToString();
        gameObject.GetComponent<Renderer>().sortingOrder = SortingOrder;
    }
}
