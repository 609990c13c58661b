using UnityEngine;

public class ArrowPointer : MonoBehaviour
{
    GameObject target;

    public void ChangeTarget(GameObject newTarget)
    {
        target = newTarget;
    }

    // Update is called once per frame
    void Update()
    {
        // Aims anew each frame, so the arrow follows the target as things move.
        if (target)
            transform.LookAt(target.transform);
    }
}
