using UnityEngine;

public class GameOverPackages : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision other)
    {
       
       Debug.Log(other.gameObject.name);
       // Touching the trailer, other packages or the player is allowed. Other ground ends the run
       // two seconds later.
       if(other.gameObject.tag!="Traila" && other.gameObject.tag!="Package"&&other.gameObject.tag!="Player"){
           Invoke("GameOverCall",2f);
       }
    }

    void GameOverCall(){
        GameManager.GameOver=true;
            
    }
}
