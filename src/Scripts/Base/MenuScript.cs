/*
 * Main menu handlers. The difficulty buttons store a value from 0 to 3 in a static field that
 * BreedingScript passes to each child. PlayGame loads the scene at build index 1, and Start
 * preselects the easy button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    public static int difficulty = 0;
    [SerializeField]
    private Button easy;
    [SerializeField]
    private Button medium;
    [SerializeField]
    private Button hard;
    [SerializeField]
    private Button reallyHard;

    public void PlayGame()
    {
        SceneManager.LoadScene(1);
    }

    public void SetEasy()
    {
        difficulty = 0;
    }

    public void SetMedium()
    {
        difficulty = 1;
    }

    public void SetHard()
    {
        difficulty = 2;
    }

    public void SetReallyHard()
    {
        difficulty = 3;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Start()
    {
        easy.Select();
    }
}
