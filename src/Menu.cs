using UnityEngine;

public class Menu : MonoBehaviour
{
    // Opening the menu shows its screen, closing hides it.
    public bool isOpen
    {
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }
}
