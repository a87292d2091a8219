// Stands in for the bird-flocking sample's helpers (global namespace): MathTools for placing and
// turning boids, and GuiTools, its settings-window widgets. Written from CreatureController's
// calls. No IMGUI window is drawn here, so the widgets leave their values as they are.
using System;
using UnityEngine;

public static class MathTools
{
    /// <summary>
    /// Calls placeAt for count cells of a square grid centred on (0, 0), ring by ring outward:
    /// (0, 0) first, then the 8 cells around it, and so on.
    /// </summary>
    public static void FillSquareUniform(int count, Action<int, int> placeAt)
    {
        if (count > 0) placeAt(0, 0);
        int placed = 1;
        for (int r = 1; placed < count; r++)
            for (int y = -r; y <= r && placed < count; y++)
                for (int x = -r; x <= r && placed < count; x++)
                    if (Math.Max(Math.Abs(x), Math.Abs(y)) == r)
                    {
                        placeAt(x, y);
                        placed++;
                    }
    }

    /// <summary>A random heading (any yaw) with a random pitch of up to 45 degrees either way.</summary>
    public static Quaternion RandomYawPitchRotation()
    {
        return Quaternion.Euler(UnityEngine.Random.Range(-45f, 45f), UnityEngine.Random.Range(0f, 360f), 0f);
    }
}

public class GuiTools
{
    public int Switcher(int value, string caption, string[] options) { return value; }

    public void FloatParam(ref float value, string caption, float max) { }

    public void Toggle(ref bool value, string caption) { }

    public void ClearCache() { }
}
