/*
 * Copies a UIGrid's arrangement, cell size and pivot into plain fields, a snapshot that later grid
 * changes don't alter.
 */
using UnityEngine;

public class UIGridParam
{
    public UIGrid.Arrangement	arrangement;
    public float				cellWidth;
    public float				cellHeight;
    public UIWidget.Pivot		pivot;

    public UIGridParam(UIGrid inGrid)
    {
        arrangement = inGrid.arrangement;
        cellWidth = inGrid.cellWidth;
        cellHeight = inGrid.cellHeight;
        pivot = inGrid.pivot;
    }
}
