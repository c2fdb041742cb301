/*
 * Shows the animated machine for a level and its boilers, and plays and speeds up their
 * animations. Init activates the one mechanism child matching the requested number and places each
 * requested boiler above its entry cell. Run lights the tubes of every cell, then shortens the
 * group-0 tweens: by 5 on the mechanism and by 3 on active boilers. It sets flagReset so that the
 * next Init first calls Reset, which multiplies those durations back.
 */
using UnityEngine;
using System.Linq;

public class Mechanism : MonoBehaviour
{
    public GameObject[] mechanism;
    public GameObject[] boilers;
    public GameObject currentMechanism;

    private bool flagReset;

    void Start()
    {
        flagReset = false;
    }

    public void Init(int numMechanism, int[] numBoilers)
    {
        // Undoes the tween speed-up from a previous Run before another mechanism is picked.
        if (currentMechanism && flagReset) Reset();

        foreach (GameObject mechan in mechanism)
        {
            // Only the child named "Mechanism" plus the number stays active. If no name matches,
            // currentMechanism keeps its old value.
            if (mechan.name == "Mechanism" + numMechanism.ToString())
            {
                currentMechanism = mechan;
                mechan.SetActive(true);

            }
            else
                mechan.SetActive(false);
        }

        foreach (GameObject bo in boilers)
        {
            bo.SetActive(false);
            // Position i in numBoilers is paired with CellManager.enters[i]. So the boiler listed
            // i-th is placed on the cell of the i-th entry.
            for (int i = 0; i < numBoilers.Length; i++)
            {
                if (bo.name == "Boiler" + numBoilers[i].ToString())
                {
                    // Half the cell's height scaled by the template, plus half the boiler sprite's
                    // height, puts the boiler's centre just far enough above the cell's centre
                    // that the two edges meet.
                    float offsetBoilerY = Level.level_list[CellManager.enters[i].index].GetComponent<UIWidget>().height * Level.templates[CellManager.number_template].scale.y / 2f + bo.GetComponent<UISprite>().height / 2;

                    // The world position is copied first, then the y offset is added in local
                    // space, and z is forced to 0.
                    bo.transform.position = Level.level_list[CellManager.enters[i].index].transform.position;
                    Vector3 tempPos = bo.transform.localPosition;
                    bo.transform.localPosition = new Vector3(tempPos.x, tempPos.y + offsetBoilerY, 0.0f);
                    bo.SetActive(true);
                }
            }
        }
    }

    public void Run()
    {
        for (int i = 0, count = CellManager.cell_list.Count; i < count; i++)
        {
            // The green, red and blue tube values of a cell are lit with durations of 4, 3 and 2.
            TurnOnLight(Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellData>().green,
                        Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellGetChild>().light_img,
                        4f);

            TurnOnLight(Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellData>().red,
                        Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellGetChild>().light_img,
                        3f);

            TurnOnLight(Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellData>().blue,
                        Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellGetChild>().light_img,
                        2f);
        }

        Transform[] childrens;
        childrens = currentMechanism.transform.GetComponentsInChildren<Transform>(true);

        // GetComponentsInChildren includes the root itself, so skipping objects with the root's
        // name keeps the root's own tweens unchanged.
        foreach (Transform obj in childrens.Where(obj => obj.gameObject.name != currentMechanism.name))
        {
            UITweener[] components = obj.GetComponents<UITweener>();
            foreach(UITweener element in components)
            {
                if (element.tweenGroup == 0)
                    element.duration /= 5f;
            }
        }

        foreach (GameObject objBo in boilers)
        {
            if (objBo.activeSelf)
            {
                childrens = objBo.transform.GetComponentsInChildren<Transform>(true);

                foreach (Transform obj in childrens.Where(obj => obj.gameObject.name != objBo.name))
                {
                    UITweener[] components = obj.GetComponents<UITweener>();
                    foreach (UITweener element in components)
                    {
                        if (element.tweenGroup == 0)
                            element.duration /= 3f;
                    }
                }
            }
        }

        // Marks that the durations are shortened, so that Init and Reset know to restore them.
        flagReset = true;
    }

    void TurnOnLight(int tube, GameObject[] light_img, float duration)
    {
        // A tube value of 0 lights nothing. Otherwise each of the six positions whose Level.joints
        // entry for this tube is 1 gets its light shown and its colour tween played with the given
        // duration.
        if (tube > 0)
        {
            for (int i = 0; i < 6; i++)
            {
                if (Level.joints[tube, i] == 1)
                {
                    light_img[i].SetActive(true);
                    light_img[i].GetComponent<TweenColor>().duration = duration;
                    light_img[i].GetComponent<TweenColor>().PlayForward();
                }
            }
        }
    }

    void Reset()
    {

        // Scales by the same factors that Run divided by, 5 and 3, and then clears the flag. A
        // second call without a new Run therefore changes nothing.
        if (flagReset)
        {
            Transform[] childrens;
            childrens = currentMechanism.transform.GetComponentsInChildren<Transform>(true);

            foreach (Transform obj in childrens.Where(obj => obj.gameObject.name != currentMechanism.name))
            {
                UITweener[] components = obj.GetComponents<UITweener>();
                foreach (UITweener element in components)
                {
                    if (element.tweenGroup == 0)
                        element.duration *= 5f;
                }
            }

            foreach (GameObject objBo in boilers)
            {
                if (objBo.activeSelf)
                {
                    childrens = objBo.transform.GetComponentsInChildren<Transform>(true);

                    foreach (Transform obj in childrens.Where(obj => obj.gameObject.name != objBo.name))
                    {
                        UITweener[] components = obj.GetComponents<UITweener>();
                        foreach (UITweener element in components)
                        {
                            if (element.tweenGroup == 0)
                                element.duration *= 3f;
                        }
                    }
                }
            }
            flagReset = false;
        }
    }
}
