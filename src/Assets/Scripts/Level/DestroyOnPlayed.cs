using UnityEngine;

public class DestroyOnPlayed : MonoBehaviour 
{
    AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () 
    {
        // This also destroys the object on the first frame if the clip never started.
        if (!audioSource.isPlaying)
        {
            Destroy(gameObject);
        }
	}
}
