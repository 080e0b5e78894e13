/*
 * Lays out child RectTransforms in one row or one column by setting their anchors as fractions of
 * the parent rect. Each child gets a share of the free space in proportion to its weight, which is
 * its FlexibleLayoutElement.SpaceTaken, or 1 when that component is absent. Padding and spacing
 * given in pixels are converted to fractions of the parent's width or height. The spacing method
 * decides whether gaps also sit at both ends. Min and preferred sizes reported to Unity's layout
 * system are the padding plus the largest child on each axis, and all placement happens in
 * SetLayoutVertical.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlexibleLayout : LayoutGroup
{
    public enum SpacingMethod
    {
        SpaceBetween,   // Equal spacing between elements
        SpaceAround,    // Equal spacing between elements and at both edges
        None            // Elements should be next to each other (no spacing at edges or between elements)
    }

    public enum Direction
    {
        Horizontal,     // Elements are arranged horizontaly
        Vertical        // Elements are arranged vertically
    }

    [Tooltip("Spacing value in pixels")]
    public float spacingValue = 0;

    public Direction direction;

    public SpacingMethod spacingMethod = SpacingMethod.None;

    /// <summary>
    /// The base call rebuilds rectChildren, which every later step reads.
    /// </summary>
    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
    }

    /// <summary>
    /// Unity calls this after the horizontal input step. Here it computes the horizontal min and
    /// preferred sizes rather than placing children, and placement waits for SetLayoutVertical.
    /// </summary>
    public override void SetLayoutHorizontal()
    {
        CalculateLayoutInputForAxis(0);
    }

    public override void SetLayoutVertical()
    {
        SetLayout(direction);
    }

    public override void CalculateLayoutInputVertical()
    {
        CalculateLayoutInputForAxis(1);
    }

    /// <summary>
    /// Reports padding plus the largest child on the axis, not the sum of the children, whatever
    /// the direction. Example: horizontal padding of 10 + 10 with child preferred widths 50 and 80
    /// gives a preferred width of 100.
    /// </summary>
    private void CalculateLayoutInputForAxis(int axis)
    {
        // Take padding into account
        float requiredSpace = axis == 0 ? padding.horizontal : padding.vertical;
        float preferredSpace = requiredSpace;
        float minSize = 0;
        float preferredSize = 0;

        // Track the largest child min/preferred size
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];
            minSize = Mathf.Max(minSize, LayoutUtility.GetMinSize(child, axis));
            preferredSize = Mathf.Max(preferredSize, LayoutUtility.GetPreferredSize(child, axis));
        }

        requiredSpace += minSize;
        preferredSpace += preferredSize;

        SetLayoutInputForAxis(requiredSpace, preferredSpace, -1, axis);
    }

    protected bool IsCenterAlign => childAlignment == TextAnchor.LowerCenter || childAlignment == TextAnchor.MiddleCenter || childAlignment == TextAnchor.UpperCenter;
    protected bool IsRightAlign => childAlignment == TextAnchor.LowerRight || childAlignment == TextAnchor.MiddleRight || childAlignment == TextAnchor.UpperRight;
    protected bool IsMiddleAlign => childAlignment == TextAnchor.MiddleLeft || childAlignment == TextAnchor.MiddleRight || childAlignment == TextAnchor.MiddleCenter;
    protected bool IsLowerAlign => childAlignment == TextAnchor.LowerLeft || childAlignment == TextAnchor.LowerRight || childAlignment == TextAnchor.LowerCenter;

    protected void SetLayout(Direction direction)
    {
        switch (direction)
        {
            case Direction.Horizontal:
                SetLayoutH();
                break;
            case Direction.Vertical:
                SetLayoutV();
                break;
        }        
    }

    protected void SetLayoutH()
    {
        // A zero width or height would make the pixel-to-fraction conversions divide by zero. With
        // no children there is nothing to place.
        if (float.IsNaN(rectTransform.rect.width)
            || float.IsNaN(rectTransform.rect.height)
            || rectChildren.Count == 0
            || float.IsNaN(padding.left)
            || float.IsNaN(padding.right)
            || float.IsNaN(padding.left)
            || float.IsNaN(padding.right)
            || rectTransform.rect.width == 0
            || rectTransform.rect.height == 0)
        {
            return;
        }

        List<float> widths = new List<float>();
        float totalWidth = 0f;

        // How much space should be used by elements
        float freeSpaceH = 1 - PixelWidthToPercentage(padding.left) - PixelWidthToPercentage(padding.right);
        // Padding that covers the whole width leaves nothing to share.
        if (freeSpaceH <= 0)
        {
            return;
        }

        foreach (RectTransform rect in rectChildren)
        {
            // Get the space taken
            FlexibleLayoutElement element = rect.GetComponent<FlexibleLayoutElement>();
            float width = element == null ? 1f : element.SpaceTaken;

            // Save and add to total width
            widths.Add(width);
            totalWidth += width;
        }

        // If every weight is 0, the shares would divide by zero.
        if (totalWidth == 0)
        {
            return;
        }

        float yStart = PixelHeightToPercentage(padding.bottom);
        float yEnd = 1 - PixelHeightToPercentage(padding.top);

        float spacing = 0;

        // Example: width 400, padding 20 on each side, three children weighted 1, 1 and 2, and
        // SpaceBetween with 20 px. Free space is 0.9 and spacing is 0.05, leaving 0.8 after two
        // gaps. The children span 0.05–0.25, 0.30–0.50 and 0.55–0.95.
        switch (spacingMethod)
        {
            case SpacingMethod.SpaceAround:
                // One spacing between elements and a bit on each end
                spacing = PixelWidthToPercentage(spacingValue);
                freeSpaceH -= spacing * (rectChildren.Count + 1);
                break;
            case SpacingMethod.SpaceBetween:
                // One spacing between elements
                spacing = PixelWidthToPercentage(spacingValue);
                freeSpaceH -= spacing * (rectChildren.Count - 1);
                break;
            default:
                break;
        }

        // Spacing can use up all that remains, for example with many children and large gaps.
        if (freeSpaceH <= 0)
        {
            return;
        }

        float xStart = PixelWidthToPercentage(padding.left);
        if (spacingMethod == SpacingMethod.SpaceAround) xStart += spacing;
        int i = 0;
        foreach (RectTransform rect in rectChildren)
        {
            // This child's share of the remaining free space, as a fraction of the parent's width.
            float elementWidthHeightFactor = widths[i] / totalWidth * freeSpaceH;

            float xEnd = xStart + elementWidthHeightFactor;

            // Set bottom left corner
            Vector2 startPosition = new Vector2(xStart, yStart);
            // Set top right corner
            Vector2 endPosition = new Vector2(xEnd, yEnd);

            rect.anchorMin = startPosition;
            rect.anchorMax = endPosition;
            // Zero offsets make each child fill exactly its anchor box.
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = new Vector2(0, 0);

            // With None the spacing stays 0, so the children touch.
            xStart = xEnd + spacing;

            i++;
        }
    }

    /// <summary>
    /// Works like SetLayoutH on the vertical axis but fills from the top down. Each child spans
    /// from yEnd up to yStart, and the next child begins one spacing lower.
    /// </summary>
    protected void SetLayoutV()
    {
        if (float.IsNaN(rectTransform.rect.width)
            || float.IsNaN(rectTransform.rect.height)
            || rectChildren.Count == 0
            || float.IsNaN(padding.left)
            || float.IsNaN(padding.right)
            || float.IsNaN(padding.left)
            || float.IsNaN(padding.right)
            || rectTransform.rect.width == 0
            || rectTransform.rect.height == 0)
        {
            return;
        }

        List<float> heights = new List<float>();
        float totalHeight = 0f;

        // How much space should be used by elements
        float freeSpaceV = 1 - PixelHeightToPercentage(padding.top) - PixelHeightToPercentage(padding.bottom);
        if (freeSpaceV <= 0)
        {
            return;
        }

        foreach (RectTransform rect in rectChildren)
        {
            // Get the space taken
            FlexibleLayoutElement element = rect.GetComponent<FlexibleLayoutElement>();
            float height = element == null ? 1f : element.SpaceTaken;

            // Save and add to total height
            heights.Add(height);
            totalHeight += height;
        }

        if (totalHeight == 0)
        {
            return;
        }

        float xStart = PixelWidthToPercentage(padding.left);
        float xEnd = 1 - PixelWidthToPercentage(padding.right);

        float spacing = 0;

        switch (spacingMethod)
        {
            case SpacingMethod.SpaceAround:
                // One spacing between elements and a bit on each end
                spacing = PixelHeightToPercentage(spacingValue);
                freeSpaceV -= spacing * (rectChildren.Count + 1);
                break;
            case SpacingMethod.SpaceBetween:
                // One spacing between elements
                spacing = PixelHeightToPercentage(spacingValue);
                freeSpaceV -= spacing * (rectChildren.Count - 1);
                break;
            default:
                break;
        }

        if (freeSpaceV <= 0)
        {
            return;
        }

        // Placement starts at the top edge below the top padding. With SpaceAround, one extra gap
        // comes first.
        float yStart = 1-PixelHeightToPercentage(padding.top);
        if (spacingMethod == SpacingMethod.SpaceAround) yStart -= spacing;
        int i = 0;
        foreach (RectTransform rect in rectChildren)
        {
            // Example: height 200, no padding, two children weighted 1 and 3, and no spacing. The
            // first child spans 1 down to 0.75 and the second 0.75 down to 0.
            float elementWidthHeightFactor = heights[i] / totalHeight * freeSpaceV;

            float yEnd = yStart - elementWidthHeightFactor;

            // Set bottom left corner
            Vector2 startPosition = new Vector2(xStart, yEnd);
            // Set top right corner
            Vector2 endPosition = new Vector2(xEnd, yStart);

            rect.anchorMin = startPosition;
            rect.anchorMax = endPosition;
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = new Vector2(0, 0);

            yStart = yEnd - spacing;
            i++;
        }
    }

    /// <summary>
    /// Divides by the parent's current width, so the result depends on the parent's size at layout
    /// time.
    /// </summary>
    protected float PixelWidthToPercentage(float pixel)
    {
        return pixel / rectTransform.rect.width;
    }

    protected float PixelHeightToPercentage(float pixel)
    {
        return pixel / rectTransform.rect.height;
    }
}
