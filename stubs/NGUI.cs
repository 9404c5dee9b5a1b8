// Stand-in for NGUI: the widgets, the hovered object and the drag and drop pieces that the game's
// scripts use, written from their calls. Drawing is not modelled.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UICamera : MonoBehaviour
{
    /// <summary>Set by the host: the object under the pointer.</summary>
    public static GameObject hoveredObject;
}

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab) => prefab.Instantiate(parent.transform);
}

public class UIDragDropContainer : MonoBehaviour
{
}

/// <summary>Driven by NGUI's drag events; a drop elsewhere than on a container puts the item back.</summary>
public class UIDragDropItem : MonoBehaviour
{
    Transform startParent;
    Vector3 startPosition;

    protected virtual void Start()
    {
    }

    void OnDragStart() => OnDragDropStart();
    void OnDrag(Vector2 delta) => OnDragDropMove(delta);
    void OnDragEnd() => OnDragDropRelease(UICamera.hoveredObject);

    protected virtual void OnDragDropStart()
    {
        startParent = transform.parent;
        startPosition = transform.position;
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.position += delta;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (surface != null && surface.GetComponent<UIDragDropContainer>() != null)
        {
            transform.SetParent(surface.transform);
            return;
        }
        transform.SetParent(startParent);
        transform.position = startPosition;
    }
}
