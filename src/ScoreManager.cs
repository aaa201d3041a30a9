/*
 * Counts stars privately: each Spawn call adds one to _currentStars.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

	public int StarAmount = 10;

	public Text txtScore;

	private int _currentScore;
    private int _currentStars;

    public void Spawn()
    {
        _currentStars++;
    }
}
