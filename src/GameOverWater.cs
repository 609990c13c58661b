using UnityEngine;

public class GameOverWater : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.gameObject.name);
        // The player or the truck entering the water ends the run immediately, without delay.
        if(other.gameObject.tag=="Player"|| other.gameObject.tag=="Truck"){
            GameManager.GameOver = true;
        }
    }
}
