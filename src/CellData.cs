/*
 * Holds the state of one board cell: its slot coordinates, colour values, joint flags and a type
 * string. SetLocation fills row and column from a fixed table indexed by cell_ID.
 */
using UnityEngine;

public class CellData : MonoBehaviour {
    /// <summary>
    /// 45 pairs of (column, row), one per cell_ID from 0 to 44. Columns -3 to 3 alternate between 6
    /// and 7 slots. Odd columns use odd rows and even columns use even rows, so neighbouring
    /// columns are offset by one row.
    /// </summary>
    private int[,] location = { {-3, -5}, {-3, -3}, {-3, -1}, {-3, 1}, {-3, 3}, {-3, 5},
                                    {-2, -6}, {-2, -4}, {-2, -2}, {-2, 0}, {-2, 2}, {-2, 4}, {-2, 6},
                                    {-1, -5}, {-1, -3}, {-1, -1}, {-1, 1}, {-1, 3}, {-1, 5},
                                    {0, -6}, {0, -4}, {0, -2}, {0, 0}, {0, 2}, {0, 4}, {0, 6},
                                    {1, -5}, {1, -3}, {1, -1}, {1, 1}, {1, 3}, {1, 5},
                                    {2, -6}, {2, -4}, {2, -2}, {2, 0}, {2, 2}, {2, 4}, {2, 6},
                                    {3, -5}, {3, -3}, {3, -1}, {3, 1}, {3, 3}, {3, 5},
                                };

    public int cell_ID
    {
        get;
        set;
    }

    public int index
    {
        get;
        set;
    }

    public int row
    {
        get;
        set;
    }

    public int column
    {
        get;
        set;
    }

    public int green
    {
        get;
        set;
    }

    public int red
    {
        get;
        set;
    }

    public int blue
    {
        get;
        set;
    }

    public string type
    {
        get;
        set;
    }

    public bool joint_green
    {
        get;
        set;
    }

    public bool joint_red
    {
        get;
        set;
    }

    public bool joint_blue
    {
        get;
        set;
    }

    /// <summary>
    /// For example, cell_ID 0 gives column -3 and row -5. A cell_ID outside 0 to 44 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetLocation()
    {
        column = location[cell_ID, 0];
        row = location[cell_ID, 1];
    }
}
