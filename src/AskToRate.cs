/*
 * Sends the player to the rate scene at scene start, only if the rate flag is unset, under 60
 * seconds have passed since launch, and any of five worlds has level 3 or higher passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AskToRate : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetInt("HasBeenAskedToRate", 0) == 0 && Time.time < 60)
		{
			// which is the best dimension
			if(World.getFromEnum(World.Enum.TUTORIAL).bestPassed() >= 3
			   || World.getFromEnum(World.Enum.BEGINNER).bestPassed() >= 3
			   || World.getFromEnum(World.Enum.MEDIUM).bestPassed() >= 3
			   || World.getFromEnum(World.Enum.MASTER).bestPassed() >= 3
			   || World.getFromEnum(World.Enum.MASTER2).bestPassed() >= 3)
			{
				SceneManager.LoadScene("rate");
			}
		}
	}
}
