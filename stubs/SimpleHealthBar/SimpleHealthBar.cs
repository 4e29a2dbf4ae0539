// Stand-in for the Simple Health Bar Unity asset: the bar keeps its fill fraction; no UI drawing.
using System;
using UnityEngine;

public class SimpleHealthBar : MonoBehaviour
{
    public float Fill { get; private set; } = 1f;

    public void UpdateBar(float currentValue, float maxValue)
    {
        Fill = maxValue > 0 ? Math.Clamp(currentValue / maxValue, 0f, 1f) : 0f;
    }
}
