using UnityEngine;

public class OpenLevels : MonoBehaviour
{
    public Map map;
    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
    }

    void OnClick()
    {
        // The toggle state goes to "open_levels" so that Map.OnEnable applies the same view when
        // the map is shown again.
        if (gameObject.GetComponent<UIToggle>().value == true)
        {
            PlayerPrefs.SetInt("open_levels", 1);
            map.OpenLevels();
        }
        else
        {
            PlayerPrefs.SetInt("open_levels", 0);
            map.ShowProgress();
        }
    }
}
