using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public GameObject checkPointParent;
    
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
        if(other.gameObject.tag=="Player"){
            // The counter must rise before the refresh, which then shows the checkpoint at the new
            // index.
            CheckPointsScript.counter++;
            checkPointParent.GetComponent<CheckPointsScript>().UpdateCheckPoints();
        }
    }
}
