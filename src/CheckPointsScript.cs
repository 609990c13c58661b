/*
 * Shows one checkpoint child at a time, chosen by the shared static counter, and points the arrow
 * at it; once the counter reaches the child count, the final point appears and becomes the target
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckPointsScript : MonoBehaviour
{
   public static int counter;
   int totalCheckPoints;
   public GameObject arrowPointer;
   public GameObject finalPoint;
    // Start is called before the first frame update
    void Start()
    {
        // The counter is static, so resetting it here restarts progress.
        counter=0;
        totalCheckPoints=transform.childCount;
        UpdateCheckPoints();
        finalPoint.SetActive(false);
        
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log(transform.childCount);
        
    }

    public void UpdateCheckPoints(){

        for(var i =0;i<=totalCheckPoints-1;i++){
            Debug.Log(transform.GetChild(i).gameObject);
            // With three children and counter 1, only child 1 stays active.
            if(i!=counter){
                transform.GetChild(i).gameObject.SetActive(false);
            }
            else{
                transform.GetChild(i).gameObject.SetActive(true);
                arrowPointer.GetComponent<ArrowPointer>().ChangeTarget(transform.GetChild(i).gameObject);
                
            }

            if(counter==totalCheckPoints){
                finalPoint.SetActive(true);
                arrowPointer.GetComponent<ArrowPointer>().ChangeTarget(finalPoint);
            }

        }

    }
}
