/*
 * Handles the hint button. When no hints are stored it opens the shop. Otherwise it starts a hint,
 * unless the level reports a coincidence.
 */
using UnityEngine;

public class Prompt : MonoBehaviour {
    public GameObject wndShop;

    private Level m_level;

    // Use this for initialization
    void Start () {
        // Requires an object named "LevelWnd" with a Level component to be active when this
        // starts.
        m_level = GameObject.Find("LevelWnd").GetComponent<Level>();
    }
	
    void OnClick () {

        int countPrompt = PlayerPrefs.GetInt("CountPrompt", 0);

        // Unlimited hints are stored as -1, so they skip the shop and go straight to StartPrompt.
        if (countPrompt == 0)
        {
            m_level.AdBottomBlockOff();
            wndShop.SetActive(true);
        }
        else if(!m_level.isCoincidence())
        {             
            m_level.StartPrompt();
        }
    }
}
