/*
 * Keeps one integer score alive across scene loads by marking its GameObject DontDestroyOnLoad in
 * Start, and Day6.EndDay reads it to choose scene 7 or 8.
 */
using UnityEngine;

public class EndingScore : MonoBehaviour
{
    public int endingScore = 0;
    
    public void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
