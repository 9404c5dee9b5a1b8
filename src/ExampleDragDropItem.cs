/*
 * Extends NGUI's drag-drop item to report containers through two delegates. While dragging,
 * moveDraggingCallback fires for any hovered object that has a UIDragDropContainer. On release
 * over a container, doneDraggingCallback fires and the base release handling is skipped.
 */
using UnityEngine;

/// <summary>
/// Drag and drop item that reports hovering over and dropping onto a container
/// through callbacks.
/// </summary>
[AddComponentMenu("NGUI/Examples/Drag and Drop Item (Example)")]
public class ExampleDragDropItem : UIDragDropItem
{
    public delegate void DoneDraggingDelegate(UIDragDropItem item, UIDragDropContainer dropcontainer);
    public DoneDraggingDelegate doneDraggingCallback;
    public delegate void MoveDraggingDelegate(UIDragDropItem item, UIDragDropContainer dropcontainer);
    public MoveDraggingDelegate moveDraggingCallback;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragDropStart()
    {
        // Running the move handler with a zero delta reports the container under the pointer at
        // pickup, before the base start logic runs.
        OnDragDropMove(new Vector3(0f, 0f, 0f));
        base.OnDragDropStart();
    }

    protected override void OnDragDropMove(Vector3 delta)
    {
        // The hovered object can be anything; the callback fires only when it carries a
        // UIDragDropContainer and a listener is set.
        if (UICamera.hoveredObject != null)
        {
            UIDragDropContainer t = UICamera.hoveredObject.GetComponent<UIDragDropContainer>();
            if (t != null && moveDraggingCallback != null) moveDraggingCallback(this, t);
        }

        base.OnDragDropMove(delta);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface != null)
        {
            UIDragDropContainer t = surface.GetComponent<UIDragDropContainer>();
            if (t != null)
            {
                if (doneDraggingCallback != null) doneDraggingCallback(this, t);
                // Returning here skips base.OnDragDropRelease, so after a drop on a container,
                // what happens to the item is left to the callback.
                return;
            }
        }

        base.OnDragDropRelease(surface);
    }
}
