using UnityEngine;

public class GameOverPlane : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       Debug.Log("GameOver");
       // The run ends two seconds after this object starts, whatever happens meanwhile.
       Invoke("GameOver",2f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void GameOver(){
        Debug.Log("GameeOver");
        GameManager.GameOver=true;
    }
    
}
