/*
 * Drives single components by hand through the engine clock and the fake mouse, touch and GUI
 * inputs, then checks what they produce. Covered are the logo's turning, the drag trail's points
 * and colliders, drag-and-drop callbacks, the alert window and aspect-ratio reduction. Each
 * `Engine.Run` advances time from where the previous call stopped, so the asserted states are
 * cumulative.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests : GameTest
{
    [Fact]
    public void TheLogoTurnsThenLoopsThroughItsAngles()
    {
        var logo = new GameObject("logo");
        logo.AddComponent<IntroAnimationController>().angles.AddRange(new[] { Quaternion.Euler(10, 20, 30), Quaternion.Euler(40, 50, 60) });

        // After 0.4 s the logo is still unrotated; after 0.4 + 3.7 = 4.1 s it has turned to -70 on
        // x.
        Engine.Run(0.4f);
        Assert.Equal(new Vector3(0, 0, 0), logo.transform.eulerAngles);
        Engine.Run(3.7f);
        Assert.Equal(new Vector3(-70, 0, 0), logo.transform.eulerAngles);
        // Each further 4.6 s step moves to the next angle in the list and wraps after the second
        // back to the first. Comparing `ToString()` output rounds to two decimals, which absorbs
        // float error from the Euler conversion.
        Engine.Run(4.6f);
        Assert.Equal("(10.00, 20.00, 30.00)", logo.transform.eulerAngles.ToString());
        Engine.Run(4.6f);
        Assert.Equal("(40.00, 50.00, 60.00)", logo.transform.eulerAngles.ToString());
        Engine.Run(4.6f);
        Assert.Equal("(10.00, 20.00, 30.00)", logo.transform.eulerAngles.ToString());
    }

    [Fact]
    public void ADragDrawsTheTrailAndItsEndClearsIt()
    {
        Load("Intro", 0.02f);
        var trail = Find("trail");
        var line = trail.GetComponent<LineRenderer>();
        // One tuple comparison checks every renderer setting at once, including that the trail
        // starts with no points.
        Assert.Equal(("Mobile/Particles/Additive", Color.yellow, Color.red, 0.3f, 0f, 0, "Front", 6990), (line.material.shader.name,
            line.startColor, line.endColor, line.startWidth, line.endWidth, line.positionCount, line.sortingLayerName, line.sortingOrder));

        Input.mouseButton = true;
        Engine.Run(0.04f);
        // With the button held but `mouseX` still zero, no point is added.
        Assert.Equal(0, line.positionCount);
        Input.mouseX = 1f;
        Input.mouse = new Vector3(100, 200, 0);
        Engine.Run(0.04f);
        Assert.Equal(2, line.positionCount);
        // Once the mouse moves, the trail has two points, and the newest sits at the mouse
        // position with z set to 15.
        Assert.Equal(new Vector3(100, 200, 15), line.GetPosition(1));
        Assert.Equal(new Vector3(0.1f, 0.1f, 0.1f), trail.GetComponents<BoxCollider>().Last().size);

        Input.mouseButton = false;
        Input.mouseButtonUp = true;
        Engine.Run(0.02f);
        // Releasing the button clears both the points and every collider added during the drag.
        Assert.Equal(0, line.positionCount);
        Assert.Empty(trail.GetComponents<BoxCollider>());
        Input.mouseButton = true;
        Input.mouseButtonUp = false;
        Engine.Run(0.02f);
        Assert.Equal(1, line.positionCount);
        // Each press logs one "Lines Down" line, so the two presses give a count of two.
        Assert.Equal(2, Log.Split('\n').Count(l => l.StartsWith("Lines Down")));

        Application.platform = RuntimePlatform.Android;
        // The first Android frame has no touches, so the trail stays at the single point left by
        // the held button.
        Engine.Run(0.02f);
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(5, 6) } };
        Engine.Run(0.02f);
        Assert.Equal(2, line.positionCount);
        // A Moved touch is handled like mouse movement, with its position as x, y and the same z
        // of 15.
        Assert.Equal(new Vector3(5, 6, 15), line.GetPosition(1));
        Assert.Equal(2, trail.GetComponents<BoxCollider>().Length);

        Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
        Engine.Run(0.02f);
        // An Ended touch clears the trail just as a mouse release does.
        Assert.Equal(0, line.positionCount);
        Assert.Empty(trail.GetComponents<BoxCollider>());
    }

    [Fact]
    public void DroppingOnAContainerCallsBackAndElsewhereTheItemGoesBack()
    {
        var item = new GameObject("item").AddComponent<ExampleDragDropItem>();
        var container = new GameObject("container");
        container.AddComponent<UIDragDropContainer>();
        int moves = 0, drops = 0;
        item.moveDraggingCallback = (i, c) => moves++;
        // A drop on the container adds 1 and a drop anywhere else adds 100, so the total shows
        // which object the callback received.
        item.doneDraggingCallback = (i, c) => drops += c.gameObject == container ? 1 : 100;

        UICamera.hoveredObject = container;
        item.gameObject.SendMessage("OnDragStart");
        item.gameObject.SendMessage("OnDrag", new Vector2(3, 4));
        item.gameObject.SendMessage("OnDragEnd");
        // Two move callbacks and exactly one done callback, with the container as target.
        Assert.Equal((2, 1), (moves, drops));
        Assert.Null(item.transform.parent);
        // The item ends at the drag delta (3, 4) and has no parent.
        Assert.Equal(new Vector3(3, 4, 0), item.transform.position);

        UICamera.hoveredObject = new GameObject("floor");
        item.gameObject.SendMessage("OnDragStart");
        item.gameObject.SendMessage("OnDrag", new Vector2(7, 7));
        // During the drag the item moves by the delta: (3+7, 4+7) = (10, 11).
        Assert.Equal(new Vector3(10, 11, 0), item.transform.position);
        item.gameObject.SendMessage("OnDragEnd");
        Assert.Equal((2, 1), (moves, drops));
        // Dropping on a non-container fires neither callback and puts the item back at (3, 4).
        Assert.Equal(new Vector3(3, 4, 0), item.transform.position);
    }

    [Fact]
    public void TheAlertShowsItsMessageUntilOkIsClicked()
    {
        var alert = new GameObject("alert").AddComponent<AlertDialog>();
        Engine.Run(0.02f);
        // With no message open, nothing is drawn.
        Assert.Equal("", Log);

        alert.Open("Oops", "first");
        alert.Open("Oops", "second");
        Engine.Run(0.02f);
        Assert.Contains("GUI.Window Oops (x:25, y:25, width:800, height:600)", Log);
        // A second `Open` replaces the first message.
        Assert.Contains("GUI.Label second", Log);
        Assert.Contains("GUI.Button OK (x:350, y:500, width:100, height:20)", Log);

        // The click point is the window origin (25, 25) plus (360, 505). That falls inside the OK
        // button's 350..450 by 500..520 rectangle.
        GUI.click = new Vector2(25 + 360, 25 + 505);
        Engine.Run(0.02f);
        // The log is cleared after the click frame, so the next frame's empty log shows the window
        // is gone.
        output.GetStringBuilder().Clear();
        Engine.Run(0.02f);
        Assert.Equal("", Log);
    }

    [Fact]
    public void AspectRatiosAreFoundFromTheResolution()
    {
        // The resolution is divided by its greatest common divisor: 1920x1080 / 120 = 16:9, and
        // 1280x1024 / 256 = 5:4.
        Assert.Equal(new Vector2(16, 9), AspectRatio.GetAspectRatio(1920, 1080));
        Assert.Equal(new Vector2(5, 4), AspectRatio.GetAspectRatio(new Vector2(1280, 1024)));
        // Passing true also logs the result: 1280x800 / 160 = 8:5, and 1024x768 / 256 = 4:3.
        Assert.Equal(new Vector2(8, 5), AspectRatio.GetAspectRatio(1280, 800, true));
        Assert.Equal(new Vector2(4, 3), AspectRatio.GetAspectRatio(new Vector2(1024, 768), true));
        Assert.Contains("Aspect ratio is 8:5 (Resolution: 1280x800)", Log);
        Assert.Contains("Aspect ratio is 4:3 (Resolution: 1024x768)", Log);
    }
}
