using UnityEngine;

/// <summary>
/// The points notice that flies from a sentence to the HP bar it hits.
/// </summary>
public class PointsInflicted : MonoBehaviour
{
}
