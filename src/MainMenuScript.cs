using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
	/*
	 * игровой процесс
	 */

	// контроллер игрового процесса
	public GameController controller;
	public GameObject continueWnd;

	// Use this for initialization
	void Start  ()
	{
	    // A missing key reads as 0, so only an explicit 1 restores the saved level.
	    if (PlayerPrefs.GetInt("start_level_flag") == 1)
	    {
            CellManager.current_level = PlayerPrefs.GetInt("cur_level");
            // The level must be set before this call and before the prompt appears.
            controller.TotalLevels();
            continueWnd.SetActive(true);
	    }
	}
}
