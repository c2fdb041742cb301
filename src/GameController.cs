using UnityEngine;

public class GameController : MonoBehaviour
{
    // share texts of the game's link
    public string url;
    public string title;
    public string description;
    public string imageUrl;

    public void TotalLevels()
    {
        CellManager.countOfLevels = Map.countOfLevels();
    }
}
