/*
 * Loads the menu scene on the first frame that the logo animation is no longer playing.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class AnimationLogo : MonoBehaviour
{
    public Animation _Animation;

    void Start()
    {
        
    }

    void Update()
    {
        if(!_Animation.isPlaying == true)
        {
            SceneManager.LoadScene(WorkerMenu.SceneNameMenu);
        }
    }
}
