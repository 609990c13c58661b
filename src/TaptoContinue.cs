/*
 * Starts loading build-index scene 1 in the background and opens the loading menu, keeping the
 * AsyncOperation in a public static field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TaptoContinue : MonoBehaviour {

    public static AsyncOperation async1;
    public Menu LoadingScreen;
    

    void Start()
    {
        

    }

    public void LoadMenu()
    {
        async1 = Application.LoadLevelAsync(1);
        LoadingScreen.isOpen = true;
    }
	// Update is called once per frame
	void Update ()
    {
            
	}
}
