/*
 * Shows the victory or defeat panel and frees the cursor for clicking when a game ends, hides both
 * panels when a game starts, and passes restart requests to the GameManager.
 */
using UnityEngine;

public class EndPanel : MonoBehaviour
{
    [SerializeField] GameObject VictoryPanel;
    [SerializeField] GameObject LosePanel;
    public void RestartGame()
    {
        GameManager.Instance.RestartGame();
    }
    
    public void OnGameWin()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        VictoryPanel.SetActive(true);
    }

    public void OnGameLost()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        LosePanel.SetActive(true);
    }

    public void OnGameStarted()
    {
        VictoryPanel.SetActive(false);
        LosePanel.SetActive(false);
    }
}
