using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The state of the open level. As a component it stands on every cell, before CellDragAndDrop,
/// and records the cell pressed and the mobile cell that a drag is over.
/// </summary>
public class CellManager : MonoBehaviour
{
    public static int countOfLevels;
    public static int current_level;
    public static int number_template;
    public static List<CellData> cell_list = new List<CellData>();
    public static List<CellData> enters = new List<CellData>();
    public static int currentCell;
    public static int secondCell = -1;
    public static int secondIndex;

    void OnPress(bool pressed)
    {
        if (pressed)
            currentCell = GetComponent<CellData>().cell_ID;
    }

    void OnDragOver(GameObject draggedObject)
    {
        if (GetComponent<CellData>().type == "mobile")
            secondCell = GetComponent<CellData>().cell_ID;
    }
}
