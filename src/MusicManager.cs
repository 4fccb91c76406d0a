using UnityEngine;

/// <summary>
/// Plays the game's sound effects on the AudioSource beside it.
/// </summary>
public class MusicManager : MonoBehaviour {
    public AudioClip coin, ouwheep, touched;

    public void PlayCoin()
    {
        GetComponent<AudioSource>().PlayOneShot(coin);
    }

    public void PlayOuWheep()
    {
        GetComponent<AudioSource>().PlayOneShot(ouwheep);
    }

    public void PlayTouched()
    {
        GetComponent<AudioSource>().PlayOneShot(touched);
    }
}
