using UnityEngine;

public class UpdateScore : MonoBehaviour {
    public GameObject[] score;
    /// <summary>
    /// Runs on every enable; the first label shows saved "win_level" out of 150, or 0/150 if unset.
    /// </summary>
    void OnEnable() {
        score[0].GetComponent<UILabel> ().text = PlayerPrefs.GetInt ("win_level",0) + "/150";
        }
}
