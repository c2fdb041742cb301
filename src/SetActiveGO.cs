using UnityEngine;

public class SetActiveGO : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    /// <summary>
    /// Deactivates only this object; its children become inactive with it.
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
