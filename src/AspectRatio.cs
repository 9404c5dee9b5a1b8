/*
 * Turns a resolution into a small whole-number aspect ratio such as 16:9. It searches for the
 * smallest height multiplier that makes the width a whole number at two-decimal precision. The
 * overloads share that search and differ only in input type and optional logging.
 */
using System;
using UnityEngine;

public class AspectRatio
{
    public static Vector2 GetAspectRatio(int x, int y)
    {
        float decimalAspect = (float)x / y;

        int y2 = 0;

        // Example for 1920x1080: the ratio is 1.7777778. For y2 from 1 to 8 the product rounded to
        // two decimals is not whole. At y2 = 9 the product is 16.0000002, which rounds to 16.00
        // and equals RoundToInt's 16, so the result is (16, 9).
        do
            y2++;
        while (Math.Round(decimalAspect * y2, 2) != Mathf.RoundToInt(decimalAspect * y2));

        return (new Vector2((float)Math.Round((decimalAspect * y2), 2), y2));
    }

    public static Vector2 GetAspectRatio(Vector2 xy)
    {
        float decimalAspect = xy.x / xy.y;

        int y2 = 0;

        do
            y2++;
        while (Math.Round(decimalAspect * y2, 2) != Mathf.RoundToInt(decimalAspect * y2));

        return (new Vector2((float)Math.Round((decimalAspect * y2), 2), y2));
    }

    public static Vector2 GetAspectRatio(int x, int y, bool debug)
    {
        float decimalAspect = (float)x / y;

        int y2 = 0;

        do
            y2++;
        while (Math.Round(decimalAspect * y2, 2) != Mathf.RoundToInt(decimalAspect * y2));

        // The log prints the unrounded width, so it can show tiny float noise that the returned
        // vector rounds away.
        if (debug) Debug.Log("Aspect ratio is " + decimalAspect * y2 + ":" + y2 + " (Resolution: " + x + "x" + y + ")");

        return (new Vector2((float)Math.Round((decimalAspect * y2), 2), y2));
    }

    public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
    {
        float decimalAspect = xy.x / xy.y;

        int y2 = 0;

        do
            y2++;
        while (Math.Round(decimalAspect * y2, 2) != Mathf.RoundToInt(decimalAspect * y2));

        if (debug) Debug.Log("Aspect ratio is " + decimalAspect * y2 + ":" + y2 + " (Resolution: " + xy.x + "x" + xy.y + ")");

        return (new Vector2((float)Math.Round((decimalAspect * y2), 2), y2));
    }
}
