/*
 * On enable, deactivates one list of objects and then activates the other, so an object in both
 * lists ends active; null entries are skipped.
 */
using UnityEngine;

public class InitGameObject : MonoBehaviour
{

    public GameObject[] ListActiveObject;
    public GameObject[] ListInactiveObject;

    void OnEnable()
    {
        SetupObject();
    }

    private void SetupObject() {
        foreach (GameObject item in ListInactiveObject) {
            if(item){
                item.SetActive(false);
            }
        }

        foreach (GameObject item in ListActiveObject) {
            if(item){
                item.SetActive(true);
            }
        }
    }
}
