/*
 * Builds the level map: one button cell per level, laid out in a zigzag path inside a scrolling
 * container, then shown as locked, done or next. Start sizes the container, spawns the cells and
 * resets the "open_levels" preference. Each later enable redraws the cells from that preference:
 * ShowProgress reveals levels up to the saved "win_level" and OpenLevels reveals every level. Both
 * redraws end by scrolling the container to the saved level. The toggle in OpenLevels and the Step
 * buttons call back into this component.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    public GameController controller;
    public GameObject wndLevel;
    public GameObject mapCell;
    public Transform parentCell;

    private Vector2 curPos;
    /// <summary>
    /// Holds one cell per level at index level-1. It stays null until InstCell runs, and both
    /// redraw methods check for that.
    /// </summary>
    private GameObject[] MapCells;
        

    // Use this for initialization
    void Start()
    {
        controller.TotalLevels();
        // ResizeContainer must run before InstCell, because InstCell reads the widget height it
        // sets to place the first cell.
        ResizeContainer();        
        InstCell();
        PlayerPrefs.SetInt("open_levels", 0);
    }
    
    void OnEnable()
    {
        // On the first activation Unity calls OnEnable before Start, so MapCells is still null and
        // both branches do nothing.
        if (PlayerPrefs.GetInt("open_levels") == 0)
            ShowProgress();
        else
            OpenLevels();
    }

    void ResizeContainer()
    {
        Vector2 offset;
        float deg = -1, k = 1;

        Vector2 allPos = new Vector2(0, 0);

        // Replays the same offset sequence as InstCell and only sums it. Each group of five levels
        // has three sideways steps of 255 (y -144, +144, -144) and then two steps of 292 straight
        // down, a net drop of 728. Ten levels give y = -1456, so the height is 1456 + 163 = 1619.
        for (int i = 1; i <= CellManager.countOfLevels; i++)
        {
            if (i % 5 == 4 || i % 5 == 0)
            {
                offset = new Vector2(0, -292f);
            }
            else
            {
                // At the start of each group of five, the direction flips. k is -1 on even i,
                // where (-1)^i is +1, so the first step of every group still goes down by 144.
                if (i % 5 == 1)
                {
                    deg *= -1;
                    if (i % 2 == 0)
                        k = -1f;
                    else
                        k = 1f;
                }
                offset = new Vector2(255f * deg, 144f * Mathf.Pow(-1f, i) * k);
            }
            allPos += offset;
        }

        parentCell.gameObject.GetComponent<UIWidget>().height = (int)allPos.y * -1 + 163;
    }

    void RepositionContainer()
    {
        float sign = 0;
        int index = 0;
        float newPos = 0;

        sign = -1;
        index = PlayerPrefs.GetInt("win_level", 0);
        // Cells 10 or more from both ends scroll so that their own cell is at the origin. Near
        // either end the view clamps to fixed offsets from the first or last cell. With fewer than
        // 20 levels both clamp tests can pass, and the last-cell one, assigned second, wins.
        if (index >= 10 && index <= CellManager.countOfLevels - 10)
            newPos = MapCells[index].transform.localPosition.y;
        else
        {
            if (index < 10)
            {
                newPos = MapCells[0].transform.localPosition.y - 408;
            }
            if (index > CellManager.countOfLevels - 10)
            {
                newPos = MapCells[CellManager.countOfLevels - 1].transform.localPosition.y + 729;
            }
        }
        parentCell.parent.localPosition = new Vector3(0, newPos * sign, 0);
    }


    void InstCell()
    {
        Vector2 offset;
        float deg = -1, k = 1;

        // The first cell starts 163 below the top of the container, which sits at height/2 because
        // the widget is centred.
        curPos = new Vector2(-385f, parentCell.gameObject.GetComponent<UIWidget>().height / 2 - 163);

        MapCells = new GameObject[CellManager.countOfLevels];

        for (int i = 1; i <= CellManager.countOfLevels; i++)
        {
            GameObject newStep = (GameObject)Instantiate(mapCell);
            newStep.transform.SetParent(parentCell);
            // The 1-based level number in the name is what Step.OnClick parses to pick the level.
            newStep.name = i.ToString();
            newStep.transform.localPosition = curPos;
            // Scale is reset after SetParent, which keeps the world transform and can leave a
            // changed local scale.
            newStep.transform.localScale = new Vector3(1f, 1f, 1f);

            if (i % 5 == 4 || i % 5 == 0)
            {
                offset = new Vector2(0, -292f);
            }
            else
            {
                if (i % 5 == 1)
                {
                    deg *= -1;
                    if (i % 2 == 0)
                        k = -1;
                    else
                        k = 1;
                }
                offset = new Vector2(255f * deg, 144f * Mathf.Pow(-1f, i) * k); 
            }
            curPos += offset;

            MapCells[i-1] = newStep;
        }

        ShowProgress();
    }

    /// <summary>
    /// Counts every asset loaded from the Resources folder for the current "pack_number" (default
    /// 1), then asks Unity to unload unused assets.
    /// </summary>
    public static int countOfLevels()
    {
        int length = 0;
        Object[] levels = Resources.LoadAll("Levels" + PlayerPrefs.GetInt("pack_number", 1));
        length = levels.Length;
        Resources.UnloadUnusedAssets();
        return length;
    }

    public void ShowProgress()
    {
        if(MapCells != null)
        {
            for (int i = 0, count = MapCells.Length; i < count; i++)
            {
                // Every cell is first set to locked. Only cells up to "win_level" are then
                // unlocked.
                MapCells[i].GetComponent<Step>().closed_img.SetActive(true);
                MapCells[i].GetComponent<Step>().level_label.SetActive(false);
                MapCells[i].GetComponent<Step>().done_img.SetActive(false);
                MapCells[i].GetComponent<Step>().next_img.SetActive(false);

                MapCells[i].GetComponent<UIButton>().isEnabled = false;

                if (i <= PlayerPrefs.GetInt("win_level", 0))
                {
                    MapCells[i].GetComponent<Step>().closed_img.SetActive(false);
                    MapCells[i].GetComponent<Step>().level_label.SetActive(true);
                    MapCells[i].GetComponent<Step>().done_img.SetActive(false);
                    MapCells[i].GetComponentInChildren<UILabel>().text = (i + 1).ToString();
                    MapCells[i].GetComponent<UIButton>().isEnabled = true;

                    // Cells below "win_level" show done, and the cell at "win_level" shows next.
                    // For example, with win_level 3, cells 0 to 2 show done, cell 3 shows next,
                    // and cells 4 and up stay locked. With win_level 0, only cell 0 is open,
                    // showing next.
                    if (PlayerPrefs.GetInt("win_level", 0) > 0)
                    {
                        if (i <= PlayerPrefs.GetInt("win_level", 0) - 1)
                        {
                            MapCells[i].GetComponent<Step>().next_img.SetActive(false);
                            MapCells[i].GetComponent<Step>().done_img.SetActive(true);
                        }
                        else
                        {
                            MapCells[i].GetComponent<Step>().next_img.SetActive(true);
                        }
                    }
                    else
                    {
                        MapCells[i].GetComponent<Step>().next_img.SetActive(true);
                    }
                    
                }
            }
            RepositionContainer();
        }
    }

    public void OpenLevels()
    {
        if (MapCells != null)
        {
            // Every level is enabled and marked next. Only cells below "win_level" switch to done
            // instead. With win_level 3, cells 0 to 2 show done and all the rest show next.
            for (int i = 0, count = MapCells.Length; i < count; i++)
            {
                { 
                    MapCells[i].GetComponent<Step>().closed_img.SetActive(false);
                    MapCells[i].GetComponent<Step>().done_img.SetActive(false);
                    MapCells[i].GetComponent<Step>().next_img.SetActive(true);
                    MapCells[i].GetComponent<Step>().level_label.SetActive(true);
                    MapCells[i].GetComponentInChildren<UILabel>().text = (i + 1).ToString();

                    MapCells[i].GetComponent<UIButton>().isEnabled = true;
                    if (i <= PlayerPrefs.GetInt("win_level", 0))
                    { 
                        if (PlayerPrefs.GetInt("win_level", 0) > 0)
                        {
                            if (i <= PlayerPrefs.GetInt("win_level", 0) - 1)
                            { 
                                MapCells[i].GetComponent<Step>().next_img.SetActive(false);
                                MapCells[i].GetComponent<Step>().done_img.SetActive(true);
                            }
                        }
                    }
                }
            }
            RepositionContainer();
        }
    }
}
