/*
 * Sets the attached label to the localized "Level" text, followed by the current level number, 0.2
 * seconds after each enable. For example, level 7 shows as "Level: 7".
 */
using UnityEngine;
using System.Collections;

public class UpdateNumberLevel : MonoBehaviour {

    void OnEnable()
    {
        NumberLevel();
    }
	public void NumberLevel()
    {
        StartCoroutine(UpdateLabel(0.2f));
    }

    IEnumerator UpdateLabel(float delay)
    {
        yield return new WaitForSeconds(delay);

        GetComponent<UILabel>().text = " ";
        // Localization is re-applied before the number is appended. Otherwise the localizer would
        // overwrite the full text.
        GetComponent<UILocalize>().key = "Level";

        GetComponent<UILocalize>().OnLocalize();
        GetComponent<UILabel>().text += ": " + CellManager.current_level.ToString();
    }
}
