using UnityEngine;
using System.Linq;

public class CellGetChild : MonoBehaviour
{
    // one light a side, index as in Level.joints
    public GameObject[] light_img;
    public GameObject normalImg;

    private UIWidget[] widgets;
    private int[] depths;

    public void UpdateDepth(int depth)
    {
        if (widgets == null)
        {
            widgets = GetComponentsInChildren<UIWidget>(true);
            depths = widgets.Select(w => w.depth).ToArray();
        }
        for (int i = 0; i < widgets.Length; i++)
            widgets[i].depth = depths[i] + depth;
    }
}
