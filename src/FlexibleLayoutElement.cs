/*
 * Gives a child of a FlexibleLayout its weight in the shared space and keeps that weight
 * non-negative when it is edited in the Inspector.
 */
using UnityEngine;

public class FlexibleLayoutElement : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The space taken by this element in terms of fraction of free space")]
    public float SpaceTaken = 1f;

    public void OnValidate()
    {
        SpaceTaken = Mathf.Max(SpaceTaken, 0f);
    }
}
