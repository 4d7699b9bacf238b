/*
 * After a delay, either quits the application or loads a scene by build index, depending on mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelEnder : MonoBehaviour
{
    public enum Mode {
        CloseGame, LoadLevel
    }
    public Mode mode;
    public int levelID_to_load;
    public void Trigger(float delay){
        // Invoke calls the private method by name after delay seconds.
        Invoke("OnInteract", delay);
    }
    private void OnInteract() {
        if(mode == Mode.CloseGame){
            Application.Quit();
        } else if(mode == Mode.LoadLevel) {
            SceneManager.LoadScene(levelID_to_load);
        }
    }
}
