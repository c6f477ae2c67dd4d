/*
 * Gives the end screen a method that loads the MainMenu scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndScreenUI : MonoBehaviour
{
    // EndScreen
    public void ToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
