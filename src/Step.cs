/*
 * Handles a click on a map cell. It reads the level number from the cell's name, stores it as the
 * current level and, if it is in range, switches from the map to the level window.
 */
using UnityEngine;

public class Step : MonoBehaviour {
    public GameObject closed_img;
    public GameObject done_img;
    public GameObject next_img;
    public GameObject level_label;

    private Map m_map;

    void Start()
    {
        m_map = GameObject.Find("MapWnd").GetComponent<Map>();
    }

    void OnClick()
    {
        // The name holds the level number set by Map.InstCell. Convert.ToInt32 throws if a name is
        // not numeric.
        int level_number = System.Convert.ToInt32(gameObject.name);
        CellManager.current_level = level_number;

        // current_level is set even when the number is out of range, but only in-range numbers
        // open the level window.
        if (level_number <= CellManager.countOfLevels)
        {
            m_map.wndLevel.SetActive(true);
            GameObject.Find("MapWnd").SetActive(false);
        }
    }
}
